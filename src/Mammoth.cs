/*
 * Defines a Wild-attribute unit that marks a broad attack range and applies its effect through the
 * manager's all-effect marking. Awake sets its texts and attribute, and Start sets its groan
 * sound.
 */
using UnityEngine;

public class Mammoth : BaseCharacter
{
    protected override void Awake()
    {
        base.Awake();
        className = "マンモス";
        attribute = new Wild();
        description = "巨躯と大きな牙で周囲の者をなぎ倒す。タフであり、倒すのは至難。";
    }

    protected override void Start()
    {
        base.Start();
        seAnimationList = new AudioSource[] { AppSound.instance.SE_GROAN01 };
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
        charManager.SetAllEffectRange();
    }

}
