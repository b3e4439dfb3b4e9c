/*
 * Keeps this object alive across scene loads if DontDestroyEnabled is true at Start.
 */
using UnityEngine;

public class zFoxDontDestroyOnLoad : MonoBehaviour {

    public bool DontDestroyEnabled = true;

    void Start()
    {
        if (DontDestroyEnabled == true)
        {
            Object.DontDestroyOnLoad(this);
        }
    }
}
