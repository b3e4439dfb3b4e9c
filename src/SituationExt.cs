/*
 * Gives a situation's color and label by indexing fixed arrays, rebuilt on each call, with the
 * enum's integer value.
 */
using UnityEngine;

static class SituationExt {
    public static Color GetColor(this Situation situation) {
        Color[] colors = { new Color(0.943f, 0.66f, 0.16f), Color.black, new Color(0.4f, 0.6f, 1.0f) };
        return colors [(int)situation];
    }

    public static string GetText(this Situation situation) {
        string[] names = { "黄昏", "闇夜", "青空", "ランダム" };
        return names [(int)situation];
    }
}
