/*
 * Maps a team to its display name, minimap color and hex color string by enum index, and gives its
 * opponent.
 */
using UnityEngine;

static class TeamExt {
    public static string DisplayName(this Team team) {
        string[] displayNames = { "青", "赤", "数" };
        return displayNames [(int)team];
    }

    public static Color GetMiniMapColor(this Team team) {
        Color[] colors = { new Color(0f, 0.7f, 1f), Color.red, Color.white };
        return colors [(int)team];
    }

    public static string GetTextColor (this Team team) {
        string[] colors = { "#00FFFFFF", "#fcbec1FF", "#FFFFFFFF" };
        return colors[(int) team];
    }

    /// <summary>
    /// Any team other than LeftSide yields LeftSide, so a third value also gets LeftSide.
    /// </summary>
    public static Team GetOpponent(this Team team) {
        if(team == Team.LeftSide) {
            return Team.RightSide;
        }
        return Team.LeftSide;
    }
}
