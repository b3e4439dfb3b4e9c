/*
 * The Fantasy side of the three-way attribute cycle: it beats Civilization and loses to Wild.
 */
using System;

public class Fantasy : UnitClassAttribute
{
    public static readonly String name = "幻想";

    public override UnitClassAttribute.Types Type
    {
        get { return UnitClassAttribute.Types.Fantasy; }
    }

    public override String Name
    {
        get { return name; }
    }

    /// <summary>
    /// Any other type, including Fantasy itself, falls through to the default and yields Equal.
    /// </summary>
    public override Comparison Compare(UnitClassAttribute.Types targetType)
    {
        switch (targetType)
        {
            case UnitClassAttribute.Types.Wild:
                return Comparison.Disadvantage;

            case UnitClassAttribute.Types.Civilization:
                return Comparison.Advantage;

            default:
                return Comparison.Equal;
        }
    }

    /// <summary>
    /// Returns a fresh Civilization instance on every read, so two reads are never the same
    /// reference; compare their Type instead.
    /// </summary>
    public override UnitClassAttribute Advantage
    {
        get { return new Civilization(); }
    }

    public override UnitClassAttribute Disadvantage
    {
        get { return new Wild(); }
    }

}
