/// <summary>
/// Marks whether a position lies inside a unit's action range.
/// </summary>
public enum ActionRangeType {
    Unactable,//行動範囲外
    Actable//行動範囲内
}
