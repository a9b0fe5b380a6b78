/*
 * Runs a slot-based carousel on a uGUI canvas: items sit in numbered slots taken from a template,
 * and drags, taps, keys or code shift every item one slot at a time while new items enter at one
 * end and the leaving one is animated out. Load builds a root under the canvas, copies and sorts
 * the slot template, fills each slot through CreateAndAssign and fires OnSelectedCurrent. Each
 * frame Update polls the mouse or first touch, turns drag distance into a slot count (moveSlot)
 * and calls SwapingCaculate. SwapingCaculate reparents items by one slot, then RemoveAndAssign
 * swaps the end items and restarts TransitionTimer. SwapingUpdate eases items into their slots,
 * chains further steps while moveSlot is above one, and on completion reports the new main item
 * and destroys the leavers. UiComponetDataList and UiSlotPositionList are indexed in step, so Load
 * must run before any input or move reaches SwapingCaculate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// MonoBehaviour that owns the slot list, the item list and the transition timer; other scripts
/// drive it through Load, the Move and Reset methods and the public Action callbacks.
/// </summary>
public class UiScrolling : MonoBehaviour
{
    #region Delegate and Setting

    /// <summary>
    /// Chooses the pointer axis that SwapingDirectionMouse and SwapingDirectionTouch compare: x
    /// when true, y when false.
    /// </summary>
    [Tooltip("If you expecting user swap direction is Left and Right/Horizotal, then set it true")]
    public bool isHorizontal = true;

    /// <summary>
    /// The canvas needs a CanvasScaler for CarvesAdjust and a worldCamera for the input zone
    /// projection and click hit tests.
    /// </summary>
    [Header("---------Ui Scrolling Setup---------")]

    [Tooltip("The canvas where all ui will store in.")]
    public Canvas canvas;

    /// <summary>
    /// Nothing in this class assigns it, so CreateAndAssign uses the looping layout whenever
    /// setLimitAtMain is false.
    /// </summary>
    [Tooltip("Can the Ui Scrolling Loop in a cicle?")]
    private bool ableLooping = true;

    /// <summary>
    /// Drag anchor in screen pixels; after slots are counted it is pulled toward the pointer so the
    /// next slot needs a further DragDistance.
    /// </summary>
    private Vector2 BeignPos;

    private float TouchTime = 0.15f; // This is for tap to play. this is not talking about swap double tap

    /// <summary>
    /// The item at list index i is parented to UiSlotPositionList[i]; after a build the list holds
    /// one entry per slot, empty placeholders included.
    /// </summary>
    private List<UiScrollEvent> UiComponetDataList = new List<UiScrollEvent>();

    private float TouchedTimer;

    /// <summary>
    /// True while a step is animating; the drag handlers only start a step when it is false and
    /// otherwise just raise moveSlot for SwapingUpdate to chain.
    /// </summary>
    private bool isSwaping;

    /// <summary>
    /// Slot RectTransforms ordered by the number in their names, lowest first.
    /// </summary>
    private List<RectTransform> UiSlotPositionList = new List<RectTransform>(); // Holding Ui Slot Position

    /// <summary>
    /// 1 moves items toward higher slot indices with a new item entering slot 0; -1 moves them
    /// toward lower indices with the new item entering the last slot.
    /// </summary>
    private int slideDirection;

    /// <summary>
    /// Direction of the last step; a drag that reverses it resets moveSlot instead of adding, and
    /// the change also clears isAtLimit.
    /// </summary>
    private int previousSlideDirection;

    /// <summary>
    /// Base duration of one step in seconds, from which cMaxTransitionTime is derived.
    /// </summary>
    [SerializeField]
    private float oMaxTransitionTime = 0.5f;

    /// <summary>
    /// Duration of the step in progress, recomputed by RemoveAndAssign each step; SwapingUpdate and
    /// UiTransition divide by it to get progress from 0 to 1.
    /// </summary>
    private float cMaxTransitionTime = 0.5f;

    /// <summary>
    /// Counts down from cMaxTransitionTime to 0; any value above 0 means a step is animating.
    /// </summary>
    [SerializeField]
    private float TransitionTimer;

    /// <summary>
    /// Number of data entries; in looping mode item indices wrap inside 0 to uiDataLength - 1.
    /// </summary>
    private int uiDataLength;

    /// <summary>
    /// Raised with the main-slot item and its data index after Load, Reset and each completed
    /// transition.
    /// </summary>
    public Action<UiScrollEvent, int> OnSelectedCurrent;

    /// <summary>
    /// Raised at the start of a gesture or automatic move, before the shift, with the current main
    /// item and PerviousMainIndex.
    /// </summary>
    public Action<UiScrollEvent, int> OnSelectedPrevious;

    /// <summary>
    /// OnSingleClick and OnDoubleClick are raised from OnClick.
    /// </summary>
    public Action<UiScrollEvent, int> OnSingleClick;

    public Action<UiScrollEvent, int> OnDoubleClick;

    /// <summary>
    /// Raised for every real item CreatePrefab builds, never for empty placeholders, so listeners
    /// can fill the item from its data index.
    /// </summary>
    public Action<UiScrollEvent, int> OnUiCreated;

    /// <summary>
    /// Raised once per step from RemoveAndAssign and once per call of MoveUiSlotToMain or
    /// MoveUiIndexToMain.
    /// </summary>
    public Action onScrolling;

    /// <summary>
    /// Item clicked last; a second click on this same item before DoubleTabTimer runs out counts as
    /// a double click.
    /// </summary>
    private UiScrollEvent ClickedUiCompnetData;

    private float DoubleTabTimer;

    /// <summary>
    /// List and slot index whose item counts as selected; it stays fixed while items move through
    /// it.
    /// </summary>
    private int MainSlot; // This this the Ui that will be center when game start

    /// <summary>
    /// Data index that the parameterless Reset puts back into MainSlot.
    /// </summary>
    private int DefualtMainDataIndex; //on start position on Ui List

    /// <summary>
    /// Data index in MainSlot after the last step; set to -1 by Reset.
    /// </summary>
    private int PerviousMainIndex;

    /// <summary>
    /// Set in the frame TransitionTimer reaches zero so SwapingUpdate runs its completion branch
    /// once in the next frame.
    /// </summary>
    private bool isFinishSwaping;

    /// <summary>
    /// DataSorting reads the children of this template's first child as the slots, so that child
    /// must hold them directly.
    /// </summary>
    [Header("------Optional: Ui Scrolling Setup------")]

    [Tooltip(" The Slot Template that determine the ui movement flow and setting (Check on the Default templete for more detail)")]
    public GameObject UiSlotTemplate;

    /// <summary>
    /// CreatePrefab adds a UiScrollEvent to each copy that lacks one.
    /// </summary>
    [Tooltip(" The Ui Prefab that you want this script to create and store it in the Slot")]
    public GameObject UiPrefab;

    /// <summary>
    /// Slot steps still owed for the current gesture: raised by drags up to MaxMoveSlot, lowered by
    /// one per chained step in SwapingUpdate, and zeroed on completion.
    /// </summary>
    private int moveSlot;

    /// <summary>
    /// Input zone centre in canvas-local units; InputZone, the corner properties and the gizmo all
    /// use it.
    /// </summary>
    public Vector2 Center = new Vector2();

    private Vector2 inputMin;

    private Vector2 inputMax;

    private Vector3 Min;

    private Vector3 Max;

    /// <summary>
    /// Set by CreateEmpty; in the non-looping branch of SwapingCaculate it blocks further steps
    /// until the main slot's neighbour holds a real item or the direction changes.
    /// </summary>
    private bool isAtLimit;

    /// <summary>
    /// InputFullScreen: when true, CreateSlotTemplete builds no input zone and CheckInputZone
    /// accepts a press anywhere.
    /// </summary>
    [Header("---------Optional: Setting---------")]

    [Tooltip("Ignore the Input Zone setting above and direct overrde it to full screen. Note: Does Not Work in Real Time")]
    public bool InputFullScreen;

    /// <summary>
    /// Chooses CreateAndAssignMain, which puts empty placeholders past both ends of the data so the
    /// first and last entries can reach MainSlot but go no further.
    /// </summary>
    [Tooltip("Pin the Ui movement maximun scroll until Main Slot")]
    public bool setLimitAtMain;

    /// <summary>
    /// Flips slideDirection after the pointer comparison, for slot templates laid out in the
    /// opposite order.
    /// </summary>
    [Tooltip("The Ui moving direction is base on the Ui templete slot. Try to run first before using it")]
    public bool InverseInput;

    /// <summary>
    /// When true, RemoveAndAssign skips onScrolling for steps started by MoveUiSlotToMain or
    /// MoveUiIndexToMain.
    /// </summary>
    [Tooltip("If you are using the fuction/feature that MoveUiToMain and does want any sound been trigger")]
    public bool DisableAutoScrollingSound;

    /// <summary>
    /// When true each step lasts oMaxTransitionTime / moveSlot + oMaxTransitionTime * 0.25; with
    /// 0.5 s and moveSlot 4 that is 0.125 + 0.125 = 0.25 s.
    /// </summary>
    [Tooltip("Is it Consistent Transition Speed (Transistion Speed/MoveSlot)")]
    [SerializeField]
    private bool isConsistent;

    /// <summary>
    /// When true AdjustInputPos scales pointer positions by the reference-to-screen ratio from
    /// CarvesAdjust before distances are measured.
    /// </summary>
    [Tooltip("If this is true, than the touch distance will base on Canves Scale (Tested in 1024 x 768)")]
    [SerializeField]
    private bool isBaseOnCanvesScale;

    /// <summary>
    /// Root object created by CreateUiScrolling and returned from every Load overload.
    /// </summary>
    private GameObject UiScrollingObject;

    #endregion

    #region Input Setting
    /// <summary>
    /// DragDistance: pointer distance per slot, so InputSensitive turns a 60 unit drag with the
    /// default 25 into 2 slots.
    /// </summary>
    [Header("---------Ui Scrolling Setting---------")]

    //*This Canves scaling setup is base on column 1024x768 similar to Google Nexux 9


    [Tooltip("The drag distance that require for move more than one slot. Ex: if Vector2.distance(A, B) > dragdistance then moveslot is at least 1")]
    public int DragDistance = 25;

    /// <summary>
    /// Upper bound the drag handlers apply to moveSlot; moves from code or keys are not capped by
    /// it.
    /// </summary>
    [Tooltip("The maximum slot movement can be trigger")]
    public int MaxMoveSlot = 5;

    /// <summary>
    /// Multiplies the release velocity estimate; with 0 the release distance is 0, so letting go
    /// adds no slots.
    /// </summary>
    [Tooltip("This is for sliding fast. if dont want sliding then set it KineticSensitive = 0")]
    public float KineticSensitive = 3.0f;

    /// <summary>
    /// True from a press accepted by CheckInputZone until release; drags without it are ignored.
    /// </summary>
    private bool isInput;

    /// <summary>
    /// True during moves started by MoveUiSlotToMain or MoveUiIndexToMain; drag handling is skipped
    /// until SwapingUpdate clears it on completion.
    /// </summary>
    private bool isAutoMove;

    /// <summary>
    /// Holds per-axis ratios of CanvasScaler reference resolution to screen size, not a resolution.
    /// </summary>
    private Vector2 referenceResolution;

    /// <summary>
    /// Pointer position in the previous frame; together with deltaPos it gives the release
    /// velocity.
    /// </summary>
    private Vector3 previousPos;

    /// <summary>
    /// Pointer movement during the last held frame.
    /// </summary>
    private Vector3 deltaPos;

    private Touch BeganTouch;

    private RectTransform InputFieldPanel;

    /// <summary>
    /// IsDefualtInputOn: when false Update polls no pointer input, and only KeyTriggerInput and the
    /// Move methods scroll.
    /// </summary>
    [Header("---------Zone For User to Input---------")]

    //^is this is not mobile then imput zone(mouse) will using mouse position and touch/finger position

    public bool IsDefualtInputOn = true;

    /// <summary>
    /// Width and Height size the input zone in canvas units.
    /// </summary>
    [Range(5, 3000)]
    public float Width = 100f;

    [Range(5, 3000)]
    public float Height = 100f;

    public Color RectColor = Color.green;

    /// <summary>
    /// Seconds a clicked item stays remembered for a double click.
    /// </summary>
    [Tooltip("Ignore this unless you, are checking for double tap on Ui")]
    public float DoubleTapInterver = 0.5f;

    /// <summary>
    /// When false CheckInputZone rejects every press, so dragging stops while code-driven moves
    /// still work.
    /// </summary>
    [SerializeField]
    [Tooltip("Is it Interactable(scrolling)")]
    private bool isInteractable = true;

    public int MoveSlot
    {
        get
        {
            return moveSlot;
        }
    }

    public int UiDataLength
    {
        get
        {
            return uiDataLength;
        }

        set
        {
            uiDataLength = value;
        }
    }
    // Using this script method from another script can using this to know what is the main slot index
    public int GetMainSlot
    {
        // Returns the data index of the item in the main slot, not a slot number; the item list
        // must already be built.
        get
        {
            return UiComponetDataList[MainSlot].Index;
        }
    }

    /// <summary>
    /// A new value applies from the next step, because RemoveAndAssign derives cMaxTransitionTime
    /// from it each step.
    /// </summary>
    public float MaxTransitionTime
    {
        get
        {
            return oMaxTransitionTime;
        }

        set
        {
            oMaxTransitionTime = value;
        }
    }

    /// <summary>
    /// Seconds left in the current step; 0 when idle.
    /// </summary>
    public float TransitionTimeRemining
    {
        get
        {
            return TransitionTimer;
        }
    }

    // using this fuction to override the show up ui (that could be other ui's script)

    public int GetUiSlot(UiScrollEvent uiEvent)
    {
        // Linear search by reference; an item not in the list also gives 0, so a result of 0
        // cannot tell slot 0 from not found.
        for (int i = 0; i < UiComponetDataList.Count; i++)
        {
            if (UiComponetDataList[i] == uiEvent)
            {
                return i;
            }
        }
        return 0;
    }

    public bool Interactable
    {
        get
        {
            return isInteractable;
        }
        set
        {
            isInteractable = value;
        }
    }

    /// <summary>
    /// Set false by a Move method called with canBeOverride false; CheckInputZone then rejects
    /// presses until SwapingUpdate reaches a step with moveSlot at 1 or less.
    /// </summary>
    private bool CanBeOverride = true;

    /// <summary>
    /// Turns Center into world space through the canvas transform, offsets it by half of Width and
    /// Height in world units and projects the corner through canvas.worldCamera to screen pixels;
    /// GetMaxPoint does the same for the opposite corner.
    /// </summary>
    private Vector3 GetMinPoint
    {
        get
        {
            Vector3 worldCenter = canvas.transform.TransformPoint(Center);

            Min = new Vector3(worldCenter.x - (Width * 0.5f), worldCenter.y - (Height * 0.5f), worldCenter.z);

            return canvas.worldCamera.WorldToScreenPoint(Min);
        }
    }

    private Vector3 GetMaxPoint
    {
        get
        {
            Vector3 worldCenter = canvas.transform.TransformPoint(Center);

            Max = new Vector3(worldCenter.x + (Width * 0.5f), worldCenter.y + (Height * 0.5f), worldCenter.z);

            return canvas.worldCamera.WorldToScreenPoint(Max);
        }
    }

    /// <summary>
    /// Builds a Width x Height rectangle at Center under the given root, with a fully transparent
    /// Image so the EventSystem still raycasts it and an EventTrigger that sends PointerDown and
    /// PointerUp to this component; the two points are only stored.
    /// </summary>
    public void InputZone(Vector2 startPoint, Vector2 endPoint, GameObject _empty)
    {
        inputMin = startPoint;
        inputMax = endPoint;

        GameObject gameobject = new GameObject("UiScrolling-InputZone", new Type[1] { typeof(RectTransform) });

        //adding image but color is 0 in the alpha
        gameobject.AddComponent<Image>().color = new Color(1, 1, 1, 0.0f);

        gameobject.transform.parent = _empty.transform;

        gameobject.transform.localPosition = Vector3.zero;

        gameobject.transform.localScale = Vector3.one;

        RectTransform rectTransform = gameobject.GetComponent<RectTransform>();

        rectTransform.anchoredPosition = Center;

        rectTransform.sizeDelta = new Vector2(Width, Height);

        EventTrigger trigger = gameobject.AddComponent<EventTrigger>();

        EventTrigger.Entry entry = new EventTrigger.Entry();

        entry.eventID = EventTriggerType.PointerDown;

        entry.callback = new EventTrigger.TriggerEvent();

        UnityEngine.Events.UnityAction<BaseEventData> call = new UnityEngine.Events.UnityAction<BaseEventData>(OnPointerDown);

        entry.callback.AddListener(call);

        EventTrigger.Entry entryP = new EventTrigger.Entry();

        entryP.eventID = EventTriggerType.PointerUp;

        entryP.callback = new EventTrigger.TriggerEvent();

        call = new UnityEngine.Events.UnityAction<BaseEventData>(OnPointerUp);

        entryP.callback.AddListener(call);

        trigger.triggers.Add(entry);
        trigger.triggers.Add(entryP);

    }
    //flag for Input zone to trigger input when ture
    private bool isTrigger = false;

    /// <summary>
    /// isTrigger, set here and cleared in OnPointerUp, is what CheckInputZone reads to accept a
    /// press that began on the zone.
    /// </summary>
    public void OnPointerDown(BaseEventData baseEvent)
    {
        Debug.Log("OnPointerDown");

        isTrigger = true;
    }

    /// <summary>
    /// Clears the zone flag, then hit-tests the release point against every item in the list and
    /// passes each item containing it to OnClick, since items lie beneath the zone.
    /// </summary>
    public void OnPointerUp(BaseEventData baseEvent)
    {
        Debug.Log("OnPointerUp");

        isTrigger = false;

        Vector2 mousePos = new Vector2();

        if (Application.isMobilePlatform)
        {
            // On mobile it reads the newest touch, so it relies on at least one touch being
            // reported in the release frame.
            mousePos = Input.GetTouch(Input.touchCount - 1).position;
        }
        else
        {
            mousePos = Input.mousePosition;
        }

        Vector2 hitPos = new Vector2();

        Vector2 min = new Vector2();

        Vector2 max = new Vector2();


        for (int i = 0; i < UiComponetDataList.Count; i++)
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
            UiComponetDataList[i].RectTransfrom,
            mousePos,
            canvas.worldCamera,
            out hitPos);

            // An item's anchoredPosition is zero once it has settled in its slot, so these bounds
            // are then just its own rect; during a step they are shifted by the remaining offset.
            min = UiComponetDataList[i].RectTransfrom.rect.min + UiComponetDataList[i].RectTransfrom.anchoredPosition;
            max = UiComponetDataList[i].RectTransfrom.rect.max + UiComponetDataList[i].RectTransfrom.anchoredPosition;

            if (hitPos.x > min.x && hitPos.x < max.x && hitPos.y > min.y && hitPos.y < max.y)
            {
                OnClick(UiComponetDataList[i]);
            }
        }
    }



    /// <summary>
    /// A press counts only when the scroller is interactable, no locked automatic move is running,
    /// and either the pointer went down on the zone or full-screen input is on.
    /// </summary>
    protected bool CheckInputZone(Vector2 inputPos)
    {
        bool isInputAllowed = false;

        if (isInteractable) // is this enable for input by user?
        {
            if (CanBeOverride)
            {
                if (isTrigger)
                {
                    isInputAllowed = true;
                }
                else if (InputFullScreen)
                {
                    isInputAllowed = true;
                }
            }
        }

        return isInputAllowed;
    }
    #endregion
    /// <summary>
    /// Items pushed out of the slot list by a step; they keep animating until SwapingUpdate
    /// destroys them.
    /// </summary>
    private List<UiScrollEvent> RemoveableUiScrollEventList = new List<UiScrollEvent>();

    /// <summary>
    /// Scratch list of leavers to destroy in the current frame; cleared after each use.
    /// </summary>
    private List<UiScrollEvent> RemoveNowUiScrollEventList = new List<UiScrollEvent>();

    /// <summary>
    /// Input is polled before SwapingUpdate so a step started this frame is animated in the same
    /// frame; the double-tap countdown then forgets the last clicked item when it runs out.
    /// </summary>
    public void Update()
    {
        if (IsDefualtInputOn)
        {
            if (!Application.isMobilePlatform)
            {
                MouseInput();
            }
            if (Application.isMobilePlatform)
            {
                TouchInput();
            }
        }

        SwapingUpdate();

        if (DoubleTabTimer > 0)
        {
            DoubleTabTimer -= Time.deltaTime;

            if (DoubleTabTimer <= 0.0f)
            {
                DoubleTabTimer = 0f;

                ClickedUiCompnetData = null;
            }
        }
    }

    /// <summary>
    /// Draws the input zone in the Scene view; Width and Height are scaled by the canvas localScale
    /// because they are canvas units.
    /// </summary>
    public void OnDrawGizmos()
    {
        if (canvas != null)
        {
            Vector3 vec = canvas.transform.TransformPoint(Center);

            Gizmos.color = RectColor;

            Gizmos.DrawWireCube(vec, new Vector3(Width * canvas.transform.localScale.x, Height * canvas.transform.localScale.y, 0.0f));
        }
    }

    #region Set Up

    // This is the Starting point of the Ui Scrolling

    public GameObject Load(int uiDataLength, int mainSlotIndex, int mainDataIndex)
    {
        // Entry point: builds the root and slot copy, sorts the slots, fills them so MainSlot
        // holds mainDataIndex, then reports the selection; a missing slot template returns before
        // a root exists, giving the root of any earlier Load or null.
        UiDataLength = uiDataLength;

        MainSlot = mainSlotIndex;

        DefualtMainDataIndex = mainDataIndex;

        if (UiSlotTemplate == null)
        {
            Debug.LogError("ERROR: UiSlotTemplate is null");

            return UiScrollingObject;
        }

        DataSorting(CreateSlotTemplete(UiSlotTemplate, CreateUiScrolling("Ui Scrolling")));

        if (UiPrefab == null)
        {
            Debug.LogError("ERROR: UiPrefab is null");

            // Here the root and sorted slots exist but no items were made.
            return UiScrollingObject;
        }

        CreateAndAssign(mainSlotIndex, mainDataIndex);

        // Seeds PerviousMainIndex so the first OnSelectedPrevious reports the starting entry.
        PerviousMainIndex = UiComponetDataList[MainSlot].Index;

        CheckDelegateAssigned();

        return UiScrollingObject;
    }

    /// <summary>
    /// Same as the overload above, with a caller-given name for the root object.
    /// </summary>
    public GameObject Load(int uiDataLength, int mainSlotIndex, int mainDataIndex, string uiScrollingName)
    {
        UiDataLength = uiDataLength;

        MainSlot = mainSlotIndex;

        DefualtMainDataIndex = mainDataIndex;

        if (UiSlotTemplate == null)
        {
            Debug.LogError("ERROR: UiSlotTemplate is null");

            return UiScrollingObject;
        }

        DataSorting(CreateSlotTemplete(UiSlotTemplate, CreateUiScrolling(uiScrollingName)));

        if (UiPrefab == null)
        {
            Debug.LogError("ERROR: UiPrefab is null");

            return UiScrollingObject;
        }

        CreateAndAssign(mainSlotIndex, mainDataIndex);

        PerviousMainIndex = UiComponetDataList[MainSlot].Index;

        CheckDelegateAssigned();

        return UiScrollingObject;
    }

    /// <summary>
    /// Takes the slot template and item prefab as arguments and stores the prefab in UiPrefab; this
    /// overload and the next run no null checks.
    /// </summary>
    public GameObject Load(int uiDataLength, GameObject slotTemplete, GameObject uiTemplate, int mainSlotIndex, int mainDataIndex)
    {
        UiDataLength = uiDataLength;

        MainSlot = mainSlotIndex;

        UiPrefab = uiTemplate;

        DefualtMainDataIndex = mainDataIndex;

        DataSorting(CreateSlotTemplete(slotTemplete, CreateUiScrolling("Ui Scrolling")));

        CreateAndAssign(mainSlotIndex, mainDataIndex);

        PerviousMainIndex = UiComponetDataList[MainSlot].Index;

        CheckDelegateAssigned();

        return UiScrollingObject;
    }

    public GameObject Load(int uiDataLength, GameObject slotTemplete, GameObject uiTemplate, int mainSlotIndex, int mainDataIndex, string uiScrollingName)
    {
        UiDataLength = uiDataLength;

        MainSlot = mainSlotIndex;

        UiPrefab = uiTemplate;

        DefualtMainDataIndex = mainDataIndex;

        DataSorting(CreateSlotTemplete(slotTemplete, CreateUiScrolling(uiScrollingName)));

        CreateAndAssign(mainSlotIndex, mainDataIndex);

        PerviousMainIndex = UiComponetDataList[MainSlot].Index;

        CheckDelegateAssigned();

        return UiScrollingObject;
    }

    //this fuunction will check if the important delegate(action) is assigned, if not assigned some debug error will pull up

    private void CheckDelegateAssigned()
    {
        // Computes the canvas scale ratio before any input is measured, then reports the starting
        // selection.
        CarvesAdjust();

        if (OnSelectedCurrent != null)
            OnSelectedCurrent(UiComponetDataList[MainSlot], UiComponetDataList[MainSlot].Index);

        if (OnUiCreated == null)
        {
            Debug.LogError("UiScrolling: OnUiCreated is not assign");

            return;
        }
    }

    /// <summary>
    /// Copies the slot template under the root; SetParent keeps world scale, so the source's local
    /// scale and a zero local position are restored afterwards.
    /// </summary>
    private GameObject CreateSlotTemplete(GameObject _slotTemplete, GameObject empty)
    {
        //make a copy
        GameObject slotTemplete = (GameObject)Instantiate(_slotTemplete, Vector3.zero, Quaternion.identity);

        slotTemplete.transform.SetParent(empty.transform);

        RectTransform rect = slotTemplete.GetComponent<RectTransform>();

        rect.localScale = _slotTemplete.transform.localScale;

        rect.transform.localPosition = Vector3.zero;

        // The zone is built after the slot copy, so as the later sibling it sits above the slots
        // and their items in draw and raycast order.
        if (!InputFullScreen)
        {
            InputZone(GetMinPoint, GetMaxPoint, empty);
        }

        return slotTemplete;
    }

    /// <summary>
    /// Creates the root with a RectTransform under the canvas at the canvas origin and scale 1, and
    /// stores it in UiScrollingObject.
    /// </summary>
    private GameObject CreateUiScrolling(string uiScrollingName)
    {
        GameObject scrollSlect = new GameObject(uiScrollingName, new Type[1] { typeof(RectTransform) });

        scrollSlect.transform.SetParent(canvas.transform);

        RectTransform rect = scrollSlect.GetComponent<RectTransform>();

        rect.localScale = Vector3.one;

        rect.transform.localPosition = Vector3.zero;

        rect.anchoredPosition = new Vector2(0f, 0f);

        UiScrollingObject = scrollSlect;

        return scrollSlect;
    }

    /// <summary>
    /// Collects each child of the slot copy's first child as a slot, then orders them by their
    /// numbers, so names like Slot2 and Slot10 sort as 2 before 10 rather than alphabetically.
    /// </summary>
    private void DataSorting(GameObject _preTemplate)
    {
        UiSlotPositionList = new List<RectTransform>();

        for (int i = 0; i < _preTemplate.transform.GetChild(0).childCount; i++)
        {
            UiSlotPositionList.Add(_preTemplate.transform.GetChild(0).GetChild(i).GetComponent<RectTransform>());
        }

        // LINQ orderby is stable, so slots with equal numbers keep their child order.
        UiSlotPositionList = (from go in UiSlotPositionList

                              orderby GetNumber(go, @"\d+")

                              select go).ToList();
    }

    /// <summary>
    /// Returns the first run of digits in the name as an int and renames the slot to just those
    /// digits, so every slot name must contain a digit.
    /// </summary>
    private int GetNumber(RectTransform _go, string pattern)
    {
        var match = Regex.Match(_go.name, pattern);

        _go.name = match.Value;

        return Convert.ToInt32(match.Value);
    }

    ///this fuction can handle the mode that you want the ui scrolling to be(Looping, FixedWithMain)

    private void CreateAndAssign(int _startingSlotIndex, int _startingDataIndex)
    {
        // With setLimitAtMain the non-looping layout is used; otherwise the looping one.
        if (setLimitAtMain)
        {
            CreateAndAssignMain(_startingSlotIndex, _startingDataIndex);
        }
        else if (ableLooping)
        {
            CreateAndAssignLoop(_startingSlotIndex, _startingDataIndex);
        }
    }

    /// <summary>
    /// Fills slots from MainSlot to the end with rising data indices and slots before it with
    /// falling ones, wrapping both ways; with 5 entries, 7 slots, main slot 3 and data 3 the list
    /// is 0,1,2,3,4,0,1, so entries repeat when there are more slots than data.
    /// </summary>
    private void CreateAndAssignLoop(int _startingSlotIndex, int _startingDataIndex)
    {
        int uiIndex = 0;

        List<UiScrollEvent> uiData = new List<UiScrollEvent>();

        List<UiScrollEvent> topUiData = new List<UiScrollEvent>();

        for (int i = _startingSlotIndex; i < UiSlotPositionList.Count; i++)
        {
            // Indices come out as uiIndex + start, so setting uiIndex to -start makes the next
            // index 0; the check repeats as uiIndex keeps rising, so it wraps as often as needed.
            if (uiIndex + _startingDataIndex >= uiDataLength)
            {
                uiIndex = -_startingDataIndex;
            }

            uiData.Add(CreatePrefab(_startingDataIndex, i, uiIndex));

            uiIndex++;
        }

        uiIndex = _startingDataIndex - 1;

        // A start of data 0 makes the slot before MainSlot show the last entry.
        if (uiIndex < 0)
        {
            uiIndex = UiDataLength + uiIndex;
        }
        //add 0 Ui Data slot index, first preview | top

        for (int i = _startingSlotIndex - 1; i >= 0; i--)
        {
            if (uiIndex < 0)
            {
                uiIndex = UiDataLength - 1;
            }
            else if (uiIndex >= uiDataLength)
            {
                uiIndex = 0;
            }

            // Start 0 here, so the index is uiIndex itself.
            topUiData.Add(CreatePrefab(0, i, uiIndex));

            uiIndex--;
        }

        // Upper items were built from MainSlot outward, so they are added reversed to keep list
        // index equal to slot index.
        for (int i = topUiData.Count - 1; i >= 0; i--)
        {
            UiComponetDataList.Add(topUiData[i]);
        }

        for (int i = 0; i < uiData.Count; i++)
        {
            UiComponetDataList.Add(uiData[i]);
        }
    }

    /// <summary>
    /// Like the looping layout, but slots past the last entry get placeholders with Index
    /// uiDataLength and slots before entry 0 get placeholders with Index 0; with 3 entries, 5
    /// slots, main slot 2 and data 1 the list is E0, 0, 1, 2, E3.
    /// </summary>
    private void CreateAndAssignMain(int _startingSlotIndex, int _startingDataIndex)
    {
        isAtLimit = false;

        int uiIndex = 0;

        List<UiScrollEvent> uiData = new List<UiScrollEvent>();

        List<UiScrollEvent> topUiData = new List<UiScrollEvent>();
        //add 6 ui from slot to that slot | bottom
        for (int i = _startingSlotIndex; i < UiSlotPositionList.Count; i++)
        {
            // Placeholders are created through CreateEmpty, which also sets isAtLimit.
            if (setLimitAtMain && uiIndex + _startingDataIndex >= uiDataLength)
            {
                uiData.Add(CreateEmpty(_startingDataIndex, i, uiDataLength));
            }
            else
            {
                if (uiIndex + _startingDataIndex >= uiDataLength)
                {
                    uiIndex = (uiIndex - _startingDataIndex) - 1;
                }

                uiData.Add(CreatePrefab(_startingDataIndex, i, uiIndex));

                uiIndex++;
            }
        }
        uiIndex = _startingDataIndex - 1;

        for (int i = _startingSlotIndex - 1; i >= 0; i--)
        {
            // Once uiIndex drops below 0 it stays there, so every remaining upper slot gets a
            // placeholder.
            if (uiIndex < 0)
            {
                topUiData.Add(CreateEmpty(_startingDataIndex, i, 0));
            }
            else
            {
                topUiData.Add(CreatePrefab(0, i, uiIndex));
                uiIndex--;
            }
        }
        for (int i = topUiData.Count - 1; i >= 0; i--)
        {
            UiComponetDataList.Add(topUiData[i]);
        }

        for (int i = 0; i < uiData.Count; i++)
        {
            UiComponetDataList.Add(uiData[i]);
        }
    }

    private void CreateAndAssignNonLooping(int _startingSlotIndex, int _startingDataIndex)
    {
        int uiIndex = 0;

        List<UiScrollEvent> uiData = new List<UiScrollEvent>();

        List<UiScrollEvent> topUiData = new List<UiScrollEvent>();
        //add 6 ui from slot to that slot | bottom

        for (int i = _startingSlotIndex; i < UiSlotPositionList.Count; i++)
        {
            if (setLimitAtMain && uiIndex + _startingDataIndex >= uiDataLength)
            {
                uiData.Add(CreateEmpty(_startingDataIndex, i, 0));
            }
            else
            {
                if (uiIndex + _startingDataIndex >= uiDataLength)
                {
                    uiIndex = (uiIndex - _startingDataIndex) - 1;
                }
                uiData.Add(CreatePrefab(_startingDataIndex, i, uiIndex));
                uiIndex++;
            }
        }
        uiIndex = _startingDataIndex - 1;

        for (int i = _startingSlotIndex - 1; i >= 0; i--)
        {
            if (uiIndex < 0)
            {
                topUiData.Add(CreateEmpty(_startingDataIndex, i, 0));
            }
            else
            {
                topUiData.Add(CreatePrefab(0, i, uiIndex));
                uiIndex--;
            }
        }
        for (int i = topUiData.Count - 1; i >= 0; i--)
        {
            UiComponetDataList.Add(topUiData[i]);
        }

        for (int i = 0; i < uiData.Count; i++)
        {
            UiComponetDataList.Add(uiData[i]);
        }
    }
    #endregion
    #region Click and Touch and Mouse

    /// <summary>
    /// Tracks only the first touch: Began anchors the drag if the zone accepts it, Moved and
    /// Stationary count slots as the finger travels, and Ended or Canceled adds kinetic slots from
    /// the release velocity.
    /// </summary>
    private void TouchInput()
    {
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);

            if (touch.phase == TouchPhase.Began)
            {
                if (CheckInputZone(Input.mousePosition))
                {
                    BeignPos = touch.position;

                    BeganTouch = touch;

                    isInput = true;

                    previousPos = new Vector3(touch.position.x, touch.position.y, 0);
                }
            }
            else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
            {
                // Updated for every held frame, even without an accepted press, so the release
                // estimate always has last-frame data.
                deltaPos = new Vector3(touch.position.x, touch.position.y, 0) - previousPos;

                previousPos = touch.position;

                if (isInput && !isAutoMove)
                {
                    // Distance from the anchor, in canvas-scaled units when isBaseOnCanvesScale is
                    // set.
                    float distance = Vector2.Distance(AdjustInputPos(BeignPos), AdjustInputPos(touch.position));

                    SwapingDirectionTouch(touch);

                    int sensitive = InputSensitive(distance);

                    // True whenever at least one whole slot was dragged.
                    if (sensitive + moveSlot > moveSlot)
                    {
                        if (previousSlideDirection == slideDirection)
                        {
                            moveSlot += sensitive;
                        }
                        else
                        {
                            moveSlot = sensitive;
                        }

                        if(moveSlot > MaxMoveSlot)
                        {
                            moveSlot = MaxMoveSlot;
                        }

                        float toDistance = moveSlot * DragDistance;

                        // Moves the anchor moveSlot * DragDistance toward the finger; from a 60
                        // unit drag with moveSlot 0, sensitive 2 gives t = 50 / 60 and 10 units
                        // carry over, and a t above 1 is clamped by Vector2.Lerp to the finger
                        // itself.
                        BeignPos = Vector2.Lerp(BeignPos, touch.position, toDistance / distance);

                        if (!isSwaping)
                        {
                            SwapingCaculate(true);
                        }
                    }
                }
            }
            else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                // Averages the last two per-frame movements: 20 and 10 pixels give 15, and with
                // KineticSensitive 3 the 45 pixel distance below becomes 1 extra slot at
                // DragDistance 25.
                Vector3 deltaDragPos = (new Vector3(touch.position.x, touch.position.y, 0) - previousPos + deltaPos) * 0.5f;

                if (isInput && !isAutoMove)
                {
                    float distance = Vector2.Distance(Vector3.zero, AdjustInputPos(deltaDragPos * KineticSensitive));

                    SwapingDirectionTouch(touch);

                    int sensitive = InputSensitive(distance);

                    if (sensitive + moveSlot > moveSlot)
                    {
                        if (previousSlideDirection == slideDirection)
                        {
                            moveSlot += sensitive;
                        }
                        else
                        {
                            moveSlot = sensitive;
                        }

                        if(moveSlot > MaxMoveSlot)
                        {
                            moveSlot = MaxMoveSlot;
                        }

                        float toDistance = moveSlot * DragDistance;

                        BeignPos = Vector2.Lerp(BeignPos, Input.mousePosition, toDistance / distance);

                        if (!isSwaping)
                        {
                            SwapingCaculate(true);
                        }
                    }
                }

                isInput = false;
            }
        }
    }

    /// <summary>
    /// Mouse counterpart of TouchInput, using the left button's down, held and up frames in that
    /// order.
    /// </summary>
    private void MouseInput()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (CheckInputZone(Input.mousePosition))
            {
                BeignPos = Input.mousePosition;

                isInput = true;

                previousPos = Input.mousePosition;
            }
        }
        else if (Input.GetMouseButton(0))
        {
            deltaPos = Input.mousePosition - previousPos;

            previousPos = Input.mousePosition;

            if (isInput && !isAutoMove)
            {
                // The held branch counts slots exactly like the touch Moved branch.
                float distance = Vector2.Distance(AdjustInputPos(BeignPos), AdjustInputPos(Input.mousePosition));

                SwapingDirectionMouse();

                int sensitive = InputSensitive(distance);

                if (sensitive + moveSlot > moveSlot)
                {
                    if (previousSlideDirection == slideDirection)
                    {
                        moveSlot += sensitive;
                    }
                    else
                    {
                        moveSlot = sensitive;
                    }

                    if(moveSlot > MaxMoveSlot)
                    {
                        moveSlot = MaxMoveSlot;
                    }

                    float toDistance = moveSlot * DragDistance;

                    BeignPos = Vector2.Lerp(BeignPos, Input.mousePosition, toDistance / distance);

                    if (!isSwaping)
                    {
                        SwapingCaculate(true);
                    }
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            // Release branch: the same two-frame velocity estimate and kinetic slot count as the
            // touch Ended branch.
            Vector3 deltaDragPos = (Input.mousePosition - previousPos + deltaPos)*0.5f;

            if (isInput && !isAutoMove)
            {
                float distance = Vector2.Distance(Vector3.zero, AdjustInputPos(deltaDragPos * KineticSensitive));

                SwapingDirectionMouse();

                int sensitive = InputSensitive(distance);

                if (sensitive + moveSlot > moveSlot)
                {
                    if (previousSlideDirection == slideDirection)
                    {
                        moveSlot += sensitive;
                    }
                    else
                    {
                        moveSlot = sensitive;
                    }

                    if(moveSlot > MaxMoveSlot)
                    {
                        moveSlot = MaxMoveSlot;
                    }

                    float toDistance = moveSlot * DragDistance;

                    BeignPos = Vector2.Lerp(BeignPos, Input.mousePosition, toDistance/ distance);

                    if (!isSwaping)
                    {
                        SwapingCaculate(true);
                    }
                }
            }
            // Ends the gesture whether or not a step was started.
            isInput = false;
        }
    }
    /// <summary>
    /// Starts a step at once with the given direction and count, bypassing the input zone,
    /// isSwaping and MaxMoveSlot; SwapingUpdate chains the rest, and a direction other than 1 or -1
    /// runs no step.
    /// </summary>
    public void KeyTriggerInput(int direction = 1, int numberOfSlotMove = 1)
    {
        slideDirection = direction;

        moveSlot = numberOfSlotMove;

        SwapingCaculate(true);
    }

    /// <summary>
    /// Sets slideDirection to 1 when the pointer is past the anchor on the chosen axis and -1 when
    /// before it; an equal position keeps the last direction.
    /// </summary>
    private void SwapingDirectionMouse()
    {
        isAutoMove = false;

        if (isHorizontal)
        {
            if (BeignPos.x < Input.mousePosition.x)
            {
                slideDirection = 1;
            }
            else if (BeignPos.x > Input.mousePosition.x)
            {
                slideDirection = -1;
            }
        }
        else
        {
            if (BeignPos.y < Input.mousePosition.y)
            {
                slideDirection = 1;
            }
            else if (BeignPos.y > Input.mousePosition.y)
            {
                slideDirection = -1;
            }
        }

        if (InverseInput)
        {
            slideDirection *= -1;
        }
    }

    /// <summary>
    /// Touch version of the direction test, comparing the given touch position with the anchor.
    /// </summary>
    public void SwapingDirectionTouch(Touch touch)
    {
        isAutoMove = false;

        if (isHorizontal)
        {
            if (BeignPos.x < touch.position.x)
            {
                slideDirection = 1;
            }
            else if (BeignPos.x > touch.position.x)
            {
                slideDirection = -1;
            }
        }
        else
        {

            if (BeignPos.y < touch.position.y)
            {
                slideDirection = 1;
            }
            else if (BeignPos.y > touch.position.y)
            {
                slideDirection = -1;
            }
        }
        if (InverseInput)
        {
            slideDirection *= -1;
        }
    }

    /// <summary>
    /// Whole slots covered by a drag: the distance divided by DragDistance with the fraction
    /// dropped, so 74 / 25 gives 2.
    /// </summary>
    public int InputSensitive(float _distance)
    {
        return (int)(_distance / DragDistance);
    }
    #endregion
    #region Ui Transition

    //allow user to move have this ui to main without user need to drag in to it. Usuare: user are comfortable using a button rather than drag

    //slot is the slot that you want to move to the main slot

    public void MoveUiSlotToMain(int slotNumber, bool canBeOverride = true)
    {
        // A positive total means the target slot is below MainSlot, so items move toward higher
        // slots; with MainSlot 3 and slot 1 that is direction 1 and 2 steps.
        int total = MainSlot - slotNumber;

        if (total != 0)
        {
            CanBeOverride = canBeOverride;

            isSwaping = true;

            moveSlot = Math.Abs(total);

            if (total > 0)
            {
                slideDirection = 1;

                isAutoMove = true;

                SwapingCaculate(true);
            }
            else if (total < 0)
            {
                slideDirection = -1;

                isAutoMove = true;

                SwapingCaculate(true);
            }
        }

        // Raised even when the slot is already the main one and nothing moves.
        if (onScrolling != null)
            onScrolling();
    }

    // This the same as MoveUiSlot but this is using Index.
    // This mean you can target which data go to the main slot without know about the UiSlot index

    public void MoveUiIndexToMain(int index, bool canBeOverride = true)
    {
        // Uses the plain difference of data indices, not the shorter way round a loop; main index
        // 1 and target 4 give direction -1 and 3 steps.
        int total = UiComponetDataList[MainSlot].Index - index;

        if (total != 0)
        {
            CanBeOverride = canBeOverride;

            isSwaping = true;

            moveSlot = Math.Abs(total);

            if (total > 0)
            {
                slideDirection = 1;

                isAutoMove = true;

                SwapingCaculate(true);
            }
            else if (total < 0)
            {
                slideDirection = -1;

                isAutoMove = true;

                SwapingCaculate(true);
            }
        }

        if (onScrolling != null)
            onScrolling();
    }

    //Reset back to the defualt position

    public void Reset()
    {
        // Destroys every current item and rebuilds the default layout; items already in the
        // removal list are left to SwapingUpdate.
        for (int i = 0; i < UiComponetDataList.Count; i++)
        {
            Destroy(UiComponetDataList[i].RectTransfrom.gameObject);
        }
        UiComponetDataList = new List<UiScrollEvent>();

        CreateAndAssign(MainSlot, DefualtMainDataIndex);

        // -1 makes the next OnSelectedPrevious report no earlier selection.
        PerviousMainIndex = -1;

        if (OnSelectedCurrent != null)
            OnSelectedCurrent(UiComponetDataList[MainSlot], DefualtMainDataIndex);
    }

    //Reset back to the defualt position but using custom data that override the Defualt data

    public void Reset(int mainDataIndex)
    {
        // Same as Reset, but the given data index is placed in MainSlot.
        for (int i = 0; i < UiComponetDataList.Count; i++)
        {
            Destroy(UiComponetDataList[i].RectTransfrom.gameObject);
        }
        UiComponetDataList = new List<UiScrollEvent>();

        CreateAndAssign(MainSlot, mainDataIndex);

        PerviousMainIndex = -1;

        if (OnSelectedCurrent != null)
            OnSelectedCurrent(UiComponetDataList[MainSlot], mainDataIndex);
    }

    //this fuction is using for move data left and right on this Ui Scrooling
    private void SwapingCaculate(bool firstSwaping)
    {
        // A reversal clears isAtLimit, since moving away from a placeholder end is allowed.
        if (previousSlideDirection != slideDirection)
        {
            if (isAtLimit && previousSlideDirection != 0)
            {
                isAtLimit = false;
            }
            previousSlideDirection = slideDirection;
        }
        // Direction -1: items shift toward lower slots and the entry after the last item's index
        // enters the last slot.
        if (slideDirection == -1)
        {
            //the last Ui slot index
            int lastUiSlotIndex = UiComponetDataList.Count - 1;
            //the next data for last Ui data that about to fade those the last
            int uiIndex = UiComponetDataList[lastUiSlotIndex].Index + 1;

            bool isAssign = true;

            // Looping mode wraps the index past the end to 0 and always steps.
            if (ableLooping && !setLimitAtMain)
            {
                if (uiIndex >= UiDataLength)
                {
                    uiIndex = 0;
                }
                SwapArranging(1, 0, -1);

                RemoveAndAssign(0, UiComponetDataList.Count - 1, lastUiSlotIndex, uiIndex, -1, isAssign, firstSwaping);
            }
            else
            {
                // Non-looping mode: past the end the entering slot gets a placeholder with Index
                // UiDataLength.
                if (uiIndex >= UiDataLength)
                {
                    uiIndex = UiDataLength;
                    isAssign = false;
                }
                // With 3 entries laid out E0, 0, 1, 2, E3 and MainSlot 2, the neighbour holds 2 so
                // a step runs and gives 0, 1, 2, E3, E3; now the neighbour is empty, isAtLimit
                // stays true and entry 2 cannot leave the main slot.
                if (setLimitAtMain && MainSlot + 1 <= UiComponetDataList.Count - 1)
                {
                    if (UiComponetDataList[MainSlot + 1].Empty == false)
                    {
                        isAtLimit = false;
                    }
                }
                // Reparenting runs before RemoveAndAssign, while list indices still match the old
                // slots.
                if (!isAtLimit)
                {
                    SwapArranging(1, 0, -1);

                    RemoveAndAssign(0, UiComponetDataList.Count - 1, lastUiSlotIndex, uiIndex, -1, isAssign, firstSwaping);
                }
            }
        }
        else if (slideDirection == 1)
        {
            //the first Ui slot index
            int firstUiSlotIndex = 0;
            //the next for first Ui data that about to fade those the first
            int uiIndex = UiComponetDataList[firstUiSlotIndex].Index - 1;

            bool isAssign = true;
            
            // Direction 1 mirrors the above: the first item's index minus one enters slot 0,
            // wrapping to the last entry in looping mode.
            if (ableLooping && !setLimitAtMain)
            {
                if (uiIndex < 0)
                {
                    uiIndex = UiDataLength - 1;
                }

                SwapArranging(0, -1, 1);

                RemoveAndAssign(UiComponetDataList.Count - 1, 0, firstUiSlotIndex, uiIndex, 1, isAssign, firstSwaping);
            }
            else
            {
                // Before entry 0 the entering slot gets a placeholder with Index 0.
                if(uiIndex < 0)
                {
                    uiIndex = 0;
                    isAssign = false;  
                }
                // Same neighbour check as above, on the slot before MainSlot.
                if (setLimitAtMain && MainSlot - 1 > 0)
                {
                    if (UiComponetDataList[MainSlot - 1].Empty == false)
                    {
                        isAtLimit = false;
                    }
                }
                if (!isAtLimit)
                {
                    SwapArranging(0, -1, 1);

                    RemoveAndAssign(UiComponetDataList.Count - 1, 0, firstUiSlotIndex, uiIndex, 1, isAssign, firstSwaping);
                }
            }
        }
    }

    /// <summary>
    /// Finishes one step: moves the item at removeIndex into the removal list, inserts a new item
    /// or placeholder at insertIndex built in slot uiSlotIndex, and restarts the timer; the
    /// previousMainSlot argument is not read.
    /// </summary>
    private void RemoveAndAssign(int removeIndex, int insertIndex, int uiSlotIndex, int uiDataIndex, int previousMainSlot, bool isAssign, bool isFirstSwap)
    {
        isSwaping = true;

        // OnSelectedPrevious fires only for the first step of a gesture that starts while idle,
        // not for chained steps or new drags mid-transition.
        if (isFirstSwap)
        {
            if (TransitionTimer <= 0)
            {
                if (OnSelectedPrevious != null)
                {
                    OnSelectedPrevious(UiComponetDataList[MainSlot], PerviousMainIndex);
                }
            }
        }

        // Automatic moves stay silent only when DisableAutoScrollingSound is set.
        if (onScrolling != null)
        {
            if (!isAutoMove || !DisableAutoScrollingSound)
            {
                onScrolling();
            }
        }

        // The leaver is unhooked from OnClick but is not destroyed yet, so it can animate out.
        UiScrollEvent previousObject = UiComponetDataList[removeIndex];
        previousObject.OnClickAction -= this.OnClick;
        UiComponetDataList.Remove(previousObject);
        RemoveableUiScrollEventList.Add(previousObject);
        // The new item is built already at its slot, so it needs no move.
        if(isAssign)
        {
            UiComponetDataList.Insert(insertIndex, CreatePrefab(0, uiSlotIndex, uiDataIndex));
        }
        else
        {
            UiComponetDataList.Insert(insertIndex, CreateEmpty(0, uiSlotIndex, uiDataIndex));
        }

        // Consistent mode shortens early steps of a long move: with 0.5 s and 3 slots the steps
        // last about 0.29, 0.375 and 0.625 s as moveSlot falls.
        if (isConsistent)
        {
            cMaxTransitionTime = (oMaxTransitionTime / moveSlot) + (oMaxTransitionTime * 0.25f);
        }
        else
        {
            cMaxTransitionTime = oMaxTransitionTime;
        }

        TransitionTimer = cMaxTransitionTime;

        // Taken after the shift, so the next step reports this entry as the previous one.
        PerviousMainIndex = UiComponetDataList[MainSlot].Index;
    }
    #endregion

    //this is core of the Ui when slot can create and detect the data that it is empty or not 

    private UiScrollEvent CreatePrefab(int startingIndex, int uiSlotIndex, int uiDataIndex)
    {
        // Creates the item at its slot's world position, parents it there, sets Index to
        // uiDataIndex + startingIndex and copies the slot's rotation, then hooks OnClick and
        // raises OnUiCreated.
        GameObject gameObject = (GameObject)Instantiate(UiPrefab, UiSlotPositionList[uiSlotIndex].position, Quaternion.identity);

        UiScrollEvent uiObject = gameObject.GetComponent<UiScrollEvent>();

        if (uiObject == null)
        {
            uiObject = gameObject.AddComponent<UiScrollEvent>();
        }
        gameObject.transform.SetParent(UiSlotPositionList[uiSlotIndex].transform);

        uiObject.RectTransfrom = gameObject.GetComponent<RectTransform>();

        // startingIndex lets the layout builders pass an offset instead of an absolute index.
        uiObject.Index = uiDataIndex + startingIndex;

        uiObject.Empty = false;

        uiObject.Move = false;

        uiObject.RectTransfrom.localScale = Vector3.one;

        //this determine the rotation and give it to the prefab
        uiObject.RectTransfrom.rotation = UiSlotPositionList[uiSlotIndex].rotation;

        // Each subscription here is matched by the unsubscribe in RemoveAndAssign when the item
        // leaves.
        uiObject.OnClickAction += this.OnClick;

        if (OnUiCreated != null)
            OnUiCreated(uiObject, uiObject.Index);

        return uiObject;
    }

    private UiScrollEvent CreateEmpty(int startingIndex, int uiSlotIndex, int uiDataIndex)
    {
        // Placeholder with only a RectTransform and UiScrollEvent, marked Empty; it gets no click
        // hook and raises no OnUiCreated.
        GameObject gameobject = new GameObject("Empty", new Type[1] { typeof(RectTransform) });

        UiScrollEvent uiObject = gameobject.AddComponent<UiScrollEvent>();

        gameobject.transform.SetParent(UiSlotPositionList[uiSlotIndex].transform);

        uiObject.RectTransfrom = gameobject.GetComponent<RectTransform>();

        uiObject.Empty = true;

        uiObject.Index = uiDataIndex;

        uiObject.Move = false;

        uiObject.RectTransfrom.localScale = Vector3.one;

        //this determine the rotation and give it to the prefab
        uiObject.RectTransfrom.rotation = UiSlotPositionList[uiSlotIndex].rotation;

        // Any placeholder creation marks the scroller as at its limit for SwapingCaculate.
        isAtLimit = true;

        return uiObject;
    }

    //btw this code ugly but has a lots of assing so have to messup like this

    private void SwapArranging(int _staringIndex, int _minusCount, int _NextIndex)
    {
        //just moving down to the rect according to the ui slot position
        for (int i = _staringIndex; i < (UiComponetDataList.Count + _minusCount); i++)
        {
            // Parents list items from _staringIndex up to Count + _minusCount to the slot
            // _NextIndex away and marks them moving; SetParent keeps world position, so each
            // item's anchoredPosition becomes its offset from the new slot, which UiTransition
            // eases to zero.
            UiComponetDataList[i].RectTransfrom.transform.SetParent(UiSlotPositionList[i + _NextIndex].transform);

            UiComponetDataList[i].Move = true;

            UiComponetDataList[i].NextScale = UiSlotPositionList[i + _NextIndex].transform.localScale;

            UiComponetDataList[i].NextRotation = UiSlotPositionList[i + _NextIndex].transform.rotation;
        }
    }

    //Click and double Click event

    private void OnClick(UiScrollEvent uiData)
    {

        // A click on a different item starts a new double-click window for it; a second click on
        // the same item before Update clears it raises OnDoubleClick and clears the window.
        if (ClickedUiCompnetData != uiData)
        {
            ClickedUiCompnetData = uiData;

            DoubleTabTimer = DoubleTapInterver;

            if (OnSingleClick != null)
                OnSingleClick(uiData, ClickedUiCompnetData.Index);
        }
        else
        {
            if (OnDoubleClick != null)
                OnDoubleClick(uiData, ClickedUiCompnetData.Index);

            ClickedUiCompnetData = null;

            DoubleTabTimer = 0;
        }
    }

    //swaping update 

    protected void SwapingUpdate()
    {
        // While a step runs: count down, chain the next step at half progress, ease items, and
        // dispose of leavers; the frame after the timer hits zero runs the completion branch.
        if (TransitionTimer > 0.0f)
        {
            TransitionTimer -= Time.deltaTime;

            if (TransitionTimer <= 0.0f)
            {
                isFinishSwaping = true;

                TransitionTimer = 0.0f;
            }

            if (moveSlot > 1)
            {
                // When progress reaches 0.5 the next step starts and resets the timer; with 0.5 s
                // steps and moveSlot 3, steps start at 0, 0.25 and 0.5 s and the move ends at 1.0
                // s.
                if((cMaxTransitionTime - TransitionTimer) / cMaxTransitionTime >= 0.5f)
                {
                    moveSlot--;

                    SwapingCaculate(false);

                }
            }
            else
            {
                // The last step frees user input blocked by a non-overridable move.
                if(!CanBeOverride)
                {
                    CanBeOverride = true;
                }
            }
            //slot doing lerp to target slot
            for (int i = 0; i < UiComponetDataList.Count; i++)
            {
                if (UiComponetDataList[i].Move)
                {
                    UiTransition(UiComponetDataList[i]);
                }
            }

            // Leavers keep easing toward their last target; those whose progress fraction is below
            // Time.deltaTime are queued and destroyed in this frame.
            for (int i = 0; i < RemoveableUiScrollEventList.Count; i++)
            {
                if (RemoveableUiScrollEventList[i].Move)
                {
                    UiTransition(RemoveableUiScrollEventList[i]);

                    if ((cMaxTransitionTime - TransitionTimer) / cMaxTransitionTime < Time.deltaTime)
                    {
                        RemoveNowUiScrollEventList.Add(RemoveableUiScrollEventList[i]);
                    }
                }
            }
            if (RemoveNowUiScrollEventList.Count > 0)
            {
                for (int i = 0; i < RemoveNowUiScrollEventList.Count; i++)
                {
                    for (int j = 0; j < RemoveableUiScrollEventList.Count; j++)
                    {
                        if (RemoveableUiScrollEventList[j] == RemoveNowUiScrollEventList[i])
                        {
                            RemoveableUiScrollEventList.Remove(RemoveableUiScrollEventList[j]);

                            Destroy(RemoveNowUiScrollEventList[i].gameObject);
                        }
                        
                    }
                }

                RemoveNowUiScrollEventList.Clear();
            }
        }
        else if (isFinishSwaping)
        {
            // Completion clears the step state, reports the item now in MainSlot and destroys
            // every remaining leaver.
            isSwaping = false;

            isAutoMove = false;

            moveSlot = 0;

            isFinishSwaping = false;

            if (OnSelectedCurrent != null)
                OnSelectedCurrent(UiComponetDataList[MainSlot], UiComponetDataList[MainSlot].Index);

            for (int i = 0; i < RemoveableUiScrollEventList.Count; i++)
            {
                Destroy(RemoveableUiScrollEventList[i].transform.gameObject);
            }
            RemoveableUiScrollEventList.Clear();
        }
    }

    /// <summary>
    /// Lerps from the current values each frame with t equal to step progress, an ease-out that
    /// lands exactly on the slot origin, scale 1 and the slot rotation once the timer reaches zero.
    /// </summary>
    protected void UiTransition(UiScrollEvent uiData)
    {
        uiData.RectTransfrom.anchoredPosition = Vector2.Lerp(uiData.RectTransfrom.anchoredPosition, Vector2.zero, (cMaxTransitionTime - TransitionTimer) / cMaxTransitionTime);

        uiData.RectTransfrom.localScale = Vector3.Lerp(uiData.RectTransfrom.localScale, Vector3.one, (cMaxTransitionTime - TransitionTimer) / cMaxTransitionTime);

        uiData.RectTransfrom.rotation = Quaternion.Lerp(uiData.RectTransfrom.rotation, uiData.NextRotation, (cMaxTransitionTime - TransitionTimer) / cMaxTransitionTime);
    }
    /// <summary>
    /// Needs a CanvasScaler on the canvas; a 1024 x 768 reference on a 2048 x 1536 screen gives 0.5
    /// per axis.
    /// </summary>
    private void CarvesAdjust()
    {
        CanvasScaler cs = canvas.GetComponent<CanvasScaler>();

        referenceResolution = new Vector2(cs.referenceResolution.x / Screen.width, cs.referenceResolution.y / Screen.height);
    }

    /// <summary>
    /// With the ratio 0.5 a 50 pixel drag counts as 25 units, so DragDistance means the same share
    /// of the screen at any resolution.
    /// </summary>
    private Vector2 AdjustInputPos(Vector2 pos)
    {
        if (isBaseOnCanvesScale)
        {
            return new Vector2(pos.x * referenceResolution.x, pos.y * referenceResolution.y);
        }
        else
        {
            return pos;
        }
    }
}
