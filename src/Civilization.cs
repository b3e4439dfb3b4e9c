/*
 * The Civilization side of the three-way attribute cycle: it beats Wild and loses to Fantasy.
 */
using System;

public class Civilization : UnitClassAttribute
{
    public static readonly String name = "文明";

    public override UnitClassAttribute.Types Type
    {
        get { return UnitClassAttribute.Types.Civilization; }
    }

    public override String Name
    {
        get { return name; }
    }

    /// <summary>
    /// Any other type, including Civilization itself, falls through to the default and yields
    /// Equal.
    /// </summary>
    public override Comparison Compare(UnitClassAttribute.Types targetType)
    {
        switch (targetType)
        {
            case UnitClassAttribute.Types.Wild:
                return Comparison.Advantage;

            case UnitClassAttribute.Types.Fantasy:
                return Comparison.Disadvantage;

            default:
                return Comparison.Equal;
        }
    }

    /// <summary>
    /// Returns a fresh Wild instance on every read, so two reads are never the same reference;
    /// compare their Type instead.
    /// </summary>
    public override UnitClassAttribute Advantage
    {
        get { return new Wild(); }
    }

    public override UnitClassAttribute Disadvantage
    {
        get { return new Fantasy(); }
    }

}
