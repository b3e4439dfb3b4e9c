/*
 * Abstract base for map tiles. Each subclass fixes its TerrainType and display name, while this
 * class holds the move cost and per-attribute effects set in the inspector and the assigned grid
 * position.
 */
using UnityEngine;

// 地形を表現するクラス
public abstract class Terrain : MonoBehaviour {

    // メンバ変数
    public int moveCost; // 移動コスト
    public int wildEffect;
    public int civilizationEffect;
    public int fantasyEffect;

    public abstract TerrainType Type { get; }
    public abstract string TypeName { get; }

    // プロパティ
    public MapPosition mapPos { get; set; } // 配置位置

    // Use this for initialization
    protected virtual void Awake() {

    }

    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    // 3D空間における座標を返す
    public Vector3 GetObjectPosition () {
        return this.gameObject.transform.position;
	}

    /// <summary>
    /// Returns this tile's effect value for the given unit attribute; any value other than Wild,
    /// Civilization or Fantasy gives 0.
    /// </summary>
    public int GetTerrainEffect(UnitClassAttribute.Types type)
    {
        int terrainEffect;
        switch (type)
        {
            case UnitClassAttribute.Types.Wild:
                terrainEffect = wildEffect;
                break;
            case UnitClassAttribute.Types.Civilization:
                terrainEffect = civilizationEffect;
                break;
            case UnitClassAttribute.Types.Fantasy:
                terrainEffect = fantasyEffect;
                break;
            default:
                terrainEffect = 0;
                break;
        }
        return terrainEffect;
    }
}
