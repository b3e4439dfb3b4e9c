/*
 * A terrain tile that switches between three states, each shown with its own texture and, unless
 * powered off, with a colored minimap icon. SetState is the only code here that changes the state.
 * It swaps the texture, destroys any earlier icon, asks GameControl for a new one and places it
 * from the tile's grid position.
 */
using UnityEngine;
using UnityEngine.UI;


public class MagicSpot : Terrain {

	// マジックスポットの状態管理
	private States state;
	
	// 状態に応じたテクスチャを指定
	public Texture[] stateTexture;

    public static readonly string typeName = "魔力場";

    public override TerrainType Type
    {
        get { return TerrainType.MagicSpot; }
    }

    public override string TypeName
    {
        get { return typeName; }
    }


    // 魔力場用のミニマップオブジェクト
    private Image selfMiniMapImage;

    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();
    }

    void Start()
    {

    }

	// Update is called once per frame
	void Update ()
	{
	}
	
	// マジックスポットの状態をゲッタ
	public States GetState()
	{
		return state;
	}
	
	// マジックスポットの状態をセッタ
	// 状態変更を行いたい時に使用
	public void SetState(States state, GameControl gameControl)
	{
		this.state = state;
		// stateTexture is indexed by the enum's integer value, so it needs one texture per States
		// value in declaration order: PowerOff 0, MaxUnitPower 1, GradePower 2.
		renderer.material.mainTexture = stateTexture[(int)this.state];
        if ( this.state == States.PowerOff)
        {
            // Powering off removes the icon and creates no new one.
            Destroy(selfMiniMapImage.gameObject);
        }
	    else
	    {
            // Default color, replaced below by the color for each powered state.
            Color miniMapColor = Color.black;

            if (this.state == States.GradePower)
            {
                miniMapColor = new Color( 0.75f , 0.5f , 0.8f ); 
            }
            else if (  this.state == States.MaxUnitPower)
            {
                miniMapColor = new Color( 1.0f , 0.8f , 0.2f );             
            }

            // 前の状態のアイコンが残っていれば消す
            if ( selfMiniMapImage != null )
            {
                // Removing the old icon first keeps only one icon per spot when it changes between
                // powered states.
                Destroy( selfMiniMapImage.gameObject );
            }

            // ミニマップオブジェクト(アイコン)を作成する。
            selfMiniMapImage = gameControl.CreateMiniMapObject( false );
            // The icon is placed below on a grid of icon-sized cells taken from mapPos, with y
            // negated so that rows run downward: row 2, column 3 with a 10×10 icon lands at (30,
            // −20).
            selfMiniMapImage.color = miniMapColor;

            
            // ミニマップオブジェクトのアイコンのRectTransformを取得
            RectTransform selfIconRect = selfMiniMapImage.gameObject.GetComponent<RectTransform>();

            // ミニマップオブジェクトの座標を算出　横位置
            float horizontalValue = mapPos.Column * selfIconRect.rect.width;
            
            //  ミニマップオブジェクトの座標を算出　縦位置
            float verticalValue = mapPos.Row * selfIconRect.rect.height;

            // ミニマップオブジェクトのアイコンにアンカー(位置情報)を設定
            selfIconRect.anchoredPosition = new Vector2( horizontalValue , -verticalValue );

            
        }

	} 
	
	// マジックスポットの状態をここで定義する
	public enum States
	{
		PowerOff,			// 効果なし
		MaxUnitPower,		// 召喚陣の数プラス1できるようになる
		GradePower,			// 青プレイヤーのグレード＋１できるようになる
	}
}
