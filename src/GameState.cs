/*
 * Holds the single current phase of the turn-based UI as one static value that every caller
 * shares, with helpers to change it and to test it.
 */
using UnityEngine;

public class GameState {
	
	public enum States{
		MenuWindow,
		UnitDetailsWindow,
		ProductionWindow,
		Normal,
		MoveRange,
		MovingUnit,
		UnitMoved,
		ActionRange,
		EffectRange,
		ActingUnit,
		UnitActed,
		CounterAttack,
		CounterAttacking,
		BattleResult,
		TurnStart,
		EnemyActionRange,
		EnemyMoveRange,
	}
	
	/// <summary>
	/// Starts at Normal and is changed only through ChangeState or by direct assignment, since the
	/// field is public.
	/// </summary>
	public static States state = States.Normal;

	/// <summary>
	/// Setting the state that is already current returns early.
	/// </summary>
	public static void ChangeState(States stateTo)
	{
		if( state == stateTo ){
			return;
		}
		
		state = stateTo;
	}
	
	public static bool IsState(States stateTo)
	{
		if( state == stateTo){ return true; }else{ return false; }
	}
	
	/// <summary>
	/// Each property below is shorthand for IsState with one member of States.
	/// </summary>
	public static bool IsMenuWindow{ get{ return IsState(States.MenuWindow); }}
	public static bool IsUnitDetailsWindow{ get{ return IsState(States.UnitDetailsWindow); }}
	public static bool IsProductionWindow{ get{ return IsState(States.ProductionWindow); }}
	
	public static bool IsNormal{ get{ return IsState(States.Normal); }}
	public static bool IsMoveRange{ get{ return IsState(States.MoveRange); }}
	public static bool IsMovingUnit{ get{ return IsState(States.MovingUnit); }}
	public static bool IsUnitMoved{ get{ return IsState(States.UnitMoved); }}
	
	public static bool IsActionRange{ get{ return IsState(States.ActionRange); }}
	public static bool IsEffectRange{ get{ return IsState(States.EffectRange); }}
	public static bool IsActingUnit{ get{ return IsState(States.ActingUnit); }}
	public static bool IsUnitActed{ get{ return IsState(States.UnitActed); }}
	
	public static bool IsCounterAttack{ get{ return IsState(States.CounterAttack); }}
	public static bool IsCounterAttacking{ get{ return IsState(States.CounterAttacking); }}
	
	public static bool IsBattleResult{ get{ return IsState(States.BattleResult); }}
	
	public static bool IsTurnStart{ get{ return IsState(States.TurnStart); }}
	
	public static bool IsEnemyActionRange{ get{ return IsState(States.EnemyActionRange); }}
	public static bool IsEnemyMoveRange{ get{ return IsState(States.EnemyMoveRange); }}

}
