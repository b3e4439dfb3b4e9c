/*
 * Gives a unit one random advantage and one random disadvantage, and turns them into stat
 * adjustments and display text. The constructor rolls the advantage first because the disadvantage
 * depends on it: no advantage means no disadvantage. The adjustment properties recompute from both
 * slots on every read, using the unit's base stats for the percentage penalties.
 */
using UnityEngine;

public class Individuality {
	
	BaseCharacter unit;
	public Individuality(BaseCharacter unit)
	{
		this.unit = unit;
		
		types = new Types[(int)Index.Number];
		
		for(int i=0; i<types.Length; i++){
			// Index.Advantage (0) is filled before Index.Disadvantage (1), which reads it.
			if( i == (int)Index.Advantage ){
				if( UnityEngine.Random.value <= NoAdvantageRate ){
					types[i] = Types.NoAdvantage;
				}else{
					// Random.Range excludes AdvantageEnd, so this picks PowerPlus to Swim (1 to
					// 6). The disadvantage roll likewise picks 8 to 11.
					types[i] = (Types)UnityEngine.Random.Range((int)Types.AdvantageBegin, (int)Types.AdvantageEnd);
				}
			}else if( i == (int)Index.Disadvantage ){
				if( types[(int)Index.Advantage] == Types.NoAdvantage ){
					types[i] = Types.NoDisadvantage;
				}else{
					types[i] = (Types)UnityEngine.Random.Range((int)Types.DisadvantageBegin, (int)Types.DisadvantageEnd);	
				}
			}
		}
	}
	
	/// <summary>
	/// Chance of rolling no advantage. Random.value lies in 0 to 1 inclusive and is compared with
	/// &lt;=.
	/// </summary>
	static readonly float NoAdvantageRate = 1.0f;
	Types[] types;
	
	static readonly int powerPlusValue = 10;
	/// <summary>
	/// Minus values are fractions of the unit's base stat, while plus values are flat amounts.
	/// </summary>
	static readonly float powerMinusValue = 0.20f;
	static readonly int maxHitPointPlusValue = 15;
	static readonly float maxHitPointMinusValue = 0.20f;
	static readonly int counterAttackPlusValue = 10;
	static readonly float counterAttackMinusValue = 0.30f;
	static readonly int movePlusValue = 1;
	static readonly int jumpPlusValue = 2;
	
	public bool bSwim
	{
		get{
			if( types[(int)Index.Advantage] == Types.Swim ){
				return true;
			}
			return false;
		}
	}
	
	public bool bNoHoldingOn
	{
		get{
			if( types[(int)Index.Disadvantage] == Types.NoHoldingOn ){
				return true;
			}
			return false;
		}
	}
	
	int powerAjt;
	/// <summary>
	/// Each getter zeroes its own field, then SetAdjustment adds every slot's effect into the five
	/// fields.
	/// </summary>
	public int powerAdjustment{
		get{
			powerAjt = 0;
			SetAdjustment();
			return powerAjt;
		}
	}
	int mhpAjt;
	public int maxHitPointAdjustment{
		get{
			mhpAjt = 0;
			SetAdjustment();
			return mhpAjt;
		}
	}
	int cattackAjt;
	public int counterAttackAdjustment{
		get{
			cattackAjt = 0;
			SetAdjustment();
			return cattackAjt;
		}
	}
	int moveAjt;
	public int moveAdjustment{
		get{
			moveAjt = 0;
			SetAdjustment();
			return moveAjt;
		}
	}
	int jumpAjt;
	public int jumpAdjustment{
		get{
			jumpAjt = 0;
			SetAdjustment();
			return jumpAjt;
		}
	}
	
	void SetAdjustment()
	{
		foreach(Types type in types){
			switch(type){
			case Types.PowerPlus:
				powerAjt += powerPlusValue;
				break;
			case Types.PowerMinus:
				// The int cast truncates toward zero: BasePower 47 gives 47*0.20 = 9.4, so the
				// adjustment is -9.
				powerAjt -= (int)(unit.BasePower*powerMinusValue);
				break;
			case Types.MaxHitPointPlus:
				mhpAjt += maxHitPointPlusValue;
				break;
			case Types.MaxHitPointMinus:
				mhpAjt -= (int)(unit.BaseMaxHitPoint*maxHitPointMinusValue);
				break;
			case Types.CounterAttackPlus:
				cattackAjt += counterAttackPlusValue;
				break;
			case Types.CounterAttackMinus:
				cattackAjt -= (int)(unit.BaseCounterAttack*counterAttackMinusValue);
				break;
			case Types.MovePlus:
				moveAjt += movePlusValue;
				break;
			case Types.JumpPlus:
				jumpAjt += jumpPlusValue;
				break;
			}
		}
	}
	
	/// <summary>
	/// Some names share values: AdvantageBegin equals PowerPlus, AdvantageEnd equals
	/// NoDisadvantage, and DisadvantageBegin equals PowerMinus. A switch can therefore list only
	/// one name for each value.
	/// </summary>
	public enum Types
	{
		NoAdvantage = 0,
		AdvantageBegin = 1,
		PowerPlus = 1,
		MaxHitPointPlus = 2,
		CounterAttackPlus = 3,
		MovePlus = 4,
		JumpPlus = 5,
		Swim = 6,
		AdvantageEnd = 7,
		
		NoDisadvantage = 7,
		DisadvantageBegin = 8,
		PowerMinus = 8,
		MaxHitPointMinus = 9,
		CounterAttackMinus = 10,
		NoHoldingOn = 11,
		DisadvantageEnd = 12,
	}
	
	public enum Index
	{
		Advantage = 0,
		Disadvantage = 1,
		Number = 2,
	}
	
	/// <summary>
	/// Returns an empty string for NoAdvantage and NoDisadvantage, which have no case.
	/// </summary>
	public string GetTypeName(Types type)
	{
		string name = string.Empty;
		switch(type){
		case Types.PowerPlus:
			name = "パワー↑";
			break;
		case Types.PowerMinus:
			name = "パワー↓";
			break;
		case Types.MaxHitPointPlus:
			name = "HP↑";
			break;
		case Types.MaxHitPointMinus:
			name = "HP↓";
			break;
		case Types.CounterAttackPlus:
			name = "反撃↑";
			break;
		case Types.CounterAttackMinus:
			name = "反撃↓";
			break;
		case Types.MovePlus:
			name = "移動力↑";
			break;
		case Types.JumpPlus:
			name = "Jump↑";
			break;
		case Types.Swim:
			name = "水陸両用";
			break;
		case Types.NoHoldingOn:
			name = "断念";
			break;
		}
		return name;
	}
	
	public string GetTypeName(Index index)
	{
		return GetTypeName(types[(int)index]);
	}
	
	/// <summary>
	/// Percentage penalties are shown as whole numbers taken from the fractions, so 0.20 shows as
	/// 20.
	/// </summary>
	public string GetTypeDescription(Types type)
	{
		string s = string.Empty;
		switch(type){
		case Types.NoAdvantage:
			s = string.Format("長所なし");
			break;
		case Types.NoDisadvantage:
			s = string.Format("短所なし");
			break;
		case Types.PowerPlus:
			s = string.Format("パワーが{0}アップ", powerPlusValue);
			break;
		case Types.PowerMinus:
			s = string.Format("パワーが{0}%ダウン", (int)(powerMinusValue*100) );
			break;
		case Types.MaxHitPointPlus:
			s = string.Format("HPが{0}アップ", maxHitPointPlusValue);
			break;
		case Types.MaxHitPointMinus:
			s = string.Format("HPが{0}%ダウン", (int)(maxHitPointMinusValue*100));
			break;
		case Types.CounterAttackPlus:
			s = string.Format("反撃が{0}アップ", counterAttackPlusValue);
			break;
		case Types.CounterAttackMinus:
			s = string.Format("反撃が{0}%ダウン", (int)(counterAttackMinusValue*100));
			break;
		case Types.MovePlus:
			s = string.Format("移動力が{0}アップ", movePlusValue);
			break;
		case Types.JumpPlus:
			s = string.Format("ジャンプが{0}アップ", jumpPlusValue);
			break;
		case Types.Swim:
			s = string.Format("水地形を楽に移動できる");
			break;
		case Types.NoHoldingOn:
			s = string.Format("致命的なダメージを受けたら踏ん張らない");
			break;
		}
		return s;
	}
	
	public string GetTypeDescription(Index index)
	{
		return GetTypeDescription(types[(int)index]);
	}
}
