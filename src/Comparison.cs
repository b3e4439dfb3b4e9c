/// <summary>
/// Attribute matchup outcome: Disadvantage is -1, Equal 0, Advantage 1.
/// </summary>
public enum Comparison {
    Disadvantage = -1,
    Equal,
    Advantage
}
