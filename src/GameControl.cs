/*
 * Drives one battle scene. Start reads the static menu choices and builds the map, character
 * manager, players and AI. It sets each side's summoner life, unit cap and grade power, then hands
 * over to the first turn through GoToNextTurn. Each frame, Update runs a state machine over
 * GameState: either the current team's AI thinks, or mouse clicks become calls on the character
 * manager and map. It then moves or zooms the camera, locks the buttons and refreshes the info
 * texts. Timed phases rely on StartWait and bWaitCheck, and attack phases wait until every damage
 * number under damageNumberCanvasRoot has been destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GameControl : MonoBehaviour {

    public static readonly int UnitCandidatesNum = 3;   // 生成可能ユニットの表示候補数

    /// <summary>
    /// Given as a percentage, so 10.0f means ten percent more damage, not a factor of ten.
    /// </summary>
    public static readonly float backfootPlusRate = 10.0f;  // 背面攻撃ダメージ増加割合(％)

    // Scene1-2 GameMenu-2 に記述
    // ゲーム開始時に設定する
    public static MapSizeItems mapSizeChoice = MapSizeItems.nothing;         // マップ選択
    public static DifficultyLevels difficultyChoice = DifficultyLevels.nothing;      // レベル選択
    /// <summary>
    /// Situation.Number works as the random marker: Start picks a random situation in its place and
    /// stores it in situation, leaving this static choice unchanged for the next game.
    /// </summary>
    public static Situation situationChoice = Situation.Number;   // 場面選択
    /// <summary>
    /// Also used as the battle music index and to pick the camera background colour in Start.
    /// </summary>
    public Situation situation { get; set; }          // ランダム選択かもしれない場面

    /// <summary>
    /// Side length of the square map in tiles. Start overwrites it for small, medium and large; for
    /// MapSizeItems.nothing the Inspector value is kept.
    /// </summary>
    public int MapSideSize;

    /// <summary>
    /// Both sizes are set equal to MapSideSize in Start, so the map is always square.
    /// </summary>
    int MapRowSize = 0;
    int MapColumnSize = 0;

    /// <summary>
    /// Multiplies the raw scroll-wheel axis; the product is subtracted from orthographicSize in
    /// ZoomCamera.
    /// </summary>
    public int MouseScrollWheelRate;   // FOV時のマウスホイールで拡大縮小する倍率
    /// <summary>
    /// Together with MinCameraOrthoSize this bounds orthographicSize after each zoom step.
    /// </summary>
    public int MaxCameraOrthoSize;
    public int MinCameraOrthoSize;

    GameMap gameMap;
    public GameObject gameMapPrefab;
    public GameObject goMainCamera;
    public Camera mainCamera;

    CharacterManager charManager;

    public GameObject screenCanvas;

    public Text debugText;
    public Text[] lifeText;
    public Text heightInfoText;
    public Text unitInfoText;
    public Text terrainInfoText;
    public GameObject infoPanel;             // タッチ不可の判定用
    /// <summary>
    /// Cached in Start and read each frame by Update to decide whether the pointer lies over this
    /// panel.
    /// </summary>
    RectTransform rectInfoPanel;

    public GameObject tutorialPanel;
    RectTransform rectTutorialPanel;

    public GameObject miniMapPanel;          // タッチ不可の判定用
    RectTransform rectMiniMapPanel;

    public Image miniMapImage;              // ミニマップ用のImage
    public GameObject miniMapObjectImagePrefab;
    public GameObject miniMapCursorImagePrefab;

    public Button nextTurnButton;    // NEXT TURNボタン
    public Button menuButton;
    public Button unactedUnitButton;

    public Text[] gradePowerText;
    public Text[] unitNumberText;

    // Action Details Panel
    public Text actionDetailsLeftText;
    public Text actionDetailsRightText;
    public GameObject actionDetailsPanel;

    // Unit Details Panel
    public GameObject unitDetailsPanel;
    public Image unitDetailsImage;
    public Text udClassNameText;
    public Text[] udItemsText;      // 0:そのまま 1:補正値あり 2:補正値の色を変更
    public Text[] udValuesText;
    public Text[] udIndividualityText;
    public Text udDescriptionText;

    // Production Panel
    public GameObject productionPanelRoot;
    public GameObject[] productionPanels;
    public Image teamTurnImage;                 // 陣営のターンを示す
    public Text teamTurnText;
    public Text battleResultText;
    public Text battleChoiceText;
    public GameObject tooltipPanel;

    public GameObject damageNumberCanvasPrefab;
    /// <summary>
    /// Parent of every live damage number. The UnitActed and CounterAttack states proceed only when
    /// its childCount is zero, that is, once every DestroyDamageNumber callback has run.
    /// </summary>
    public GameObject damageNumberCanvasRoot { get; set; }
    public GameObject hpGaugeCanvasPrefab;

    public GameObject aiPlayerPrefab;

    /// <summary>
    /// Indexed by Direction cast to int. CheckCameraLimit rebuilds it from scratch each frame the
    /// player can move the camera, and true means further movement that way is blocked.
    /// </summary>
    bool[] bCameraLimit = new bool[4];
    /// <summary>
    /// True while the pointer is over the info, minimap or visible tutorial panel; clicks are then
    /// not sent to the map.
    /// </summary>
    bool bPointerOnGUI;
    /// <summary>
    /// Set once a drag passes the 5-pixel threshold, so the release that ends a drag is not taken
    /// as a click on the map.
    /// </summary>
    bool bMouseDrag;
    Vector3 oldMousePos;
    /// <summary>
    /// Marks a left press seen by MoveCamera; a drag only starts from such a press.
    /// </summary>
    bool bMouseButtonDown;

    /// <summary>
    /// Edge scrolling in MoveCamera runs only while this is true.
    /// </summary>
    bool bFullScreenMode;
    /// <summary>
    /// Set on entering EffectRange so that the first frame there refreshes the action details even
    /// if the cursor has not moved; cleared after that refresh.
    /// </summary>
    bool bOnChangingState;

    /// <summary>
    /// Stays NotYet until CheckSummonerLife finds a side at zero or below; the result screen is
    /// shown once it changes.
    /// </summary>
    BattleResult battleResult = BattleResult.NotYet;

    // ゲームの進行状態
    public Vector3 targetPosToMoveCamera { get; set; }  // ターンをまたぐときにカメラの移動先を記録
    /// <summary>
    /// False from StartWait until its coroutine ends. TurnStart, BattleResult and the AI's
    /// production choice all wait on it.
    /// </summary>
    public bool bWaitCheck { get; private set; }

    /// <summary>
    /// Incremented only when play passes to the left side. Start begins at 0 on the right side, so
    /// the first GoToNextTurn makes it turn 1 for the left side.
    /// </summary>
    public int gameTurn { get; private set; }
    public Team currentTurnTeam { get; private set; }
    public int selectedCandidateNumber { get; private set; }  // 選んだ生成可能ユニットの番号を記録
    /// <summary>
    /// Update reassigns this from the current team's Player at the top of every frame, so a value
    /// set elsewhere lasts only until the next frame.
    /// </summary>
    public AIPlayer aiPlayer { get; set; }  // ターンを受け持つAI．nullならプレイヤー

    public Player[] player;
    /// <summary>
    /// Written only through SetSummonerLife, which keeps the lifeText labels in step.
    /// </summary>
    int[] summonerLife = new int[(int)Team.Number];

    public Tutorial tutorial;

    void Awake() {
    }

    // Use this for initialization
    void Start() {
        Debug.Log("Game Control Start()");

        // 場面設定
        if (situationChoice == Situation.Number) {
            situation = (Situation)Random.Range(0, (int)Situation.Number);
        } else {
            situation = situationChoice;
        }
        AppSound.instance.battleMusicIndex = (int)situation;
        mainCamera.backgroundColor = situation.GetColor();

        int[] summonerLifeInitial = new int[(int)Team.Number];
        int[] unitNumberInitial = new int[(int)Team.Number];
        int[] unitGradePowerInitial = new int[(int)Team.Number];

        // Each map size fixes the side length, summoner life and unit cap, equal for both sides.
        // The difficulty switch below then skews the caps and grade power between the sides.
        switch (mapSizeChoice) {
        case MapSizeItems.small:            
                MapSideSize = 10;
                summonerLifeInitial[0] = summonerLifeInitial[1] = 5;
                unitNumberInitial[0] = unitNumberInitial[1] = 3;
                break;

        case MapSizeItems.medium:
                MapSideSize = 14;
                summonerLifeInitial[0] = summonerLifeInitial[1] = 6;
                unitNumberInitial[0] = unitNumberInitial[1] = 4;
                break;

        case MapSizeItems.large:
                MapSideSize = 18;
                summonerLifeInitial[0] = summonerLifeInitial[1] = 7;
                unitNumberInitial[0] = unitNumberInitial[1] = 5;
                break;

        case MapSizeItems.nothing:
            summonerLifeInitial[0] = summonerLifeInitial[1] = 2;
            unitNumberInitial[0] = unitNumberInitial[1] = 4;
            break;
        }

        MapRowSize = MapColumnSize = MapSideSize;

        // The map must exist before the character manager and the AI are set up, since both
        // receive it.
        gameMap = GameMap.Create(this.gameMapPrefab, MapRowSize, MapColumnSize, this);

        gameMap.CreateMapCursor();
        gameMap.SetMapCursor(new MapPosition(0, 0));

        // CharacterManager is taken from the same GameObject as this component.
        this.charManager = this.GetComponent<CharacterManager>();
        this.charManager.Initialize(this, this.gameMap);

        // インフォパネルの座標・サイズを取得
        rectInfoPanel = this.infoPanel.GetComponent<RectTransform>();
        rectMiniMapPanel = this.miniMapPanel.GetComponent<RectTransform>();
        rectTutorialPanel = this.tutorialPanel.GetComponent<RectTransform>();

        // ダメージ数字キャンバス用のルートオブジェクト
        this.damageNumberCanvasRoot = new GameObject("Damage Number Canvas Root");
        // HPゲージオブジェクトの親オブジェクト→CharacterManagerに持たせた。

        // プレイヤーを設定
        player = new Player[(int)Team.Number];
        player[(int)Team.LeftSide] = new Player(Team.LeftSide);
        player[(int)Team.RightSide] = new Player(Team.RightSide);

        // Only the right side gets an AI; the left side's Player keeps no AIPlayer, so it is
        // played with the mouse.
        player[(int)Team.RightSide].AIPlayer = AIPlayer.Create(this.aiPlayerPrefab, Team.RightSide, this, this.charManager, this.gameMap);

        // Example: medium on hard gives the left side 4-1=3 units and 0 grade power, and the right
        // side 4+1=5 units and 3 grade power. Easy on small gives left 3+1=4 with 3, right 3-1=2
        // with 0. Normal adds 1 grade power to both sides at any size.
        switch (difficultyChoice) {
        case DifficultyLevels.easy:
            if (mapSizeChoice == MapSizeItems.small) {
                unitNumberInitial[0]++;
                unitNumberInitial[1]--;
                unitGradePowerInitial[0] += 3;
                unitGradePowerInitial[1] += 0;
            } else if (mapSizeChoice == MapSizeItems.medium) {
                unitNumberInitial[0]++;
                unitNumberInitial[1]--;
                unitGradePowerInitial[0] += 3;
                unitGradePowerInitial[1] += 0;
            } else if (mapSizeChoice == MapSizeItems.large) {
                unitNumberInitial[0]++;
                unitNumberInitial[1] -= 2;
                unitGradePowerInitial[0] += 3;
                unitGradePowerInitial[1] += 0;
            }
            break;

        case DifficultyLevels.normal:
            unitGradePowerInitial[0]++;
            unitGradePowerInitial[1]++;
            break;

        case DifficultyLevels.hard:
            if (mapSizeChoice == MapSizeItems.small) {
                unitNumberInitial[0] += 0;
                unitNumberInitial[1]++;
                unitGradePowerInitial[0] += 0;
                unitGradePowerInitial[1] += 2;
            } else if (mapSizeChoice == MapSizeItems.medium) {
                unitNumberInitial[0]--;
                unitNumberInitial[1]++;
                unitGradePowerInitial[0] += 0;
                unitGradePowerInitial[1] += 3;
            } else if (mapSizeChoice == MapSizeItems.large) {
                unitNumberInitial[0]--;
                unitNumberInitial[1] += 2;
                unitGradePowerInitial[0] += 0;
                unitGradePowerInitial[1] += 4;
            }
            break;

        case DifficultyLevels.nothing:
            break;
        }

        // 初期陣営化を反映
        SetSummonerLife(Team.LeftSide, summonerLifeInitial[0], false);
        SetSummonerLife(Team.RightSide, summonerLifeInitial[1], false);

        // 必要変数の初期化
        charManager.maxUnitNumber[0] = unitNumberInitial[0];
        charManager.maxUnitNumber[1] = unitNumberInitial[1];
        DisplayUnitNumber();

        charManager.unitClassGradePower[0] = unitGradePowerInitial[0];
        charManager.unitClassGradePower[1] = unitGradePowerInitial[1];
        DisplayGradePower();

        // true is passed only here at start; GoToNextTurn passes false every turn.
        gameMap.SpawnMagicSpot(this.charManager, true);

        // Starting on the right side at turn 0 matters because GoToNextTurn below flips to the
        // left side and makes it turn 1, so the left side always moves first.
        this.gameTurn = 0;
        this.currentTurnTeam = Team.RightSide;

        this.tutorial.Initialize(this.tutorialPanel, this);

        GameState.ChangeState(GameState.States.Normal);

        // The cursor and the pending camera target start on the left side's production base, so
        // the first frames centre the camera there.
        MapPosition targetPos = gameMap.productionBasePos[(int)Team.LeftSide];

        gameMap.SetMapCursor(targetPos);
        targetPosToMoveCamera = gameMap.GetTerrain(targetPos).gameObject.transform.position;

        GoToNextTurn();
    }

    // Update is called once per frame
    void Update() {
        // プレイヤーがいない場合はAIの行動
        aiPlayer = player[(int)currentTurnTeam].AIPlayer;
        if (aiPlayer != null) {
            // Think is called every frame while the AI owns the turn, whatever the state.
            aiPlayer.Think();
        }
        /*/// インターフェイスに関する操作
        //
        //  状態：キャラクター表示中
        //      キャラクターにマウスカーソルを合わせて左クリック
        //          行動前→現在相手ターンか最初のクリックならそのキャラの行動範囲を表示し行動可能状態に
        //              相手ターン中もキャラクター詳細パネルを非表示に出来ない。
        //              しかし効果範囲のマス上にマウスカーソルがなければ詳細パネルがプレイヤーに有利に表示される。
        //
        //  行動可能状態
        //      行動範囲外をクリックやキャンセルボタン押したら初めの状態に
        //      状態：効果範囲非表示
        //          移動範囲内の地形をクリックした場合
        //              キャラを動かして、効果範囲を表示する
        //          自分のキャラクターをクリックした場合は待機,後ろ向きに
        //          相手のキャラクターをクリックした場合は攻撃
        //
        //      状態：効果範囲表示中
        //          プレイヤーターンの時キャラの効果を発動させる。後ろ向きに
        //          待機時待機,後ろ向きに
        //      攻撃時、キャラクター攻撃アニメ→ヒット時エフェクト表示→キャラクター後ろ向きに
        ////*/
        if (GameState.IsNormal) {
            // Clicks count on button release only, and not when the release ends a camera drag or
            // lands on a GUI panel.
            if (aiPlayer == null && Input.GetMouseButtonUp(0) && !bMouseDrag && !bPointerOnGUI) {    // マウス左ボタンがクリックされたとき
                // キャラ表示
                if (charManager.SetSelectedUnit()) {
                    // 変なプログラムだけど動く
                } else if (charManager.DisplayProductionWindow()) {
                    AppSound.instance.SE_OK.Play();
                    // 生成可能リスト表示
                    GameState.ChangeState(GameState.States.ProductionWindow);
                    // Candidate 0 is preselected so that the details panel shows the first
                    // candidate right away.
                    selectedCandidateNumber = 0;
                    charManager.DisplayUnitDetails();
                }
            } else if (aiPlayer == null && Input.GetMouseButtonUp(1)) {
                // A right-click in Normal opens the details window only when DisplayUnitDetails
                // reports something to show.
                if (charManager.DisplayUnitDetails()) {
                    AppSound.instance.SE_OK.Play();
                    GameState.ChangeState(GameState.States.UnitDetailsWindow);
                }
            }
        } else if (GameState.IsMoveRange) {
            if (aiPlayer == null && Input.GetMouseButtonUp(0) && !bMouseDrag && !bPointerOnGUI) {
                // 移動マスのいずれかのキャラをクリックして移動を開始
                charManager.CheckMoveTile();
            } else if (aiPlayer == null && IsCancelButtonInput()) {
                // The move tiles are removed before returning to Normal so no highlight is left
                // behind.
                gameMap.RemoveMoveTiles();
                GameState.ChangeState(GameState.States.Normal);
            }
        } else if (GameState.IsMovingUnit) {
            // とくになし
        } else if (GameState.IsUnitMoved) {
            // 移動後、行動範囲表示
            if (aiPlayer == null) {
                // Runs on each frame that the state stays UnitMoved.
                charManager.SetActionTiles();
            }
        } else if (GameState.IsActionRange) {
            if (aiPlayer == null && Input.GetMouseButtonUp(0) && !bMouseDrag && !bPointerOnGUI) {
                //アクションタイルの上でクリックされたとき
                //行動可能なタイルの上でクリックされた場合動いて行動
                //それ以外の場所でクリックされた場合は待機
                if (charManager.StandBy()) {
                    if (!charManager.GetMagicSpotPower()) {
                        AppSound.instance.SE_OK.Play();
                    }
                    GameState.ChangeState(GameState.States.Normal);
                } else if (charManager.SetEffectTiles()) {
                    bOnChangingState = true;
                } else {
                    AppSound.instance.SE_IMPROPER.Play();
                }
            } else if (aiPlayer == null && IsCancelButtonInput()) {
                // Cancel steps back one level: ActionRange returns to MoveRange here, and
                // EffectRange returns to ActionRange below.
                charManager.ReturnMoveRangeState();
            }
        } else if (GameState.IsEffectRange) {
            if (aiPlayer == null) {
                if (bOnChangingState || gameMap.IsMapCursorPositionChanged()) {
                    // もしゲームの状態が変わったかマップカーソルがが動いたなら情報パネルを更新
                    charManager.DisplayActionDetails();
                    bOnChangingState = false;
                }
            }
            if (aiPlayer == null && Input.GetMouseButtonUp(0) && !bMouseDrag && !bPointerOnGUI) {
                //効果範囲の敵タイルの上でクリックされたとき効果発動
                if (charManager.Act()) {
                }
            } else if (aiPlayer == null && IsCancelButtonInput()) {
                charManager.ReturnActionRangeState();
            }
        } else if (GameState.IsActingUnit) {
            // とくになし
        } else if (GameState.IsUnitActed) {
            // 被攻撃側はダメージ表示を優先する，ので数字が出なくなったらアニメーションを停止する
            if (damageNumberCanvasRoot.transform.childCount == 0) {
                charManager.selectedUnit.GetComponent<Animator>().SetBool("Act", false);
                if (charManager.CheckDeadUnits()) {
                    // そのマスでは幽霊になるが仕方ない
                } else {
                    charManager.CheckCounterAttack();
                    GameState.ChangeState(GameState.States.CounterAttack);
                }
            }
        } else if (GameState.IsCounterAttack) {
            // 被反撃側はダメージ表示を優先する，ので数字が出なくなったらアニメーションを停止する
            if (damageNumberCanvasRoot.transform.childCount == 0) {
                // A counterattack is tried first, then deaths are checked. Only when neither
                // happens is the acting unit finished, the state returned to Normal and the
                // summoners checked.
                if (charManager.CounterAttack()) {
                    // 反撃したキャラが同じマスに移動するかもしれない
                    // 反撃エフェクトの発生が遅れるが仕方ない
                } else if (charManager.CheckDeadUnits()) {
                    // AI側は先に殺しておくことにする
                } else {
                    // 反撃しない・反撃駒が倒れなければ行動不能になる
                    if (charManager.selectedUnit != null) {
                        charManager.GetMagicSpotPower();
                        charManager.selectedUnit.SetFinishedState(true);
                    }
                    GameState.ChangeState(GameState.States.Normal);

                    // サモナーが倒れたかどうかの確認
                    CheckSummonerLife();
                    if (battleResult != BattleResult.NotYet) {
                        // 勝利した，まだは何も書かない
                        battleResultText.text = battleResult.GetText();
                        battleResultText.transform.parent.gameObject.SetActive(true);
                        // Rich text is not used here; the line shows the difficulty and map size
                        // chosen in the menu.
                        battleChoiceText.text = string.Format("難易度－{0}　　マップ－{1}",
                            GameControl.difficultyChoice.GetText(), GameControl.mapSizeChoice.GetText());
                        battleChoiceText.transform.parent.gameObject.SetActive(true);
                        battleResult.GetSE().Play();
                        GameState.ChangeState(GameState.States.BattleResult);
                        // BattleResult accepts a click only after this 5-second wait, so an early
                        // click cannot leave the result screen.
                        StartWait(5.0f);
                    }
                }
            }
        } else if (GameState.IsCounterAttacking) {
            // とくになし
        } else if (GameState.IsUnitDetailsWindow) {
            // Any left or right release closes the window; aiPlayer is not checked, so this also
            // works during an AI turn.
            if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1)) {
                AppSound.instance.SE_CANCEL.Play();
                HideUnitDetailsPanel();
                GameState.ChangeState(GameState.States.Normal);
            }
        } else if (GameState.IsProductionWindow) {
            // && binds tighter than ||, so this reads (AI and wait over) or (human and left
            // click). bWaitCheck stays true after any finished wait, so the AI confirms at once
            // unless a new StartWait has cleared it.
            if (aiPlayer != null && bWaitCheck || aiPlayer == null && Input.GetMouseButtonUp(0)) {
                // 生成可能キャラをクリック
                charManager.ProduceChosenUnit(charManager.displayedUnit);
                HideUnitDetailsPanel();
                productionPanelRoot.SetActive(false);
                GameState.ChangeState(GameState.States.Normal);
            } else if (aiPlayer == null && IsCancelButtonInput()) {
                HideUnitDetailsPanel();
                productionPanelRoot.SetActive(false);
                GameState.ChangeState(GameState.States.Normal);
            }
        } else if (GameState.IsBattleResult) {
            if (bWaitCheck && Input.GetMouseButtonUp(0)) {
                AppSound.instance.SE_OK.Play();
                Debug.Log(string.Format("End Game"));
                // Loads the title scene by name; that scene must be in the build settings.
                Application.LoadLevel("MenuTitle");
            }
        } else if (GameState.IsTurnStart) {
            // ターン開始時間が過ぎたら開始
            if (bWaitCheck) {
                // ターンを示すUIを消す
                teamTurnImage.gameObject.SetActive(false);
                GameState.ChangeState(GameState.States.Normal);
            }
        } else if (GameState.IsEnemyActionRange) {
            // These two states check no aiPlayer. Each click toggles between an enemy unit's
            // action tiles and its move route, and cancel clears the tiles and returns to Normal.
            if (Input.GetMouseButtonUp(0) && !bMouseDrag && !bPointerOnGUI) {
                gameMap.RemoveActionTiles();
                charManager.SetMoveRange();  // 敵の動く経路を表示
                gameMap.SetMoveTiles(charManager.moveRouteList);
                AppSound.instance.SE_OK.Play();
                GameState.ChangeState(GameState.States.EnemyMoveRange);
            } else if (IsCancelButtonInput()) {
                gameMap.RemoveActionTiles();
                GameState.ChangeState(GameState.States.Normal);
            }
        } else if (GameState.IsEnemyMoveRange) {
            if (Input.GetMouseButtonUp(0) && !bMouseDrag && !bPointerOnGUI) {
                gameMap.RemoveMoveTiles();
                charManager.SetActionTiles();  // 敵の攻撃パターンを表示
                AppSound.instance.SE_OK.Play();
                GameState.ChangeState(GameState.States.EnemyActionRange);
            } else if (IsCancelButtonInput()) {
                gameMap.RemoveMoveTiles();
                GameState.ChangeState(GameState.States.Normal);
            }
        }

        /*/// カメラの移動
        //
        //  ドラッグされたなら移動
        //  グリッドの端をドラッグで移動
        //  ホイールでズーム
        ////*/
        Vector3 mousePos = Input.mousePosition;         // マウスの位置
        Vector3 cameraPos = goMainCamera.transform.position;    // カメラの現在位置

        // ターン切り替わり時の移動
        if (targetPosToMoveCamera != Vector3.zero) {
            ObjectToScreenCenter();
        }// それ以外はプレイヤー操作
        else if (aiPlayer == null && !GameState.IsMenuWindow &&
            !GameState.IsUnitDetailsWindow && !GameState.IsProductionWindow) {
            MoveCamera(mousePos, cameraPos);

            ZoomCamera();

            // インフォパネル・ミニマップパネルの範囲にマウスがいるかチェック
            if (mousePos.x <= rectInfoPanel.rect.width && mousePos.y <= rectInfoPanel.rect.height ||
                    (mousePos.x >= Screen.width - rectMiniMapPanel.rect.width &&
                        mousePos.y <= rectMiniMapPanel.rect.height) ||
                    (tutorialPanel.activeSelf && mousePos.x <= rectTutorialPanel.rect.width &&
                        rectTutorialPanel.anchoredPosition.y <= mousePos.y &&
                        mousePos.y <= rectTutorialPanel.anchoredPosition.y + rectTutorialPanel.rect.height)) {
                bPointerOnGUI = true;
            } else {
                bPointerOnGUI = false;
            }

            // マップカーソルをマウスポインタ近くに移動させる
            if (!bPointerOnGUI && !bMouseDrag) {
                SetMapCursorByMouse(mousePos);
            }
        } else {  // AIターン中はポインティングデバイスが関係ない操作なので
            // Clearing this keeps a press made before an AI turn from becoming a drag later.
            bMouseButtonDown = false;
        }

        // ボタンの制御
        if (aiPlayer == null && GameState.IsNormal) {
            nextTurnButton.interactable = true;
            menuButton.interactable = true;
            unactedUnitButton.interactable = true;
        } else {
            nextTurnButton.interactable = false;
            menuButton.interactable = false;
            unactedUnitButton.interactable = false;
        }

        // チュートリアルパネルは消しても状態を保持する
        if (SavableSingleton<SaveData>.Instance.TutorialOn && aiPlayer == null) {
            this.tutorialPanel.SetActive(true);
        } else {
            this.tutorialPanel.SetActive(false);
        }

        // The info text and the debug text are rebuilt every frame, whatever the state.
        DisplayInfoText();

        DisplayDebugText();
    }

    // AI戦のプレイヤーターン開始時に呼び出されるカメラ位置調整
    void ObjectToScreenCenter() {
        // InverseTransformPoint gives the target in camera space. Translating by its x and y only
        // moves the camera in its own view plane, so the target lands at screen centre without
        // changing the camera's distance along its view axis.
        Vector3 distance = goMainCamera.transform.InverseTransformPoint(targetPosToMoveCamera);

        goMainCamera.transform.Translate(new Vector3(distance.x, distance.y, 0));

        targetPosToMoveCamera = Vector3.zero;
    }

    /// <summary>
    /// カメラの移動に関する制御を行います
    /// </summary>
    /// <param name="mousePos">マウスの位置</param>
    /// <param name="cameraPos">カメラの現在位置</param>
    void MoveCamera(Vector3 mousePos, Vector3 cameraPos) {
        // The limits come from the position at the start of the frame, before the edge, drag and
        // key moves below are applied.
        CheckCameraLimit(cameraPos);

        // フルスクリーンモードならばスクリーンの端にマウスが来た方向にカメラを移動させる
        if (bFullScreenMode) {
            // The edge band is 5 pixels wide, and the speed is 30 units per second scaled by frame
            // time.
            int borderWidth = 5;
            float cameraSpeed = 30 * Time.deltaTime;
            Vector3 scrollMove;
            scrollMove = new Vector3();
            if (!bCameraLimit[(int)Direction.Left] && mousePos.x < borderWidth) {
                scrollMove.x -= cameraSpeed;
            }
            if (!bCameraLimit[(int)Direction.Right] && mousePos.x > Screen.width - borderWidth) {
                scrollMove.x += cameraSpeed;
            }
            if (!bCameraLimit[(int)Direction.Down] && mousePos.y < borderWidth) {
                scrollMove.y -= cameraSpeed;
            }
            if (!bCameraLimit[(int)Direction.Up] && mousePos.y > Screen.height - borderWidth) {
                scrollMove.y += cameraSpeed;
            }

            // Scaling by orthographicSize makes edge scrolling faster when zoomed out; at size 10
            // the 30 units per second become 30 * 0.7 = 21.
            scrollMove *= mainCamera.orthographicSize * 0.07f;

            goMainCamera.transform.Translate(scrollMove);
        }

        // ドラッグ開始位置
        if (Input.GetMouseButtonDown(0)) {
            oldMousePos = mousePos;   // oldMousePosにこの時のマウスポインタの位置を代入
            bMouseButtonDown = true;
        }

        // マウスがドラッグされたときの処理
        if (bMouseButtonDown && Input.GetMouseButton(0)) {
            MoveCameraByDrag(mousePos);     // MouseDrug
        } else {
            bMouseDrag = false;
            bMouseButtonDown = false;
        }

        // マップ外枠までスライド移動
        float cameraX = Input.GetAxis("Horizontal") * 1f;
        float cameraY = Input.GetAxis("Vertical") * 1f;

        if (bCameraLimit[(int)Direction.Left] && cameraX < 0f) { cameraX = 0f; }
        if (bCameraLimit[(int)Direction.Right] && cameraX > 0f) { cameraX = 0f; }
        if (bCameraLimit[(int)Direction.Down] && cameraY < 0f) { cameraY = 0f; }
        if (bCameraLimit[(int)Direction.Up] && cameraY > 0f) { cameraY = 0f; }

        goMainCamera.transform.Translate(cameraX, cameraY, 0);
    }

    void CheckCameraLimit(Vector3 cameraPos) {
        // All four flags are cleared first, so a direction stays blocked only while the camera is
        // past its bound.
        for (int i = 0; i < bCameraLimit.Length; i++) {
            bCameraLimit[i] = false;
        }
        // The map is viewed at an angle, so left and right are judged by x+z against the
        // right-hand corner. The vertical bounds use per-row and per-column factors and the
        // top-corner tile height around a base of 85.
        if ((cameraPos.x + cameraPos.z) < 0) {
            bCameraLimit[(int)Direction.Left] = true;  // 左
        } else if ((cameraPos.x + cameraPos.z) > gameMap.borderPosition[(int)Direction.Right].x + gameMap.borderPosition[(int)Direction.Right].z) {
            bCameraLimit[(int)Direction.Right] = true;  // 右
        }
        if (cameraPos.y < 85 - gameMap.RowSize * 1.0f * 0.925f) {
            bCameraLimit[(int)Direction.Down] = true;  // 下
        } else if (cameraPos.y > 85 + (gameMap.ColumnSize * 1.0f * 0.928f + gameMap.GetHeight(new MapPosition(0, gameMap.ColumnSize - 1)) * 0.74f)) {
            bCameraLimit[(int)Direction.Up] = true;  // 上
        }
    }

    void ZoomCamera() {
        // マウスホイールのスクロールを取得
        float cameraZoom = Input.GetAxis("Mouse ScrollWheel") * MouseScrollWheelRate;

        // The cast truncates toward zero: an axis of 0.1 times a rate of 5 gives 0.5, which
        // becomes 0, so that wheel step does not zoom.
        mainCamera.orthographicSize -= (int)cameraZoom;

        // 拡大縮小：最小・最大値を決めておく
        if (mainCamera.orthographicSize < MinCameraOrthoSize) {
            mainCamera.orthographicSize = MinCameraOrthoSize;
        } else if (mainCamera.orthographicSize > MaxCameraOrthoSize) {
            mainCamera.orthographicSize = MaxCameraOrthoSize;
        }
    }

    void SetMapCursorByMouse(Vector3 mousePos) {
        // Uses Camera.main, the camera tagged MainCamera, rather than the mainCamera field.
        Ray ray = Camera.main.ScreenPointToRay(mousePos);
        int layerMask = 1 << LayerMask.NameToLayer("Terrain"); // UnityEngine.Terrainと衝突するのを防ぐ
        RaycastHit rayHit;  // レイが衝突した位置の情報

        // With an infinite range, the nearest terrain block under the pointer is hit however far
        // it is.
        if (Physics.Raycast(ray, out rayHit, Mathf.Infinity, layerMask)) {
            // 地形を構成するブロックにカーソルが指された

            GameObject tmpTile = rayHit.collider.gameObject;

            if (tmpTile.layer == LayerMask.NameToLayer("Terrain")) {    // Terrainレイヤーのオブジェクトか
                Terrain tmpTerrain = null;

                // Each terrain tag maps to its own component type, and every one is used as a
                // Terrain for its mapPos.
                switch (tmpTile.tag) {
                    case "Terrain_Grass":
                        tmpTerrain = tmpTile.GetComponent<Grass>();
                        break;
                    case "Terrain_Soil":
                        tmpTerrain = tmpTile.GetComponent<Soil>();
                        break;
                    case "Terrain_Boardlined":
                        tmpTerrain = tmpTile.GetComponent<Boardlined>();
                        break;
                    case "Terrain_Sand":
                        tmpTerrain = tmpTile.GetComponent<Sand>();
                        break;
                    case "Terrain_SteelPlate":
                        tmpTerrain = tmpTile.GetComponent<SteelPlate>();
                        break;
                    case "Terrain_Pond":
                        tmpTerrain = tmpTile.GetComponent<Pond>();
                        break;
                    case "Terrain_Lava":
                        tmpTerrain = tmpTile.GetComponent<Lava>();
                        break;
                    case "Terrain_ProductionBase":
                        tmpTerrain = tmpTile.GetComponent<ProductionBase>();
                        break;
                    case "Terrain_MagicSpot":
                        tmpTerrain = tmpTile.GetComponent<MagicSpot>();
                        break;
                    default:
                        Debug.Log("Terrain Object Error");
                        break;
                }

                gameMap.SetMapCursor(tmpTerrain.mapPos);
            }
        }
    }

    /// <summary>
    /// 右上に表示されている，マップカーソルが指しているマスの情報を表示します
    /// </summary>
    void DisplayInfoText() {
        MapPosition info = gameMap.GetMapCursor();
        // 高さ
        string heightText = string.Format("{0}<size=20>h</size>\n",
            gameMap.GetHeight(info));
        heightInfoText.text = heightText;

        // キャラクター
        heightText = string.Empty;
        // The three entries follow the UnitClassAttribute.Types order used in the terrain text
        // below. The unit's own attribute is highlighted and the others are greyed out; with no
        // unit, all stay white.
        string[] textColors = new string[] { "#FFFFFFFF", "#FFFFFFFF", "#FFFFFFFF" };
        BaseCharacter tmpChar = charManager.GetUnit(info);
        // A UnityEngine.Object converts to false when null or destroyed, so an empty tile skips
        // the unit text and leaves all three colours white.
        if (tmpChar) {
            string teamColor = tmpChar.team.GetTextColor();
            heightText += string.Format("<color={0}><b>{1}</b></color>\n",
                teamColor, tmpChar.className);
            heightText += string.Format("<size=17>{0}　{1}</size>", tmpChar.individuality.GetTypeName(Individuality.Index.Advantage),
                tmpChar.individuality.GetTypeName(Individuality.Index.Disadvantage));
            for (int i = 0; i < textColors.Length; i++) {
                string tmpColor;
                if (i == (int)tmpChar.attribute.Type) {
                    tmpColor = "#FFFF99FF";
                } else {
                    tmpColor = "#C0C0C0";
                }
                textColors[i] = tmpColor;
            }
        }
        unitInfoText.text = heightText;

        // 地形
        Terrain terrain = gameMap.GetTerrain(info);

        heightText = string.Empty;

        heightText += string.Format("{0}\n", terrain.TypeName);
        // Placeholders 6 to 8 take the colours, so each attribute line uses its matching
        // textColors slot; a Wild unit highlights only the Wild line and greys the other two.
        heightText += string.Format("<color={6}>{0}：{1}%</color>\n<color={7}>{2}：{3}%</color>\n<color={8}>{4}：{5}%</color>",
            Wild.name, terrain.wildEffect,
            Civilization.name, terrain.civilizationEffect,
            Fantasy.name, terrain.fantasyEffect, textColors[(int)UnitClassAttribute.Types.Wild], textColors[(int)UnitClassAttribute.Types.Civilization], textColors[(int)UnitClassAttribute.Types.Fantasy]);

        terrainInfoText.text = heightText;
    }

    /// <summary>
    /// 左上に表示するデバッグ用テキストを更新します
    /// </summary>
    void DisplayDebugText() {
        MapPosition pos = gameMap.GetMapCursor();
        // Cleared first so lines do not pile up across frames; the AI state and selected unit
        // lines are added only when present.
        debugText.text = string.Empty;
        debugText.text += "行:" + pos.Row.ToString() + " 列:" + pos.Column.ToString() + "\n";
        debugText.text += "高さ:" + gameMap.GetHeight(pos).ToString() + "\n";
        debugText.text += "ターン:" + gameTurn.ToString() + " " + currentTurnTeam.ToString() + "\n";
        debugText.text += GameState.state.ToString() + "\n";
        if (aiPlayer != null) {
            debugText.text += string.Format("AI:{0}\n", aiPlayer.State);
        }
        if (charManager.selectedUnit) {
            debugText.text += charManager.selectedUnit.className + "\n";
        }
    }

    /// <summary>
    /// Spawns the number at the unit's world position under damageNumberCanvasRoot and tweens it 4
    /// units up over 1.5 seconds. When the tween ends, iTween calls DestroyDamageNumber on this
    /// object with the number as argument; the attack states wait until all of these are gone.
    /// </summary>
    public void DisplayUnitDamage(BaseCharacter unit, int damage) {
        // BaseCharacter unit                   ダメージを受けるキャラ
        // 表示するダメージの数字               int damage

        Vector3 displayPos = unit.gameObject.transform.position;
        GameObject go = Instantiate(this.damageNumberCanvasPrefab) as GameObject;
        // Passing false keeps the prefab's local values; the world position is set afterwards.
        go.transform.SetParent(this.damageNumberCanvasRoot.transform, false);
        // The prefab must have a direct child named Text holding a Text component.
        Text text = go.transform.FindChild("Text").GetComponent<Text>();
        text.text = damage.ToString();

        go.transform.position = displayPos;

        iTween.MoveBy(go, iTween.Hash("y", 4, "time", 1.5f, "oncomplete", "DestroyDamageNumber", "onCompleteTarget", this.gameObject, "oncompleteparams", go));
    }

    void DestroyDamageNumber(GameObject go) {
        // iTween finds this method by name through onCompleteTarget, so renaming it stops the
        // numbers from being destroyed and leaves the attack states waiting.
        Destroy(go);
    }

    void MoveCameraByDrag(Vector3 mousePos) {
        // Old minus new, so the camera moves opposite to the pointer, as if the map were being
        // dragged.
        Vector3 cameraMove = oldMousePos - mousePos;
        // Until a drag starts, oldMousePos stays at the press point, so the 5-pixel threshold is
        // measured from where the button went down.
        if (!bMouseDrag && cameraMove.magnitude < 5f) { return; }    // 一定の距離から動き始める
        if (cameraMove.magnitude < 0.00001f) { return; } // No.135: NotAValid Quaternion

        if ((bCameraLimit[(int)Direction.Left] && cameraMove.x < 0f) ||
                (bCameraLimit[(int)Direction.Right] && cameraMove.x > 0f)) {
            // マップサイズを超える移動を抑制
            cameraMove.x = 0f;
        }
        if ((bCameraLimit[(int)Direction.Down] && cameraMove.y < 0f) ||
                (bCameraLimit[(int)Direction.Up] && cameraMove.y > 0f)) {
            // マップサイズを超える移動を抑制
            cameraMove.y = 0f;
        }
        // A 50-pixel drag moves the camera 5 units along its local axes.
        Vector3 moveDistance = cameraMove / 10f;

        goMainCamera.transform.Translate(moveDistance);

        bMouseDrag = true;
        // After a drag step, the next delta is measured from this frame's position.
        oldMousePos = mousePos;
    }

    bool IsCancelButtonInput() {
        // Plays the cancel sound itself, so callers only change state. Every call on the same
        // frame sees the same right-button release.
        if (Input.GetMouseButtonUp(1)) {
            AppSound.instance.SE_CANCEL.Play();
            return true;
        }
        return false;
    }

    public void GoToNextTurn() {
        // 全キャラ行動未実行に戻す
        charManager.ResetAllFinishedUnits();
        gameMap.SpawnMagicSpot(this.charManager, false);

        // ターンを移して表示
        if (this.currentTurnTeam == Team.LeftSide) {
            this.currentTurnTeam = Team.RightSide;
        } else if (this.currentTurnTeam == Team.RightSide) {
            this.currentTurnTeam = Team.LeftSide;
            this.gameTurn++;
        }

        // The tutorial page moves on only for a human turn.
        if (player[(int)currentTurnTeam].AIPlayer == null) {
            tutorial.SetCurrentTurnPage();
        }

        teamTurnText.text = string.Empty;
        teamTurnText.text += string.Format("ターン {0}\n", gameTurn);
        // Rich text colours the team name with the team's own text colour.
        teamTurnText.text += string.Format("<color={1}>{0}の陣</color>", this.currentTurnTeam.DisplayName(), this.currentTurnTeam.GetTextColor());
        GameState.ChangeState(GameState.States.TurnStart);
        teamTurnImage.gameObject.SetActive(true);
        AppSound.instance.SE_TURN_START.Play();
        StartWait(1.2f);
    }

    public void EnterProductionPanel(int number) {
        // 生成キャラの情報を記録
        selectedCandidateNumber = number;
        charManager.DisplayUnitDetails();  // 生成キャラの説明パネルを表示
    }

    public void OnInfoPanel(bool isEntering) {
        if (isEntering) {
        } else {
        }
    }

    public int GetSummonerLife(Team team) {
        return summonerLife[(int)team];
    }

    /// <summary>
    /// サモナーの命数表示と内部管理用変数の操作
    /// </summary>
    /// <param name="team">操作する陣営</param>
    /// <param name="value">操作する値</param> 
    /// <param name="bDecrease">命数を絶対値指定ではなく減量するならtrue</param>
    public void SetSummonerLife(Team team, int value, bool bDecrease = true) {
        // Life can go below zero; the label shows the raw value. Example: life 1 decreased by 2
        // shows -1, which CheckSummonerLife treats as defeat.
        if (bDecrease) {
            summonerLife[(int)team] -= value;
        } else {
            summonerLife[(int)team] = value;
        }
        lifeText[(int)team].text = summonerLife[(int)team].ToString();
    }

    /// <summary>
    /// 勝敗の確認
    /// サモナーの命数内部変数を検査
    /// </summary>
    void CheckSummonerLife() {
        // Draw is tested first, so both sides falling in one action is not reported as a loss. If
        // neither side is down, battleResult keeps its previous value.
        if (summonerLife[(int)Team.LeftSide] <= 0 &&
         summonerLife[(int)Team.RightSide] <= 0) {
            battleResult = BattleResult.Draw;
        } else if (summonerLife[(int)Team.LeftSide] <= 0) {
            battleResult = BattleResult.Lose;
        } else if (summonerLife[(int)Team.RightSide] <= 0) {
            battleResult = BattleResult.Win;
        }
    }

    /// <summary>
    /// 各陣営の現在のユニット総数を表示します。
    /// </summary>
    public void DisplayUnitNumber() {
        // Shows current / max for each side, such as "2 / 4"; call it again after either count
        // changes.
        string tmp = string.Format("{0} / {1}", charManager.unitNumber[(int)Team.LeftSide], charManager.maxUnitNumber[(int)Team.LeftSide]);
        unitNumberText[(int)Team.LeftSide].text = tmp;
        tmp = string.Format("{0} / {1}", charManager.unitNumber[(int)Team.RightSide], charManager.maxUnitNumber[(int)Team.RightSide]);
        unitNumberText[(int)Team.RightSide].text = tmp;
    }

    public void DisplayGradePower() {
        // Shows the grade power number for each side; call it again after either value changes.
        string tmp = string.Format("{0}", charManager.unitClassGradePower[(int)Team.LeftSide]);
        gradePowerText[(int)Team.LeftSide].text = tmp;
        tmp = string.Format("{0}", charManager.unitClassGradePower[(int)Team.RightSide]);
        gradePowerText[(int)Team.RightSide].text = tmp;
    }

    /// <summary>
    /// ミニマップ上にユニットやカーソルを表すオブジェクトを生成する
    /// </summary>
    /// <param name="isCursor">カーソルを生成するならtrue</param> 
    /// <returns>生成したUIオブジェクトのImageコンポーネントの参照。</returns>
    public Image CreateMiniMapObject(bool isCursor = false) {
        GameObject go;
        if (isCursor) {
            go = Instantiate(miniMapCursorImagePrefab) as GameObject;
        } else {
            go = Instantiate(miniMapObjectImagePrefab) as GameObject;
        }
        // Passing false keeps the prefab's local layout inside the minimap image.
        go.transform.SetParent(miniMapImage.gameObject.transform, false);
        RectTransform MiniMapRectTransform = miniMapImage.gameObject.GetComponent<RectTransform>();
        // One tile's side in UI units: a 280-wide minimap over a 14-row map gives 20, so each
        // marker covers one tile. RowSize alone is used because the map is square.
        float sideLength = MiniMapRectTransform.rect.width / gameMap.RowSize;
        RectTransform rectGoTransform = go.GetComponent<RectTransform>();
        rectGoTransform.sizeDelta = new Vector2(sideLength, sideLength);

        return go.GetComponent<Image>();
    }

    /// <summary>
    /// 詳細ウィンドウを消す
    /// 見えていてもそうじゃなくても
    /// </summary>
    void HideUnitDetailsPanel() {
        // Deactivating an already inactive panel changes nothing, so callers need not check first.
        tooltipPanel.SetActive(false);
        unitDetailsPanel.SetActive(false);
    }

    public void StartWait(float waitTime) {
        // Cleared before the coroutine starts so a check on the same frame already sees the wait.
        // With overlapping waits, each one sets the flag true when it ends, so the shortest ends
        // the wait.
        bWaitCheck = false;
        StartCoroutine(WaitForIt(waitTime));
    }

    IEnumerator WaitForIt(float waitTime) {
        // WaitForSeconds uses scaled time, so the wait stretches when Time.timeScale is lowered.
        yield return new WaitForSeconds(waitTime);

        bWaitCheck = true;
    }
}
