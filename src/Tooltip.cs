/*
 * Shows a tooltip for the UI element named by a string. UINamesExt maps each UINames value to text
 * by its integer value. Tooltip parses the name and takes its text either from that table or, for
 * the attribute and advantage entries, from the unit the CharacterManager is displaying. It then
 * shows itself near the mouse. currentUIName records which element owns the tooltip, so a late
 * hide from another element does not close it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

internal static class UINamesExt {
    public static string GetTooltip(this UINames uiName) {
        // Entries are matched to UINames by position, so this array needs one string per enum
        // value in declaration order, or Texts[(int)uiName] goes out of range.
        string[] Texts = new string[] {
            "易しい\n相手は魔力を制限されて開始する",
            "対等",
            "難しい\n相手は十分な魔力を得て開始する",

            string.Empty,

            "体力／体力の最大値\n0になると消滅し、魔導士のライフが減る",
            "移動できるマスの数\n移動しにくい地形もある",
            "昇り降りできる段差",
            "攻撃力\n高いほど与えるダメージが大きい",
            "敵ユニットへ反撃する時に与えるダメージ",
            "攻撃や反撃が届く範囲",
            "射程内で攻撃が届く高さ",

            string.Empty,
            string.Empty,

            "あなたのライフ\nユニットを失うと減る",
            "赤の魔導士のライフ\nユニットを失うと減る",
            "あなたが上位ユニットを召喚できる数\n中央の列にある紫の魔力源に止まると増える",
            "赤の魔導士が上位ユニットを召喚できる数",
            "あなたが召喚したユニット数／最大数\n中央の列にある黄の魔力源に止まると増える",
            "赤の魔導士が召喚したユニット数／最大数",
            "高さ",
            "地形の防御力\nユニットの属性により異なる",

            "Nothing"
        };
        return Texts[(int)uiName];
    }
}

public class Tooltip : MonoBehaviour {

	public Text tooltipText;
	public RectTransform tooltipRect;
	/// <summary>
	/// Nothing means no element currently owns the tooltip.
	/// </summary>
	private UINames currentUIName = UINames.Nothing;

	// ツールチップのカーソル外しに対する許容がどれくらいか。
	static readonly int mousePosGap = 10;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		if ( this.gameObject.activeSelf )
		{
			SetPosition();
		}
	}


	// ツールチップを表示する。
	public void DisplayTooltip( string uiNameString )
	{

		try
		{
			// Enum.Parse also accepts numeric strings, and IsDefined then rejects numbers that are
			// not declared values.
			UINames uiName = (UINames)Enum.Parse(typeof(UINames), uiNameString);

			if ( Enum.IsDefined ( typeof(UINames) , uiName ) ){

				// On a failed parse currentUIName keeps its previous value, so the text below
				// comes from the last valid element.
				currentUIName = uiName;

			}
			else
			{
				Debug.Log(string.Format("{0} is not an underlying value of the Colors enumeration.", uiNameString ));
			}
		}
		catch (ArgumentException)
		{
			Debug.Log(string.Format("'{0}' is not a member of the Colors enumeration.", uiNameString ));
		}

		string text = string.Empty;

		if (currentUIName == UINames.UDAttribute) {
			// Needs a GameObject named GameControl with a CharacterManager whose displayedUnit is
			// set.
			var charManager = GameObject.Find("GameControl").GetComponent<CharacterManager>();
			var unit = charManager.displayedUnit;
			text = string.Format("{0}に強く、{1}に弱い",unit.attribute.Advantage.Name, unit.attribute.Disadvantage.Name
			);
		} else if (currentUIName == UINames.UDAdvantage || currentUIName == UINames.UDDisadvantage) {
			var charManager = GameObject.Find("GameControl").GetComponent<CharacterManager>();
			var unit = charManager.displayedUnit;
			var index = Individuality.Index.Advantage;
			// Picks which side of the unit's individuality to describe.
			switch (currentUIName) {
			case UINames.UDAdvantage :
				index = Individuality.Index.Advantage;
				break;
			case UINames.UDDisadvantage :
				index = Individuality.Index.Disadvantage;
				break;
			}
			text = unit.individuality.GetTypeDescription(index);
		} else {
			text = currentUIName.GetTooltip();
		}
		tooltipText.text = text;
		// Activating the object before positioning it lets Update keep the tooltip following the
		// mouse from the next frame.
		this.gameObject.SetActive(true);
		SetPosition();
	}

	// ツールチップを非表示にする。
	// 既に別のUI上にマウスカーソルが移動している場合は非表示にしない
	public void HideTooltip( string uiNameString )
	{
		try
		{
			UINames uiName = (UINames)Enum.Parse(typeof(UINames), uiNameString);
			
			if ( Enum.IsDefined ( typeof(UINames) , uiName ) ){
				
				// マウスカーソルが既に別のUI上にないことを確認
				if ( uiName == currentUIName )
				{
					currentUIName = UINames.Nothing;
					this.gameObject.SetActive(false);
				}
			}
			else
			{
				Debug.Log(string.Format("{0} is not an underlying value of the Colors enumeration.", uiNameString ));
			}
		}
		catch (ArgumentException)
		{
			Debug.Log(string.Format("'{0}' is not a member of the Colors enumeration.", uiNameString ));
		}
	}


	// ツールチップの位置を設定する。
	public void SetPosition()
	{
		Vector3 mousePosition = Input.mousePosition;
		// Default placement is 10 px right of and below the cursor; screen y grows upward, so
		// below means subtracting.
		Vector2 tipPosition = new Vector2( mousePosition.x + mousePosGap , mousePosition.y - mousePosGap );

		// 画面の右端や下端からはみ出さないよう位置を調整する。
		if ( mousePosition.x + mousePosGap + tooltipRect.rect.width >= Screen.width )
		{
			// Moves the tip to the left of the cursor near the right edge: with cursor x 790, an
			// 800-wide screen and a 150-wide tip, 790+10+150 ≥ 800, so x becomes 790−10−150 = 630.
			tipPosition.x = mousePosition.x - mousePosGap - tooltipRect.rect.width;
		}
		if ( mousePosition.y - mousePosGap - tooltipRect.rect.height <= 0 )
		{
			// Moves the tip above the cursor near the bottom: with cursor y 50 and a 60-tall tip,
			// 50−10−60 ≤ 0, so y becomes 50+10+60 = 120.
			tipPosition.y = mousePosition.y + mousePosGap + tooltipRect.rect.height;
		}

		this.gameObject.transform.position = tipPosition;
	}

}
