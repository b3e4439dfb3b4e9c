/*
 * Builds a random square tile map for two teams that is mirror-symmetric, then serves it to the
 * rest of the game. Create sets up the grids and runs three steps in order, because each step
 * reads what the one before it wrote. GenerateHeight fills heights and lays a path of gentle steps
 * from the first production base. GenerateTerrain groups cells into random patches and picks a
 * kind for each. SetBorderPosition records the corners. Both generators fill only the cells with
 * row+column up to RowSize-1 and copy each value to its reflection across that anti-diagonal.
 * After that, the class places the cursor and highlight tiles, tracks magic spots by row, and
 * answers bounds and distance questions.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameMap : MonoBehaviour {

	public int MapTileScale;
	public float DistanceFromSurface;
	public GameObject mapCursorPrefab;
	public GameObject moveTilePrefab;
	public GameObject actionTilePrefab;
	public GameObject [] terrainPrefab;
	public GameObject [] wallPrefab;

	GameControl gameControl;

	public int RowSize{ get;private set; }
	public int ColumnSize{ get; private set; }
	/// <summary>
	/// Height of each cell in whole steps. After generation a height never falls when the column
	/// grows and never rises when the row grows, so cell (RowSize-1, 0) is the lowest, at 1.
	/// </summary>
	int [,] height;
	/// <summary>
	/// Terrain component of each cell, filled by CreateTerrain and indexed [row, column] like
	/// height.
	/// </summary>
	public Terrain [,] terrain;

	GameObject terrainRoot;
	/// <summary>
	/// World positions of the corner tiles in the order (0,0), (0,last column), (last row,0), (last
	/// row,last column). NonSerialized keeps Unity from serializing it.
	/// </summary>
	[System.NonSerialized] public Vector3 [] borderPosition = new Vector3[4];

	GameObject goMapCursor;
	/// <summary>
	/// Cursor cell from before the latest SetMapCursor call, compared by
	/// IsMapCursorPositionChanged.
	/// </summary>
	public MapPosition preMapCursorPos{ get; private set; }
	MapCursor mapCursor;

	GameObject goMoveTileRoot;
	GameObject goActionTileRoot;
	GameObject goEffectTileRoot;

	/// <summary>
	/// Index 0 is the first base and index 1 its mirror. Create fills both, each set
	/// productionBasePosDistance cells in from opposite corners.
	/// </summary>
	public MapPosition[] productionBasePos = new MapPosition[(int)Team.Number];
	static readonly int productionBasePosDistance = 1;

	/// <summary>
	/// One entry per row. Magic spots lie on the anti-diagonal row+column = RowSize-1, so row i
	/// holds the spot at column RowSize-1-i.
	/// </summary>
	MagicSpot[] magicSpotList;
	public static readonly int GradePowerSpotNumber = 2;
	public static readonly int MaxUnitPowerSpotNumber = 2;

	/// <summary>
	/// Negative markers stored in the group map. Real group numbers are list indexes counting up
	/// from 0, so the two never clash.
	/// </summary>
	enum TerrainGroupNumber{
		None = -1,
		ProductionBase = -2,
		MagicSpot = -3,
	}
	
	/// <summary>
	/// Path cells from the first base to the anti-diagonal, one per diagonal. GenerateTerrain
	/// rerolls lava on any group that holds one of them.
	/// </summary>
	MapPosition[] oneStepRouteList;

	/// <summary>
	/// Upper bound for the random target size of each terrain group. Growth stops earlier when no
	/// free neighbour is left.
	/// </summary>
	static readonly int maxNumberInTerrainGroup = 7;
	/// <summary>
	/// A group larger than this is not allowed to stay Pond.
	/// </summary>
	static readonly int maxNumberInPondGroup = 6;

	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}

	public int GetHeight(MapPosition mapPos)
	{
		return height[mapPos.Row, mapPos.Column];
	}

	public void SetHeight(MapPosition mapPos, int height)
	{
		this.height[mapPos.Row, mapPos.Column] = height;
	}

	/// <summary>
	/// Builds the map on a fresh instance of the prefab. The generators walk the triangle with
	/// row+column below RowSize and mirror it, so they assume RowSize equals ColumnSize. With
	/// RowSize 8 the bases are (1,1) and (6,6), and the route list holds 6 cells, one for each
	/// diagonal from 2 to 7.
	/// </summary>
	public static GameMap Create(GameObject gameMapPrefab, int rowSize, int columnSize, GameControl gameControl)
	{
		GameObject go = Instantiate(gameMapPrefab) as GameObject;
		GameMap gameMap = go.GetComponent<GameMap>();
	
		gameMap.gameControl = gameControl;
		gameMap.RowSize = rowSize;
		gameMap.ColumnSize = columnSize;
		
		gameMap.height = new int[gameMap.RowSize, gameMap.ColumnSize];
		gameMap.terrain = new Terrain[gameMap.RowSize, gameMap.ColumnSize];

		gameMap.productionBasePos[0] = new MapPosition(productionBasePosDistance, productionBasePosDistance);
		gameMap.productionBasePos[1] = new MapPosition(gameMap.RowSize - 1 - productionBasePosDistance, gameMap.ColumnSize - 1 - productionBasePosDistance);
		gameMap.magicSpotList = new MagicSpot[gameMap.RowSize];

		// Route cells lie one per diagonal, from productionBasePosDistance*2 up to RowSize-1,
		// which is exactly this many entries.
		gameMap.oneStepRouteList = new MapPosition[gameMap.RowSize - productionBasePosDistance*2];
		
		gameMap.terrainRoot = new GameObject("Terrain Root");
		// Heights must come first, because CreateTerrain places tiles by height and the terrain
		// pass reads the route list. The corner positions need the tiles to exist.
		gameMap.GenerateHeight();
		gameMap.GenerateTerrain();
		gameMap.SetBorderPosition();
		
		return gameMap;
	}
	
	/// <summary>
	/// Must run before SetMapCursor or GetMapCursor, which use the cursor component this sets
	/// through the out parameter.
	/// </summary>
	public void CreateMapCursor()
	{
		this.goMapCursor = MapCursor.Create(this.mapCursorPrefab, out this.mapCursor, gameControl);
	}
	
	/// <summary>
	/// Fills heights one anti-diagonal at a time, so the cell above and the cell to the left are
	/// always set first. Row 0 climbs by a random step of 0 to 5 per column, and column 0 drops by
	/// such a step per row. Each inner cell takes a random value between its left and upper
	/// neighbours, inclusive. By induction the left value never exceeds the upper one, so that
	/// range is never empty.
	/// </summary>
	void GenerateHeight()
	{
		// The route starts at the first base. Each visit picks the next cell one row down or one
		// column right, which always lies on the next diagonal the walk reaches.
		MapPosition oneStepRoute = productionBasePos[0];
		int oneStepJudgeCount = 0;
		int preOneStepJudgeHeight = 0;
		
		for(int a=0; a<RowSize; a++){
			for(int b=0, length=a+1; b<length; b++){
				int row = b;
				int column = a-b;
				
				// These sentinels stay in place on row 0 or column 0, where only one bound is
				// read. The route starts inside those edges and only moves down or right, so the
				// range test below always sees real bounds.
				int minHeight = int.MaxValue;
				int maxHeight = int.MinValue;
				// def ends up between 0 and 5, because maxDef is 2 to 6 and the int overload of
				// Random.Range excludes its upper bound.
				int maxDef = UnityEngine.Random.Range(2, 7);
				int def = UnityEngine.Random.Range(0, maxDef);

				int calcHeight = 0;
				if( row == 0 && column == 0 ){
					calcHeight = 0;
				}else if( row == 0 ){
					maxHeight = GetHeight( new MapPosition(row, column-1) );
					calcHeight = maxHeight + def;
				}else if( column == 0 ){
					minHeight = GetHeight( new MapPosition(row-1, column) );
					calcHeight = minHeight - def;
				}else{
					minHeight = GetHeight(new MapPosition(row-1, column));
					maxHeight = GetHeight(new MapPosition(row, column-1));
					// The bound gets +1 because the int Random.Range excludes its maximum. With a
					// left neighbour of 3 and an upper neighbour of 5, the result is 3, 4 or 5.
					calcHeight = UnityEngine.Random.Range(maxHeight, minHeight+1);
				}

				MapPosition tempPos = new MapPosition(row, column);
				// On a route cell, use the height the previous route cell planned if it still lies
				// between the neighbours. That keeps steps along the route to at most 1 unless the
				// bounds force more.
				if( tempPos.IsTheSameAs(oneStepRoute) ){
					oneStepRouteList[oneStepJudgeCount] = tempPos;
					if( oneStepJudgeCount != 0){
						if( maxHeight <= preOneStepJudgeHeight && preOneStepJudgeHeight <= minHeight){
							calcHeight = preOneStepJudgeHeight;
						}
					}
					oneStepJudgeCount++;
					// A step down must not raise the height and a step right must not lower it, so
					// the 0 or 1 change is negated for a step down. For example, height 4 stepping
					// down plans 3 or 4.
					def = UnityEngine.Random.Range(0, 2);
					if( UnityEngine.Random.value < 0.5 ){
						oneStepRoute = new MapPosition(tempPos.Row+1, tempPos.Column);
						def *= -1;
					}else{
						oneStepRoute = new MapPosition(tempPos.Row, tempPos.Column+1);
					}
					preOneStepJudgeHeight = calcHeight + def;
				}
				
				SetHeight(new MapPosition(row, column), calcHeight);
				// Copies the value to its reflection across the anti-diagonal. Cells on that
				// diagonal map to themselves, so they are skipped.
				if( a != RowSize-1 ){
					SetHeight(new MapPosition(RowSize-1-column, ColumnSize-1-row), calcHeight);
				}
				
			}
		}
		
		//Offset
		int offsetHeight = -GetHeight(new MapPosition(RowSize-1, 0))+1;
		// Cell (RowSize-1, 0) is the lowest cell by the ordering above. This shift lifts it to 1
		// and every other cell to at least 1; a corner at -7 gives an offset of 8.
		for(int a=0; a<RowSize; a++){
			for(int b=0; b<ColumnSize; b++){
				MapPosition mapPos = new MapPosition(a, b);
				SetHeight(mapPos, GetHeight(mapPos)+offsetHeight );
			}
		}
		
	}
	
	/// <summary>
	/// Tags the special cells and grows random groups from the free cells of the upper triangle. It
	/// then picks one kind per group and creates each tile together with its mirror, so both halves
	/// share one layout.
	/// </summary>
	void GenerateTerrain()
	{
		List<List<MapPosition>> terrainGroupList = new List<List<MapPosition>>();
		// Cells with row+column of RowSize or more keep the default 0 and are never grown into,
		// because growth only takes cells still marked None.
		int [,] terrainGroupMap = new int[RowSize, ColumnSize];
		for(int a=0; a<terrainGroupMap.GetLength(0); a++){
			for(int b=0; b<terrainGroupMap.GetLength(1); b++){
				if( a+b >= RowSize ){
					continue;
				}
				
				// Only the first base is marked. The second base is its reflection and gets the
				// ProductionBase kind when the mirror copy is made.
				if(	a == productionBasePos[0].Row &&
				   	b == productionBasePos[0].Column){
					terrainGroupMap[a,b] = (int)TerrainGroupNumber.ProductionBase;
				}else if(	a+b == RowSize-1 ){
					terrainGroupMap[a,b] = (int)TerrainGroupNumber.MagicSpot;
				}else{
					terrainGroupMap[a,b] = (int)TerrainGroupNumber.None;
				}
			}
		}
		
		// Groups are seeded in the same diagonal order as the heights. A cell already claimed by
		// an earlier group is skipped, so each free cell joins exactly one group.
		for(int a=0;a<RowSize; a++){
			for(int b=0, length=a+1; b<length; b++){
				
				int x = b;
				int y = a - b;
				if( terrainGroupMap[x ,y] == (int)TerrainGroupNumber.None ){
					// Target size is 1 to 7, since the upper bound of Random.Range is exclusive.
					int maxNum = UnityEngine.Random.Range(1, maxNumberInTerrainGroup+1);
					List<MapPosition> terrainGroup = new List<MapPosition>();
					List<MapPosition> candidatePositions = new List<MapPosition>();
					candidatePositions.Add(new MapPosition(x, y));
					
					AddPositionToTerrainGroup(terrainGroupList, terrainGroupMap, terrainGroup, candidatePositions, maxNum);
					
					// The group is added only after growth. AddPositionToTerrainGroup tags cells
					// with terrainGroupList.Count, which equals this group's index once it is
					// appended.
					terrainGroupList.Add(terrainGroup);
				}
			}
		}
		
		TerrainType[] terrainGroupType = new TerrainType[terrainGroupList.Count];
		for(int a=0; a<terrainGroupType.Length; a++){
			// RandomEnd is exclusive, so the range stops at Lava, the last random kind.
			TerrainType type = (TerrainType)UnityEngine.Random.Range((int)TerrainType.RandomBegin, (int)TerrainType.RandomEnd);
			
			//LavaReplace
			if( type == TerrainType.Lava ){
				// A lava group that holds any route cell is rerolled once, from the range that
				// ends at RandomNoLavaEnd.
				for(int routeListCount=0; routeListCount<oneStepRouteList.Length; routeListCount++){
					MapPosition mapPos = oneStepRouteList[routeListCount];
					int groupNum = terrainGroupMap[mapPos.Row, mapPos.Column];
					if( groupNum == a ){
						type = (TerrainType)UnityEngine.Random.Range((int)TerrainType.RandomBegin, (int)TerrainType.RandomNoLavaEnd);
						break;
					}
				}
			}
			
			//LavaReplace
			if( type == TerrainType.Lava ){
				// Second check covers the cells with column = ColumnSize-2-row, the diagonal next
				// to the magic spots.
				for(int terrainMapCount=0; terrainMapCount<RowSize-1; terrainMapCount++){
					int x = terrainMapCount;
					int y = ColumnSize-2-terrainMapCount;
					int groupNum = terrainGroupMap[x,y];
					if( groupNum == a ){
						type = (TerrainType)UnityEngine.Random.Range((int)TerrainType.RandomBegin, (int)TerrainType.RandomNoLavaEnd);
						break;
					}
				}
			}
			
			//BaseLavaReplace
			if( type == TerrainType.Lava ){
				bool judge = false;
				// Third check covers row 0 and column 0 of the upper triangle, the two edges
				// nearest the first base. The mirror copy makes them the edges near the second
				// base as well.
				for(int x=0; x<RowSize-1; x++){
					int y = 0;
					int groupNum = terrainGroupMap[y,x];
					if( groupNum == a ){
						judge = true;
						break;
					}
				}
				if( judge == false ){
					for(int x=1; x<RowSize-1; x++){
						int y = x;
						int groupNum = terrainGroupMap[y,0];
						if( groupNum == a ){
							judge = true;
							break;
						}
					}
				}
				if( judge == true){
					type = (TerrainType)UnityEngine.Random.Range((int)TerrainType.RandomBegin, (int)TerrainType.RandomNoLavaEnd);
				}
			}
			
//			n = 6 まで
			if( type == TerrainType.Pond && terrainGroupList[a].Count > maxNumberInPondGroup){
				type = (TerrainType)UnityEngine.Random.Range((int)TerrainType.RandomBegin, (int)TerrainType.RandomNoPondEnd);
				Debug.Log(string.Format("TerraingGroupCount:{0} - Change Pond to {1}", terrainGroupList[a].Count, type));
			}
			
			terrainGroupType[a] = type;
		}
		
		// Same triangle walk as before. The cell and its reflection both get the group's kind, so
		// each kind is chosen once for both halves.
		for(int b=0; b<RowSize; b++){
			for(int c=0, length=b+1; c<length; c++){
				
				int row = c;
				int column = b-c;
				
				TerrainType type;
				int groupNum = terrainGroupMap[row, column];
				if( groupNum == (int)TerrainGroupNumber.ProductionBase ){
					type = TerrainType.ProductionBase;
				}else if( groupNum == (int)TerrainGroupNumber.MagicSpot ){
					type = TerrainType.MagicSpot;
				}else{
					type = terrainGroupType[groupNum];
				}
				
				CreateTerrain(type, new MapPosition(row, column));
				if( b != RowSize - 1){
					CreateTerrain(type, new MapPosition(RowSize-1-column, ColumnSize-1-row));
				}
			}
		}
	}

	/// <summary>
	/// Randomised flood fill. It picks a random candidate, claims it if it is inside the map and
	/// still None, queues its four neighbours, and drops the candidate. It then recurses until the
	/// group reaches maxNum or no candidate is left. Each call removes one candidate, so the
	/// recursion depth equals the number of candidates tried.
	/// </summary>
	void AddPositionToTerrainGroup(List<List<MapPosition>> terrainGroupList, int[,] terrainGroupMap, List<MapPosition> terrainGroup, List<MapPosition> candidatePositions, int maxNum)
	{
		if(terrainGroup.Count < maxNum && candidatePositions.Count > 0 ){
			int candidatePositionsIndex = UnityEngine.Random.Range(0, candidatePositions.Count);
			MapPosition tempPos = candidatePositions[candidatePositionsIndex];
			
			if(	CheckPositionWithinMap(tempPos) && 
			   	terrainGroupMap[tempPos.Row, tempPos.Column] == (int)TerrainGroupNumber.None ){
				
				int x = tempPos.Row;
				int y = tempPos.Column;
				
				terrainGroup.Add(new MapPosition(x, y));
				terrainGroupMap[x,y] = terrainGroupList.Count;
				candidatePositions.Add(new MapPosition(x, y-1));
				candidatePositions.Add(new MapPosition(x, y+1));
				candidatePositions.Add(new MapPosition(x-1, y));
				candidatePositions.Add(new MapPosition(x+1, y));
			}
			// The index is still valid after the Adds, because they append past it.
			candidatePositions.RemoveAt(candidatePositionsIndex);
			
			AddPositionToTerrainGroup(terrainGroupList, terrainGroupMap, terrainGroup, candidatePositions, maxNum);
		}
	}

	/// <summary>
	/// Prefab arrays are indexed by the TerrainType value, so each array needs an entry for every
	/// kind used, including ProductionBase and MagicSpot.
	/// </summary>
	void CreateTerrain(TerrainType type, MapPosition mapPos)
	{
		GameObject terrainGo = null;
		Terrain terrain = null;
		GameObject wallGo = null;
	
		terrainGo = Instantiate(terrainPrefab[(int)type]) as GameObject;
		wallGo = Instantiate(wallPrefab[(int)type]) as GameObject;
	
		switch(type){
		case TerrainType.Grass:
			terrain = terrainGo.GetComponent<Grass>();
			break;
		case TerrainType.Soil:
			terrain = terrainGo.GetComponent<Soil>();
			break;
		case TerrainType.Boardlined:
			terrain = terrainGo.GetComponent<Boardlined>();
			break;			
		case TerrainType.Sand:
			terrain = terrainGo.GetComponent<Sand>();
			break;
		case TerrainType.SteelPlate:
			terrain = terrainGo.GetComponent<SteelPlate>();
			break;			
		case TerrainType.Pond:
			terrain = terrainGo.GetComponent<Pond>();
			break;			
		case TerrainType.Lava:
			terrain = terrainGo.GetComponent<Lava>();
			break;
		case TerrainType.ProductionBase:
			terrain = terrainGo.GetComponent<ProductionBase>();
			// The team comes from the position: the first base cell is LeftSide, and any other
			// base cell, its mirror, is RightSide.
			Team team = Team.RightSide;
			if( mapPos.IsTheSameAs(productionBasePos[0]) ){
				team = Team.LeftSide;
			}
			ProductionBase pb = terrain as ProductionBase;
			pb.SetTexture(team);
			break;
		case TerrainType.MagicSpot:
			terrain = terrainGo.GetComponent<MagicSpot>();
			// Each row's entry is written once, because the anti-diagonal holds one spot per row
			// and the mirror copy skips that diagonal.
			magicSpotList[mapPos.Row] = terrain as MagicSpot;
			break;
		default:
			Debug.Log("Terrain Type Error");
			break;
		}
	
		terrainGo.transform.parent = terrainRoot.transform;
		
		terrain.mapPos = mapPos;
		// Tiles sit MapTileScale apart, with row on x and column on z. The surface is raised
		// DistanceFromSurface above the cell's height.
		float x = MapTileScale * terrain.mapPos.Row;
		float y = 1 * GetHeight(terrain.mapPos) + DistanceFromSurface;
		float z = MapTileScale * terrain.mapPos.Column;
		terrainGo.transform.position = new Vector3(x, y, z);
	
		// The wall is y tall and centred at y/2-DistanceFromSurface, so a one-unit mesh spans from
		// -DistanceFromSurface up to the height. Height 3 with distance 0.5 gives y 3.5 and centre
		// 1.25, spanning -0.5 to 3.
		wallGo.transform.localScale = new Vector3(MapTileScale, y, MapTileScale);
		wallGo.transform.position = new Vector3(x, y-y/2-DistanceFromSurface, z);
		// Parented after positioning. Assigning transform.parent keeps the world position.
		wallGo.transform.parent = terrainGo.transform;
		
		this.terrain[terrain.mapPos.Row, terrain.mapPos.Column] = terrain;
	}

	public Terrain GetTerrain(MapPosition mapPos)
	{
		return terrain[mapPos.Row, mapPos.Column];
	}

	/// <summary>
	/// Saves the old cell in preMapCursorPos before moving, then lifts the cursor
	/// DistanceFromSurface above the tile's object position.
	/// </summary>
	public void SetMapCursor(MapPosition mapPos)
	{
		preMapCursorPos = mapCursor.mapPos;
		mapCursor.mapPos = mapPos;
	
		Vector3 tilePos = terrain[mapCursor.mapPos.Row, mapCursor.mapPos.Column].GetObjectPosition();
		this.goMapCursor.transform.position = new Vector3(tilePos.x, tilePos.y + DistanceFromSurface,tilePos.z);
	}

	public MapPosition GetMapCursor()
	{
		return mapCursor.mapPos;
	}

	/// <summary>
	/// True when the latest SetMapCursor call moved the cursor to a different cell.
	/// </summary>
	public bool IsMapCursorPositionChanged()
	{
		if( GetMapCursor().IsTheSameAs(preMapCursorPos) ){
			return false;
		}
		return true;
	}

	/// <summary>
	/// Places one tile per route, on the route's last cell, so every route must be non-empty.
	/// RemoveMoveTiles destroys the root made here, so pair each call with it.
	/// </summary>
	public void SetMoveTiles(List<List<MapPosition>> moveRouteList)
	{
		goMoveTileRoot = new GameObject("Move Tile Root");
		foreach(List<MapPosition> tempRoute in moveRouteList){
			GameObject moveTileGo = Instantiate(moveTilePrefab) as GameObject;
			moveTileGo.transform.parent = goMoveTileRoot.transform;
			
			MapPosition mapPos = tempRoute[tempRoute.Count - 1];
			Vector3 tilePos = terrain[mapPos.Row, mapPos.Column].GetObjectPosition();
			moveTileGo.transform.position = new Vector3(tilePos.x,
			                                            tilePos.y + DistanceFromSurface/2,
			                                            tilePos.z);
		}
	}

	public void RemoveMoveTiles()
	{
		foreach(Transform childTr in goMoveTileRoot.transform ){
			Destroy(childTr.gameObject);
		}
		Destroy(goMoveTileRoot);
	}

	/// <summary>
	/// actionRangeMap is indexed like terrain, [row, column], and only Actable cells get a tile.
	/// </summary>
	public void SetActionTiles(int [,] actionRangeMap)
	{
		goActionTileRoot = new GameObject("Action Tile Root");
		for(int a=0; a<actionRangeMap.GetLength(0); a++){
			for(int b=0; b<actionRangeMap.GetLength(1); b++){
				if(actionRangeMap[a,b] == (int)ActionRangeType.Actable){
					GameObject goTemp = Instantiate(actionTilePrefab) as GameObject;
					goTemp.transform.parent = goActionTileRoot.transform;
					Vector3 tilePos = terrain[a, b].GetObjectPosition();
					goTemp.transform.position = new Vector3(tilePos.x, tilePos.y + DistanceFromSurface/2, tilePos.z);
				}
			}
		}
	}

	public void RemoveActionTiles()
	{
		foreach(Transform childTr in goActionTileRoot.transform ){
			Destroy(childTr.gameObject);
		}
		Destroy(goActionTileRoot);
	}

	/// <summary>
	/// Uses the action tile prefab for the effect area too. Pair each call with RemoveEffectTiles.
	/// </summary>
	public void SetEffectTiles(List<MapPosition> effectRangeList)
	{
		goEffectTileRoot = new GameObject("Effect Tile Root");
		foreach(MapPosition mapPos in effectRangeList){
			GameObject moveTileGo = Instantiate(actionTilePrefab) as GameObject;
			moveTileGo.transform.parent = goEffectTileRoot.transform;
			
			Vector3 tilePos = terrain[mapPos.Row, mapPos.Column].GetObjectPosition();
			moveTileGo.transform.position = new Vector3(tilePos.x,
			                                            tilePos.y + DistanceFromSurface/2,
			                                            tilePos.z);
		}
	}

	public void RemoveEffectTiles()
	{
		foreach(Transform childTr in goEffectTileRoot.transform ){
			Destroy(childTr.gameObject);
		}
		Destroy(goEffectTileRoot);
	}

	/// <summary>
	/// row indexes magicSpotList, which holds one spot per row.
	/// </summary>
	public void SetMagicSpotState(int row, MagicSpot.States state)
	{
		magicSpotList[row].SetState(state, gameControl);
	}

	public MagicSpot.States GetMagicSpotState(int row)
	{
		return magicSpotList[row].GetState();
	}

	/// <summary>
	/// Raises the GradePower spots and then the MaxUnitPower spots to two each. It only turns on
	/// PowerOff spots with no unit standing on them, and stops early when no such spot is left.
	/// </summary>
	public void SpawnMagicSpot(CharacterManager charManager, bool isFirstSpawn)
	{
		int gradePowerCount = 0;
		int maxUnitPowerCount = 0;
		int powerOffCount = 0;
		bool [] OffSpotList = new bool[magicSpotList.Length];

		for(int i=0; i<magicSpotList.Length; i++){
			MagicSpot spot = magicSpotList[i];
			switch( spot.GetState() ){
				case MagicSpot.States.GradePower:
					gradePowerCount++;
					break;
				case MagicSpot.States.MaxUnitPower:
					maxUnitPowerCount++;
					break;
				case MagicSpot.States.PowerOff:
					// Spot i sits on the anti-diagonal, at column Length-1-i.
					BaseCharacter bc = charManager.GetUnit(new MapPosition(i, magicSpotList.Length - 1 - i));
					if( !bc ){
						OffSpotList[i] = true;
						powerOffCount++;
					}
					break;
			}
		}

		//ランダムでマジックスポット発生 start
		int spawnCount = 0;

		while(gradePowerCount < GradePowerSpotNumber && powerOffCount > 0 ){
			int start, end;
			// On the first spawn the picks alternate halves. With 8 spots, even picks draw rows 0
			// to 3 and odd picks draw rows 4 to 7, so the two spots of a kind land one in each
			// half.
			if( isFirstSpawn ){
				if( spawnCount % 2 == 0){
					start = 0;
					end = magicSpotList.Length/2;
				}else{
					start = magicSpotList.Length/2;
					end = magicSpotList.Length;
				}
			}else{
				start = 0;
				end = magicSpotList.Length;
			}

			int num = UnityEngine.Random.Range(start, end);
			// Rows that are not free are simply drawn again, and only a successful pick advances
			// spawnCount.
			if( OffSpotList[num] ){
				SetMagicSpotState(num, MagicSpot.States.GradePower);
				gradePowerCount++;
				powerOffCount--;
				OffSpotList[num] = false;
				spawnCount++;
			}
		}

		// Reset so the MaxUnitPower picks also start from the first half.
		spawnCount = 0;
		while(maxUnitPowerCount < MaxUnitPowerSpotNumber && powerOffCount > 0 ){
			int start, end;
			if( isFirstSpawn ){
				if( spawnCount % 2 == 0){
					start = 0;
					end = magicSpotList.Length/2;
				}else{
					start = magicSpotList.Length/2;
					end = magicSpotList.Length;
				}
			}else{
				start = 0;
				end = magicSpotList.Length;
			}

			int num = UnityEngine.Random.Range(start, end);
			if( OffSpotList[num] ){
				SetMagicSpotState(num, MagicSpot.States.MaxUnitPower);
				maxUnitPowerCount++;
				powerOffCount--;
				OffSpotList[num] = false;
				spawnCount++;
			}
		}
	}

	/// <summary>
	/// Must run after GenerateTerrain, which creates the corner tiles read here.
	/// </summary>
	void SetBorderPosition()
	{
		borderPosition[0] = terrain[0, 0].gameObject.transform.position;
		borderPosition[1] = terrain[0, ColumnSize-1].gameObject.transform.position;
		borderPosition[2] = terrain[RowSize-1, 0].gameObject.transform.position;
		borderPosition[3] = terrain[RowSize-1, ColumnSize-1].gameObject.transform.position;
	}

	public bool CheckPositionWithinMap(MapPosition checkPos)
	{
		if( checkPos.Row < 0 || RowSize <= checkPos.Row ||
			 checkPos.Column < 0 || ColumnSize <= checkPos.Column )
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Grid (Manhattan) distance: from (1,1) to (3,4) it is 2+3 = 5.
	/// </summary>
	public int GetDistance(MapPosition from, MapPosition to)
	{
		int x = Mathf.Abs(from.Row - to.Row);
		int y = Mathf.Abs(from.Column - to.Column);
		return x + y;
	}

}
