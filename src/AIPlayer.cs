using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays one side's turns through the same CharacterManager, GameMap and GameControl calls that a
/// human's clicks reach. Think takes one step a call and starts a wait after each step.
/// </summary>
public class AIPlayer : MonoBehaviour {

	public enum States {
		Waiting,		// ターン開始待ち
		MovingUnit,		// ユニット移動中
		ActionRange,	// 行動範囲表示
		EffectRange,	// 効果範囲表示
		Acting,			// 行動中
		Production,		// ユニット召喚
		TurnEnd,		// ターン終了
	}

	static readonly float stepWaitTime = 0.4f;

	public States State { get; private set; }
	public Team team { get; private set; }

	GameControl gameControl;
	CharacterManager charManager;
	GameMap gameMap;
	AIUnitAction plannedAction;
	List<MapPosition> plannedRoute;

	public static AIPlayer Create(GameObject aiPlayerPrefab, Team team, GameControl gameControl, CharacterManager charManager, GameMap gameMap)
	{
		GameObject go = Instantiate(aiPlayerPrefab) as GameObject;
		AIPlayer aiPlayer = go.GetComponent<AIPlayer>();
		aiPlayer.team = team;
		aiPlayer.gameControl = gameControl;
		aiPlayer.charManager = charManager;
		aiPlayer.gameMap = gameMap;
		aiPlayer.State = States.Waiting;
		return aiPlayer;
	}

	void Start ()
	{
	}

	void Update ()
	{
	}

	/// <summary>
	/// Called by GameControl on every frame of this side's turn. It acts only once the last wait
	/// has ended, and only in the states that GameControl leaves to it.
	/// </summary>
	public void Think()
	{
		if (!gameControl.bWaitCheck) {
			return;
		}
		if (GameState.IsNormal) {
			BaseCharacter unit = GetNextUnit();
			if (unit) {
				PlanAction(unit);
				State = States.MovingUnit;
				GameState.ChangeState(GameState.States.MovingUnit);
				charManager.MoveUnit(unit, plannedRoute.ToArray());
			} else if (CanProduce()) {
				State = States.Production;
				Produce();
			} else {
				State = States.TurnEnd;
				gameControl.GoToNextTurn();
				return;
			}
		} else if (plannedAction == null || charManager.selectedUnit != plannedAction.actionUnit) {
			return;
		} else if (GameState.IsUnitMoved) {
			State = States.ActionRange;
			charManager.SetActionTiles();
		} else if (GameState.IsActionRange) {
			if (plannedAction.targetPos != null) {
				gameMap.SetMapCursor(plannedAction.targetPos);
				if (charManager.SetEffectTiles()) {
					State = States.EffectRange;
					gameControl.StartWait(stepWaitTime);
					return;
				}
			}
			// 攻撃対象がいなければ待機
			gameMap.SetMapCursor(plannedAction.actionUnit.GetPosition());
			if (charManager.StandBy()) {
				if (!charManager.GetMagicSpotPower()) {
					AppSound.instance.SE_OK.Play();
				}
				State = States.Waiting;
				GameState.ChangeState(GameState.States.Normal);
			}
		} else if (GameState.IsEffectRange) {
			State = States.Acting;
			charManager.Act();
		} else {
			return;
		}
		gameControl.StartWait(stepWaitTime);
	}

	/// <summary>
	/// The first unfinished unit of this side, walking the map one diagonal at a time from the
	/// opponent's corner, so the units nearest the opponent act first.
	/// </summary>
	BaseCharacter GetNextUnit()
	{
		Direction corner = (team == Team.RightSide) ? Direction.Left : Direction.Right;
		GameMapArray mapArray = new GameMapArray(corner, Direction.Up, gameMap);
		MapPosition mapPos;
		while (mapArray.GetNextPosition(out mapPos)) {
			BaseCharacter unit = charManager.GetUnit(mapPos);
			if (unit && unit.team == team && !unit.bFinished) {
				return unit;
			}
		}
		return null;
	}

	/// <summary>
	/// Tries every free destination of the unit's move range and every enemy in its action range
	/// from there. The most kills win, then the most damage. With nothing to attack, it goes for a
	/// powered magic spot, else toward the nearest enemy unit, else toward the opponent's base.
	/// </summary>
	public AIUnitAction PlanAction(BaseCharacter unit)
	{
		charManager.selectedUnit = unit;
		charManager.SetMoveRange();
		MapPosition startPos = unit.GetPosition();
		List<MapPosition> destinations = new List<MapPosition>();
		plannedAction = null;

		foreach (List<MapPosition> moveRoute in charManager.moveRouteList) {
			MapPosition movePos = moveRoute[moveRoute.Count - 1];
			BaseCharacter standingUnit = charManager.GetUnit(movePos);
			if (standingUnit && standingUnit != unit) {
				continue;
			}
			destinations.Add(movePos);

			unit.SetPositionNoObject(movePos);
			charManager.actionRangeMap = new int[gameMap.RowSize, gameMap.ColumnSize];
			unit.SetActionRange();
			for (int row = 0; row < gameMap.RowSize; row++) {
				for (int column = 0; column < gameMap.ColumnSize; column++) {
					MapPosition targetPos = new MapPosition(row, column);
					BaseCharacter targetUnit = charManager.GetUnit(targetPos);
					if (charManager.actionRangeMap[row, column] != (int)ActionRangeType.Actable || !targetUnit || targetUnit.team == team) {
						continue;
					}
					AIUnitAction action = EvaluateTarget(unit, movePos, targetPos);
					if (plannedAction == null || action.fatalDamageNum > plannedAction.fatalDamageNum ||
						(action.fatalDamageNum == plannedAction.fatalDamageNum && action.damage > plannedAction.damage)) {
						plannedAction = action;
					}
				}
			}
		}
		unit.SetPositionNoObject(startPos);

		if (plannedAction == null) {
			plannedAction = new AIUnitAction(unit, ChooseDestination(unit, destinations), null, 0);
		}
		foreach (List<MapPosition> moveRoute in charManager.moveRouteList) {
			if (moveRoute[moveRoute.Count - 1].IsTheSameAs(plannedAction.movePos)) {
				plannedRoute = moveRoute;
			}
		}
		return plannedAction;
	}

	AIUnitAction EvaluateTarget(BaseCharacter unit, MapPosition movePos, MapPosition targetPos)
	{
		gameMap.SetMapCursor(targetPos);
		charManager.effectRangeList = new List<MapPosition>();
		charManager.actionDetailsList = new List<ActionDetails>();
		unit.SetEffectRange();
		int fatalDamageNum = 0;
		int damage = 0;
		foreach (ActionDetails details in charManager.actionDetailsList) {
			if (details.damage >= details.targetUnit.hitPoint) {
				fatalDamageNum++;
			}
			damage += details.damage;
		}
		return new AIUnitAction(unit, movePos, targetPos, fatalDamageNum, damage);
	}

	MapPosition ChooseDestination(BaseCharacter unit, List<MapPosition> destinations)
	{
		foreach (MapPosition movePos in destinations) {
			if (movePos.Row + movePos.Column == gameMap.RowSize - 1 &&
				gameMap.GetMagicSpotState(movePos.Row) != MagicSpot.States.PowerOff) {
				return movePos;
			}
		}

		MapPosition goalPos = gameMap.productionBasePos[(int)team.GetOpponent()];
		int nearestDistance = int.MaxValue;
		foreach (BaseCharacter enemy in charManager.unitList) {
			if (enemy && enemy.team != team && gameMap.GetDistance(unit.GetPosition(), enemy.GetPosition()) < nearestDistance) {
				nearestDistance = gameMap.GetDistance(unit.GetPosition(), enemy.GetPosition());
				goalPos = enemy.GetPosition();
			}
		}

		MapPosition bestPos = unit.GetPosition();
		foreach (MapPosition movePos in destinations) {
			if (gameMap.GetDistance(movePos, goalPos) < gameMap.GetDistance(bestPos, goalPos)) {
				bestPos = movePos;
			}
		}
		return bestPos;
	}

	bool CanProduce()
	{
		MapPosition basePos = gameMap.productionBasePos[(int)team];
		return !charManager.GetUnit(basePos) && charManager.unitNumber[(int)team] < charManager.maxUnitNumber[(int)team];
	}

	/// <summary>
	/// Opens the production window on its base and points at the strongest candidate;
	/// GameControl produces it once the wait ends.
	/// </summary>
	void Produce()
	{
		gameMap.SetMapCursor(gameMap.productionBasePos[(int)team]);
		if (!charManager.DisplayProductionWindow()) {
			return;
		}
		GameState.ChangeState(GameState.States.ProductionWindow);
		int chosen = 0;
		for (int i = 1; i < GameControl.UnitCandidatesNum; i++) {
			if (charManager.unitCandidates[(int)team, (int)charManager.productionGrade, i].Power >
				charManager.unitCandidates[(int)team, (int)charManager.productionGrade, chosen].Power) {
				chosen = i;
			}
		}
		gameControl.EnterProductionPanel(chosen);
	}
}
