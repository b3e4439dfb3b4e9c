/*
 * Paged tutorial text that lets the player read only as far as the current game turn allows.
 * Initialize must be called first to bind the panel's text and buttons and to fill the pages.
 * SetCurrentTurnPage jumps to the first page unlocked by the current turn. The next and previous
 * handlers move one page, and SetText clamps the page and enables or disables the buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour
{
    static readonly int pageNumber = 14;
    /// <summary>
    /// Last readable page for each gameTurn: turn 0 reaches page 0, turn 1 page 3, turn 2 page 5,
    /// and from turn 5 on, page 13. Every entry must be less than pageNumber.
    /// </summary>
    static readonly int[] lastPagePerTurn = { 0, 3, 5, 8, 11, 13 };
    private GameControl gameControl;
    private GameObject tutorialPanel;
    private Text tutorialText;
    private Button nextPageButton;
    private Button previousPageButton;
    private int currentPage;
    /// <summary>
    /// Every page except 0 starts as null and is built with +=, which treats null as an empty
    /// string.
    /// </summary>
    string[] textPages = new string[pageNumber ];

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// The pages are appended to, so this must run only once per instance, as it does from
    /// Initialize; a second call would double pages 1 to 13.
    /// </summary>
    void GetTexts()
    {
        textPages[0] = "チュートリアル";
        textPages[1] += string.Format("あなたは青の魔導士としてこの地にやってきました。\n");
        textPages[1] += string.Format("宿敵である赤の魔導士との対決の時は今。\n");
        textPages[1] += string.Format("\n");
        textPages[1] += string.Format("このチュートリアルでは戦いの方法を説明します。\n");
        textPages[1] += string.Format("[次へ]ボタンを押すと次のページへ進みます。\n");

        textPages[2] += string.Format("＜操作方法＞\n");
        textPages[2] += string.Format("決定：左クリック\n");
        textPages[2] += string.Format("キャンセル：右クリック\n");
        textPages[2] += string.Format("マップ移動：左ドラッグ\n");
        textPages[2] += string.Format("マップ拡大縮小：マウスホイール\n");
        textPages[2] += string.Format("\n");
        textPages[2] += string.Format("まずは戦闘を担うユニットを召喚しましょう。\n");
        textPages[2] += string.Format("マップ左端にある青の召喚陣をクリックし、召喚するユニットを選んでください。\n");

        textPages[3] += string.Format("選んだユニットがマップ上に現れます。\n");
        textPages[3] += string.Format("召喚したばかりのユニットは動かせないので、ターンを終了して相手の番を待ちましょう。\n");
        textPages[3] += string.Format("画面右端の[ターン終了]ボタンをクリックしてください。\n");

        textPages[4] += string.Format("相手が敵ユニットを召喚しました。\n");
        textPages[4] += string.Format("前のターンで召喚したユニットを動かしてみましょう。\n");
        textPages[4] += string.Format("自ユニットのいるマスにカーソルを合わせ、決定すると移動できる範囲が青いパネルで表示されます。\n");
        textPages[4] += string.Format("移動したい場所を選んで下さい。\n");

        textPages[5] += string.Format("移動後に攻撃できる範囲が橙のパネルで表示されます。\n");
        textPages[5] += string.Format("攻撃範囲内に敵がいなければ、自ユニットのマスをクリックして行動終了しましょう。\n");
        textPages[5] += string.Format("行動できるのは1ユニットにつき1回だけです。\n");
        textPages[5] += string.Format("新たなユニットを召喚したらターン終了しましょう。\n");

        textPages[6] += string.Format("ユニット移動後の攻撃範囲内に敵がいたらそのマスを選択、決定して下さい。\n");
        textPages[6] += string.Format("下に戦闘予測が表示されます。色つきの数字が与えるダメージと受ける反撃ダメージです。\n");
        textPages[6] += string.Format("良ければ決定しましょう。右クリックでキャンセルできることも忘れずに。\n");

        textPages[7] += string.Format("ダメージを受け、HPが0になったユニットは消滅します。\n");
        textPages[7] += string.Format("ユニットが倒されると、画面上部中央のライフが減ってしまいます。\n");
        textPages[7] += string.Format("相手のライフを先に0にした方の勝利となります。\n");

        textPages[8] += string.Format("ライフの左側があなたの魔力です。\n");
        textPages[8] += string.Format("黄色が存在しているユニットと限界数、紫色が上位ユニットを召喚できる回数です。\n");
        textPages[8] += string.Format("両方ともマップ中央の列に散らばる魔力源に止まれば増やすことができます。\n");

        textPages[9] += string.Format("ユニットを右クリックすると詳細が表示されます。\n");
        textPages[9] += string.Format("効果的なダメージを与えるためにはユニットの属性に注意しましょう。強さの関係は、\n");
        textPages[9] += string.Format("文明 ＞ 野生\n野生 ＞ 幻想\n幻想 ＞ 文明\n");
        textPages[9] += string.Format("と三すくみになっています。\n");

        textPages[10] += string.Format("画面左下のウィンドウで地形の防御力が分かります。\n属性によって有利な地形が異なります。\n");

        textPages[11] += string.Format("高い所から攻撃すると有利です。逆に低い場所からでは威力が低下します。\n");
        textPages[11] += string.Format("また、HPが減ったユニットは攻撃力が落ちてしまいます。\n");

        textPages[12] += string.Format("＜TIPS＞\n");
        textPages[12] += string.Format("敵ユニットをクリックすると反撃範囲と移動範囲を知ることができます。\n");
        textPages[12] += string.Format("致命的なダメージを受けてもHPが1で踏ん張ることがあります。\n");
        textPages[12] += string.Format("[未行動]ボタンで行動していないユニットを画面の中心に切り替えることができます。\n");

        textPages[13] += string.Format("チュートリアルは以上です。\n");
        textPages[13] += string.Format("知略で相手を打ち負かしましょう！\n");
        textPages[13] += string.Format("\n");
        textPages[13] += string.Format("（[メニュー]ボタンから[オプション]を開いて、チュートリアルを非表示にできます。）\n");
    }

    public void Initialize(GameObject tutorialPanel, GameControl gameControl)
    {
        this.gameControl = gameControl;
        this.tutorialPanel = tutorialPanel;

        // The child names must match the panel's hierarchy; if one is missing, GetComponent is
        // called on null.
        tutorialText = this.tutorialPanel.transform.FindChild("Tutorial Text").GetComponent<Text>();

        nextPageButton = this.tutorialPanel.transform.FindChild("Next Page Button").GetComponent<Button>();
        previousPageButton = this.tutorialPanel.transform.FindChild("Previous Page Button").GetComponent<Button>();

        GetTexts();
    }

    public void SetText()
    {
        
        // Pages below 1 are raised to 1, where Back is disabled.
        if (currentPage <= 1){
            currentPage = 1;
            previousPageButton.interactable = false;
        } else {
            previousPageButton.interactable = true;
        }

        int lastPage;
        // Turns past the end of the table use its last entry, so every page is open from turn 5
        // on.
        if (lastPagePerTurn.Length > gameControl.gameTurn)
        {
            lastPage = lastPagePerTurn[gameControl.gameTurn];
        }
        else
        {
            lastPage = lastPagePerTurn[lastPagePerTurn.Length - 1];
        }

        // Pulls the page back to the turn's limit. On turn 2 the limit is 5, so a request for page
        // 6 shows page 5 with Next disabled. On turn 0 the limit is 0, so the page just raised to
        // 1 drops to 0 and the title shows with both buttons disabled.
        if (currentPage >= lastPage)
        {
            currentPage = lastPage;
            nextPageButton.interactable = false;
        }
        else
        {
            nextPageButton.interactable = true;
        }

        tutorialText.text = textPages[currentPage];
    }

    public void SetCurrentTurnPage()
    {
	    // On turn 0, or on a turn past the end of the table, the current page is left unchanged.
	    if ((gameControl.gameTurn > 0) && (lastPagePerTurn.Length > gameControl.gameTurn))
        {
            // Starts at the page after the previous turn's limit: on turn 3 that is 5 + 1 = 6.
            currentPage =  lastPagePerTurn[gameControl.gameTurn - 1] + 1;
            SetText();
        }
    }

    public void GoToNextPage()
    {
        // Not range-checked here; SetText clamps the result and sets the buttons.
        currentPage++;
        SetText();
    }

    public void GoToPreviousPage()
    {
        currentPage--;
        SetText();
    }
}
