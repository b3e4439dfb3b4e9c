/*
 * Abstract three-way unit attribute: subclasses give their type, name and matchup result, plus the
 * attributes they beat and lose to.
 */
using System;

public abstract class UnitClassAttribute
{
    public enum Types
    {
        Wild,
        Civilization,
        Fantasy
    }

    public abstract Types Type { get; }
    public abstract String Name { get; }

    public abstract Comparison Compare(Types targetType);
    public abstract UnitClassAttribute Advantage { get; }
    public abstract UnitClassAttribute Disadvantage { get; }
}
