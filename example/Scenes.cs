// The engine's part: builds the objects of the game's two scenes ("MenuTitle" and "GameMapScene")
// and their prefabs in code, with the Inspector values and the UI wiring that Unity's scene files
// would hold. Sprites and textures are blank placeholders.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Every terrain prefab gets this layer, and Driver.Start names it "Terrain".
    /// </summary>
    public const int TerrainLayer = 8;
    /// <summary>
    /// World units per map cell. GameMap and the terrain colliders use it, and Driver.Mark divides
    /// by it to turn tile positions back into cells.
    /// </summary>
    public const int MapTileScale = 4;

    /// <summary>What the commands reach in the scene now loaded.</summary>
    public static readonly Dictionary<string, Button> Buttons = new Dictionary<string, Button>();
    /// <summary>
    /// Keys are the command words "size", "level" and "scene", filled only when the title scene is
    /// built.
    /// </summary>
    public static readonly Dictionary<string, Toggle[]> ToggleGroups = new Dictionary<string, Toggle[]>();
    /// <summary>The UI elements that show a tooltip, by their UINames name.</summary>
    public static readonly Dictionary<string, GameObject> TipElements = new Dictionary<string, GameObject>();
    /// <summary>
    /// Reassigned by BuildOptionPanel on every build, since both scenes build an option panel.
    /// </summary>
    public static Slider BgmSlider, SeSlider;
    public static Toggle TutorialToggle;
    public static Tooltip Tooltip;
    /// <summary>
    /// Stays null while the title scene is loaded, which makes Driver's "candidate" command report
    /// no panel.
    /// </summary>
    public static GameControl GameControl;

    public static void Build(string sceneName)
    {
        // The tables are cleared first so commands can reach only the objects of the scene being
        // built, not those of the previous one.
        Buttons.Clear();
        ToggleGroups.Clear();
        TipElements.Clear();
        GameControl = null;
        // The sound manager object is created only when no object of that name is found, so
        // rebuilding a scene does not make a second one.
        if (!GameObject.Find("zFoxSoundManager")) {
            new GameObject("zFoxSoundManager", typeof(zFoxSoundManager), typeof(AppSound), typeof(zFoxDontDestroyOnLoad), typeof(ApplicationStartup));
        }
        // Any other scene name builds nothing besides the sound manager.
        if (sceneName == "MenuTitle") {
            BuildMenuTitle();
        } else if (sceneName == "GameMapScene") {
            BuildGameMapScene();
        }
    }

    static void BuildMenuTitle()
    {
        // A full-screen canvas of 1280 by 720.
        GameObject canvas = Ui("Canvas", null, Screen.width, Screen.height);
        MenuTitle title = new GameObject("MenuTitle").AddComponent<MenuTitle>();
        title.menuListPanel = Ui("Menu List Panel", canvas, 400, 300);
        // The fade image and the settings panel start inactive. The start button and all three
        // toggle groups under the panel stay unreachable until "newgame" shows it.
        title.fadeImage = Ui("Fade Image", canvas, Screen.width, Screen.height, false).AddComponent<Image>();
        title.newGameSettingsImage = Ui("New Game Settings Image", canvas, 800, 500, false);
        title.mapSizeToggles = Toggles("Map Size Toggle", title.newGameSettingsImage, 3);
        title.difficultyToggles = Toggles("Difficulty Toggle", title.newGameSettingsImage, 3);
        title.situationToggles = Toggles("Situation Toggle", title.newGameSettingsImage, 4);
        ToggleGroups["size"] = title.mapSizeToggles;
        ToggleGroups["level"] = title.difficultyToggles;
        ToggleGroups["scene"] = title.situationToggles;
        // The three difficulty toggles take the three UINames values counted up from
        // DifficultyEasyToggle as their tooltip keys.
        for (int i = 0; i < title.difficultyToggles.Length; i++) { Tip(UINames.DifficultyEasyToggle + i, title.difficultyToggles[i]); }
        // The option behaviour sits on the same object as MenuTitle and is wired to the shared
        // menu list panel.
        MenuOption option = title.gameObject.AddComponent<MenuOption>();
        BuildOptionPanel(option, title.menuListPanel, canvas);
        // The first argument is the command word Driver looks up; the second is the object name.
        AddButton("newgame", "New Game Button", title.menuListPanel, title.DisplayNewGameSettings);
        AddButton("option", "Option Button", title.menuListPanel, option.DisplayOptionPanel);
        AddButton("quit", "Quit Button", title.menuListPanel, title.QuitGame);
        AddButton("start", "Start Button", title.newGameSettingsImage, title.StartNewGame);
        Tooltip = BuildTooltip(canvas);
    }

    static void BuildOptionPanel(MenuOption option, GameObject menuListPanel, GameObject canvas)
    {
        option.menuListPanel = menuListPanel;
        // The option panel starts hidden. Its sliders, toggle and close button are refused by
        // Driver until "option" opens it.
        option.optionPanel = Ui("Option Panel", canvas, 500, 300, false);
        BgmSlider = Ui("BGMSlider", option.optionPanel, 300, 20).AddComponent<Slider>();
        BgmSlider.onValueChanged.AddListener(option.ChangeBGMSlider);
        SeSlider = Ui("SESlider", option.optionPanel, 300, 20).AddComponent<Slider>();
        SeSlider.onValueChanged.AddListener(option.ChangeSESlider);
        // A single toggle is renamed so its name drops the " 0" that Toggles appends.
        TutorialToggle = Toggles("Tutorial Toggle", option.optionPanel, 1)[0];
        TutorialToggle.name = "Tutorial Toggle";
        TutorialToggle.onValueChanged.AddListener(option.SwitchTutorialToggle);
        AddButton("close", "Close Button", option.optionPanel, option.CloseOptionPanel);
    }

    static Tooltip BuildTooltip(GameObject canvas)
    {
        // The tooltip starts hidden. Its rect is its own transform, and its text is a child label.
        GameObject go = Ui("Tooltip", canvas, 300, 80, false);
        Tooltip tooltip = go.AddComponent<Tooltip>();
        tooltip.tooltipText = Label("Tooltip Text", go);
        tooltip.tooltipRect = (RectTransform)go.transform;
        return tooltip;
    }

    static void BuildGameMapScene()
    {
        GameObject cameraObject = new GameObject("Main Camera");
        // The tag lets Camera.main find this camera; Driver's TileOnScreen and Board depend on
        // that.
        cameraObject.tag = "MainCamera";
        Camera camera = cameraObject.AddComponent<Camera>();
        // Starts at size 60, the same as MaxCameraOrthoSize below, so the view opens at its
        // widest.
        camera.orthographicSize = 60;
        cameraObject.transform.rotation = Quaternion.Euler(60, -45, 0);
        cameraObject.transform.position = new Vector3(36, 78, -28);

        GameObject canvas = Ui("Canvas", null, Screen.width, Screen.height);
        GameObject prefabs = new GameObject("Prefabs");
        // Inactive parent for every template below, so the templates themselves stay hidden in the
        // scene.
        prefabs.SetActive(false);

        GameObject controlObject = new GameObject("GameControl");
        // The control object stays inactive while the fields below are filled, and is activated as
        // the very last step of the build.
        controlObject.SetActive(false);
        GameControl gc = controlObject.AddComponent<GameControl>();
        CharacterManager charManager = controlObject.AddComponent<CharacterManager>();
        gc.tutorial = controlObject.AddComponent<Tutorial>();
        GameControl = gc;

        gc.MapSideSize = 10;
        gc.MouseScrollWheelRate = 20;
        // Zoom is limited to orthographic sizes from 10 to 60, with the scroll wheel scaled by 20.
        gc.MaxCameraOrthoSize = 60;
        gc.MinCameraOrthoSize = 10;
        gc.goMainCamera = cameraObject;
        gc.mainCamera = camera;
        gc.screenCanvas = canvas;
        gc.gameMapPrefab = BuildGameMapPrefab(prefabs);
        gc.debugText = Label("Debug Text", canvas);
        gc.lifeText = new[] { Label("Life Left Text", canvas), Label("Life Right Text", canvas) };
        gc.gradePowerText = new[] { Label("Grade Power Left Text", canvas), Label("Grade Power Right Text", canvas) };
        gc.unitNumberText = new[] { Label("Unit Number Left Text", canvas), Label("Unit Number Right Text", canvas) };
        gc.infoPanel = Ui("Info Panel", canvas, 320, 160);
        gc.heightInfoText = Label("Height Info Text", gc.infoPanel);
        gc.unitInfoText = Label("Unit Info Text", gc.infoPanel);
        gc.terrainInfoText = Label("Terrain Info Text", gc.infoPanel);
        gc.miniMapPanel = Ui("MiniMap Panel", canvas, 220, 220);
        gc.miniMapImage = Ui("MiniMap Image", gc.miniMapPanel, 200, 200).AddComponent<Image>();
        gc.miniMapObjectImagePrefab = Ui("MiniMap Object Image", prefabs, 10, 10);
        gc.miniMapObjectImagePrefab.AddComponent<Image>();
        gc.miniMapCursorImagePrefab = Ui("MiniMap Cursor Image", prefabs, 10, 10);
        gc.miniMapCursorImagePrefab.AddComponent<Image>();

        gc.tutorialPanel = Ui("Tutorial Panel", canvas, 360, 240);
        ((RectTransform)gc.tutorialPanel.transform).anchoredPosition = new Vector2(0, 200);
        Label("Tutorial Text", gc.tutorialPanel);
        // The "page next" and "page prev" keys are what Driver's "page" command builds from its
        // argument.
        AddButton("page next", "Next Page Button", gc.tutorialPanel, gc.tutorial.GoToNextPage);
        AddButton("page prev", "Previous Page Button", gc.tutorialPanel, gc.tutorial.GoToPreviousPage);

        // "quit" and "option" are also title-scene keys. Build clears the table first, so each key
        // names only this scene's button.
        gc.nextTurnButton = AddButton("next", "Next Turn Button", canvas, gc.GoToNextTurn);
        gc.unactedUnitButton = AddButton("unacted", "Unacted Unit Button", canvas, charManager.DisplayUnactedUnit);
        MenuGameMap menu = new GameObject("MenuGameMap").AddComponent<MenuGameMap>();
        menu.menuListPanel = Ui("Game Menu List Panel", canvas, 400, 300, false);
        gc.menuButton = AddButton("menu", "Menu Button", canvas, menu.DisplayMenuList);
        AddButton("return", "Return Button", menu.menuListPanel, menu.ReturnToGame);
        AddButton("title", "Title Button", menu.menuListPanel, menu.ReturnToTitle);
        AddButton("quit", "Quit Button", menu.menuListPanel, menu.QuitGame);
        MenuOption option = menu.gameObject.AddComponent<MenuOption>();
        AddButton("option", "Option Button", menu.menuListPanel, option.DisplayOptionPanel);
        // The in-game option panel reuses the same builder, so the shared slider and toggle fields
        // now point at this scene's controls.
        BuildOptionPanel(option, menu.menuListPanel, canvas);

        gc.actionDetailsPanel = Ui("Action Details Panel", canvas, 500, 150, false);
        gc.actionDetailsLeftText = Label("Action Details Left Text", gc.actionDetailsPanel);
        gc.actionDetailsRightText = Label("Action Details Right Text", gc.actionDetailsPanel);
        gc.unitDetailsPanel = Ui("Unit Details Panel", canvas, 500, 400, false);
        gc.unitDetailsImage = Ui("Unit Details Image", gc.unitDetailsPanel, 100, 100).AddComponent<Image>();
        gc.udClassNameText = Label("UD Class Name Text", gc.unitDetailsPanel);
        // Eight item labels, eight value labels and two individuality labels. The first
        // individuality label carries the advantage tooltip and the second the disadvantage
        // tooltip.
        gc.udItemsText = Labels("UD Item Text", gc.unitDetailsPanel, 8);
        gc.udValuesText = Labels("UD Value Text", gc.unitDetailsPanel, 8);
        gc.udIndividualityText = Labels("UD Individuality Text", gc.unitDetailsPanel, 2);
        gc.udDescriptionText = Label("UD Description Text", gc.unitDetailsPanel);
        for (int i = 0; i < gc.udItemsText.Length; i++) { Tip(UINames.UDAttribute + i, gc.udItemsText[i]); }
        Tip(UINames.UDAdvantage, gc.udIndividualityText[0]);
        Tip(UINames.UDDisadvantage, gc.udIndividualityText[1]);
        // Index 0 is the left side and 1 the right side. Each key is the Left value of UINames
        // plus i.
        for (int i = 0; i < 2; i++) {
            Tip(UINames.LifeLeft + i, gc.lifeText[i]);
            Tip(UINames.GradePowerLeft + i, gc.gradePowerText[i]);
            Tip(UINames.UnitNumberLeft + i, gc.unitNumberText[i]);
        }
        Tip(UINames.HeightInfo, gc.heightInfoText);
        Tip(UINames.TerrainInfo, gc.terrainInfoText);
        // The root starts hidden and holds one panel per unit candidate. Driver's "candidate"
        // command checks that this root is shown.
        gc.productionPanelRoot = Ui("Production Panel Root", canvas, 600, 200, false);
        gc.productionPanels = new GameObject[GameControl.UnitCandidatesNum];
        for (int i = 0; i < gc.productionPanels.Length; i++) {
            gc.productionPanels[i] = Ui("Production Panel " + i, gc.productionPanelRoot, 200, 200);
        }
        gc.teamTurnImage = Ui("Team Turn Image", canvas, 400, 120, false).AddComponent<Image>();
        gc.teamTurnText = Label("Team Turn Text", gc.teamTurnImage.gameObject);
        gc.battleResultText = Label("Battle Result Text", Ui("Battle Result Panel", canvas, 400, 200, false));
        gc.battleChoiceText = Label("Battle Choice Text", Ui("Battle Choice Panel", canvas, 400, 100, false));
        Tooltip = BuildTooltip(canvas);
        // The tooltip built here is also GameControl's tooltip panel.
        gc.tooltipPanel = Tooltip.gameObject;

        GameObject damageNumber = Ui("Damage Number Canvas", prefabs, 100, 50);
        Label("Text", damageNumber);
        gc.damageNumberCanvasPrefab = damageNumber;
        GameObject hpGauge = Ui("HP Gauge Canvas", prefabs, 40, 6);
        Ui("HP Amount Image", hpGauge, 40, 6).AddComponent<Image>();
        gc.hpGaugeCanvasPrefab = hpGauge;
        // The AI player template is built with its AIPlayer component and kept under the inactive
        // prefabs object. AIPlayer.Create instantiates it.
        gc.aiPlayerPrefab = new GameObject("AI Player", typeof(AIPlayer));
        gc.aiPlayerPrefab.transform.SetParent(prefabs.transform);
        charManager.unitPrefab = BuildUnitPrefabs(prefabs);
        // Activated only after every field, prefab and button above has been set.
        controlObject.SetActive(true);
    }

    static GameObject BuildGameMapPrefab(GameObject prefabs)
    {
        GameObject go = Prefab("GameMap", prefabs);
        GameMap gameMap = go.AddComponent<GameMap>();
        gameMap.MapTileScale = MapTileScale;
        gameMap.DistanceFromSurface = 0.5f;
        gameMap.mapCursorPrefab = Prefab("Map Cursor", prefabs);
        gameMap.mapCursorPrefab.AddComponent<MapCursor>();
        gameMap.moveTilePrefab = Prefab("Move Tile", prefabs);
        gameMap.moveTilePrefab.AddComponent<Renderer>();
        gameMap.actionTilePrefab = Prefab("Action Tile", prefabs);
        gameMap.actionTilePrefab.AddComponent<Renderer>();

        // moveCost, wildEffect, civilizationEffect, fantasyEffect, in TerrainType order
        Type[] kinds = { typeof(Grass), typeof(Soil), typeof(Boardlined), typeof(Sand), typeof(SteelPlate),
            typeof(Pond), typeof(Lava), typeof(ProductionBase), typeof(MagicSpot) };
        // One row per kind, in the column order of the comment above. Sand's row, {2, 10, 0, 20},
        // gives a move cost of 2, a wild effect of 10, a civilization effect of 0 and a fantasy
        // effect of 20.
        int[,] values = { { 1, 20, 0, 10 }, { 1, 10, 10, 0 }, { 1, 0, 20, 10 }, { 2, 10, 0, 20 }, { 1, 0, 30, 0 },
            { 3, 0, -10, 20 }, { 5, -20, -10, 30 }, { 1, 10, 10, 10 }, { 1, 0, 0, 0 } };
        gameMap.terrainPrefab = new GameObject[kinds.Length];
        gameMap.wallPrefab = new GameObject[kinds.Length];
        for (int i = 0; i < kinds.Length; i++) {
            // Each terrain prefab is named after its class, tagged "Terrain_" plus that name, and
            // put on layer 8.
            GameObject tile = Prefab(kinds[i].Name, prefabs);
            tile.tag = "Terrain_" + kinds[i].Name;
            tile.layer = TerrainLayer;
            BoxCollider box = tile.AddComponent<BoxCollider>();
            // A 4 by 1 by 4 box centred 0.5 below the origin spans y from -1 to 0, so its top face
            // lies at the tile's own height.
            box.size = new Vector3(MapTileScale, 1, MapTileScale);
            box.center = new Vector3(0, -0.5f, 0);
            tile.AddComponent<Renderer>();
            Terrain terrain = (Terrain)tile.AddComponent(kinds[i]);
            terrain.moveCost = values[i, 0];
            terrain.wildEffect = values[i, 1];
            terrain.civilizationEffect = values[i, 2];
            terrain.fantasyEffect = values[i, 3];
            gameMap.terrainPrefab[i] = tile;
            gameMap.wallPrefab[i] = Prefab(kinds[i].Name + " Wall", prefabs);
            gameMap.wallPrefab[i].AddComponent<Renderer>();
        }
        // The prefab array is indexed by (int)TerrainType here. TerrainType's values must
        // therefore follow the order of the kinds list.
        ProductionBase productionBase = gameMap.terrainPrefab[(int)TerrainType.ProductionBase].GetComponent<ProductionBase>();
        productionBase.teamTexture = new[] { new Texture { name = "Base Blue" }, new Texture { name = "Base Red" } };
        MagicSpot magicSpot = gameMap.terrainPrefab[(int)TerrainType.MagicSpot].GetComponent<MagicSpot>();
        // One texture per magic spot state, in the order off, unit, grade.
        magicSpot.stateTexture = new[] { new Texture { name = "Spot Off" }, new Texture { name = "Spot Unit" }, new Texture { name = "Spot Grade" } };
        return go;
    }

    static GameObject[] BuildUnitPrefabs(GameObject prefabs)
    {
        // maxHitPoint, power, counterAttack, move, jump, minRange, maxRange, effectRange,
        // heightRange, isActionHeight (1 true), deadPoint, in UnitType order
        Type[] kinds = { typeof(Ninja), typeof(Fighter), typeof(Porcupine), typeof(Demon), typeof(Falcon), typeof(Centaur),
            typeof(Mammoth), typeof(Tank), typeof(Chimera), typeof(Asura), typeof(Robot), typeof(Tyrannosaurus) };
        // One row per unit kind, with columns in the order of the fields list. The Ninja row gives
        // 30 hit points, 18 power, move 4, range 2 to 3 and, because isActionHeight is 1, true.
        int[,] stats = {
            { 30, 18, 6, 4, 4, 2, 3, 1, 3, 1, 1 }, { 40, 22, 12, 4, 2, 1, 1, 1, 2, 1, 1 }, { 35, 15, 20, 3, 2, 1, 1, 1, 2, 1, 1 },
            { 28, 16, 6, 4, 5, 1, 3, 2, 3, 0, 1 }, { 26, 17, 8, 5, 8, 1, 2, 1, 3, 1, 1 }, { 36, 20, 10, 5, 2, 1, 2, 1, 2, 1, 1 },
            { 55, 18, 10, 3, 2, 1, 1, 1, 2, 1, 1 }, { 60, 28, 8, 4, 1, 2, 4, 2, 4, 1, 2 }, { 50, 26, 12, 4, 3, 1, 3, 1, 3, 1, 2 },
            { 65, 24, 16, 3, 2, 1, 1, 1, 3, 1, 2 }, { 45, 25, 6, 3, 2, 2, 5, 1, 5, 1, 2 }, { 70, 34, 18, 4, 2, 1, 1, 1, 2, 1, 2 } };
        string[] fields = { "maxHitPoint", "power", "counterAttack", "move", "jump", "minRange", "maxRange", "effectRange",
            "heightRange", "isActionHeight", "deadPoint" };
        // One clip is shared by every unit's Animator. It fires Act at 0.2 seconds and
        // FinishAction at 0.8 seconds.
        var clip = new AnimationClip { name = "Act" };
        clip.AddEvent(new AnimationEvent { functionName = "Act", time = 0.2f });
        clip.AddEvent(new AnimationEvent { functionName = "FinishAction", time = 0.8f });
        var units = new GameObject[kinds.Length];
        for (int i = 0; i < kinds.Length; i++) {
            units[i] = Prefab(kinds[i].Name, prefabs);
            units[i].AddComponent<SpriteRenderer>().sprite = new Sprite { name = kinds[i].Name };
            units[i].AddComponent<Animator>().clips = new[] { clip };
            Component unit = units[i].AddComponent(kinds[i]);
            for (int f = 0; f < fields.Length; f++) {
                // Looks up BaseCharacter's non-public instance field by name. A bool field is set
                // to whether the stat is 1; any other field gets the int, boxed.
                FieldInfo field = typeof(BaseCharacter).GetField(fields[f], BindingFlags.Instance | BindingFlags.NonPublic);
                field.SetValue(unit, field.FieldType == typeof(bool) ? (object)(stats[i, f] == 1) : stats[i, f]);
            }
        }
        return units;
    }

    static GameObject Prefab(string name, GameObject prefabs)
    {
        GameObject go = new GameObject(name);
        // Passing false keeps the local position, so the child sits at its parent's origin.
        go.transform.SetParent(prefabs.transform, false);
        return go;
    }

    static GameObject Ui(string name, GameObject parent, float width, float height, bool active = true)
    {
        // Every UI element gets a RectTransform sized width by height and is attached to parent
        // when one is given. Setting active to false hides the element and everything under it.
        GameObject go = new GameObject(name, typeof(RectTransform));
        ((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
        if (parent != null) { go.transform.SetParent(parent.transform, false); }
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, GameObject parent) { return Ui(name, parent, 200, 30).AddComponent<Text>(); }

    static Text[] Labels(string name, GameObject parent, int count)
    {
        var texts = new Text[count];
        // Names run "name 0", "name 1" and so on.
        for (int i = 0; i < count; i++) { texts[i] = Label(name + " " + i, parent); }
        return texts;
    }

    static Toggle[] Toggles(string name, GameObject parent, int count)
    {
        var toggles = new Toggle[count];
        for (int i = 0; i < count; i++) {
            // Each toggle is 150 by 30, with a child label.
            toggles[i] = Ui(name + " " + i, parent, 150, 30).AddComponent<Toggle>();
            Label("Label", toggles[i].gameObject);
        }
        return toggles;
    }

    /// <summary>
    /// The key is the enum value's name. Registering the same name again replaces the earlier
    /// element.
    /// </summary>
    static void Tip(UINames uiName, Component element) { TipElements[uiName.ToString()] = element.gameObject; }

    static Button AddButton(string command, string name, GameObject parent, UnityEngine.Events.UnityAction call)
    {
        Button button = Ui(name, parent, 160, 40).AddComponent<Button>();
        button.onClick.AddListener(call);
        // A later button with the same command word replaces the earlier one. The button is
        // returned so that fields like nextTurnButton can hold it.
        Buttons[command] = button;
        return button;
    }
}
