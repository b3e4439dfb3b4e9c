/*
 * The Wild side of the three-way attribute cycle: it beats Fantasy and loses to Civilization.
 */
using System;

public class Wild : UnitClassAttribute
{
    public static readonly String name = "野生";

    public override UnitClassAttribute.Types Type
    {
        get { return UnitClassAttribute.Types.Wild; }
    }

    public override String Name
    {
        get { return name; }
    }

    /// <summary>
    /// Any other type, including Wild itself, falls through to the default and yields Equal.
    /// </summary>
    public override Comparison Compare(UnitClassAttribute.Types targetType)
    {
        switch (targetType)
        {
            case UnitClassAttribute.Types.Civilization:
                return Comparison.Disadvantage;

            case UnitClassAttribute.Types.Fantasy:
                return Comparison.Advantage;

            default:
                return Comparison.Equal;
        }
    }

    /// <summary>
    /// Returns a fresh Fantasy instance on every read, so two reads are never the same reference;
    /// compare their Type instead.
    /// </summary>
    public override UnitClassAttribute Advantage
    {
        get { return new Fantasy(); }
    }

    public override UnitClassAttribute Disadvantage
    {
        get { return new Civilization(); }
    }

}
