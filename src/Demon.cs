/*
 * Defines a Fantasy-attribute unit whose attack and effect ranges both use the manager's broad
 * marking, passing itself in. Awake sets its texts and attribute, and Start sets its single spell
 * sound.
 */
using UnityEngine;

public class Demon : BaseCharacter {

    protected override void Awake()
    {
        base.Awake();
        className = "デーモン";
        attribute = new Fantasy();
        description = "飛行する小型の悪魔。\n魔を呼び覚ます攻撃に高さは関係ない。";
    }

    protected override void Start()
    {
        base.Start();
        seAnimationList = new AudioSource[] { AppSound.instance.SE_SPELL01 };
    }

    protected override void Update()
    {
        base.Update();
    }

    public override void SetActionRange()
    {
        charManager.SetBroadAttackRange(this);
    }

    public override void SetEffectRange()
    {
        charManager.SetBroadEffectRange(this);
    }

}
