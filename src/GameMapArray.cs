/*
 * Walks every cell of a square map one anti-diagonal (constant row+column) at a time. Each
 * GetNextPosition call returns one cell until all of them are used, after which it returns false
 * and null.
 */
using UnityEngine;

public class GameMapArray {

	private GameMap gameMap;
	private int sideSize;
	
	private Direction firstDir;
	private Direction secondDir;
	
	private int firstCounter;
	private int secondCounter;
	private int firstCounterLast;
	private int secondCounterLast;
	
	public GameMapArray(Direction firstDir, Direction secondDir, GameMap gameMap)
	{
		this.gameMap = gameMap;
		this.sideSize = this.gameMap.RowSize;
		this.firstDir = firstDir;
		this.secondDir = secondDir;
		// Diagonal indexes run from 0 to 2*side-2. secondCounterLast is the last index on the
		// current diagonal, whose length rises by one up to side and then falls; with side 3 the
		// lengths are 1,2,3,2,1.
		this.firstCounterLast = (this.sideSize*2-1)-1;
		this.secondCounterLast = 0;
	}
	
	public bool GetNextPosition(out MapPosition mapPos)
	{
		int row, column;
		row = column = 0;
		
		if( this.secondCounter > this.secondCounterLast){
			this.firstCounter++;
			if( this.firstCounter > this.firstCounterLast){
				mapPos = null;
				return false;
			}
			
			if( this.firstCounter < this.sideSize){
				this.secondCounterLast = (this.firstCounter+1)-1;
			}else{
				this.secondCounterLast = (this.sideSize*2-1-this.firstCounter)-1;
			}
			
			this.secondCounter = 0;
		}
		
		// Right+Up starts at (side-1, side-1) and moves toward lower row+column sums. Left+Up
		// starts at (0,0) and moves upward. Any other pair returns false.
		if( firstDir == Direction.Right && secondDir == Direction.Up ){
			if( firstCounter < this.sideSize){
				row = this.sideSize-1 - this.firstCounter + this.secondCounter;
				column = this.sideSize-1 - this.secondCounter;
			}else{
				row = this.secondCounter;
				column = this.sideSize-1 - (this.firstCounter - (this.sideSize-1)) - this.secondCounter;
			}
		}else if( firstDir == Direction.Left && secondDir == Direction.Up ){
			if( firstCounter < this.sideSize ){
				row = this.secondCounter;
				column = this.firstCounter - this.secondCounter;
			}else{
				row = firstCounter - (this.sideSize-1) + this.secondCounter;
				column = this.sideSize-1 - this.secondCounter;
			}
		}else{
			Debug.Log("GameMapArray Direction Error");
			mapPos = null;
			return false;
		}
		
		this.secondCounter++;
		
		mapPos = new MapPosition(row, column);
		return true;
	}
}
