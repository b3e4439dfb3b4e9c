/*
 * Owns every unit on the board and runs the unit side of a turn-based grid battle. It builds and
 * rerolls the per-team production candidates and keeps a row/column occupancy grid. It also
 * searches movement routes, marks action and effect tiles, applies damage, counterattacks and
 * deaths, and fills the detail panels. Initialize must run before anything else, because it
 * allocates the grid, the per-team counters and the candidate table. The public methods act as
 * steps, each usually switching GameState for the caller. They pass work to one another through
 * selectedUnit, moveRouteList and moveRestList, actionRangeMap, effectRangeList and
 * actionDetailsList, so each step relies on the lists left by the one before.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CharacterManager : MonoBehaviour {

	/// <summary>
	/// Indexed by (int)UnitType in CreateUnit, so the array order must follow the enum order.
	/// </summary>
	public GameObject[] unitPrefab;
	private GameObject unitRoot;
	private GameControl gameControl;
	private GameMap gameMap;
	/// <summary>
	/// Counterattacks still to run; CounterAttack counts it down and uses it as an index into
	/// actionDetailsList, working from the last entry to the first.
	/// </summary>
	private int counterAttackCount = 0;
	/// <summary>
	/// Damage of the counterattack currently playing, kept so DisplayActionResult can apply it to
	/// selectedUnit afterwards.
	/// </summary>
	private int counterAttackDamage;
	/// <summary>
	/// True while a vanish or holding-on animation plays; CheckDeadUnits returns early until an
	/// iTween completion callback clears it.
	/// </summary>
	private bool bDyingUnit = false;
	/// <summary>
	/// Cursor into the current team's unacted units for DisplayUnactedUnit; it persists between
	/// calls so repeated presses cycle through them.
	/// </summary>
	private int unactedUnitNum;
	
	/// <summary>
	/// Occupancy grid indexed [Row, Column]; a null cell is empty. Counting, finishing and death
	/// checks all iterate this grid, so units exist on the board only through it.
	/// </summary>
	public BaseCharacter[,] unitList { get; private set; }

	/// <summary>
	/// Indexed [team, grade, slot]; the units are created inactive and are replaced as a whole set
	/// after each production.
	/// </summary>
	public BaseCharacter[,,] unitCandidates { get; private set; }
	public BaseCharacter selectedUnit { get; set; }
	public BaseCharacter displayedUnit { get; set; }
	/// <summary>
	/// Each route runs from the selected unit's tile to one reachable tile, which is its last
	/// element. moveRestList holds the movement left at the same index, and no two routes end on
	/// the same tile.
	/// </summary>
	public List<List<MapPosition>> moveRouteList { get; set; }
	public List<int> moveRestList { get; set; }
	public MapPosition mapPosBeforeMove { get; set; }
	/// <summary>
	/// A 1 marks a tile the selected unit can act on and 0 marks one it cannot. SetActionTiles
	/// reallocates it, and all effect-range methods require the cursor to be on a 1.
	/// </summary>
	public int[,] actionRangeMap { get; set; }
	public List<MapPosition> effectRangeList { get; set; }
	public List<ActionDetails> actionDetailsList { get; set; }
	/// <summary>
	/// Has two roles: it is true while a counterattack is being resolved, and
	/// ExamineTargetPositionList sets it when a unit other than selectedUnit has selectedUnit
	/// within reach.
	/// </summary>
	public bool bCounterAttack { get; private set; }
	/// <summary>
	/// Per-team unit cap, indexed by (int)Team; a MaxUnitPower magic spot raises it.
	/// </summary>
	public int[] maxUnitNumber { get; set; }
	/// <summary>
	/// Units currently on the board per team, recomputed from the grid by SetUnitInList.
	/// </summary>
	public int[] unitNumber { get; set; }
	/// <summary>
	/// Per-team stock that allows Grade1 production; producing a Grade1 unit spends one, and a
	/// GradePower magic spot adds one.
	/// </summary>
	public int[] unitClassGradePower { get; set; }
	public UnitClassGrade productionGrade { get; set; }

	// Bootstrap
	void Start ()
	{
	}
	
	// Update
	void Update ()
	{
	}

	public void Initialize(GameControl gameControl, GameMap gameMap)
	{
		// Must be called before any other method; Start is empty and allocates nothing.
		this.gameControl = gameControl;
		this.gameMap = gameMap;
		// 全キャラクタのルート
		unitRoot = new GameObject("Unit Root");
		maxUnitNumber = new int[(int)Team.Number];
		unitNumber = new int[(int)Team.Number];
		unitClassGradePower = new int[(int)Team.Number];
		unitList = new BaseCharacter[this.gameMap.RowSize, this.gameMap.ColumnSize];
		unitCandidates = new BaseCharacter[(int)Team.Number, (int)UnitClassGrade.Number, GameControl.UnitCandidatesNum];
		// 生産候補ユニットの選出・生成
		for (int team = 0; team < unitCandidates.GetLength(0); team++) {
			for (int grade = 0; grade < unitCandidates.GetLength(1); grade++) {
				SelectCandidates((Team)team, (UnitClassGrade)grade);
			}
		}
	}
	
	/// <summary>
	/// Collects every UnitType value in the grade's half-open range, shuffles them and takes the
	/// first UnitCandidatesNum as new units. The range must hold at least that many types, or
	/// unitTypes is indexed past its end. For example, 5 types and 3 slots give 3 distinct random
	/// types.
	/// </summary>
	private void SelectCandidates(Team team, UnitClassGrade grade)
	{
		int[] unitTypes;
		int begin, end;
		
		switch (grade) {
			case UnitClassGrade.Grade0:
				begin = (int)UnitType.Grade0Begin;
				end = (int)UnitType.Grade0End;
				break;
			case UnitClassGrade.Grade1:
				begin = (int)UnitType.Grade1Begin;
				end = (int)UnitType.Grade1End;
				break;
			// Any grade other than Grade1 draws from the Grade0 range.
			default:
				begin = (int)UnitType.Grade0Begin;
				end = (int)UnitType.Grade0End;
				break;
		}
		
		// end is exclusive, so the array holds exactly end - begin types.
		unitTypes = new int[end - begin];
		int i = 0;
		for (int j = begin; j < end; j++) {
			unitTypes[i] = j;
			i++;
		}
		
		// シャッフル
		Shuffle(unitTypes);
		for (i = 0; i < unitCandidates.GetLength(2); i++) {
			UnitType type = (UnitType)unitTypes[i];
			unitCandidates[(int)team, (int)grade, i] = CreateUnit(team, type);
		}
	}
	
	/// <summary>
	/// For each position i, swaps in a value from a position r drawn from the whole array;
	/// Random.Range with int arguments excludes the upper bound. Since every step is a swap, the
	/// result is a permutation with nothing lost or duplicated.
	/// </summary>
	private void Shuffle(int[] deck)
	{
		for (int i = 0; i < deck.Length; i++) {
			int j = deck[i];
			int r = UnityEngine.Random.Range(0, deck.Length);
			deck[i] = deck[r];
			deck[r] = j;
		}
	}
	
	/// <summary>
	/// Instantiates the prefab for the type under unitRoot and attaches an HP gauge canvas. It then
	/// picks the BaseCharacter subclass component that matches the type and initializes it with the
	/// team, this manager, the gauge image and a new minimap object, and returns it deactivated.
	/// </summary>
	private BaseCharacter CreateUnit(Team team, UnitType type)
	{
		GameObject unitObject = null;
		BaseCharacter unit = null;
		
		unitObject = Instantiate(unitPrefab[(int)type]) as GameObject;
		unitObject.transform.parent = unitRoot.transform;
		
		GameObject hpGaugeCanvas = Instantiate(gameControl.hpGaugeCanvasPrefab) as GameObject;
		// Passing false keeps the canvas's local transform values relative to the unit rather than
		// its world placement.
		hpGaugeCanvas.transform.SetParent(unitObject.transform, false);
		RectTransform hpGaugeCanvasRT = hpGaugeCanvas.GetComponent<RectTransform>();
		Vector3 unitTrans = unitObject.transform.position;
		// Sets the gauge -1, +1, -1 world units away from the unit's spawn position; as a child it
		// then follows the unit's later moves.
		hpGaugeCanvasRT.position = new Vector3(unitTrans.x - 1, unitTrans.y + 1, unitTrans.z - 1);
		// The fill image is found by child name, so renaming that child in the prefab breaks this
		// lookup.
		Image hpGaugeImage = hpGaugeCanvas.transform.FindChild("HP Amount Image").GetComponent<Image>();
		
		switch (type) {
		case UnitType.TestUnit: unit = unitObject.GetComponent<TestUnit>(); break;
		case UnitType.Fighter:  unit = unitObject.GetComponent<Fighter>();  break;
		case UnitType.Tyrannosaurus:   unit = unitObject.GetComponent<Tyrannosaurus>();    break;
		case UnitType.Chimera:  unit = unitObject.GetComponent<Chimera>();  break;
		case UnitType.Tank:   unit = unitObject.GetComponent<Tank>();     break;
		case UnitType.Porcupine: unit = unitObject.GetComponent<Porcupine>(); break;
		case UnitType.Demon:   unit = unitObject.GetComponent<Demon>();     break;
		case UnitType.Falcon: unit = unitObject.GetComponent<Falcon>(); break;
		case UnitType.Ninja:    unit = unitObject.GetComponent<Ninja>();      break;
		case UnitType.Centaur:   unit = unitObject.GetComponent<Centaur>();    break;
		case UnitType.Asura:    unit = unitObject.GetComponent<Asura>();     break;
		case UnitType.Robot: unit = unitObject.GetComponent<Robot>(); break;
		case UnitType.Mammoth:   unit = unitObject.GetComponent<Mammoth>();    break;
		default: Debug.Log("UnitType Error"); break;
		}
		
		// The minimap object starts hidden; ProduceChosenUnit shows it once the unit is actually
		// placed.
		unit.Initialize(team, this, hpGaugeImage, gameControl.CreateMiniMapObject(false));
		// Candidates stay hidden until one is produced.
		unit.gameObject.SetActive(false);
		return unit;
	}
	
	public void ProduceChosenUnit(BaseCharacter unit)
	{
		// Only Grade1 production costs the current turn team one grade power.
		if (productionGrade == UnitClassGrade.Grade1) {
			unitClassGradePower[(int)gameControl.currentTurnTeam]--;
			gameControl.DisplayGradePower();
		}

		unit.gameObject.SetActive(true);
		
		// Destroys every other candidate in the produced unit's team and grade row, together with
		// its minimap image; the chosen unit is skipped and survives.
		for (int i = 0; i < GameControl.UnitCandidatesNum; i++) {
			BaseCharacter unitInScrap = unitCandidates[(int)unit.team, (int)productionGrade, i];
			if (unitInScrap != unit) {
				Destroy(unitInScrap.selfMiniMapImage.gameObject);
				Destroy(unitInScrap.gameObject);
			}
		}

		// Rerolling overwrites all slots, so the produced unit no longer sits in the candidate
		// table.
		SelectCandidates(unit.team, productionGrade);
		MapPosition productionBasePos = gameMap.productionBasePos[(int)unit.team];
		unit.selfMiniMapImage.gameObject.SetActive(true);
		unit.SetPosition(gameMap, productionBasePos);
		// Passing true recounts both teams and refreshes the unit-number display.
		SetUnitInList(unit, productionBasePos, true);
		// The new unit is marked finished, so it cannot act on the turn it appears.
		unit.SetFinishedState(true);
		AppSound.instance.SE_OK.Play();
	}

	/// <summary>
	/// 移動対象のユニットを選択し、移動・攻撃範囲の設定を行う
	/// </summary>
	/// <returns><c>true</c>, if selected unit was set, <c>false</c> otherwise.</returns>
	public bool SetSelectedUnit()
	{
		// Uses the unit under the cursor. Unity's bool conversion treats a null or destroyed unit
		// as false.
		MapPosition mapPos = gameMap.GetMapCursor();
		selectedUnit = GetUnit(mapPos);
		if (selectedUnit) {
			AppSound.instance.SE_OK.Play();
			// An unfinished unit of the current team opens its move range, and an enemy unit shows
			// its action range. An own unit that has already acted changes no state but still
			// returns true and plays the OK sound.
			if (selectedUnit.team == gameControl.currentTurnTeam && !selectedUnit.bFinished) {
				SetMoveRange();
				gameMap.SetMoveTiles(moveRouteList);
				GameState.ChangeState(GameState.States.MoveRange);
			} else if (selectedUnit.team != gameControl.currentTurnTeam) {
				// SetActionTiles switches to ActionRange itself; the next line replaces that with
				// EnemyActionRange.
				SetActionTiles();
				GameState.ChangeState(GameState.States.EnemyActionRange);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// 移動できるルートを探索し、リストに格納する
	/// </summary>
	public void SetMoveRange()
	{
		// Fresh lists with listIndex -1: an empty moveRouteList makes the first SearchMoveRoute
		// call store the unit's own tile unchecked as the root route.
		moveRouteList = new List<List<MapPosition>>();
		moveRestList = new List<int>();
		MapPosition selectedUnitPos = selectedUnit.GetPosition();
		SearchMoveRoute(selectedUnitPos, selectedUnit.Move, -1);
	}
	
	/// <summary>
	/// 移動選択している座標に応じて移動を実行する
	/// </summary>
	public void CheckMoveTile()
	{
		// Finds the route that ends under the cursor. Since route ends are unique, at most one can
		// match, and the loop breaks on it.
		MapPosition currentMapPos = gameMap.GetMapCursor();
		foreach (List<MapPosition> moveRoute in moveRouteList) {
			MapPosition destination = moveRoute[moveRoute.Count - 1];
			if (currentMapPos.IsTheSameAs(destination)) {
				BaseCharacter destinationUnit = GetUnit(currentMapPos);
				// The destination must be empty or the unit's own tile (staying put). Tiles held
				// by allies are reachable so the unit can pass through, but they are rejected as
				// destinations.
				if (!destinationUnit || destinationUnit == selectedUnit) {
					gameMap.RemoveMoveTiles();
					AppSound.instance.SE_OK.Play();
					GameState.ChangeState(GameState.States.MovingUnit);
					MoveUnit(selectedUnit, moveRoute.ToArray());
				}
				break;
			}
		}
	}
	
	public bool StandBy()
	{
		// Finishing in place only works when the cursor is on the selected unit itself.
		MapPosition currentMapPos = gameMap.GetMapCursor();
		if (currentMapPos.IsTheSameAs(selectedUnit.GetPosition())) {
			gameMap.RemoveActionTiles();
			selectedUnit.SetFinishedState(true);
			return true;
		}
		return false;
	}

	/// <summary>
	/// 次の行動に応じて、行動関連のステートを変更する
	/// </summary>
	/// <returns><c>true</c>, if act was checked, <c>false</c> otherwise.</returns>
	public bool Act()
	{
		// The cursor must be on one of the effect tiles. Any of them confirms the whole action
		// prepared in actionDetailsList, not just the target on that tile.
		MapPosition currentMapPos = gameMap.GetMapCursor();
		foreach (MapPosition effectPos in effectRangeList) {
			if (currentMapPos.IsTheSameAs(effectPos)) {
				gameMap.RemoveEffectTiles();
				gameControl.actionDetailsPanel.SetActive(false);
				GameState.ChangeState(GameState.States.ActingUnit);
				// Cleared so that DisplayActionResult applies the main attack's damage to the
				// targets rather than counter damage to the attacker.
				bCounterAttack = false;
				selectedUnit.GetComponent<Animator>().SetBool("Act", true);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 反撃対象がいるかどうかを調べる
	/// </summary>
	public void CheckCounterAttack()
	{
		// Removes entries whose target is now null, such as units destroyed since the list was
		// built. The index only advances when an entry is kept, so no element is skipped after a
		// removal.
		int i = 0;
		while (i < actionDetailsList.Count) { // イテレータではnullでremoveできないので
			if (actionDetailsList[i].targetUnit == null) {
				actionDetailsList.RemoveAt(i);
			} else {
				i++;
			}
		}
		// Without a selected unit there is nobody to strike back at, so no counterattacks are
		// queued.
		if (selectedUnit == null) {
			counterAttackCount = 0;
		} else {
			counterAttackCount = actionDetailsList.Count;
		}
	}

	/// <summary>
	/// 反撃状態に移行する（反撃の有無による）
	/// </summary>
	/// <returns><c>true</c> 反撃した, <c>false</c>反撃終了</returns>
	public bool CounterAttack()
	{
		bCounterAttack = true;
		if (counterAttackCount > 0) {
			// Entries are consumed from last to first. With 3 targets, successive calls use
			// indices 2, 1 and 0, and the fourth call returns false.
			ActionDetails unitActionDetails = actionDetailsList[counterAttackCount - 1];
			// A zero counterDamage skips the animation and the state change, but the entry is
			// still consumed and true returned, so the caller moves on to the next one.
			if (unitActionDetails.counterDamage != 0) {
				GameState.ChangeState(GameState.States.CounterAttacking);
				counterAttackDamage = unitActionDetails.counterDamage;
				unitActionDetails.targetUnit.GetComponent<Animator>().SetBool("Act", true);
			}
			counterAttackCount--;
			return true;
		}
		// Once all entries are used, turns off the Act animation flag on every target.
		foreach (ActionDetails unitActionDetails in actionDetailsList) {
			unitActionDetails.targetUnit.GetComponent<Animator>().SetBool("Act", false);
		}
		return false;
	}

	/// <summary>
	/// 行動結果を表示する
	/// </summary>
	public void DisplayActionResult()
	{
		// bCounterAttack chooses between damaging every target with its main damage and damaging
		// the attacker with the stored counter damage.
		if (!bCounterAttack) {
			foreach (ActionDetails unitActionDetails in actionDetailsList) {
				DisplayDamageAnimation(unitActionDetails.targetUnit, unitActionDetails.damage);
			}
			GameState.ChangeState(GameState.States.UnitActed);
		} else {
			DisplayDamageAnimation(selectedUnit, counterAttackDamage);
			GameState.ChangeState(GameState.States.CounterAttack);
		}
	}
	
	private void DisplayDamageAnimation(BaseCharacter unit, int damage)
	{
		// HP is reduced without clamping and may go below zero; CheckDeadUnits treats any value of
		// 0 or less as dead.
		unit.hitPoint -= damage;
		AppSound.instance.SE_DAMAGE.Play();
		// Shakes the unit by up to 0.5 on the x and z axes for one second; y is set to 0 so it
		// does not bounce vertically.
		iTween.ShakePosition(unit.gameObject, iTween.Hash("y", 0, "amount", Vector3.one * 0.5f, "time", 1f));
		gameControl.DisplayUnitDamage(unit, damage);
	}
	
	/// <summary>
	/// ユニットを移動する
	/// </summary>
	/// <param name="unit">移動対象ユニット</param>
	/// <param name="moveRoute">移動ルート</param>
	public void MoveUnit(BaseCharacter unit, MapPosition[] moveRoute)
	{
		MapPosition positionBeforeMove = unit.GetPosition();
		// The old cell is cleared before the destination is written, so a route that ends on the
		// start tile leaves the unit in its cell.
		SetUnitInList(null, positionBeforeMove, false);
		// Kept so ReturnMoveRangeState can put the unit back if the player cancels out of action
		// selection.
		mapPosBeforeMove = positionBeforeMove;
		
		MapPosition dest = moveRoute[moveRoute.Length - 1];
		// The grid shows the unit at its destination at once, while MoveTo is still animating
		// along the route.
		SetUnitInList(unit, dest, false);
		unit.MoveTo(gameMap, moveRoute);
	}
	
	public void EndMoveAnimation(BaseCharacter unit)
	{
		// After the animation, snaps the unit's transform onto its grid position.
		unit.SetPosition(gameMap, unit.GetPosition());
		GameState.ChangeState(GameState.States.UnitMoved);
	}
	
	/// <summary>
	/// ユニット行動時の攻撃可能範囲のタイルを表示する
	/// </summary>
	public void SetActionTiles()
	{
		// Starts from an all-zero map that SetActionRange is left to fill; within this class, only
		// ExamineTargetPositionList writes the 1s, and only when the unit is selectedUnit.
		actionRangeMap = new int[gameMap.RowSize, gameMap.ColumnSize];
		selectedUnit.SetActionRange();
		gameMap.SetActionTiles(actionRangeMap);
		GameState.ChangeState(GameState.States.ActionRange);
	}
	
	/// <summary>
	/// 攻撃効果範囲のタイルを表示し、行動対象ユニットリストを作成する
	/// </summary>
	/// <returns><c>true</c> 表示する, <c>false</c> 表示しない</returns>
	public bool SetEffectTiles()
	{
		// Both lists are recreated so targets from an earlier cursor position never carry over.
		effectRangeList = new List<MapPosition>();
		actionDetailsList = new List<ActionDetails>();
		selectedUnit.SetEffectRange();
		
		// With no target, the action tiles stay on screen and no state change happens.
		if (actionDetailsList.Count == 0) {
			return false;
		}
		
		gameMap.RemoveActionTiles();
		gameMap.SetEffectTiles(effectRangeList);
		AppSound.instance.SE_OK.Play();
		GameState.ChangeState(GameState.States.EffectRange);
		return true;
	}

	/// <summary>
	/// 攻撃対象ユニットに対しての効果詳細を表示する
	/// </summary>
	public void DisplayActionDetails()
	{
		MapPosition currentMapPos = gameMap.GetMapCursor();
		
		// Shows the forecast for the target under the cursor, or hides the panel if the cursor is
		// on no target.
		foreach (ActionDetails details in actionDetailsList) {
			if (details.targetUnit.GetPosition().IsTheSameAs(currentMapPos)) {
				BaseCharacter actionUnit = details.actionUnit;
				BaseCharacter targetUnit = details.targetUnit;
				
				string textLeft = string.Empty;
				textLeft += string.Format("攻<size=20>:{0}</size>\n", actionUnit.className);
				// The {n,3} format items right-align the numbers in a field three characters wide.
				textLeft += string.Format("<size=20>HP</size>{0,3}  <size=20>Dm</size><color=#FFD147FF>{1,3}</color>\n", actionUnit.hitPoint, details.damage);
				textLeft += string.Format("<size=20>反</size><color=#FFD147FF>{0,3}</color>  <size=20>HP</size>{1,3}\n", details.counterDamage, targetUnit.hitPoint);
				textLeft += string.Format("守<size=20>:{0}</size>\n", targetUnit.className);
				gameControl.actionDetailsLeftText.text = textLeft;
				
				string textRight = string.Empty;
				textRight += string.Format("<size=17>パワー</size>{0,6}\n", actionUnit.Power);
				textRight += string.Format("<size=17>体力低下</size>{0,6}%\n", details.hpLossEffect);
				textRight += string.Format("<size=17>高低差</size>{0,6}%\n", details.heightEffect);
				textRight += string.Format("<size=17>属性相性</size>{0,6}%\n", details.attributeAffinity);
				textRight += string.Format("<size=17>防御地形</size>{0,6}%\n", details.terrainEffect);
				gameControl.actionDetailsRightText.text = textRight;
				
				gameControl.actionDetailsPanel.SetActive(true);
				return;
			}
		}
		gameControl.actionDetailsPanel.SetActive(false);
	}
	
	/// <summary>
	/// 能力詳細を表示する
	/// </summary>
	/// <returns><c>true</c> 表示する, <c>false</c> 表示しない</returns>
	public bool DisplayUnitDetails()
	{
		if (GameState.IsProductionWindow) {
			// In the production window the highlighted candidate is shown; otherwise the unit
			// under the map cursor is shown.
			displayedUnit = unitCandidates[(int)gameControl.currentTurnTeam, (int)productionGrade, gameControl.selectedCandidateNumber];
		} else {
			displayedUnit = GetUnit(gameMap.GetMapCursor());
		}
		
		if (displayedUnit) {
			// characterImageの中身を変更（Sprite）
			gameControl.unitDetailsImage.sprite = displayedUnit.GetComponent<SpriteRenderer>().sprite;
			
			// ユニット画像の向きを設定
			Vector3 imageLS = gameControl.unitDetailsImage.rectTransform.localScale; //ユニット画像のローカルスケールを取得
			// RightSide units are mirrored by setting the x scale to -1, while other teams keep 1.
			if (displayedUnit.team == Team.RightSide) {
				imageLS.x = -1;
			} else {
				imageLS.x = 1;
			}
			gameControl.unitDetailsImage.rectTransform.localScale = imageLS; //ユニット画像のローカルスケールを上書き
			
			string textClassName = string.Empty;
			textClassName += string.Format("{0}\n", displayedUnit.className);
			gameControl.udClassNameText.text = textClassName; //クラス名を上書き
			
			gameControl.udItemsText[0].text = string.Format("属性\n");
			gameControl.udItemsText[1].text = string.Format("HP\n");
			gameControl.udItemsText[2].text = string.Format("移動力\n");
			gameControl.udItemsText[3].text = string.Format("ジャンプ\n");
			gameControl.udItemsText[4].text = string.Format("パワー\n");
			gameControl.udItemsText[5].text = string.Format("反撃\n");
			gameControl.udItemsText[6].text = string.Format("射程\n");
			gameControl.udItemsText[7].text = string.Format("高低範囲\n");

			gameControl.udValuesText[0].text = string.Format("{0}\n", displayedUnit.attribute.Name);
			gameControl.udValuesText[1].text = string.Format("{0}／{1}\n", displayedUnit.hitPoint, displayedUnit.MaxHitPoint);
			gameControl.udValuesText[2].text = string.Format("{0}\n", displayedUnit.Move);
			gameControl.udValuesText[3].text = string.Format("{0}h\n", displayedUnit.Jump);
			gameControl.udValuesText[4].text = string.Format("{0}\n", displayedUnit.Power);
			gameControl.udValuesText[5].text = string.Format("{0}\n", displayedUnit.CounterAttack);
			gameControl.udValuesText[6].text = string.Format("{0}～{1}\n", displayedUnit.MinRange, displayedUnit.MaxRange);
			// When IsActionHeight is false, height does not limit the unit's reach, so ∞ is shown
			// with HeightRange in parentheses.
			if (displayedUnit.IsActionHeight) {
				gameControl.udValuesText[7].text = string.Format("{0}h\n", displayedUnit.HeightRange);
			} else {
				gameControl.udValuesText[7].text = string.Format("∞({0}h)\n", displayedUnit.HeightRange);
			}
			
			gameControl.udIndividualityText[0].text = string.Format("{0}", displayedUnit.individuality.GetTypeName(Individuality.Index.Advantage));
			gameControl.udIndividualityText[1].text = string.Format("{0}", displayedUnit.individuality.GetTypeName(Individuality.Index.Disadvantage));
			
			gameControl.udDescriptionText.text = displayedUnit.description;
			
			gameControl.unitDetailsPanel.SetActive(true);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// 生産ウィンドウを表示する
	/// </summary>
	/// <returns><c>true</c> 表示する, <c>false</c> 表示しない</returns>
	public bool DisplayProductionWindow()
	{
		MapPosition currentMapPos = gameMap.GetMapCursor();
		// Opens only when the cursor is on the current team's own production base and the team is
		// below its unit cap.
		if (currentMapPos.IsTheSameAs(gameMap.productionBasePos[(int)gameControl.currentTurnTeam])) {
			if (unitNumber[(int)gameControl.currentTurnTeam] < maxUnitNumber[(int)gameControl.currentTurnTeam]) {
				// Any grade power left offers Grade1 candidates; otherwise Grade0.
				if (unitClassGradePower[(int)gameControl.currentTurnTeam] > 0) {
					productionGrade = UnitClassGrade.Grade1;
				} else {
					productionGrade = UnitClassGrade.Grade0;
				}
				gameControl.productionPanelRoot.SetActive(true);
				return true;
			} else {
				// Being at the cap plays the improper sound, while a cursor away from the base
				// returns false silently.
				AppSound.instance.SE_IMPROPER.Play();
			}
		}
		return false;
	}
	
	/// <summary>
	/// 移動範囲に戻る（行動対象選択から抜け出す場合）
	/// </summary>
	public void ReturnMoveRangeState()
	{
		// Undoes the move: redraws the move tiles from the kept routes and returns the unit to
		// mapPosBeforeMove.
		gameMap.RemoveActionTiles();
		gameMap.SetMoveTiles(moveRouteList);
		MapPosition positionBeforeMove = selectedUnit.GetPosition();
		// The current cell is cleared before the unit is written back, so a unit that never moved
		// still ends up in its cell.
		SetUnitInList(null, positionBeforeMove, false);
		selectedUnit.SetPosition(gameMap, mapPosBeforeMove);
		SetUnitInList(selectedUnit, mapPosBeforeMove, false);
		GameState.ChangeState(GameState.States.MoveRange);
	}

	/// <summary>
	/// 攻撃対象選択に戻る（行動対象判定・表示から抜け出す場合）
	/// </summary>
	public void ReturnActionRangeState()
	{
		gameControl.actionDetailsPanel.SetActive(false);
		gameMap.RemoveEffectTiles();
		// Redraws the action tiles from the stored actionRangeMap instead of computing them again.
		gameMap.SetActionTiles(actionRangeMap);
		GameState.ChangeState(GameState.States.ActionRange);
	}
	
	/// <summary>
	/// 引数の座標にユニットがいるかどうかを調べて返却する
	/// </summary>
	/// <returns>座標にいるユニット</returns>
	/// <param name="mapPos">座標</param>
	public BaseCharacter GetUnit(MapPosition mapPos)
	{
		// mapPos must be inside the map; array indexing throws otherwise.
		return unitList[mapPos.Row, mapPos.Column];
	}

	/// <summary>
	/// ユニットをユニットリストに登録する
	/// </summary>
	/// <param name="unit">対象ユニット</param>
	/// <param name="mapPos">座標</param>
	/// <param name="bCountChange">ユニット数を変更するかどうか</param>
	public void SetUnitInList(BaseCharacter unit, MapPosition mapPos, bool bCountChange)
	{
		unitList[mapPos.Row, mapPos.Column] = unit;
		if (bCountChange) {
			// Recounts the whole grid instead of adjusting by one: slot 0 gets LeftSide units and
			// slot 1 gets RightSide units.
			unitNumber[0] = 0;
			unitNumber[1] = 0;
			foreach (BaseCharacter _unit in unitList) {
				if (_unit) {
					if (_unit.team == Team.LeftSide) {
						unitNumber[0]++;
					} else if (_unit.team == Team.RightSide) {
						unitNumber[1]++;
					}
				}
			}
			gameControl.DisplayUnitNumber();
		}
	}

	/// <summary>
	/// 移動終点がマジックスポットならパワー獲得する
	/// </summary>
	/// <returns><c>true</c> パワー獲得, <c>false</c> パワー非獲得</returns>
	public bool GetMagicSpotPower()
	{
		MapPosition selectedUnitPos = selectedUnit.GetPosition();
		// Magic spots sit on the anti-diagonal where Row + Column equals RowSize - 1; with RowSize
		// 8, those are (0,7), (3,4) and (7,0). A spot is identified by its row alone.
		if (selectedUnitPos.Row + selectedUnitPos.Column == gameMap.RowSize - 1) {
			MagicSpot.States magicSpotState = gameMap.GetMagicSpotState(selectedUnitPos.Row);
			if (magicSpotState != MagicSpot.States.PowerOff) {
				switch (magicSpotState) {
				case MagicSpot.States.GradePower:
					unitClassGradePower[(int)selectedUnit.team]++;
					gameControl.DisplayGradePower();
					break;
				case MagicSpot.States.MaxUnitPower:
					maxUnitNumber[(int)selectedUnit.team]++;
					gameControl.DisplayUnitNumber();
					break;
				}
				AppSound.instance.SE_MAGIC_SPOT.Play();
				// The spot is switched to PowerOff after use, so it pays out once until its state
				// is changed again.
				gameMap.SetMagicSpotState(selectedUnitPos.Row, MagicSpot.States.PowerOff);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 行動完了ユニットのフラグをすべて完了前に戻す
	/// </summary>
	public void ResetAllFinishedUnits()
	{
		// Only units on the grid are reset; candidates in the production table are left alone.
		foreach (BaseCharacter unit in unitList) {
			if (unit) {
				if (unit.bFinished) {
					unit.SetFinishedState(false);
				}
			}
		}
	}
	
	/// <summary>
	/// HP0のユニットを破壊する
	/// </summary>
	/// <returns><c>true</c> 破壊対象あり, <c>false</c> 破壊対象なし</returns>
	public bool CheckDeadUnits()
	{
		// Handles one death at a time; while an animation plays, returns true so the caller keeps
		// waiting.
		if (bDyingUnit) {
			// 死亡ユニットのアニメーション中
			return true;
		}
		// The first dead unit found starts its animation and returns at once; any other dead units
		// are picked up by later calls.
		foreach (BaseCharacter unit in unitList) {
			if (unit) {
				if (unit.hitPoint <= 0) {
					// On success, IsHoldingOn has already set HP to 1, so the unit is not found
					// dead again.
					if (IsHoldingOn(unit)) {
						AppSound.instance.SE_HOLD_ON.Play();
						// The unit starts at double scale and shrinks back over 1.5 s, then iTween
						// calls FinishHoldingOnAnimation on this object.
						iTween.ScaleFrom(unit.gameObject, iTween.Hash("x", unit.gameObject.transform.localScale.x * 2f, "y", 2f, "time", 1.5f,
																	  "oncomplete", "FinishHoldingOnAnimation", "onCompleteTarget", this.gameObject));
						bDyingUnit = true;
						return true;
					} else {
						AppSound.instance.SE_VANISH.Play();
						// Fades the unit to transparent over 2.5 s, then calls DestroyDeadUnit
						// with the unit as its parameter.
						iTween.ColorTo(unit.gameObject, iTween.Hash("a", 0, "time", 2.5f,
						                                            "oncomplete", "DestroyDeadUnit", "onCompleteTarget", this.gameObject, "oncompleteparams", unit));
						bDyingUnit = true;
						return true;
					}
				}
			}
		}
		return false;
	}
	
	public void DestroyDeadUnit(BaseCharacter unit)
	{
		// The summoner life is updated first, while the unit's team and DeadPoint can still be
		// read; the cell is then cleared and the counts refreshed before the objects are
		// destroyed.
		gameControl.SetSummonerLife(unit.team, unit.DeadPoint, true);
		SetUnitInList(null, unit.GetPosition(), true);
		Destroy(unit.selfMiniMapImage.gameObject);
		Destroy(unit.gameObject);
		bDyingUnit = false;
	}

	/// <summary>
	/// HP0時にユニットが耐えるかどうかを抽選する
	/// </summary>
	/// <returns><c>true</c> 耐える, <c>false</c> 耐えない</returns>
	/// <param name="unit">HP0ユニット</param>
	private bool IsHoldingOn(BaseCharacter unit)
	{
		if (unit.individuality.bNoHoldingOn) {
			Debug.Log(string.Format("No Holding On:{0}", unit.className));
			return false;
		}
		float backfootPlusRate = 0.0f;
		// A team whose summoner life is below the opponent's gets the extra backfoot rate added.
		if (gameControl.GetSummonerLife(unit.team) < gameControl.GetSummonerLife(TeamExt.GetOpponent(unit.team))) {
			backfootPlusRate = GameControl.backfootPlusRate;
		}
		float instantValue = UnityEngine.Random.value;
		// Rates are percentages. For example, a holdingOnRate of 20 plus a backfoot bonus of 10
		// gives 0.30, so the check passes when Random.value, which lies in [0, 1], is below 0.30.
		if (instantValue < (unit.holdingOnRate + backfootPlusRate) / 100) {
			unit.hitPoint = 1;
			return true;
		}
		return false;
	}
	
	public void FinishHoldingOnAnimation()
	{
		bDyingUnit = false;
	}
	
	/// <summary>
	/// 行動完了でない味方ユニットを表示する
	/// </summary>
	public void DisplayUnactedUnit()
	{
		List<BaseCharacter> unactedUnitList = new List<BaseCharacter>();
		// Enumerates the 2D grid in row-major order, so the cycle visits units row by row.
		foreach (BaseCharacter unit in unitList) {
			if (unit && unit.team == gameControl.currentTurnTeam && !unit.bFinished) {
				unactedUnitList.Add(unit);
			}
		}
		
		if (unactedUnitList.Count > 0) {
			// Wraps around when the list has shrunk or the end is passed. With 3 unacted units,
			// successive calls select 0, 1 and 2, then 3 exceeds 2 and the cycle restarts at 0.
			if (unactedUnitNum > unactedUnitList.Count - 1) {
				unactedUnitNum = 0;
			}
			
			BaseCharacter unactedUnit = unactedUnitList[unactedUnitNum];
			MapPosition unactedUnitMapPos = unactedUnit.GetPosition();
			gameMap.SetMapCursor(unactedUnitMapPos);
			// Points the camera at the terrain tile under the chosen unit.
			gameControl.targetPosToMoveCamera = gameMap.GetTerrain(unactedUnitMapPos).gameObject.transform.position;
			AppSound.instance.SE_OK.Play();
			unactedUnitNum++;
		} else {
			AppSound.instance.SE_IMPROPER.Play();
		}
	}

	/// <summary>
	/// 移動ルートを再帰探索し、リストを作成する
	/// </summary>
	/// <param name="checkPos">チェックする座標</param>
	/// <param name="moveRest">移動あまり</param>
	/// <param name="listIndex">リストインデックス</param>
	public void SearchMoveRoute(MapPosition checkPos, int moveRest, int listIndex)
	{
		// Every call except the first must pass a series of checks: the tile must be on the map,
		// within Jump height of the previous tile, free of enemy units, not the opponent's
		// production base, and affordable with the movement left.
		if (moveRouteList.Count > 0) {
			if (!gameMap.CheckPositionWithinMap(checkPos)) {
				return;
			}
			// The previous step is the end of the route that this call extends.
			MapPosition beforeCheckPos = moveRouteList[listIndex][moveRouteList[listIndex].Count - 1];
			if (Mathf.Abs(gameMap.GetHeight(checkPos) - gameMap.GetHeight(beforeCheckPos)) > selectedUnit.Jump) {
				return;
			}
			BaseCharacter checkUnit = GetUnit(checkPos);
			if (checkUnit && checkUnit.team != selectedUnit.team) { // 敵陣ユニットがいるなら通行不可
				return;
			}
			MapPosition opponentProductionBase = gameMap.productionBasePos[(int)TeamExt.GetOpponent(selectedUnit.team)];
			if (checkPos.IsTheSameAs(opponentProductionBase)) { // 敵のユニット生産基地があるならここから先はへ進めない
				return;
			}
			Terrain checkTerrain = gameMap.GetTerrain(checkPos);
			int moveCost = checkTerrain.moveCost;
			// Units with bSwim cross ponds at cost 1 whatever the tile's own moveCost is.
			if (checkTerrain.Type == TerrainType.Pond && selectedUnit.individuality.bSwim) {
				moveCost = 1;
			}
			moveRest -= moveCost;
			// Arriving with exactly 0 movement left is allowed; only going negative blocks the
			// step.
			if (moveRest < 0) {
				return;
			}
		}
		
		// 探査した座標について調べ、移動可能なルートであるならそれをリストに登録する
		bool bHitSameMapPos = false;
		// If a route already ends here, the one with more movement left wins. A tie or worse
		// prunes this branch, since it could only reach further tiles more tired.
		for (int i = 0; i < moveRouteList.Count; i++) {
			List<MapPosition> checkMoveRoute = moveRouteList[i];
			MapPosition checkMoveRouteEnd = checkMoveRoute[checkMoveRoute.Count - 1];
			if (checkPos.IsTheSameAs(checkMoveRouteEnd)) { // 同座標にたどり着いたルートが既にリストに登録されているかどうか
				// The comparison is strict, so an equal remainder keeps the existing route and
				// stops this branch.
				if (moveRestList[i] < moveRest) { // より疲れていないなら、そちらを居残させる
					List<MapPosition> newMoveRoute = MoveRouteDeepCopy(moveRouteList[listIndex]);
					newMoveRoute.Add(checkPos);
					moveRouteList[i] = newMoveRoute;
					moveRestList[i] = moveRest;
					// Later recursion continues from the replaced route at index i.
					listIndex = i;
					bHitSameMapPos = true;
					break;
				} else { // そうでないなら、これ以上再帰を繰り返してもさらに疲れるルートしかないので探索を終了する
					return;
				}
			}
		}
		if (!bHitSameMapPos) {
			List<MapPosition> newMoveRoute;
			if (moveRouteList.Count > 0) {
				// 再帰先ではさらにindexに値を加えるので、既にあるルートの最後に追加しては混線する。
				// そこで、新規に内容をコピーしたリストに値を追加してから、それをリストに加える
				newMoveRoute = MoveRouteDeepCopy(moveRouteList[listIndex]);
			} else {
				newMoveRoute = new List<MapPosition>();
			}
			newMoveRoute.Add(checkPos);
			moveRouteList.Add(newMoveRoute);
			moveRestList.Add(moveRest);
			listIndex = moveRouteList.Count - 1;
		}

		// 前後左右を再帰探索する
		SearchMoveRoute(new MapPosition(checkPos.Row, checkPos.Column + 1), moveRest, listIndex);
		SearchMoveRoute(new MapPosition(checkPos.Row, checkPos.Column - 1), moveRest, listIndex);
		SearchMoveRoute(new MapPosition(checkPos.Row + 1, checkPos.Column), moveRest, listIndex);
		SearchMoveRoute(new MapPosition(checkPos.Row - 1, checkPos.Column), moveRest, listIndex);
	}
	
	/// <summary>
	/// Builds a new list of new MapPosition values, so appending to one route never changes
	/// another.
	/// </summary>
	private List<MapPosition> MoveRouteDeepCopy(List<MapPosition> moveRoute)
	{
		List<MapPosition> newList = new List<MapPosition>();
		foreach (MapPosition mapPosition in moveRoute) {
			newList.Add(new MapPosition(mapPosition.Row, mapPosition.Column));
		}
		return newList;
	}
	
	/// <summary>
	/// 直接攻撃の射程判定
	/// </summary>
	/// <param name="unit">射程範囲を表示するユニット</param>
	public void SetAdjacentAttackRange(BaseCharacter unit)
	{
		// Always checks the four orthogonal neighbours, whatever MinRange and MaxRange are;
		// off-map positions are filtered out by ExamineActableTile.
		MapPosition unitMapPos = unit.GetPosition();
		List<MapPosition> targetPosList = new List<MapPosition>();
		targetPosList.Add(new MapPosition(unitMapPos.Row - 1, unitMapPos.Column));
		targetPosList.Add(new MapPosition(unitMapPos.Row + 1, unitMapPos.Column));
		targetPosList.Add(new MapPosition(unitMapPos.Row, unitMapPos.Column - 1));
		targetPosList.Add(new MapPosition(unitMapPos.Row, unitMapPos.Column + 1));
		ExamineTargetPositionList(unit, targetPosList);
	}
	
	/// <summary>
	/// 直線貫通攻撃の射程判定
	/// </summary>
	/// <param name="unit">射程範囲を表示するユニット</param>
	public void SetStraightPenetrationAttackRange(BaseCharacter unit)
	{
		MapPosition unitMapPos = unit.GetPosition();
		List<MapPosition> targetPosList = new List<MapPosition>();
		// Adds four positions per distance; with MinRange 2 and MaxRange 3 that is 8 positions
		// along the axes.
		for (int i = unit.MinRange; i <= unit.MaxRange; i++) {
			targetPosList.Add(new MapPosition(unitMapPos.Row - i, unitMapPos.Column));
			targetPosList.Add(new MapPosition(unitMapPos.Row + i, unitMapPos.Column));
			targetPosList.Add(new MapPosition(unitMapPos.Row, unitMapPos.Column - i));
			targetPosList.Add(new MapPosition(unitMapPos.Row, unitMapPos.Column + i));
		}
		ExamineTargetPositionList(unit, targetPosList);
	}
	
	/// <summary>
	/// 広域攻撃の射程判定
	/// </summary>
	/// <param name="unit">射程範囲を表示するユニット</param>
	public void SetBroadAttackRange(BaseCharacter unit)
	{
		MapPosition unitMapPos = unit.GetPosition();
		List<MapPosition> targetPosList = new List<MapPosition>();
		for (int i = 0; i < gameMap.RowSize; i++) {
			for (int j = 0; j < gameMap.ColumnSize; j++) {
				// Uses Manhattan distance; with MinRange 1 and MaxRange 2 on an open map, 12 tiles
				// fall in the band.
				int range = Mathf.Abs(i - unitMapPos.Row) + Mathf.Abs(j - unitMapPos.Column);
				if (unit.MinRange <= range && range <= unit.MaxRange) {
					targetPosList.Add(new MapPosition(i, j));
				}
			}
		}
		ExamineTargetPositionList(unit, targetPosList);
	}

	/// <summary>
	/// 攻撃可能対象をリストに格納する
	/// </summary>
	/// <param name="unit">射程範囲を表示するユニット</param>
	/// <param name="targetPosList">攻撃対象タイルの座標リスト</param>
	private void ExamineTargetPositionList(BaseCharacter unit, List<MapPosition> targetPosList)
	{
		// For selectedUnit, this marks actionRangeMap. For any other unit, it only tests whether
		// selectedUnit's tile is within reach, which sets bCounterAttack.
		bool bNowActing = false;
		if (unit != selectedUnit) {
			bNowActing = true;
			bCounterAttack = false;
		}
		MapPosition unitMapPos = unit.GetPosition();
		// 自分の下に範囲表示
		if (!bNowActing) {
			// The acting unit's own tile is always marked; the effect-range methods therefore
			// accept the cursor there.
			actionRangeMap[unitMapPos.Row, unitMapPos.Column] = 1;
		}
		// それぞれの座標に可能タイルを敷く
		foreach (MapPosition targetPos in targetPosList) {
			if (ExamineActableTile(targetPos, unit)) {
				if (!bNowActing) {
					actionRangeMap[targetPos.Row, targetPos.Column] = 1;
				} else if (targetPos.IsTheSameAs(selectedUnit.GetPosition())) {
					bCounterAttack = true;
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// 攻撃可能及び行動可能であるかどうかを判定する
	/// </summary>
	/// <returns><c>true</c> 可能, <c>false</c> 不可</returns>
	/// <param name="targetPos">調べる座標</param>
	/// <param name="unit">射程範囲を表示するユニット</param>
	private bool ExamineActableTile(MapPosition targetPos, BaseCharacter unit)
	{
		MapPosition unitMapPos = unit.GetPosition();
		// 地図の範囲内に収まっているか
		if (!gameMap.CheckPositionWithinMap(targetPos)) {
			return false;
		}
		// 攻撃可能高度範囲内にあるか
		if (unit.IsActionHeight) {
			// Compares the height of the target tile with the acting unit's tile; the absolute
			// difference must not exceed HeightRange.
			int range = gameMap.GetHeight(targetPos) - gameMap.GetHeight(unitMapPos);
			if (Mathf.Abs(range) > unit.HeightRange) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// 単体の効果範囲を探索し、行動対象ユニットリストに加える
	/// </summary>
	public void SetSingleEffectRange()
	{
		MapPosition currentMapPos = gameMap.GetMapCursor();
		
		if (actionRangeMap[currentMapPos.Row, currentMapPos.Column] == 1) {
			BaseCharacter targetUnit = GetUnit(currentMapPos);
			// Only an enemy on the marked tile counts; an own or empty tile leaves both lists
			// empty, so SetEffectTiles returns false.
			if (targetUnit && targetUnit.team != selectedUnit.team) {
				effectRangeList.Add(currentMapPos);
				actionDetailsList.Add(new ActionDetails(selectedUnit, targetUnit, this, gameMap));
			}
		}
	}

	/// <summary>
	/// 直線の効果範囲を探索し、行動対象ユニットリストに加える（貫通可能な攻撃を想定）
	/// </summary>
	public void SetStraightPenetrationEffectRange()
	{
		MapPosition currentMapPos = gameMap.GetMapCursor();
		
		if (actionRangeMap[currentMapPos.Row, currentMapPos.Column] == 1) {
			MapPosition unitMapPos = selectedUnit.GetPosition();
			// The cursor must share the unit's row or column. The effect covers every marked tile
			// from the unit out to the map edge in that direction, not only up to the cursor. For
			// example, a unit at (2,2) with the cursor at (2,4) scans columns 3 to the last
			// column. With the cursor on the unit's own tile, neither branch adds anything.
			if (unitMapPos.Row == currentMapPos.Row) {
				if (unitMapPos.Column < currentMapPos.Column) {
					for (int i = unitMapPos.Column + 1; i <= gameMap.ColumnSize - 1; i++){
						MapPosition mapPos = new MapPosition(unitMapPos.Row, i);
						if (actionRangeMap[mapPos.Row, mapPos.Column] == 1) {
							effectRangeList.Add(mapPos);
						}
					}
				} else if (unitMapPos.Column > currentMapPos.Column) {
					for (int i = unitMapPos.Column - 1; i >= 0; i--){
						MapPosition mapPos = new MapPosition(unitMapPos.Row, i);
						if (actionRangeMap[mapPos.Row, mapPos.Column] == 1) {
							effectRangeList.Add(mapPos);
						}
					}
				}
			} else if (unitMapPos.Column == currentMapPos.Column) {
				if (unitMapPos.Row < currentMapPos.Row) {
					for (int j = unitMapPos.Row + 1; j <= gameMap.RowSize - 1; j++){
						MapPosition mapPos = new MapPosition(j, unitMapPos.Column);
						if (actionRangeMap[mapPos.Row, mapPos.Column] == 1) {
							effectRangeList.Add(mapPos);
						}
					}
					
				} else if (unitMapPos.Row > currentMapPos.Row) {
					for (int j = unitMapPos.Row - 1; j >= 0; j--){
						MapPosition mapPos = new MapPosition(j, unitMapPos.Column);
						if (actionRangeMap[mapPos.Row, mapPos.Column] == 1) {
							effectRangeList.Add(mapPos);
						}
					}
				}
			}
			
			// Only enemy-held tiles among the effect tiles become targets.
			foreach (MapPosition effectPos in effectRangeList) {
				BaseCharacter checkUnit = GetUnit(effectPos);
				if (checkUnit && checkUnit.team != selectedUnit.team) {
					actionDetailsList.Add(new ActionDetails(selectedUnit, checkUnit, this, gameMap));
				}
			}
		}
	}
	
	/// <summary>
	/// 広域効果範囲を探索し、行動対象ユニットリストに加える
	/// </summary>
	public void SetBroadEffectRange(BaseCharacter unit)
	{
		MapPosition currentMapPos = gameMap.GetMapCursor();
		if (actionRangeMap[currentMapPos.Row, currentMapPos.Column] == 1) {
			for (int i = 0; i < gameMap.RowSize; i++) {
				for (int j = 0; j < gameMap.ColumnSize; j++) {
					if (actionRangeMap[i, j] == 1) {
						int range = Mathf.Abs(i - currentMapPos.Row) + Mathf.Abs(j - currentMapPos.Column);
						// Keeps marked tiles within EffectRange - 1 steps of the cursor:
						// EffectRange 1 gives only the cursor tile, and 2 adds its four
						// neighbours.
						if (0 <= range && range <= unit.EffectRange - 1) {
							MapPosition mapPos = new MapPosition(i, j);
							// Height is measured against the cursor tile rather than the acting
							// unit's tile, and always limits the blast whatever IsActionHeight is.
							int heightRange = gameMap.GetHeight(mapPos) - gameMap.GetHeight(currentMapPos);
							if (Mathf.Abs(heightRange) <= unit.HeightRange) {
								effectRangeList.Add(mapPos);
							}
						}
					}
				}
			}
			foreach (MapPosition effectPos in effectRangeList) {
				BaseCharacter targetUnit = GetUnit(effectPos);
				if (targetUnit && targetUnit.team != selectedUnit.team) {
					actionDetailsList.Add(new ActionDetails(selectedUnit, targetUnit, this, gameMap));
				}
			}
		}
	}
	
	/// <summary>
	/// 攻撃可能範囲のすべてを攻撃効果範囲とする
	/// </summary>
	public void SetAllEffectRange()
	{
		MapPosition currentMapPos = gameMap.GetMapCursor();
		// Any marked tile under the cursor selects every marked tile on the map.
		if (actionRangeMap[currentMapPos.Row, currentMapPos.Column] == 1) {
			for (int i = 0; i < gameMap.RowSize; i++) {
				for (int j = 0; j < gameMap.ColumnSize; j++) {
					if (actionRangeMap[i, j] == 1) {
						MapPosition mapPos = new MapPosition(i, j);
						effectRangeList.Add(mapPos);
					}
				}
			}
			foreach (MapPosition effectPos in effectRangeList) {
				BaseCharacter targetUnit = GetUnit(effectPos);
				// The unit's own tile is marked but holds an own-team unit, so the team check
				// skips it.
				if (targetUnit && targetUnit.team != selectedUnit.team) {
					actionDetailsList.Add(new ActionDetails(selectedUnit, targetUnit, this, gameMap));
				}
			}
		}
	}
}
