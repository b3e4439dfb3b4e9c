/*
 * Defines a Civilization-attribute unit that forwards both attack and effect ranges to the
 * manager's straight-penetration marking. Awake sets its texts and attribute, and Start assigns
 * its single beam sound.
 */
using UnityEngine;

public class Robot : BaseCharacter
{
    protected override void Awake()
    {
        base.Awake();
        className = "ロボット";
        attribute = new Civilization();
        description = "高エネルギーレーザー銃を装備した自律兵器。ターゲットに対し、遠くから狙撃可能。";
    }

    protected override void Start()
    {
        base.Start();
        seAnimationList = new AudioSource[] { AppSound.instance.SE_BEAM01 };
    }

    protected override void Update()
    {
        base.Update();
    }

    public override void SetActionRange()
    {
        charManager.SetStraightPenetrationAttackRange(this);
    }

    public override void SetEffectRange()
    {
        charManager.SetStraightPenetrationEffectRange();
    }

}
