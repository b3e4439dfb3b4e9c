/*
 * Defines a Fantasy-attribute unit with an adjacent attack range and a single-target effect.
 * Unlike the other units shown, its Start assigns no sound list.
 */
using UnityEngine;

public class TestUnit : BaseCharacter {

    protected override void Awake()
    {
        base.Awake();
        className = "テストクラス";
        attribute = new Fantasy();
        description = "テスト用。\n変幻自在だが、\n平均的な特徴を持つ。";
    }

    protected override void Start()
    {
        base.Start();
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
