/*
 * Looks up a battle result's label and sound effect by using its integer value as an array index.
 */
using UnityEngine;

static class BattleResultExt {
    public static string GetText(this BattleResult result) {
        string[] names = { "勝　利", "敗　北", "引き分け", "NotYet"};
        return names [(int)result];
    }

    public static AudioSource GetSE(this BattleResult result) {
        // The fourth slot is null, so that result gets no sound.
        AudioSource[] ses = {AppSound.instance.SE_VICTORY, AppSound.instance.SE_DEFEAT, AppSound.instance.SE_DEFEAT, null};
        return ses [(int)result];
    }
}
