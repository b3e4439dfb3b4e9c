/*
 * Checks the game's rules directly on a live match. Each test starts a game through Play, then
 * edits heights, terrain or traits so that only the rule under test varies. It places units, calls
 * the rule code, partly by reflection, and asserts on the results.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on.</summary>
public class RuleTests
{
    static MapPosition At(int row, int column) { return new MapPosition(row, column); }

    /// <summary>
    /// With height 5 and move cost 1 on every cell, the remaining movement is the unit's movement
    /// minus the steps taken.
    /// </summary>
    static void FlatAndCheap()
    {
        Play.Flatten(5);
        foreach (Terrain terrain in Play.Map.terrain) { terrain.moveCost = 1; }
    }

    /// <summary>
    /// SetMoveRange fills moveRouteList and moveRestList as parallel lists. Each route's last cell
    /// is its end point, and if two routes end on one cell the later entry overwrites the earlier
    /// one.
    /// </summary>
    static Dictionary<(int, int), int> Reach(BaseCharacter unit)
    {
        Play.Chars.selectedUnit = unit;
        Play.Chars.SetMoveRange();
        var rest = new Dictionary<(int, int), int>();
        for (int i = 0; i < Play.Chars.moveRouteList.Count; i++) {
            List<MapPosition> route = Play.Chars.moveRouteList[i];
            rest[(route[route.Count - 1].Row, route[route.Count - 1].Column)] = Play.Chars.moveRestList[i];
        }
        return rest;
    }

    /// <summary>
    /// The private types array is indexed by the Individuality.Index value, so this replaces one
    /// slot in place.
    /// </summary>
    static void SetIndividuality(BaseCharacter unit, Individuality.Index index, Individuality.Types type)
    {
        ((Individuality.Types[])Play.Field(unit.individuality, "types"))[(int)index] = type;
    }

    [Fact]
    public void ActionDetails_HeightAttributeTerrainHpBands_MinimumOne_CounterOnlyWhenReachingBack()
    {
        Play.Game();
        Play.Flatten(5);
        BaseCharacter fighter = Play.Place(UnitType.Fighter, Team.LeftSide, 3, 3);
        BaseCharacter mammoth = Play.Place(UnitType.Mammoth, Team.RightSide, 3, 4);
        Play.Chars.selectedUnit = fighter;
        // The target now stands 2 below the attacker's height of 5, which the test expects to give
        // a height effect of 20.
        Play.Map.SetHeight(At(3, 4), 3);
        var details = new ActionDetails(fighter, mammoth, Play.Chars, Play.Map);
        int terrain = -Play.Map.GetTerrain(At(3, 4)).wildEffect;
        Assert.Equal(20, details.heightEffect);
        Assert.Equal(40, details.attributeAffinity);
        Assert.Equal(terrain, details.terrainEffect);
        Assert.Equal(0, details.hpLossEffect);
        // Damage is 22 plus 22 times the summed effects read as a percentage, truncated. With a
        // terrain effect of 0 the effects sum to 60, giving 22 + 13 = 35.
        Assert.Equal(22 + (int)(22f * ((20f + 40f + terrain + 0) / 100f)), details.damage);
        Assert.Equal(mammoth.CounterAttack, details.counterDamage);

        // A gap of 25 levels in either direction is held at 40 or -40.
        Play.Map.SetHeight(At(3, 4), -20);
        Assert.Equal(40, new ActionDetails(fighter, mammoth, Play.Chars, Play.Map).heightEffect);
        Play.Map.SetHeight(At(3, 4), 30);
        Assert.Equal(-40, new ActionDetails(fighter, mammoth, Play.Chars, Play.Map).heightEffect);

        // Lost hit points lower damage in bands: 25 HP gives -10 and 1 HP gives -40.
        fighter.hitPoint = 25;
        Assert.Equal(-10, new ActionDetails(fighter, mammoth, Play.Chars, Play.Map).hpLossEffect);
        fighter.hitPoint = 1;
        Assert.Equal(-40, new ActionDetails(fighter, mammoth, Play.Chars, Play.Map).hpLossEffect);

        BaseCharacter chimera = Play.Place(UnitType.Chimera, Team.RightSide, 2, 3);
        Play.Map.SetHeight(At(2, 3), 30);
        // With the height, attribute and HP effects each at -40, the test expects damage held at
        // the minimum of 1.
        var weakest = new ActionDetails(fighter, chimera, Play.Chars, Play.Map);
        Assert.Equal(-40, weakest.attributeAffinity);
        Assert.Equal(1, weakest.damage);

        BaseCharacter tank = Play.Place(UnitType.Tank, Team.RightSide, 4, 3);
        // The Tank beside the Fighter gives a counter damage of 0, unlike the Mammoth.
        Assert.Equal(0, new ActionDetails(fighter, tank, Play.Chars, Play.Map).counterDamage);
    }

    [Fact]
    public void SearchMoveRoute_JumpCostEnemiesAndOpponentBaseBlock()
    {
        Play.Game();
        FlatAndCheap();
        BaseCharacter fighter = Play.Place(UnitType.Fighter, Team.LeftSide, 4, 4);
        Play.Map.SetHeight(At(4, 5), 8);
        Play.Map.GetTerrain(At(5, 4)).moveCost = 5;
        Play.Place(UnitType.Porcupine, Team.RightSide, 3, 4);
        Dictionary<(int, int), int> reach = Reach(fighter);
        // The start cell keeps the full movement of 4, so each other value is 4 minus the steps;
        // (5,3) takes two steps and leaves 2. Three cells are left out: (4,5), which is 3 higher,
        // (5,4), which costs 5, and the enemy's cell at (3,4).
        Assert.Equal(4, reach[(4, 4)]);
        Assert.False(reach.ContainsKey((4, 5)));
        Assert.False(reach.ContainsKey((5, 4)));
        Assert.Equal(2, reach[(5, 3)]);
        Assert.False(reach.ContainsKey((3, 4)));
        Assert.Equal(0, reach[(4, 0)]);
        Assert.False(reach.ContainsKey((4, 9)));

        BaseCharacter falcon = Play.Place(UnitType.Falcon, Team.LeftSide, 7, 7);
        reach = Reach(falcon);
        Assert.False(reach.ContainsKey((8, 8)));
        Assert.True(reach.ContainsKey((8, 7)));
    }

    [Fact]
    public void SearchMoveRoute_SwimmersCrossPondsAtCostOne()
    {
        Play.Game();
        FlatAndCheap();
        BaseCharacter fighter = Play.Place(UnitType.Fighter, Team.LeftSide, 4, 4);
        // A pond prefab replaces the terrain at (4,3), and its mapPos is set to match its slot in
        // the terrain array.
        Pond pond = ((GameObject)Object.Instantiate(Play.Map.terrainPrefab[(int)TerrainType.Pond])).GetComponent<Pond>();
        pond.mapPos = At(4, 3);
        Play.Map.terrain[4, 3] = pond;
        // Without Swim, entering the pond costs 3 of the 4 moves and leaves 1. With Swim it costs
        // 1 and leaves 3.
        Assert.Equal(1, Reach(fighter)[(4, 3)]);
        SetIndividuality(fighter, Individuality.Index.Advantage, Individuality.Types.Swim);
        Assert.Equal(3, Reach(fighter)[(4, 3)]);
    }

    [Fact]
    public void SearchMoveRoute_AlliesLetAUnitPassButNotStop()
    {
        Play.Game();
        FlatAndCheap();
        BaseCharacter fighter = Play.Place(UnitType.Fighter, Team.LeftSide, 4, 4);
        Play.Place(UnitType.Mammoth, Team.LeftSide, 4, 5);
        Dictionary<(int, int), int> reach = Reach(fighter);
        // Reaching (4,6) with 2 moves left means passing through the ally at (4,5).
        Assert.Equal(2, reach[(4, 6)]);
        GameState.ChangeState(GameState.States.MoveRange);
        Play.Map.SetMapCursor(At(4, 5));
        // Choosing the ally's cell as the destination leaves the game in MoveRange and the Fighter
        // where it was.
        Play.Chars.CheckMoveTile();
        Assert.True(GameState.IsMoveRange);
        Assert.True(fighter.GetPosition().IsTheSameAs(At(4, 4)));
    }

    [Fact]
    public void CheckSummonerLife_WinLoseDraw()
    {
        Play.Game();
        MethodInfo check = typeof(GameControl).GetMethod("CheckSummonerLife", BindingFlags.NonPublic | BindingFlags.Instance);
        FieldInfo result = typeof(GameControl).GetField("battleResult", BindingFlags.NonPublic | BindingFlags.Instance);
        // Each case gives the left life, the right life and the expected result. Right at 0 is a
        // win, left below 0 is a loss, both at or below 0 is a draw, and both positive is still
        // undecided.
        var cases = new[] { (3, 0, BattleResult.Win), (-1, 2, BattleResult.Lose), (0, -2, BattleResult.Draw), (1, 1, BattleResult.NotYet) };
        foreach (var (left, right, expected) in cases) {
            result.SetValue(Play.Control, BattleResult.NotYet);
            Play.Control.SetSummonerLife(Team.LeftSide, left, false);
            Play.Control.SetSummonerLife(Team.RightSide, right, false);
            check.Invoke(Play.Control, null);
            Assert.Equal(expected, result.GetValue(Play.Control));
        }
    }

    [Fact]
    public void Map_IsPointSymmetric_FirstSpotsOnePerHalf_RespawnSkipsOccupiedSpots()
    {
        for (int size = 0; size < 3; size++) {
            // Each size gets its own seed. The size-2 map made last stays in place for the rest of
            // the test, which treats it as 18 rows.
            Play.Game(size: size, seed: 20 + size);
            int n = Play.Map.RowSize;
            for (int row = 0; row < n; row++) {
                for (int column = 0; column < n; column++) {
                    // The mirror of (row, column) is (n-1-column, n-1-row), a reflection across
                    // the diagonal through (0, n-1) and (n-1, 0). On a 10-row map, (2,5) pairs
                    // with (4,7).
                    MapPosition mirror = At(n - 1 - column, n - 1 - row);
                    Assert.Equal(Play.Map.GetHeight(At(row, column)), Play.Map.GetHeight(mirror));
                    Assert.Equal(Play.Map.GetTerrain(At(row, column)).Type, Play.Map.GetTerrain(mirror).Type);
                }
            }
            foreach (MagicSpot.States state in new[] { MagicSpot.States.GradePower, MagicSpot.States.MaxUnitPower }) {
                // Magic spots are looked up by row, and each half of the rows, split at n/2, must
                // hold one spot of each state.
                Assert.Equal(1, Enumerable.Range(0, n / 2).Count(r => Play.Map.GetMagicSpotState(r) == state));
                Assert.Equal(1, Enumerable.Range(n / 2, n - n / 2).Count(r => Play.Map.GetMagicSpotState(r) == state));
            }
        }

        // All spots are switched off, then a Fighter fills every cell (row, 17-row) except (4,13).
        // The respawn is expected to light only row 4, as GradePower.
        for (int row = 0; row < 18; row++) {
            if (Play.Map.GetMagicSpotState(row) != MagicSpot.States.PowerOff) { Play.Map.SetMagicSpotState(row, MagicSpot.States.PowerOff); }
        }
        for (int row = 0; row < 18; row++) {
            if (row != 4) { Play.Place(UnitType.Fighter, Team.LeftSide, row, 17 - row); }
        }
        Play.Map.SpawnMagicSpot(Play.Chars, false);
        Assert.Equal(MagicSpot.States.GradePower, Play.Map.GetMagicSpotState(4));
        Assert.Equal(1, Enumerable.Range(0, 18).Count(r => Play.Map.GetMagicSpotState(r) != MagicSpot.States.PowerOff));
    }

    [Fact]
    public void GameMapArray_WalksEveryCellOneDiagonalAtATime_FromEitherCorner()
    {
        Play.Game();
        foreach (Direction corner in new[] { Direction.Left, Direction.Right }) {
            var array = new GameMapArray(corner, Direction.Up, Play.Map);
            var cells = new List<MapPosition>();
            MapPosition pos;
            while (array.GetNextPosition(out pos)) { cells.Add(pos); }
            // On the 10 by 10 map of size 0, row * 10 + column is a unique key, so 100 distinct
            // keys mean every cell was visited.
            Assert.Equal(100, cells.Select(p => p.Row * 10 + p.Column).Distinct().Count());
            // The diagonal index is row + column from the Left corner and 18 - row - column from
            // the Right. A sorted sequence means the walk finishes each diagonal before it moves
            // to the next.
            List<int> diagonals = cells.Select(p => corner == Direction.Left ? p.Row + p.Column : 18 - p.Row - p.Column).ToList();
            Assert.Equal(diagonals.OrderBy(d => d), diagonals);
        }
        MapPosition none;
        // The pair Up, Up yields no position and writes the error text to the captured console.
        Assert.False(new GameMapArray(Direction.Up, Direction.Up, Play.Map).GetNextPosition(out none));
        Assert.Contains("GameMapArray Direction Error", Play.Output);
    }

    [Fact]
    public void Attributes_FormACycle_AdvantageAndDisadvantageAgreeWithCompare()
    {
        UnitClassAttribute[] all = { new Wild(), new Civilization(), new Fantasy() };
        // The three checks close a cycle: Civilization beats Wild, Wild beats Fantasy and Fantasy
        // beats Civilization.
        Assert.Equal(Comparison.Advantage, new Civilization().Compare(UnitClassAttribute.Types.Wild));
        Assert.Equal(Comparison.Advantage, new Wild().Compare(UnitClassAttribute.Types.Fantasy));
        Assert.Equal(Comparison.Advantage, new Fantasy().Compare(UnitClassAttribute.Types.Civilization));
        foreach (UnitClassAttribute attribute in all) {
            Assert.Equal(Comparison.Advantage, attribute.Compare(attribute.Advantage.Type));
            Assert.Equal(Comparison.Disadvantage, attribute.Compare(attribute.Disadvantage.Type));
            Assert.Equal(Comparison.Equal, attribute.Compare(attribute.Type));
        }
    }

    [Fact]
    public void Tooltip_HiddenOrUnknownElement_IsReportedAndKeepsTheLastText()
    {
        Driver driver = Play.Game();
        // Nobody and the hidden UDAttribute are reported instead of shown. The text and visibility
        // set by LifeRight must survive both reports and the untip.
        Play.Run(driver, "tip LifeRight", "tip Nobody", "tip UDAttribute", "untip UDAttribute", "board");
        Assert.Contains("no visible element for: Nobody", Play.Output);
        Assert.Contains("no visible element for: UDAttribute", Play.Output);
        Assert.Contains("camera ", Play.Output);
        Assert.Equal("赤の魔導士のライフ\nユニットを失うと減る", Scenes.Tooltip.tooltipText.text);
        Assert.True(Scenes.Tooltip.gameObject.activeSelf);
    }

    [Fact]
    public void SaveData_RoundTripsThroughItsFile()
    {
        Play.Title();
        SaveData.Instance.mapSizeItem = MapSizeItems.medium;
        SaveData.Instance.difficultyLevel = DifficultyLevels.easy;
        SaveData.Instance.SoundBGMVolume = 1f;
        SaveData.Instance.SoundSEVolume = 0.25f;
        SaveData.Instance.TutorialOn = false;
        SaveData.Instance.situationItem = Situation.Night;
        SaveData.Instance.Save();
        Play.ForgetSave();
        SaveData loaded = SaveData.Instance;
        Assert.Equal(MapSizeItems.medium, loaded.mapSizeItem);
        Assert.Equal(DifficultyLevels.easy, loaded.difficultyLevel);
        Assert.Equal(1f, loaded.SoundBGMVolume);
        Assert.Equal(0.25f, loaded.SoundSEVolume);
        Assert.False(loaded.TutorialOn);
        Assert.Equal(Situation.Night, loaded.situationItem);
    }

    [Fact]
    public void Deaths_HoldOnAtOneHpByChance_ElseVanishAndCostTheSummonerLife()
    {
        BaseCharacter fighter, porcupine;
        Driver driver = Play.Duel(out fighter, out porcupine);
        porcupine.hitPoint = 1;
        // A holding-on rate of 100 makes the Porcupine survive the blow at 1 HP and play the
        // hold-on sound.
        porcupine.holdingOnRate = 100;
        Play.Run(driver, Play.AttackFrom3x3To3x4);
        Assert.Equal(1, porcupine.hitPoint);
        Assert.Contains("sound SE_HOLD_ON", Play.Output);

        // The Fighter is marked unfinished so it can act again. NoHoldingOn in the disadvantage
        // slot keeps the second blow from being survived.
        fighter.SetFinishedState(false);
        SetIndividuality(porcupine, Individuality.Index.Disadvantage, Individuality.Types.NoHoldingOn);
        Play.Run(driver, Play.AttackFrom3x3To3x4);
        // Unity's == operator treats a destroyed object as null, so this checks that the unit was
        // destroyed.
        Assert.True(porcupine == null);
        Assert.Null(Play.Chars.GetUnit(At(3, 4)));
        Assert.Equal(4, Play.Control.GetSummonerLife(Team.RightSide));
        Assert.Equal(0, Play.Chars.unitNumber[1]);
    }

    [Fact]
    public void Ai_PrefersTheBlowThatKills_ThenTheMostDamage()
    {
        Play.Game();
        FlatAndCheap();
        BaseCharacter red = Play.Place(UnitType.Fighter, Team.RightSide, 4, 4);
        Play.Place(UnitType.Mammoth, Team.LeftSide, 4, 7);
        BaseCharacter weak = Play.Place(UnitType.Mammoth, Team.LeftSide, 7, 4);
        // Both targets stand on a zero wild effect, and (4,7) is 2 levels lower, so the first plan
        // picks it for the height bonus.
        Play.Map.SetHeight(At(4, 7), 3);
        Play.Map.GetTerrain(At(4, 7)).wildEffect = 0;
        Play.Map.GetTerrain(At(7, 4)).wildEffect = 0;
        AIPlayer ai = Play.Control.player[(int)Team.RightSide].AIPlayer;
        Assert.True(ai.PlanAction(red).targetPos.IsTheSameAs(At(4, 7)));
        // At 1 HP the Mammoth at (7,4) can be killed, and the plan switches to it, counting one
        // fatal blow, even though the other target gives the height bonus.
        weak.hitPoint = 1;
        AIUnitAction action = ai.PlanAction(red);
        Assert.True(action.targetPos.IsTheSameAs(At(7, 4)));
        Assert.Equal(1, action.fatalDamageNum);
        // Planning alone leaves the red unit on its starting cell.
        Assert.True(red.GetPosition().IsTheSameAs(At(4, 4)));
    }
}
