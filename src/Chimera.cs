/*
 * Defines a Fantasy-attribute unit that, like Centaur and Robot, forwards attack and effect ranges
 * to the manager's straight-penetration marking. Awake sets its texts and attribute, and Start
 * sets its single explosion sound.
 */
using UnityEngine;

public class Chimera : BaseCharacter {

    protected override void Awake()
    {
        base.Awake();
        className = "キマイラ";
        attribute = new Fantasy();
        description = "合成魔獣。口から吐き出した火炎は離れた対象さえ焼き尽くす。";
    }

    protected override void Start()
    {
        base.Start();
        seAnimationList = new AudioSource[] { AppSound.instance.SE_EXPLOSION02 };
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
