/*
 * A map cursor that copies its grid position onto a minimap icon. Create instantiates the prefab
 * and attaches the icon to the new cursor. Update then moves the icon to the cell for mapPos every
 * frame and brings it to the front.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapCursor : MonoBehaviour {
// カーソル用のミニマップオブジェクト
private Image selfMiniMapImage;
// セルフミニマップオブジェクトの座標記録用
private RectTransform selfMiniMapImageRect;

public MapPosition mapPos;
    
 /// <summary>
 /// mapPos is not set here and must be assigned before the first Update, which reads it.
 /// </summary>
 public static GameObject Create(GameObject mapCursorPrefab, out MapCursor mapCursor, GameControl gameControl){

     var instance = Instantiate(mapCursorPrefab) as GameObject;

     mapCursor = instance.GetComponent<MapCursor>();
     mapCursor.selfMiniMapImage = gameControl.CreateMiniMapObject(true);
     mapCursor.selfMiniMapImageRect = mapCursor.selfMiniMapImage.gameObject.GetComponent<RectTransform>();

     return instance;
 }
    
	// Use this for initialization
	void Start () {
   
	}
    
    
	// Update is called once per frame
	void Update () {
        // mapPosの行と列に合わせてミニマップオブジェクトの位置を移動させる。
        
        // ミニマップオブジェクトの座標を算出　横位置
        float horizontalValue = mapPos.Column * selfMiniMapImageRect.rect.width;
        // ミニマップオブジェクトの座標を算出　縦位置
        float verticalValue = mapPos.Row * selfMiniMapImageRect.rect.height;
        
        selfMiniMapImageRect.anchoredPosition = new Vector2( horizontalValue , -verticalValue );
        
        // Moving the icon to the end of its siblings draws it over the icons created before it.
        selfMiniMapImage.gameObject.transform.SetAsLastSibling();
    }

}
