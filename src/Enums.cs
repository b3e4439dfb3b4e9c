public enum DifficultyLevels
{
	easy = 0,
	normal = 1,
	hard = 2,
	nothing = 3
}
public enum Direction
{
	Left = 0,
	Up = 1,
	Down = 2,
	Right = 3
}
public enum MapSizeItems
{
	small = 0,
	medium = 1,
	large = 2,
	nothing = 3
}
public enum Situation
{
	Sunset = 0,
	Night = 1,
	Azure = 2,
	/// <summary>
	/// Number counts the members before it, as in Team and UnitClassGrade.
	/// </summary>
	Number = 3
}
public enum Team
{
	LeftSide = 0,
	RightSide = 1,
	Number = 2
}
/// <summary>
/// Markers alias real terrains: as half-open ranges, RandomBegin to RandomNoPondEnd spans Grass
/// through SteelPlate (0–4), RandomNoLavaEnd adds Pond and RandomEnd adds Lava; ToString on a
/// shared value may give either name.
/// </summary>
public enum TerrainType
{
	RandomBegin = 0,
	Grass = 0,
	Soil = 1,
	Boardlined = 2,
	Sand = 3,
	SteelPlate = 4,
	RandomNoPondEnd = 5,
	Pond = 5,
	RandomNoLavaEnd = 6,
	Lava = 6,
	RandomEnd = 7,
	ProductionBase = 7,
	MagicSpot = 8
}
public enum UINames
{
	DifficultyEasyToggle = 0,
	DifficultyNormalToggle = 1,
	DifficultyHardToggle = 2,
	UDAttribute = 3,
	UDHP = 4,
	UDMove = 5,
	UDJump = 6,
	UDPower = 7,
	UDCounterAttack = 8,
	UDActionRange = 9,
	UDHeightRange = 10,
	UDAdvantage = 11,
	UDDisadvantage = 12,
	LifeLeft = 13,
	LifeRight = 14,
	GradePowerLeft = 15,
	GradePowerRight = 16,
	UnitNumberLeft = 17,
	UnitNumberRight = 18,
	HeightInfo = 19,
	TerrainInfo = 20,
	Nothing = 21
}
public enum UnitClassGrade
{
	Grade0 = 0,
	Grade1 = 1,
	Number = 2
}
/// <summary>
/// As half-open ranges, Grade0 spans Ninja through Mammoth (0–6) and Grade1 spans Tank through
/// Tyrannosaurus (7–11); TestUnit equals Grade1End.
/// </summary>
public enum UnitType
{
	Grade0Begin = 0,
	Ninja = 0,
	Fighter = 1,
	Porcupine = 2,
	Demon = 3,
	Falcon = 4,
	Centaur = 5,
	Mammoth = 6,
	Grade0End = 7,
	Grade1Begin = 7,
	Tank = 7,
	Chimera = 8,
	Asura = 9,
	Robot = 10,
	Tyrannosaurus = 11,
	TestUnit = 12,
	Grade1End = 12,
}
