/*
 * Defines a Wild-attribute unit with an adjacent attack range and a single-target effect. Awake
 * sets its texts and attribute, and Start assigns the one squeal sound that Act plays.
 */
using UnityEngine;

public class Porcupine : BaseCharacter
{
    protected override void Awake()
    {
        base.Awake();
        className = "ヤマアラシ";
        attribute = new Wild();
        description = "体の鋭い針毛を武器としている。脅威の反撃力を持つ。";
    }

    protected override void Start()
    {
        base.Start();
        seAnimationList = new AudioSource[] { AppSound.instance.SE_SQUEAL01 };
    }

    protected override void Update()
    {
        base.Update();
    }

    public override void SetActionRange()
    {
        charManager.SetAdjacentAttackRange(this);
    }

    public override void SetEffectRange()
    {
        charManager.SetSingleEffectRange();
    }

}
