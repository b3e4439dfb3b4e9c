/*
 * Defines a Civilization-attribute unit with a broad attack range and a single-target effect.
 * Awake sets its texts and attribute, and Start assigns its one throwing sound at index 0.
 */
using UnityEngine;

public class Ninja : BaseCharacter
{
    protected override void Awake()
    {
        base.Awake();
        className = "忍者";
        attribute = new Civilization();
        description = "修行により高い壁さえ難なく駆け登ることができる。飛び道具で離れた標的にも対応する。";
    }

    protected override void Start()
    {
        base.Start();
        seAnimationList = new AudioSource[] { AppSound.instance.SE_THROW01 };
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
