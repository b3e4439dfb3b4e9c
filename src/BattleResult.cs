/// <summary>
/// Declaration order sets the values: Win 0, Lose 1, Draw 2, NotYet 3.
/// </summary>
public enum BattleResult
{
    Win,
    Lose,
    //相打ち
    Draw,
    //未定
    NotYet
}
