/*
 * A summoning-circle terrain tile whose texture shows the team that owns it.
 */
using UnityEngine;



public class ProductionBase : Terrain {

	// 状態に応じたテクスチャを指定
	public Texture[] teamTexture;

    public static readonly string typeName = "召喚陣";

    public override TerrainType Type
    {
        get { return TerrainType.ProductionBase; }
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

    public void SetTexture(Team team)
    {
        // teamTexture is indexed by the Team value's integer, so it needs one texture per team in
        // declaration order.
        renderer.material.mainTexture = teamTexture[(int)team];
    }
}
