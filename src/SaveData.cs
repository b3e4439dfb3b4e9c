/*
 * Settings saved through SavableSingleton: the last new-game choices, sound volumes and the
 * tutorial switch, with defaults for a fresh save.
 */
using UnityEngine;
using LitJson;

public class SaveData : SavableSingleton<SaveData>
{

    // セーブするデータ一覧
    public MapSizeItems mapSizeItem;

    public DifficultyLevels difficultyLevel;

    // BGMの音量　初期値0.3
    public float SoundBGMVolume = 0.3f;

    // SEの音量　初期値1
    public float SoundSEVolume = 1f;

    public bool TutorialOn = true;

    public Situation situationItem = Situation.Number;

}
