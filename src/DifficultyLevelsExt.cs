/// <summary>
/// Returns a difficulty's label by indexing a string array with its integer value.
/// </summary>
static class DifficultyLevelsExt {
    public static string GetText(this DifficultyLevels difficultyLevels) {
        string[] text = {"駆け出し","魔導士","大魔導士","なし"};
        return text[(int)difficultyLevels];
    }
}
