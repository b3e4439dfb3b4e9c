// The engine's part at run time: runs frames, turns typed commands into mouse and button input,
// and prints what the screen shows (log lines, sounds, changed texts, the board).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class Driver
{
    /// <summary>
    /// Upper bound, in game time read from Time.time, on how long Settle keeps running frames. Once
    /// 60 seconds of frames have passed, Settle returns even if Runtime.Pending is still true.
    /// </summary>
    const float MaxSettleSeconds = 60f;
    /// <summary>
    /// Holds the last string seen for each Text component. PrintChangedTexts compares against it so
    /// that it prints only texts that are new or have changed since the previous frame. Entries for
    /// destroyed components are dropped after every scan.
    /// </summary>
    readonly Dictionary<Text, string> shownTexts = new Dictionary<Text, string>();

    /// <summary>
    /// Program's read loop checks this before reading each line, so input stops being read once a
    /// quit has been requested.
    /// </summary>
    public bool Finished { get { return Runtime.QuitRequested; } }

    /// <summary>Sets up the engine stand-in and loads the title scene.</summary>
    public void Start(string dataPath)
    {
        Runtime.Reset();
        Application.dataPath = dataPath;
        // The screen is a fixed 1280 by 720. TileOnScreen rejects points outside it, and Drag
        // starts at its centre, (640, 360).
        Screen.width = 1280;
        Screen.height = 720;
        LayerMask.layerNames[0] = "Default";
        LayerMask.layerNames[5] = "UI";
        // Names layer 8, the layer every terrain prefab is put on in Scenes.
        LayerMask.layerNames[Scenes.TerrainLayer] = "Terrain";
        // Scenes.Build is set as the scene builder. The Buttons, ToggleGroups and TipElements
        // tables that Execute reads are filled by it.
        Runtime.SceneBuilder = Scenes.Build;
        // Each sound start prints its clip name and a volume with two decimals; a volume of 0.5
        // prints as 0.50.
        Runtime.SoundStarted = source => Console.WriteLine("sound {0} (volume {1:0.00})", source.clip.name, source.volume);
        Runtime.LoadScene("MenuTitle");
        // Settles once so the title scene's start-up frames have run before the first command is
        // read.
        Settle();
    }

    public void Run(string line)
    {
        // Everything from '#' on is ignored. A null separator array splits on any white space, and
        // empty entries are removed, so "click 3  4 # x" gives click, 3, 4. Blank and comment-only
        // lines print nothing.
        int hash = line.IndexOf('#');
        string[] words = (hash >= 0 ? line.Substring(0, hash) : line).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) { return; }
        Console.WriteLine("> " + string.Join(" ", words));
        // Only two kinds of failure are caught: a FormatException from Int or Float, and an
        // IndexOutOfRangeException from a missing argument. Either one returns before Settle, so
        // no frames run for that line.
        try {
            Execute(words);
        } catch (FormatException) {
            Console.WriteLine("bad number: " + string.Join(" ", words.Skip(1)));
            return;
        } catch (IndexOutOfRangeException) {
            Console.WriteLine("missing or out-of-range argument: " + string.Join(" ", words));
            return;
        }
        // Frames run after every command, so its effects and any waits it started finish before
        // the next line is read.
        Settle();
    }

    void Execute(string[] words)
    {
        string command = words[0];
        switch (command) {
        case "size":
        case "level":
        case "scene":
            // The number is parsed before the group is checked. A bad number therefore reports
            // "bad number" even when no such group exists.
            Toggle[] group = Group(command);
            int n = Int(words[1]);
            if (group == null || !group[0].gameObject.activeInHierarchy) { Console.WriteLine("no visible " + command + " toggles"); return; }
            // Turns on only toggle n. For "size 1" on three toggles the states become off, on,
            // off; an n outside the group turns every toggle off.
            for (int i = 0; i < group.Length; i++) { group[i].isOn = i == n; }
            break;
        case "bgm":
            SetSlider(Scenes.BgmSlider, Float(words[1]));
            break;
        case "se":
            SetSlider(Scenes.SeSlider, Float(words[1]));
            break;
        case "tutorial":
            if (!Scenes.TutorialToggle.gameObject.activeInHierarchy) { Console.WriteLine("the option panel is not open"); return; }
            // Any word other than "on" turns the toggle off.
            Scenes.TutorialToggle.isOn = words[1] == "on";
            break;
        case "page":
            Press("page " + words[1]);
            break;
        case "click":
        case "rclick":
            // Mouse button 0 is used for "click" and 1 for "rclick".
            ClickTile(Int(words[1]), Int(words[2]), command == "click" ? 0 : 1);
            break;
        case "candidate":
            int panel = Int(words[1]);
            // The panel number must lie in 0 to UnitCandidatesNum - 1, and the production panel
            // root must be shown.
            if (Scenes.GameControl == null || !Scenes.GameControl.productionPanelRoot.activeInHierarchy
                || panel < 0 || panel >= GameControl.UnitCandidatesNum) { Console.WriteLine("no production panel: " + panel); return; }
            Scenes.GameControl.EnterProductionPanel(panel);
            break;
        case "tip":
        case "untip":
            GameObject element;
            if (!Scenes.TipElements.TryGetValue(words[1], out element) || !element.activeInHierarchy) { Console.WriteLine("no visible element for: " + words[1]); return; }
            // As in Press, the pointer is put on the element's anchored position before the
            // tooltip is shown or hidden.
            Input.mousePosition = ((RectTransform)element.transform).anchoredPosition;
            if (command == "tip") { Scenes.Tooltip.DisplayTooltip(words[1]); } else { Scenes.Tooltip.HideTooltip(words[1]); }
            break;
        case "drag":
            Drag(Float(words[1]), Float(words[2]));
            break;
        case "wheel":
            // The scroll axis is held for exactly one frame and then zeroed, so one "wheel"
            // command gives one scroll step.
            Input.SetAxis("Mouse ScrollWheel", Float(words[1]));
            Frame();
            Input.SetAxis("Mouse ScrollWheel", 0);
            break;
        case "keys":
            Input.SetAxis("Horizontal", Float(words[1]));
            Input.SetAxis("Vertical", Float(words[2]));
            // Both axes are held for 15 frames, then released together.
            for (int i = 0; i < 15; i++) { Frame(); }
            Input.SetAxis("Horizontal", 0);
            Input.SetAxis("Vertical", 0);
            break;
        case "wait":
            // Subtracts each frame's Time.deltaTime. With 0.1-second frames, "wait 0.5" runs 5
            // frames; zero or a negative value runs none.
            for (float t = Float(words[1]); t > 0; t -= Time.deltaTime) { Frame(); }
            break;
        case "board":
            Console.Write(Board());
            break;
        default:
            // Any other word is looked up as a button command, such as "newgame" or "next", so
            // buttons need no case of their own.
            if (Scenes.Buttons.ContainsKey(command)) {
                Press(command);
            } else {
                Console.WriteLine("unknown command: " + command);
            }
            break;
        }
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same on every machine. Malformed text throws the
    /// FormatException that Run catches.
    /// </summary>
    static int Int(string word) { return int.Parse(word, CultureInfo.InvariantCulture); }

    static float Float(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

    /// <summary>
    /// Returns null when the loaded scene registered no group under that name; only the title scene
    /// fills ToggleGroups.
    /// </summary>
    static Toggle[] Group(string name)
    {
        Toggle[] group;
        return Scenes.ToggleGroups.TryGetValue(name, out group) ? group : null;
    }

    static void SetSlider(Slider slider, float value)
    {
        // Both sliders sit on the option panel, which starts hidden, so they are refused until it
        // is opened.
        if (!slider.gameObject.activeInHierarchy) { Console.WriteLine("the option panel is not open"); return; }
        slider.value = value;
    }

    // A button fires only while it is shown and interactable; the pointer goes onto it.
    static void Press(string command)
    {
        Button button;
        if (!Scenes.Buttons.TryGetValue(command, out button) || !button.gameObject.activeInHierarchy) {
            Console.WriteLine("no visible button for: " + command);
        } else if (!button.interactable) {
            Console.WriteLine("button not interactable: " + command);
        } else {
            // The pointer is placed on the button before onClick runs, so the handlers see the
            // mouse over the button.
            Input.mousePosition = ((RectTransform)button.transform).anchoredPosition;
            button.onClick.Invoke();
        }
    }

    /// <summary>The screen point over the top of a tile, through the camera.</summary>
    public static Vector3? TileOnScreen(int row, int column)
    {
        // Returns null outside the map scene, for a cell outside the map, or when the tile's
        // projected point falls outside 0 to Screen.width - 1 or 0 to Screen.height - 1, for
        // example after the camera has scrolled away from it.
        GameMap gameMap = UnityEngine.Object.FindObjectsOfType<GameMap>().FirstOrDefault();
        if (gameMap == null || !gameMap.CheckPositionWithinMap(new MapPosition(row, column))) { return null; }
        Vector3 screen = Camera.main.WorldToScreenPoint(gameMap.terrain[row, column].GetObjectPosition());
        if (screen.x < 0 || screen.x >= Screen.width || screen.y < 0 || screen.y >= Screen.height) { return null; }
        return screen;
    }

    void ClickTile(int row, int column, int button)
    {
        // Uses three frames: hover, press, release. Code that reads the button state each frame
        // sees the move, the press and the release in separate frames.
        Vector3? point = TileOnScreen(row, column);
        if (point == null) { Console.WriteLine("tile {0} {1} is not on the screen", row, column); return; }
        Input.mousePosition = point.Value;
        Frame();
        Input.SetMouseButton(button, true);
        Frame();
        Input.SetMouseButton(button, false);
        Frame();
    }

    void Drag(float dx, float dy)
    {
        // Always drags mouse button 0 from the screen centre, in ten equal moves. "drag 100 0"
        // moves 10 pixels a frame and releases at (740, 360).
        Vector3 start = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        Input.mousePosition = start;
        Frame();
        Input.SetMouseButton(0, true);
        Frame();
        const int steps = 10;
        for (int i = 1; i <= steps; i++) {
            Input.mousePosition = start + new Vector3(dx * i / steps, dy * i / steps, 0);
            Frame();
        }
        Input.SetMouseButton(0, false);
        Frame();
    }

    /// <summary>
    /// Runs frames until a few in a row have passed with nothing pending (a state change can take
    /// a frame or two to start the next wait), or the time limit.
    /// </summary>
    public void Settle()
    {
        // quietFrames goes back to 0 on any frame with Runtime.Pending set, so five non-pending
        // frames in a row are needed. A quit request or the time limit also ends the loop.
        float end = Time.time + MaxSettleSeconds;
        int quietFrames = 0;
        while (!Runtime.QuitRequested && Time.time < end && quietFrames < 5) {
            Frame();
            quietFrames = Runtime.Pending ? 0 : quietFrames + 1;
        }
    }

    public void Frame()
    {
        Runtime.Frame();
        // Every frame, including those run inside commands, is followed by a text check, so
        // changes show up in the order they happen.
        PrintChangedTexts();
    }

    void PrintChangedTexts()
    {
        // A changed empty text is recorded but not printed. Newlines print as " | ", so "Turn
        // 2\nBlue" prints "Turn 2 | Blue".
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>()) {
            string shown;
            if (!shownTexts.TryGetValue(text, out shown) || shown != text.text) {
                shownTexts[text] = text.text;
                if (!string.IsNullOrEmpty(text.text)) {
                    Console.WriteLine("text {0}: {1}", text.name, text.text.Replace("\n", " | "));
                }
            }
        }
        // Unity's bool conversion is false for destroyed objects. Their keys are copied with
        // ToList first because a dictionary cannot be changed while its keys are being enumerated.
        foreach (Text gone in shownTexts.Keys.Where(t => !t).ToList()) { shownTexts.Remove(gone); }
    }

    /// <summary>
    /// Indexed by (int)terrain.Type, in the same order as the terrain kinds list in Scenes: Grass,
    /// Soil, Boardlined, Sand, SteelPlate, Pond, Lava, ProductionBase, MagicSpot.
    /// </summary>
    static readonly string[] TerrainCodes = { "Gr", "So", "Bo", "Sa", "St", "Po", "La", "PB", "MS" };

    /// <summary>
    /// The map, a row a line: terrain code and height, then a mark for a move (m), action (a) or
    /// effect (e) tile, then the unit (blue lower case, red upper case); the cursor's cell is in
    /// brackets, and a powered magic spot is Mg (grade) or Mu (unit cap).
    /// </summary>
    public static string Board()
    {
        var sb = new StringBuilder();
        GameMap gameMap = UnityEngine.Object.FindObjectsOfType<GameMap>().FirstOrDefault();
        CharacterManager charManager = UnityEngine.Object.FindObjectsOfType<CharacterManager>().FirstOrDefault();
        if (gameMap == null) { return "no map\n"; }
        // The roots are marked in the order move, action, effect. A later root overwrites an
        // earlier mark on the same cell, so "e" wins over "a", and "a" wins over "m".
        var marks = new Dictionary<(int, int), char>();
        Mark(marks, "Move Tile Root", 'm');
        Mark(marks, "Action Tile Root", 'a');
        Mark(marks, "Effect Tile Root", 'e');
        MapPosition cursor = gameMap.GetMapCursor();
        for (int row = 0; row < gameMap.RowSize; row++) {
            for (int column = 0; column < gameMap.ColumnSize; column++) {
                MapPosition pos = new MapPosition(row, column);
                Terrain terrain = gameMap.GetTerrain(pos);
                string code = TerrainCodes[(int)terrain.Type];
                if (terrain is MagicSpot spot && spot.GetState() != MagicSpot.States.PowerOff) {
                    code = spot.GetState() == MagicSpot.States.GradePower ? "Mg" : "Mu";
                }
                char mark;
                if (!marks.TryGetValue((row, column), out mark)) { mark = '.'; }
                BaseCharacter unit = charManager.GetUnit(pos);
                char unitCode = unit ? UnitCode(unit) : ' ';
                bool atCursor = cursor.IsTheSameAs(pos);
                // Each cell prints 8 characters: a bracket or space, the code, the height
                // right-aligned in 2, the mark, the unit letter, then a bracket or space. A blue
                // Ninja on height-2 grass under the cursor prints "[Gr 2.n]".
                sb.AppendFormat("{0}{1}{2,2}{3}{4}{5}", atCursor ? '[' : ' ', code, gameMap.GetHeight(pos), mark, unitCode, atCursor ? ']' : ' ');
            }
            sb.AppendLine();
        }
        Camera camera = Camera.main;
        // A final line gives the main camera's position and orthographic size.
        sb.AppendFormat("camera {0} size {1}\n", camera.transform.position, camera.orthographicSize);
        return sb.ToString();
    }

    static char UnitCode(BaseCharacter unit)
    {
        // The letter at the index of the unit's class name is used, lower case for LeftSide and
        // upper case otherwise. A LeftSide Tank prints "t"; a right-side one prints "T".
        string codes = "nfpdkcmthary";
        char c = codes[Array.IndexOf(new[] { "Ninja", "Fighter", "Porcupine", "Demon", "Falcon", "Centaur", "Mammoth",
            "Tank", "Chimera", "Asura", "Robot", "Tyrannosaurus" }, unit.GetType().Name)];
        return unit.team == Team.LeftSide ? c : char.ToUpperInvariant(c);
    }

    static void Mark(Dictionary<(int, int), char> marks, string rootName, char mark)
    {
        // Finds the root by name and adds nothing if it is absent. Each child's world x and z,
        // divided by MapTileScale (4) and rounded, give its row and column; a tile at x 8, z 12
        // marks cell (2, 3).
        GameObject root = GameObject.Find(rootName);
        if (!root) { return; }
        foreach (Transform tile in root.transform) {
            Vector3 p = tile.position;
            marks[((int)Math.Round(p.x / Scenes.MapTileScale), (int)Math.Round(p.z / Scenes.MapTileScale))] = mark;
        }
    }
}
