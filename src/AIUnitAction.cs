/// <summary>
/// Plain data record for one AI action: the acting unit, a position to move to, a target position,
/// an integer fatalDamageNum, and a damage value that defaults to zero.
/// </summary>
public class AIUnitAction
{
	public AIUnitAction(BaseCharacter actionUnit, MapPosition movePos, MapPosition targetPos, int fatalDamageNum, int damage = 0)
	{
		this.actionUnit = actionUnit;
		this.movePos = movePos;
		this.targetPos = targetPos;
		this.fatalDamageNum = fatalDamageNum;
		this.damage = damage;
	}

	public BaseCharacter actionUnit { get; set; }

	public MapPosition movePos { get; set; }

	public MapPosition targetPos { get; set; }

	public int fatalDamageNum { get; set; }

	public int damage { get; set; }
}
