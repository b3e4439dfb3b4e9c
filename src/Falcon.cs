/*
 * Defines a Wild-attribute unit that marks a broad attack range but affects only a single target.
 * Awake sets its texts and attribute, and Start assigns its one whoosh sound.
 */
using UnityEngine;

public class Falcon : BaseCharacter
{
    protected override void Awake()
    {
        base.Awake();
        className = "ハヤブサ";
        attribute = new Wild();
        description = "上空から素早い降下で獲物を狩る。どんな高所だって越えていくだろう。";
    }

    protected override void Start()
    {
        base.Start();
        seAnimationList = new AudioSource[] { AppSound.instance.SE_WHOOSH01 };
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
        charManager.SetSingleEffectRange();
    }

}
