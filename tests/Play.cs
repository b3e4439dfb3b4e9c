/*
 * Starts a scene for a test and reaches into it. Title resets the save, the random seed and the
 * console capture before it starts a Driver, and Game then sends that driver the command lines
 * that begin a match. Place, Flatten and Duel arrange units and heights on the live map, and
 * private members are reached by reflection. The capture writer, the save singleton and the scene
 * are shared statics, so tests run one at a time.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's title or game scene for a test and reaches into it.</summary>
static class Play
{
    /// <summary>
    /// The process id keeps separate test runs from sharing one save folder.
    /// </summary>
    public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "tactics-tests-" + Environment.ProcessId);
    public static readonly string SaveFile = DataPath + "/SaveData/save00.dat";
    static StringWriter output = new StringWriter();

    public static string Output { get { return output.ToString(); } }

    /// <summary>
    /// The data path is set before the save file is deleted and before Start. Console output is
    /// redirected before the Driver starts, so Output holds only what this scene writes.
    /// </summary>
    public static Driver Title(bool keepSave = false, int seed = 7)
    {
        Application.dataPath = DataPath;
        if (!keepSave && File.Exists(SaveFile)) { File.Delete(SaveFile); }
        ForgetSave();
        // A fixed seed makes random map layouts and chance rolls repeat from run to run.
        UnityEngine.Random.InitState(seed);
        output = new StringWriter();
        Console.SetOut(output);
        var driver = new Driver();
        driver.Start(DataPath);
        return driver;
    }

    public static void ForgetSave()
    {
        // Clears the singleton's private static instance field by reflection, which drops the save
        // data it has cached.
        typeof(SavableSingleton<SaveData>).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    public static Driver Game(int size = 0, int level = 1, int scene = 0, int seed = 7)
    {
        Driver driver = Title(false, seed);
        Run(driver, "newgame", "size " + size, "level " + level, "scene " + scene, "start");
        return driver;
    }

    public static void Run(Driver driver, params string[] lines)
    {
        foreach (string line in lines) { driver.Run(line); }
    }

    public static GameControl Control { get { return Scenes.GameControl; } }
    public static CharacterManager Chars { get { return Control.GetComponent<CharacterManager>(); } }
    /// <summary>
    /// Takes the first GameMap found, so it throws an index error if no game scene exists yet.
    /// </summary>
    public static GameMap Map { get { return UnityEngine.Object.FindObjectsOfType<GameMap>()[0]; } }

    /// <summary>A unit made as the game makes its candidates, then set on the map as produced.</summary>
    public static BaseCharacter Place(UnitType type, Team team, int row, int column)
    {
        // The private factory takes the team before the type. The new unit is then activated,
        // positioned and registered in the manager's list at the same cell.
        MethodInfo create = typeof(CharacterManager).GetMethod("CreateUnit", BindingFlags.NonPublic | BindingFlags.Instance);
        var unit = (BaseCharacter)create.Invoke(Chars, new object[] { team, type });
        unit.gameObject.SetActive(true);
        unit.selfMiniMapImage.gameObject.SetActive(true);
        var pos = new MapPosition(row, column);
        unit.SetPosition(Map, pos);
        Chars.SetUnitInList(unit, pos, true);
        return unit;
    }

    /// <summary>Clicks that select the blue unit at (3,3), keep it there and attack (3,4).</summary>
    public static readonly string[] AttackFrom3x3To3x4 = { "click 3 3", "click 3 3", "click 3 4", "click 3 4" };

    /// <summary>A flat game with a blue Fighter at (3,3) beside a red Porcupine at (3,4).</summary>
    public static Driver Duel(out BaseCharacter fighter, out BaseCharacter porcupine)
    {
        Driver driver = Game();
        Flatten(5);
        fighter = Place(UnitType.Fighter, Team.LeftSide, 3, 3);
        porcupine = Place(UnitType.Porcupine, Team.RightSide, 3, 4);
        return driver;
    }

    public static void Flatten(int height)
    {
        for (int row = 0; row < Map.RowSize; row++) {
            for (int column = 0; column < Map.ColumnSize; column++) { Map.SetHeight(new MapPosition(row, column), height); }
        }
    }

    public static object Field(object target, string name)
    {
        // Only fields declared on the runtime type are found, because private fields of base
        // classes are not returned by these flags.
        return target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
    }
}
