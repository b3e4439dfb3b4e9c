/*
 * Sets up a Fantasy-attribute character with its own display name and description, registers one
 * spell sound for its animation, and hands its action and effect ranges to the character manager's
 * broad-attack and all-effect range setters.
 */
using UnityEngine;

public class Asura : BaseCharacter
{

    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();
        className = "阿修羅";
        attribute = new Fantasy();
        description = "3つの顔と6本の腕を持つ鬼神。近寄る敵全てを破壊する。";
    }

    protected override void Start()
    {
        base.Start();
        // Start replaces seAnimationList with a one-slot array, so this character plays a single
        // sound effect.
        seAnimationList = new AudioSource[1];
        seAnimationList[0] = AppSound.instance.SE_SPELL02;
    }

    // Update is called once per frame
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
