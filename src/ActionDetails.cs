/*
 * Works out an attack's numbers once, in the constructor, from the attacker, the target, the map
 * and the character manager. Four percentage modifiers are summed and applied to the attacker's
 * Power: attribute affinity, height, the target's terrain, and the attacker's own remaining HP.
 * Each modifier is kept in a read-only property next to the final damage, and counter damage is
 * read only when counter attacks are enabled.
 */
using System;


public class ActionDetails
{
	public ActionDetails(BaseCharacter actionUnit, BaseCharacter targetUnit, CharacterManager charManager, GameMap gameMap)
	{
		this.actionUnit = actionUnit;
		this.targetUnit = targetUnit;
		this.attributeComparison = actionUnit.attribute.Compare(targetUnit.attribute.Type);
		this.attributeAffinity = (int)this.attributeComparison * ActionDetails.attributeAffinityRatio;
		this.heightDifference = gameMap.GetHeight(targetUnit.GetPosition()) - gameMap.GetHeight(actionUnit.GetPosition());
		// A target standing higher gives a negative effect: a height difference of 2 gives -20.
		// The result is clamped to the range -40 to +40.
		this.heightEffect = -this.heightDifference * ActionDetails.heightEffectRatio;
		if (this.heightEffect > ActionDetails.heightEffectLimit)
		{
			this.heightEffect = ActionDetails.heightEffectLimit;
		}
		else if (this.heightEffect < -ActionDetails.heightEffectLimit)
		{
			this.heightEffect = -ActionDetails.heightEffectLimit;
		}
		this.targetTerrain = gameMap.terrain[targetUnit.GetPosition().Row, targetUnit.GetPosition().Column];
		this.terrainEffect = -this.targetTerrain.GetTerrainEffect(targetUnit.attribute.Type);
		// The float cast comes before the division, so the HP percentage is not lost to integer
		// division; 37 of 50 HP gives 74.
		int i = (int)((float)actionUnit.hitPoint / actionUnit.MaxHitPoint * 100f);
		int num = 0;
		// The loop counts how many 20-point steps are needed to cover the percentage, rounding up:
		// 74 gives 4, 100 gives 5, and 0 or less gives 0.
		while (i > 0)
		{
			i -= ActionDetails.hpLossEffectKugiri;
			num++;
		}
		// The step count is offset so that full HP gives 0. For example, 74% gives (4 - 5) * 10 =
		// -10, and 0% gives -50.
		this.hpLossEffect = (num - 100 / ActionDetails.hpLossEffectKugiri) * ActionDetails.hpLossEffectRatio;
		// The modifiers are summed as percents of Power, and the product is truncated toward zero.
		// For example, Power 50 with a sum of -20 gives 50 + (int)(-10.0) = 40.
		this.damage = actionUnit.Power + (int)(actionUnit.Power * ((this.heightEffect + this.attributeAffinity + this.terrainEffect + this.hpLossEffect) / 100f));
		// Any zero or negative result is raised to minimumDamage, so a hit always does at least 1.
		if (this.damage <= 0)
		{
			this.damage = ActionDetails.minimumDamage;
		}
		// This runs on the target whether or not counter attacks are on, and before its
		// CounterAttack is read.
		this.targetUnit.SetActionRange();
		if (charManager.bCounterAttack)
		{
			this.counterDamage = this.targetUnit.CounterAttack;
		}
	}

	private static readonly int attributeAffinityRatio = 40;

	private static readonly int heightEffectRatio = 10;

	private static readonly int heightEffectLimit = 40;

	private static readonly int hpLossEffectKugiri = 20;

	private static readonly int hpLossEffectRatio = 10;

	private static readonly int minimumDamage = 1;

	public BaseCharacter actionUnit { get; private set; }

	public BaseCharacter targetUnit { get; private set; }

	public Terrain targetTerrain { get; private set; }

	public int terrainEffect { get; private set; }

	public int heightDifference { get; private set; }

	public int heightEffect { get; private set; }

	public int hpLossEffect { get; private set; }

	public int damage { get; private set; }

	public int counterDamage { get; private set; }

	public Comparison attributeComparison { get; private set; }

	public int attributeAffinity { get; private set; }
}
