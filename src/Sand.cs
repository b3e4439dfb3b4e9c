using UnityEngine;

public class Sand : Terrain
{
    /// <summary>
    /// Display name of this terrain, shown in the UI.
    /// </summary>
    public static readonly string typeName = "砂地";

    public override TerrainType Type
    {
        get { return TerrainType.Sand; }
    }

    public override string TypeName
    {
        get { return typeName; }
    }

    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();
    }

    void Start() {

    }

	// Update is called once per frame
	void Update () {

	}
}
