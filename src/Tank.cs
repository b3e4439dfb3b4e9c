/*
 * Defines a Civilization-attribute unit whose attack and effect ranges both go through the
 * manager's broad marking, with itself as argument. Awake sets its texts and attribute, and Start
 * sets its explosion sound.
 */
using UnityEngine;

public class Tank : BaseCharacter
{
    protected override void Awake()
    {
        base.Awake();
        className = "戦車";
        attribute = new Civilization();
        description = "厚い装甲を備えた戦闘車両。砲弾の威力は広範囲に及ぶ。急な段差を越えられないのが難点。";
    }


    protected override void Start()
    {
        base.Start();
        seAnimationList = new AudioSource[] { AppSound.instance.SE_EXPLOSION01 };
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
