/*
 * Base behaviour for every unit on the battle grid. Each effective stat is the inspector value
 * plus the matching Individuality adjustment. Initialize wires the team, CharacterManager and the
 * HP and minimap images, and creates Individuality. It must run before Update or any adjusted
 * getter, since both read what it sets. Movement keeps the grid MapPosition and the world
 * transform in step using fixed offsets, and moving, acting and range marking all hand control
 * back to CharacterManager. Subclasses set their texts, attribute and sounds, and pick which
 * manager range methods they use.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class BaseCharacter : MonoBehaviour
{
    /// <summary>
    /// Base* getters return the inspector value, and the plain getters add Individuality's
    /// adjustment. For example, maxHitPoint 40 with an adjustment of 5 gives MaxHitPoint 45.
    /// </summary>
    [SerializeField] private int maxHitPoint;
    public int BaseMaxHitPoint { get { return maxHitPoint; } }
    public int MaxHitPoint { get { return maxHitPoint + individuality.maxHitPointAdjustment; } }

    [SerializeField] private int power;
    public int BasePower { get { return power; } }
    public int Power { get { return power + individuality.powerAdjustment; } }

    [SerializeField] private int counterAttack;
    public int BaseCounterAttack { get { return counterAttack; } }
    public int CounterAttack { get { return counterAttack + individuality.counterAttackAdjustment; } }

    [SerializeField] private int move;
    public int BaseMove { get { return move; } }
    public int Move { get { return move + individuality.moveAdjustment; } }

    [SerializeField] private int jump;
    public int BaseJump { get { return jump; } }
    public int Jump { get { return jump + individuality.jumpAdjustment; } }

    /// <summary>
    /// Unlike the stats above, the range and height fields get no Individuality adjustment.
    /// </summary>
    [SerializeField] private int minRange;
    public int MinRange { get { return minRange; } }

    [SerializeField] private int maxRange;
    public int MaxRange { get { return maxRange; } }

    [SerializeField] private int effectRange;
    public int EffectRange { get { return effectRange; } }

    [SerializeField] private int heightRange;
    public int HeightRange { get { return heightRange; } }

    [SerializeField] private bool isActionHeight;
    public bool IsActionHeight { get { return isActionHeight; } }

    [SerializeField] private int deadPoint;
    public int DeadPoint { get { return deadPoint; } }

    [System.NonSerialized] public string className;
    [System.NonSerialized] public UnitClassAttribute attribute;
    [System.NonSerialized] public string description;
    public Individuality individuality { get; private set; }

    [System.NonSerialized] public int hitPoint;
    [System.NonSerialized] public float holdingOnRate;
    [System.NonSerialized] public Team team;
    public bool bFinished { get; set; }

    protected CharacterManager charManager;
    [System.NonSerialized] public Image hpAmountImage;

    public Image selfMiniMapImage { get; set; }
    private RectTransform selfMiniMapImageRect;
    private MapPosition mapPos;

    private static readonly float positionAdjustmentXZ = 2;
    private static readonly float positionAdjustmentY = 3.4f;
    protected AudioSource[] seAnimationList;

    /// <summary>
    /// Awake copies this starting value into the public holdingOnRate field, so subclasses must
    /// call base.Awake.
    /// </summary>
    private static readonly float baseHoldingOnRate = 17.0f;

    protected virtual void Awake()
    {
        holdingOnRate = baseHoldingOnRate;
    }

    protected virtual void Start()
    {

    }

    protected virtual void Update()
    {
        // Refreshed every frame: 30 of 40 HP gives a fill of 0.75. The float cast keeps the
        // division from truncating to 0.
        hpAmountImage.fillAmount = (float)hitPoint / MaxHitPoint;

        // Maps the grid cell to minimap pixels: column 3, row 2 on a 10x10 marker gives (30, -20).
        // Z is negated so that rows run downward on the anchored UI.
        float absoluteX = mapPos.Column * selfMiniMapImageRect.rect.width;
        float absoluteZ = mapPos.Row * selfMiniMapImageRect.rect.height;
        selfMiniMapImageRect.anchoredPosition = new Vector2(absoluteX, -absoluteZ);
    }

    public void Initialize(Team team, CharacterManager charManager, Image hpAmountImage, Image selfMiniMapImage)
    {
        this.charManager = charManager;
        this.hpAmountImage = hpAmountImage;
        this.selfMiniMapImage = selfMiniMapImage;
        this.team = team;
        // Right-side units are mirrored by setting scale X to -1, which replaces whatever X scale
        // the prefab had. The minimap marker below takes the team colour and starts hidden.
        if (this.team == Team.RightSide)
        {
            var scale = gameObject.transform.localScale;
            scale.x = -1;
            gameObject.transform.localScale = scale;
        }

        this.selfMiniMapImage.color = team.GetMiniMapColor();
        selfMiniMapImageRect = this.selfMiniMapImage.gameObject.GetComponent<RectTransform>();
        selfMiniMapImage.gameObject.SetActive(false);

        // Individuality must exist before MaxHitPoint is read, so HP starts full at the adjusted
        // maximum.
        this.individuality = new Individuality(this);
        this.hitPoint = MaxHitPoint;
    }

    public MapPosition GetPosition() { return mapPos; }
    public void SetPosition(GameMap gameMap, MapPosition mapPos)
    {
        this.mapPos = mapPos;
        // The world position is the tile's object position shifted +2 X, +3.4 Y and -2 Z, the same
        // offset MoveTo uses for its path points.
        var objPosition = gameMap.terrain[this.mapPos.Row, this.mapPos.Column].GetObjectPosition();
        this.transform.position = new Vector3(objPosition.x + positionAdjustmentXZ, objPosition.y + positionAdjustmentY, objPosition.z - positionAdjustmentXZ);
    }
    public void SetPositionNoObject(MapPosition mapPos)
    {
        // Updates only the grid coordinate; the transform stays where it is.
        this.mapPos = mapPos;
    }

    public void SetFinishedState(bool bFinished)
    {
        this.bFinished = bFinished;
        GetComponent<Animator>().SetBool("Finished", bFinished);
        Color col;
        if (bFinished)
        {
            // Finished units show grey on the minimap; clearing the flag restores the team colour.
            col = new Color(0.75f, 0.75f, 0.75f);
        }
        else
        {
            col = team.GetMiniMapColor();
        }
        this.selfMiniMapImage.color = col;
    }

    public void MoveTo(GameMap gameMap, MapPosition[] moveRoute)
    {
        // The route must hold at least one position. The grid position jumps to the last one
        // immediately, before the tween plays.
        mapPos = moveRoute[moveRoute.Length - 1];

        // A one-step route means staying put, so the manager is told the move ended without any
        // animation.
        if (moveRoute.Length == 1)
        {
            charManager.EndMoveAnimation(this);
            return;
        }

        Vector3[] path = new Vector3[moveRoute.Length];
        for (int i = 0; i < path.Length; i++)
        {
            Vector3 pos = gameMap.terrain[moveRoute[i].Row, moveRoute[i].Column].GetObjectPosition();
            path[i] = new Vector3(pos.x + positionAdjustmentXZ, pos.y + positionAdjustmentY, pos.z - positionAdjustmentXZ);
        }

        // Follows the path linearly at speed 20. iTween then calls EndMoveAnimation on the
        // manager's object with this unit as parameter, matching the no-move branch.
        iTween.MoveTo(gameObject, iTween.Hash("path", path,
                                              "speed", 20.0f,
                                              "easetype", iTween.EaseType.linear,
                                              "oncomplete", "EndMoveAnimation",
                                              "oncompletetarget", charManager.gameObject,
                                              "oncompleteparams", this));
    }

    //common behavior
    public virtual void Act()
    {
        // Plays sound 0, then hops up 3 units over 0.3 s and back down after a 0.5 s delay, so the
        // two tweens never overlap.
        PlayAnimationSE(0);
        iTween.MoveBy(this.gameObject, iTween.Hash("y", 3, "time", 0.3f));
        iTween.MoveBy(gameObject, iTween.Hash("y", -3, "time", 0.3f, "delay", 0.5f));
    }

    public virtual void FinishAction()
    {
        charManager.DisplayActionResult();
    }

    /// <summary>
    /// Indexes the list each subclass fills in Start; every shown subclass that fills it puts one
    /// sound at index 0.
    /// </summary>
    public virtual void PlayAnimationSE(int i)
    {
        seAnimationList[i].Play();
    }

    /// <summary>
    /// Each subclass forwards these to a CharacterManager range-marking method, which sets the
    /// shape of its attack and effect.
    /// </summary>
    public abstract void SetActionRange();

    public abstract void SetEffectRange();

}
