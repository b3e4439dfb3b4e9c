using UnityEngine;



public class Boardlined : Terrain
{
    /// <summary>
    /// Display name of this terrain, shown in the UI.
    /// </summary>
    public static readonly string typeName = "板張り";

    public override TerrainType Type
    {
        // Boardlined has its own TerrainType value.
        get { return TerrainType.Boardlined; }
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
