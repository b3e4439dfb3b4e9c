using UnityEngine;

public class Pond : Terrain
{
    /// <summary>
    /// Display name of this terrain, shown in the UI.
    /// </summary>
    public static readonly string typeName = "池";

    public override TerrainType Type
    {
        get { return TerrainType.Pond; }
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
