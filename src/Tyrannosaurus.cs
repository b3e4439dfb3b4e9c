/*
 * Defines a Wild-attribute unit with an adjacent attack range and a single-target effect. Awake
 * sets its texts and attribute after base setup, and Start assigns its one growl sound for Act.
 */
using UnityEngine;

public class Tyrannosaurus : BaseCharacter {

    protected override void Awake()
    {
        base.Awake();
        className = "ティラノサウルス";
        attribute = new Wild();
        description = "大型の恐竜。鋭い歯と爪で強烈な攻撃を繰り出す。近接戦闘において最強クラス。";
    }

    protected override void Start()
    {
        base.Start();
        seAnimationList = new AudioSource[] { AppSound.instance.SE_GROWL01 };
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
