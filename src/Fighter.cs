/*
 * Defines a Civilization-attribute unit with an adjacent attack range and a single-target effect.
 * Awake sets its texts and attribute after base setup, and Start assigns its one slash sound.
 */
using UnityEngine;

public class Fighter : BaseCharacter {
    protected override void Awake()
    {
        base.Awake();
        className = "ファイター";
        attribute = new Civilization();
        description = "訓練を積んだ戦士。手慣れた剣さばきで接近戦を得意とする。";
    }

    protected override void Start()
    {
        base.Start();
        seAnimationList = new AudioSource[] { AppSound.instance.SE_SLASH01 };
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
