/*
 * Defines a Fantasy-attribute unit. Awake fills in name, attribute and description after the base
 * sets holdingOnRate, Start assigns its one hit sound, and both range methods forward to the
 * manager's straight-penetration marking.
 */
using UnityEngine;

public class Centaur : BaseCharacter {

    protected override void Awake()
    {
        base.Awake();
        className = "ケンタウロス";
        attribute = new Fantasy();
        description = "半人半獣の姿をした怪物。槍使いであり、貫通攻撃ができる。";
    }

    protected override void Start()
    {
        base.Start();
        seAnimationList = new AudioSource[] { AppSound.instance.SE_HIT01 };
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
