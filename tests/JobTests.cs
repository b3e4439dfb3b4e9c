/*
 * Runs the game end to end. Each test first calls Play.Title, Play.Game or Play.Duel. It then
 * feeds text commands (clicks, right-clicks, buttons, wheel, drag, keys) through Play.Run with a
 * Driver. Finally it checks scene names, GameState flags, UI texts, audio sources, the save file
 * and the log in Play.Output. Tile commands and MapPosition both take row then column, as the
 * debug text "行:4 列:3" for (4, 3) confirms. The checked state is reached through static members
 * (AppSound.instance, GameControl, SaveData.Instance, Scenes, Play.Control), so each test reads
 * whatever its own opening call set up.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job, from the example's start through typed commands.</summary>
public class JobTests
{
    [Fact]
    public void StartUp_PlaysTitleMusicAtSavedVolume_ThenTheSituationsBattleTrack()
    {
        // Without keepSave the title starts apart from the file that the options test reuses with
        // keepSave: true, so 0.30 is the starting music volume the log must report.
        Driver driver = Play.Title();
        Assert.Contains("=== Application Startup [Competition Game] ===", Play.Output);
        Assert.Contains("sound Title (volume 0.30)", Play.Output);
        // Choosing situation 1 on the new-game screen must play BGM_BATTLE[1] once GameMapScene
        // loads, and the title track must have stopped.
        Play.Run(driver, "newgame", "scene 1", "start");
        Assert.Equal("GameMapScene", Application.loadedLevelName);
        Assert.True(AppSound.instance.BGM_BATTLE[1].isPlaying);
        Assert.False(AppSound.instance.BGM_TITLE.isPlaying);
    }

    [Fact]
    public void NewGameSettings_LabelsFromEnums_PreselectedFromSave()
    {
        // Play.Game stores index 2 for size, level and scene in the save, so going back to the
        // title and opening newgame must show the last toggle of each group already on.
        Driver driver = Play.Game(size: 2, level: 2, scene: 2);
        Play.Run(driver, "menu", "title", "newgame");
        Toggle[] sizes = Scenes.ToggleGroups["size"];
        // Labels are read from each toggle's Label child and must come in the enum's order,
        // smallest map first.
        Assert.Equal(new[] { "こぢんまり", "中くらい", "広大" }, sizes.Select(t => t.transform.FindChild("Label").GetComponent<Text>().text));
        Assert.Equal(new[] { false, false, true }, sizes.Select(t => t.isOn));
        Assert.Equal(new[] { false, false, true }, Scenes.ToggleGroups["level"].Select(t => t.isOn));
        // The scene group holds four toggles, one more than the size and level groups.
        Assert.Equal(new[] { false, false, true, false }, Scenes.ToggleGroups["scene"].Select(t => t.isOn));
    }

    [Fact]
    public void StartGame_StoresAndSavesChoices_ThenLoadsTheBattle()
    {
        // The choices are checked twice: in GameControl's static fields, and in the JSON save,
        // where enums are written as indices (medium is 1, hard is 2).
        Play.Game(size: 1, level: 2, scene: 2);
        Assert.Equal(MapSizeItems.medium, GameControl.mapSizeChoice);
        Assert.Equal(DifficultyLevels.hard, GameControl.difficultyChoice);
        Assert.Equal(Situation.Azure, GameControl.situationChoice);
        string saved = File.ReadAllText(Play.SaveFile);
        Assert.Contains("\"mapSizeItem\":1", saved);
        Assert.Contains("\"difficultyLevel\":2", saved);
        Assert.Contains("Start Game : GameMapScene", Play.Output);
        // Size index 1 gives a side of 14, against a row size of 10 for index 0 in the setup test.
        Assert.Equal(14, Play.Control.MapSideSize);
    }

    [Fact]
    public void Options_SetGroupVolumesAndTutorial_SavedOnClose_ReadBackNextRun()
    {
        Driver driver = Play.Title();
        // bgm and se each set the volume of a whole sound group, checked here on one source of
        // each; close writes the save.
        Play.Run(driver, "option", "bgm 0.5", "se 0.2", "tutorial off", "close");
        Assert.Equal(0.5f, AppSound.instance.BGM_TITLE.volume);
        Assert.Equal(0.2f, AppSound.instance.SE_OK.volume);
        // keepSave: true restarts the title on the same file, so the tutorial flag and the 0.50
        // title volume can only come from what close wrote.
        Play.Title(keepSave: true);
        Assert.False(SaveData.Instance.TutorialOn);
        Assert.Contains("sound Title (volume 0.50)", Play.Output);

        // The option window opened from the in-game menu must reach the battle music group as
        // well.
        driver = Play.Game();
        Play.Run(driver, "menu", "option", "bgm 0.1", "close");
        Assert.Equal(0.1f, AppSound.instance.BGM_BATTLE[0].volume);
    }

    [Fact]
    public void GameSetup_SizeAndDifficultyGiveSideLivesCapsAndPower_PlayerMovesFirst()
    {
        // Size index 0 gives 10 rows. Level index 2 gives each side 5 life. Caps and grade power
        // are indexed by team, left (blue) first: 3 and 0 for blue, 4 and 2 for red.
        Play.Game(size: 0, level: 2);
        Assert.Equal(10, Play.Map.RowSize);
        Assert.Equal(5, Play.Control.GetSummonerLife(Team.LeftSide));
        Assert.Equal(5, Play.Control.GetSummonerLife(Team.RightSide));
        Assert.Equal(new[] { 3, 4 }, Play.Chars.maxUnitNumber);
        Assert.Equal(new[] { 0, 2 }, Play.Chars.unitClassGradePower);
        // The red production base is at (8, 8) and blue's at (1, 1); play opens on turn 1 with the
        // left side to move, in the normal state.
        Assert.True(Play.Map.productionBasePos[1].IsTheSameAs(new MapPosition(8, 8)));
        Assert.IsType<ProductionBase>(Play.Map.GetTerrain(new MapPosition(1, 1)));
        Assert.Equal(1, Play.Control.gameTurn);
        Assert.Equal(Team.LeftSide, Play.Control.currentTurnTeam);
        Assert.True(GameState.IsNormal);
    }

    [Fact]
    public void Summon_OnOwnEmptyBase_SpendsGradePower_RefusedAtCap()
    {
        Driver driver = Play.Game();
        // A cap of 0 makes the summon click fail: the improper sound is logged and the state stays
        // normal.
        Play.Chars.maxUnitNumber[0] = 0;
        Play.Run(driver, "click 1 1");
        Assert.Contains("sound SE_IMPROPER", Play.Output);
        Assert.True(GameState.IsNormal);

        Play.Chars.maxUnitNumber[0] = 3;
        // With the cap back at 3, the first click opens the summon choice and candidate 2 fills
        // displayedUnit; the next click on the base must place that same object there.
        Play.Run(driver, "click 1 1", "candidate 2");
        BaseCharacter chosen = Play.Chars.displayedUnit;
        Play.Run(driver, "click 1 1");
        Assert.Same(chosen, Play.Chars.GetUnit(new MapPosition(1, 1)));
        // A summoned unit counts as acted, the blue unit count rises to 1 and blue grade power
        // ends at 0.
        Assert.True(chosen.bFinished);
        Assert.Equal(0, Play.Chars.unitClassGradePower[0]);
        Assert.Equal(1, Play.Chars.unitNumber[0]);
        Assert.True(GameState.IsNormal);
    }

    [Fact]
    public void Move_ShowsMoveTiles_MovesToClickedTile_CancelPutsItBack()
    {
        Driver driver = Play.Game();
        Play.Flatten(5);
        BaseCharacter fighter = Play.Place(UnitType.Fighter, Team.LeftSide, 3, 3);
        Play.Run(driver, "click 3 3");
        Assert.True(GameState.IsMoveRange);
        // One move tile is drawn under Move Tile Root for each route in moveRouteList.
        Assert.Equal(Play.Chars.moveRouteList.Count, GameObject.Find("Move Tile Root").transform.childCount);
        // Takes the end of the first route whose end holds no unit, so the click lands on a free
        // reachable tile; First throws if every end is taken.
        MapPosition dest = Play.Chars.moveRouteList.Select(r => r[r.Count - 1]).First(p => !Play.Chars.GetUnit(p));
        Play.Run(driver, string.Format("click {0} {1}", dest.Row, dest.Column));
        Assert.True(fighter.GetPosition().IsTheSameAs(dest));
        Assert.True(GameState.IsActionRange);
        Assert.NotNull(GameObject.Find("Action Tile Root"));
        // A right-click in the action range undoes the move: the fighter goes back to (3, 3), is
        // registered there again, and the move range reopens.
        Play.Run(driver, string.Format("rclick {0} {1}", dest.Row, dest.Column));
        Assert.True(GameState.IsMoveRange);
        Assert.True(fighter.GetPosition().IsTheSameAs(new MapPosition(3, 3)));
        Assert.Same(fighter, Play.Chars.GetUnit(new MapPosition(3, 3)));
    }

    [Fact]
    public void StandBy_OnPoweredMagicSpot_RaisesGradePowerOnce()
    {
        Driver driver = Play.Game();
        // Searches rows 0 to 9 along the diagonal (row, 9 - row) for a spot with power and no
        // unit; GetMagicSpotState takes only a row, so the test relies on one spot per row on that
        // diagonal.
        int row = Enumerable.Range(0, 10).First(r => Play.Map.GetMagicSpotState(r) == MagicSpot.States.GradePower && !Play.Chars.GetUnit(new MapPosition(r, 9 - r)));
        BaseCharacter unit = Play.Place(UnitType.Fighter, Team.LeftSide, row, 9 - row);
        int power = Play.Chars.unitClassGradePower[0];
        string tile = string.Format("click {0} {1}", row, 9 - row);
        // Three clicks on the unit's own tile: select it, move by zero tiles, then stand by, which
        // ends its action on the spot.
        Play.Run(driver, tile, tile, tile);
        Assert.True(unit.bFinished);
        Assert.True(GameState.IsNormal);
        Assert.Equal(power + 1, Play.Chars.unitClassGradePower[0]);
        // After one use the spot is off, so the +1 cannot repeat until spots are restored at the
        // next turn.
        Assert.Equal(MagicSpot.States.PowerOff, Play.Map.GetMagicSpotState(row));
        Assert.Contains("sound SE_MAGIC_SPOT", Play.Output);
    }

    [Fact]
    public void Attack_ShowsDetails_CancelsBack_ThenDamagesAndTakesCounter()
    {
        BaseCharacter fighter, porcupine;
        Driver driver = Play.Duel(out fighter, out porcupine);
        // These clicks select the fighter at (3, 3), keep it in place and target (3, 4), opening
        // the effect range and the action details panel.
        Play.Run(driver, "click 3 3", "click 3 3", "click 3 4");
        Assert.True(GameState.IsEffectRange);
        Assert.True(Play.Control.actionDetailsPanel.activeSelf);
        ActionDetails details = Play.Chars.actionDetailsList[0];
        // A right-click steps back one state only, to the action range; the two clicks on (3, 4)
        // then retarget and confirm.
        Play.Run(driver, "rclick 3 4");
        Assert.True(GameState.IsActionRange);
        Play.Run(driver, "click 3 4", "click 3 4");
        // Both units start at full hit points, so each must have lost exactly the damage and
        // counter damage the details predicted; the damage is also logged as popup text.
        Assert.Equal(porcupine.MaxHitPoint - details.damage, porcupine.hitPoint);
        Assert.Equal(fighter.MaxHitPoint - details.counterDamage, fighter.hitPoint);
        Assert.Contains("text Text: " + details.damage, Play.Output);
        Assert.True(fighter.bFinished);
        Assert.True(GameState.IsNormal);
    }

    [Fact]
    public void BattleResult_WinWhenRedLifeEnds_ClickReturnsToTitle()
    {
        BaseCharacter fighter, porcupine;
        Driver driver = Play.Duel(out fighter, out porcupine);
        // One hit point, a holdingOnRate of 0 and red life set to 1 make this attack end the
        // battle in a win.
        porcupine.hitPoint = 1;
        porcupine.holdingOnRate = 0;
        Play.Control.SetSummonerLife(Team.RightSide, 1, false);
        Play.Run(driver, Play.AttackFrom3x3To3x4);
        Assert.True(GameState.IsBattleResult);
        Assert.Equal("勝　利", Play.Control.battleResultText.text);
        Assert.True(Play.Control.battleResultText.transform.parent.gameObject.activeSelf);
        // After the wait command, a click on the result screen must load MenuTitle.
        Play.Run(driver, "wait 5", "click 3 3");
        Assert.Equal("MenuTitle", Application.loadedLevelName);
    }

    [Fact]
    public void EnemyRanges_ActionRangeThenMoveRange_RightClickClears()
    {
        Driver driver = Play.Game();
        Play.Flatten(5);
        Play.Place(UnitType.Fighter, Team.RightSide, 4, 4);
        // A first click on an enemy shows its action range, a second its move range with one tile
        // per route, and a right-click clears both back to normal.
        Play.Run(driver, "click 4 4");
        Assert.True(GameState.IsEnemyActionRange);
        Assert.Equal(5, GameObject.Find("Action Tile Root").transform.childCount);
        Play.Run(driver, "click 4 4");
        Assert.True(GameState.IsEnemyMoveRange);
        Assert.Equal(Play.Chars.moveRouteList.Count, GameObject.Find("Move Tile Root").transform.childCount);
        Play.Run(driver, "rclick 4 4");
        Assert.True(GameState.IsNormal);
        Assert.Null(GameObject.Find("Move Tile Root"));
    }

    [Fact]
    public void UnitDetails_RightClickShows_AnyClickCloses()
    {
        Driver driver = Play.Game();
        Play.Place(UnitType.Robot, Team.LeftSide, 4, 4);
        // A right-click on an own unit opens the details window; a click anywhere, even the empty
        // (0, 0), closes it.
        Play.Run(driver, "rclick 4 4");
        Assert.True(GameState.IsUnitDetailsWindow);
        Assert.True(Play.Control.unitDetailsPanel.activeSelf);
        Assert.Equal("ロボット\n", Play.Control.udClassNameText.text);
        Play.Run(driver, "click 0 0");
        Assert.False(Play.Control.unitDetailsPanel.activeSelf);
        Assert.True(GameState.IsNormal);
    }

    [Fact]
    public void Tooltips_ShowFixedText_AndTheShownUnitsAttribute()
    {
        Driver driver = Play.Game();
        // tip shows the tooltip for the named element and untip hides it; LifeLeft has fixed text,
        // while UDAttribute's text follows the unit in the details window, here a falcon.
        Play.Run(driver, "tip LifeLeft");
        Assert.True(Scenes.Tooltip.gameObject.activeSelf);
        Assert.Equal("あなたのライフ\nユニットを失うと減る", Scenes.Tooltip.tooltipText.text);
        Play.Run(driver, "untip LifeLeft");
        Assert.False(Scenes.Tooltip.gameObject.activeSelf);
        Play.Place(UnitType.Falcon, Team.LeftSide, 4, 4);
        Play.Run(driver, "rclick 4 4", "tip UDAttribute");
        Assert.Equal("幻想に強く、文明に弱い", Scenes.Tooltip.tooltipText.text);
    }

    [Fact]
    public void Tutorial_PagesWithinTheTurnsLimits()
    {
        Driver driver = Play.Game();
        Text text = Play.Control.tutorialPanel.transform.FindChild("Tutorial Text").GetComponent<Text>();
        Assert.StartsWith("あなたは青の魔導士", text.text);
        // The log must show both a refused prev on the first page and a refused next, so these
        // commands reach the last page of this turn's text; next then moves the tutorial to the
        // following turn's pages.
        Play.Run(driver, "page prev", "page next", "page next", "page next");
        Assert.Contains("button not interactable: page prev", Play.Output);
        Assert.Contains("button not interactable: page next", Play.Output);
        Assert.StartsWith("選んだユニットがマップ上に現れます。", text.text);
        Play.Run(driver, "next");
        Assert.StartsWith("相手が敵ユニットを召喚しました。", text.text);
    }

    [Fact]
    public void Turns_NextTurnButton_ClearsFinishedFlags_RespawnsSpots()
    {
        Driver driver = Play.Game();
        BaseCharacter unit = Play.Place(UnitType.Fighter, Team.LeftSide, 2, 2);
        // The unit is marked acted and one powered spot switched off before next, so the asserts
        // show both reset when the turn returns.
        unit.SetFinishedState(true);
        int row = Enumerable.Range(0, 10).First(r => Play.Map.GetMagicSpotState(r) == MagicSpot.States.GradePower);
        Play.Map.SetMagicSpotState(row, MagicSpot.States.PowerOff);
        Play.Run(driver, "next");
        // next runs the AI's turn and must hand play back to the left side on turn 2, with two
        // powered spots again.
        Assert.Equal(Team.LeftSide, Play.Control.currentTurnTeam);
        Assert.Equal("ターン 2\n<color=#00FFFFFF>青の陣</color>", Play.Control.teamTurnText.text);
        Assert.False(unit.bFinished);
        Assert.Equal(2, Enumerable.Range(0, 10).Count(r => Play.Map.GetMagicSpotState(r) == MagicSpot.States.GradePower));
    }

    [Fact]
    public void UnactedUnits_ButtonCyclesTheCursor()
    {
        Driver driver = Play.Game();
        Play.Place(UnitType.Fighter, Team.LeftSide, 2, 2);
        Play.Place(UnitType.Ninja, Team.LeftSide, 3, 5);
        // The finished demon is skipped: the button must cycle (2, 2), (3, 5), then wrap back to
        // (2, 2).
        Play.Place(UnitType.Demon, Team.LeftSide, 4, 4).SetFinishedState(true);
        Play.Run(driver, "unacted");
        Assert.True(Play.Map.GetMapCursor().IsTheSameAs(new MapPosition(2, 2)));
        Play.Run(driver, "unacted");
        Assert.True(Play.Map.GetMapCursor().IsTheSameAs(new MapPosition(3, 5)));
        Play.Run(driver, "unacted");
        Assert.True(Play.Map.GetMapCursor().IsTheSameAs(new MapPosition(2, 2)));
    }

    [Fact]
    public void InGameMenu_BackToGame_ToTitle_Quit()
    {
        Driver driver = Play.Game();
        Play.Run(driver, "menu");
        Assert.True(GameState.IsMenuWindow);
        Play.Run(driver, "return");
        Assert.True(GameState.IsNormal);
        // return closes the menu; title loads MenuTitle, and quit, in a fresh game, must mark the
        // driver finished.
        Play.Run(driver, "menu", "title");
        Assert.Equal("MenuTitle", Application.loadedLevelName);

        driver = Play.Game();
        Play.Run(driver, "menu", "quit");
        Assert.True(driver.Finished);
    }

    [Fact]
    public void InfoAndDebugText_FollowTheCursor_MinimapIconsPlaced()
    {
        Driver driver = Play.Game();
        BaseCharacter unit = Play.Place(UnitType.Mammoth, Team.LeftSide, 4, 3);
        // The clicks move the cursor off and back onto (4, 3) and open and close its details,
        // after which the info texts must describe that tile and unit.
        Play.Run(driver, "click 0 0", "click 4 3", "rclick 4 3", "click 4 3");
        MapPosition pos = new MapPosition(4, 3);
        Assert.Equal(Play.Map.GetHeight(pos) + "<size=20>h</size>\n", Play.Control.heightInfoText.text);
        Assert.StartsWith(Play.Map.GetTerrain(pos).TypeName + "\n", Play.Control.terrainInfoText.text);
        Assert.Contains("マンモス", Play.Control.unitInfoText.text);
        Assert.StartsWith("行:4 列:3\n", Play.Control.debugText.text);
        // side is 200 / 10 = 20 per tile, so column 3 and row 4 must put the icon at (60, -80),
        // rows going downward.
        float side = 200f / 10;
        Assert.Equal(new Vector3(3 * side, -4 * side, 0), (Vector3)((RectTransform)unit.selfMiniMapImage.transform).anchoredPosition);
    }

    [Fact]
    public void Camera_CentredOnBase_WheelZoomWithinLimits_DragAndKeysPan()
    {
        Driver driver = Play.Game();
        // The starting camera must show the blue base at screen point (640, 360), give or take a
        // pixel.
        Vector3 basePoint = Camera.main.WorldToScreenPoint(Play.Map.GetTerrain(new MapPosition(1, 1)).GetObjectPosition());
        Assert.InRange(basePoint.x, 639f, 641f);
        Assert.InRange(basePoint.y, 359f, 361f);
        // A wheel of 0.5 must give size 50; the large steps -5 and 5 must stop at 60 and 10, the
        // limits the test name refers to.
        Play.Run(driver, "wheel 0.5");
        Assert.Equal(50f, Camera.main.orthographicSize);
        Play.Run(driver, "wheel -5");
        Assert.Equal(60f, Camera.main.orthographicSize);
        Play.Run(driver, "wheel 5");
        Assert.Equal(10f, Camera.main.orthographicSize);
        Vector3 before = Camera.main.transform.position;
        // A drag of -100 must move the camera more than 10 along x plus z; keys 0 1 must raise it
        // in y.
        Play.Run(driver, "drag -100 0");
        Assert.True(Camera.main.transform.position.x + Camera.main.transform.position.z > before.x + before.z + 10f);
        before = Camera.main.transform.position;
        Play.Run(driver, "keys 0 1");
        Assert.True(Camera.main.transform.position.y > before.y);
    }

    [Fact]
    public void AiTurn_SummonsThenWalksTowardTheBlueSide_AndHandsTheTurnBack()
    {
        Driver driver = Play.Game();
        // One next runs the AI turn: it must summon one red unit on its base at (8, 8) and hand
        // the turn back.
        Play.Run(driver, "next");
        Assert.Equal(Team.LeftSide, Play.Control.currentTurnTeam);
        BaseCharacter red = Play.Chars.GetUnit(new MapPosition(8, 8));
        Assert.Equal(Team.RightSide, red.team);
        Assert.Equal(1, Play.Chars.unitNumber[1]);
        Play.Run(driver, "next");
        Assert.Equal(3, Play.Control.gameTurn);
        // After the second next it is turn 3; 14 is 7 + 7, the row and column gaps from (8, 8) to
        // (1, 1), so a smaller distance shows the red unit came toward the blue base.
        Assert.True(Play.Map.GetDistance(red.GetPosition(), new MapPosition(1, 1)) < 14);
    }
}
