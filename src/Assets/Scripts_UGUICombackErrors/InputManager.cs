/*
 * Collects input for two player slots from keyboard, on-screen joystick and on-screen button
 * components, turns it into InputData entries and hands them out once per frame as a Hashtable
 * keyed by InputEvent. Init must run first: it scales the canvas, then on mobile wires virtual
 * joypads and buttons for the slots whose touch flag is set, and elsewhere adds a KeyBoard
 * component for each slot and hides the touch UI. Each device event arrives through a callback
 * that appends entries, through CombineOutput, to one list per event kind. Update copies the
 * non-empty lists into commandList and invokes OnCommandList, after which the ClearData flag makes
 * the next incoming event wipe the lists before adding new ones.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Keyboard and joypad components are added to this same GameObject, so destroying it removes them
/// too.
/// </summary>
public class InputManager : MonoBehaviour
{
    [SerializeField]
    public Text TextBox1;
    public Text TextBox2;
    public Text TextBox3;

    /// <summary>
    /// Must hold a CanvasScaler component, since CarvesAdjust reads it during Init.
    /// </summary>
    [SerializeField]
    private GameObject canvas;
    /// <summary>
    /// Not a resolution but per-axis factors from screen pixels to canvas units; after CarvesAdjust
    /// both equal 768 divided by the screen height, e.g. about 0.711 on a 1080-pixel-high screen.
    /// </summary>
    Vector2 referenceResolution;

    //보낼 커멘드 리스트
    public Action<Hashtable> OnCommandList;
    /// <summary>
    /// Init subscribes ClearCommandList here, so other code can invoke this to drop every buffered
    /// entry and end a pending clear.
    /// </summary>
    public Action OnClearCommandList;
    /// <summary>
    /// The table passed to OnCommandList; its values are the same list objects as the iData buffers
    /// below, so they are emptied by the next clear and a receiver that keeps data past the call
    /// must copy it.
    /// </summary>
    Hashtable commandList = new Hashtable();

    //hotkey설정을 저장할 해쉬테이블
    Hashtable hotkeyTable = new Hashtable();

    //터치패드 설정을 저장할 해쉬테이블
    Hashtable vJoyPadTable = new Hashtable();

    //버튼 설정을 저장할 해쉬테이블
    Hashtable vButtonTable = new Hashtable();

    //등록된 키보드들을 가지고 있는 리스트
    List<KeyBoard> keyBoardList = new List<KeyBoard>();

    //등록된 가상조이패드들을 가지고 있는 리스트
    List<VirtualJoypad> vJoyPadList = new List<VirtualJoypad>();

    /// <summary>
    /// One buffer per event kind, filled by CombineOutput and emptied only by ClearCommandList;
    /// entries from several frames can pile up here until a dispatch happens.
    /// </summary>
    List<InputData> iDataMovement = new List<InputData>();
    List<InputData> iDataStrongDown = new List<InputData>();
    List<InputData> iDataStrongHold = new List<InputData>();
    List<InputData> iDataStrongUp = new List<InputData>();
    List<InputData> iDataWeakDown = new List<InputData>();
    List<InputData> iDataWeakHold = new List<InputData>();
    List<InputData> iDataWeakUp = new List<InputData>();
    /// <summary>
    /// Root objects of the on-screen button sets registered by VirtualButtonStoreData.
    /// </summary>
    List<GameObject> vButtonList = new List<GameObject>();
    
    /// <summary>
    /// When false, Init deactivates that slot's joystick and button objects instead of wiring them.
    /// </summary>
    [SerializeField]
    private bool Player1Touch;
    [SerializeField]
    private bool Player2Touch;

    /// <summary>
    /// Touch distance in screen pixels that counts as full stick deflection; ProcessTouchHold
    /// scales velocity so this radius maps to magnitude 1.
    /// </summary>
    private float maxTouchDistance = 50f;
    /// <summary>
    /// Latch for the keyboard action keys: the first of STRONG_BUTTON or WEAK_BUTTON pressed is
    /// stored here, and the other key is ignored until the latched key's release resets it to NONE.
    /// One field serves both keyboard slots.
    /// </summary>
    private InputEvent firstEnterActionEvent;
    /// <summary>
    /// True at start and after each dispatch; the next input callback then wipes commandList and
    /// the buffers before adding, and ClearCommandList sets it back to false so later events in the
    /// same round append.
    /// </summary>
    bool ClearData = true;
    /// <summary>
    /// Set by input callbacks when new entries may exist, telling Update to rebuild commandList;
    /// reset only after a dispatch.
    /// </summary>
    private bool ContainData;
    /// <summary>
    /// Read only on non-mobile platforms, where it hides all four touch UI objects after the
    /// keyboards are set up.
    /// </summary>
    public bool isHideInputUi = true;
    private bool inputIsOn = true;
    
    /// <summary>
    /// When false, keyboard and button callbacks return at once, and the joypad callback drops any
    /// tracked touch and hides its images.
    /// </summary>
    public bool TurnOnInput
    {
        set { inputIsOn = value; }
        get { return inputIsOn; }
    }

    //조이패드의 컴포넌트를 가지고있는다.
    [SerializeField]
    GameObject joyStickControllerPlayer1;
    [SerializeField]
    GameObject joyStickControllerPlayer2;
    [SerializeField]
    GameObject vButtonPlayer1;
    [SerializeField]
    GameObject vButtonPlayer2;

    #region InputManager 초기화 함수 ############################
    /// <summary>
    /// Call once before input is expected: a second call would subscribe ClearCommandList again and
    /// re-add slot keys to the device tables, which Hashtable.Add rejects with an exception.
    /// </summary>
    public void Init()
    {
        //커멘드데이터 삭제 콜백함수 등록
        OnClearCommandList += ClearCommandList; 

        // Runs before any touch setup because AdjustInputPos depends on the factors it computes.
        CarvesAdjust();

        //플레임워크 적용환경에 따른 입력객체 등록
        if (Application.isMobilePlatform)
        {
            // Found by scene path; when Player1Touch is false these objects are deactivated
            // directly, so the scene must contain both paths.
            joyStickControllerPlayer1 = GameObject.Find("InGameCanvas/VirtualJoySickController_1");
            vButtonPlayer1 = GameObject.Find("InGameCanvas/VButton_1");
            
            if (!Player1Touch)
            {
                joyStickControllerPlayer1.SetActive(false);
                vButtonPlayer1.SetActive(false);
            }
            else
            {
                // With touch on, a missing object only skips that device instead of stopping Init.
                if (joyStickControllerPlayer1 != null)
                {
                    CreateVirtualJoypad(PlayerSlot.PLAYER_1);
                }

                if (vButtonPlayer1 != null)
                {
                    CreateVirtualButton(PlayerSlot.PLAYER_1);
                }
            }


            joyStickControllerPlayer2 = GameObject.Find("InGameCanvas/VirtualJoySickController_2");
            vButtonPlayer2 = GameObject.Find("InGameCanvas/VButton_2");
            
            if (!Player2Touch)
            {
                joyStickControllerPlayer2.SetActive(false);
                vButtonPlayer2.SetActive(false);
            }
            else
            {
                if (joyStickControllerPlayer2 != null)
                {
                    CreateVirtualJoypad(PlayerSlot.PLAYER_2);
                }


                if (vButtonPlayer2 != null)
                {
                    CreateVirtualButton(PlayerSlot.PLAYER_2);
                }
            }
            
        }
        else
        {
            // Desktop builds always get keyboards for both slots, whatever the touch flags say.
            CreateKeyBoard(PlayerSlot.PLAYER_1);
            CreateKeyBoard(PlayerSlot.PLAYER_2);

            // Touch UI is hidden per slot here; HideInputUi below then hides the rest when
            // isHideInputUi is set.
            if (!Player1Touch)
            {
                joyStickControllerPlayer1 = GameObject.Find("InGameCanvas/VirtualJoySickController_1");
                vButtonPlayer1 = GameObject.Find("InGameCanvas/VButton_1");
                joyStickControllerPlayer1.SetActive(false);
                vButtonPlayer1.SetActive(false);
            }
            if (!Player2Touch)
            {
                joyStickControllerPlayer2 = GameObject.Find("InGameCanvas/VirtualJoySickController_2");
                vButtonPlayer2 = GameObject.Find("InGameCanvas/VButton_2");
                joyStickControllerPlayer2.SetActive(false);
                vButtonPlayer2.SetActive(false);
            }

            if(isHideInputUi==true)
            {
                HideInputUi();
            }
        }

    }

    /// <summary>
    /// Looks up any of the four objects not yet found and deactivates all of them; each path must
    /// resolve, since SetActive is called on the result directly.
    /// </summary>
    void HideInputUi()
    {
        if (joyStickControllerPlayer1 == null)
        {
            joyStickControllerPlayer1 = GameObject.Find("InGameCanvas/VirtualJoySickController_1");
        }
        joyStickControllerPlayer1.SetActive(false);
        if (vButtonPlayer1 == null)
        {
            vButtonPlayer1 = GameObject.Find("InGameCanvas/VButton_1");
        }
        vButtonPlayer1.SetActive(false);
        if (joyStickControllerPlayer2 == null)
        {
            joyStickControllerPlayer2 = GameObject.Find("InGameCanvas/VirtualJoySickController_2");
        }
        joyStickControllerPlayer2.SetActive(false);
        if (vButtonPlayer2 == null)
        {
            vButtonPlayer2 = GameObject.Find("InGameCanvas/VButton_2");
        }
        vButtonPlayer2.SetActive(false);


    }


    /// <summary>
    /// Fixes the canvas reference height at 768 and widens the width to match the screen's aspect
    /// ratio. Example: a 1920x1080 screen gives scale 1.40625 and a reference resolution of about
    /// 1365.3x768.
    /// </summary>
    void CarvesAdjust()
    {
        //CanvasScaler를 수정에필요하다.
        CanvasScaler canvasScaler = canvas.GetComponent<CanvasScaler>();
        float scale = Screen.height / 768f;
        canvasScaler.referenceResolution = new Vector2(Screen.width / scale, 768f);

        //디바이스 해상도와 캔버스의 참조해상도 차이를 보정하기위한 계수이다.
        referenceResolution = new Vector2(canvasScaler.referenceResolution.x / Screen.width,
                                      canvasScaler.referenceResolution.y / Screen.height);

    }

    /// <summary>
    /// Empties the outgoing table and every buffer, then marks the clear as done so further events
    /// in this round accumulate instead of wiping each other.
    /// </summary>
    private void ClearCommandList()
    {
        commandList.Clear();
        iDataMovement.Clear();
        iDataStrongDown.Clear();
        iDataStrongHold.Clear();
        iDataStrongUp.Clear();
        iDataWeakDown.Clear();
        iDataWeakHold.Clear();
        iDataWeakUp.Clear();

        ClearData = false;
    }

    #endregion
    /// <summary>
    /// Each frame drops last frame's table, rebuilds it from the buffers if new input arrived, then
    /// dispatches. Without a subscriber nothing is dispatched and the flags stay set, so the
    /// buffers keep growing until a subscriber exists or a clear runs.
    /// </summary>
    void Update()
    {
        // The table dispatched last frame is emptied here, but the buffer lists it pointed to keep
        // their entries until the next input callback clears them.
        if (commandList.Count > 0)
        {
            commandList.Clear();
        }

        if (ContainData)
        {
            FinalOutput();
        }

        if (OnCommandList != null)
        {
            // Dispatches only when at least one buffer had entries; setting ClearData makes the
            // next callback start a fresh round.
            if (commandList.Count > 0)
            {
                OnCommandList(commandList);
                ClearData = true;
                ContainData = false;
            }
        }
    }

    /// <summary>
    /// Removes the first keyboard found for the given slot along with its key map, then destroys
    /// the component. The placeholder created first is never in the list, so when no keyboard
    /// matches the slot the Contains test fails and nothing is removed.
    /// </summary>
    public void DestoryKeyBoard(PlayerSlot _controllerID)
    {
        KeyBoard _keyboard = new KeyBoard();
        for (int i = 0; i < keyBoardList.Count; i++)
        {
            if (keyBoardList[i].ControllerID == _controllerID)
            {
                _keyboard = keyBoardList[i];
                break;
            }
        }
        if (keyBoardList.Contains(_keyboard))
        {
            keyBoardList.Remove(_keyboard);
            hotkeyTable.Remove(_controllerID);
            // Unity's Destroy takes effect at the end of the frame, while the list entry and key
            // map are gone at once.
            Destroy(_keyboard);
        }
    }

    /// <summary>
    /// Adds a KeyBoard component to this GameObject and routes its key events to
    /// ProcessKeyBoardInput. Only PLAYER_1 and PLAYER_2 get a key map; registering a slot that
    /// already has one throws from Hashtable.Add after the component has been added, so call
    /// DestoryKeyBoard first.
    /// </summary>
    public void CreateKeyBoard(PlayerSlot _controllerID)
    {
        KeyBoard _keyBoard = this.gameObject.AddComponent<KeyBoard>();
        keyBoardList.Add(_keyBoard);
        if (_controllerID == PlayerSlot.PLAYER_1)
        {
            Player1KeySet(_controllerID);
        }
        else if (_controllerID == PlayerSlot.PLAYER_2)
        {
            Player2KeySet(_controllerID);
        }
        _keyBoard.ControllerID = _controllerID;
        _keyBoard.onKeyPress += ProcessKeyBoardInput;
    }
    /// <summary>
    /// Same pattern for touch: the component is added here, while the pad images and screen zone
    /// come from Player1JoyPad or Player2JoyPad, which read joyStickControllerPlayerN, so Init must
    /// have found that object first.
    /// </summary>
    public void CreateVirtualJoypad(PlayerSlot _controllerID)
    {
        VirtualJoypad vJoyPad = this.gameObject.AddComponent<VirtualJoypad>();
        vJoyPadList.Add(vJoyPad);
        if (_controllerID == PlayerSlot.PLAYER_1)
        {
            Player1JoyPad(_controllerID);
        }
        else if (_controllerID == PlayerSlot.PLAYER_2)
        {
            Player2JoyPad(_controllerID);
        }
        vJoyPad.setControllerID = _controllerID;
        vJoyPad.onTouchPress += ProcessVJoyPadInput;
    }

    /// <summary>
    /// Unlike the joypad, no component is added here; the button components already exist under the
    /// VButton object and are only configured.
    /// </summary>
    public void CreateVirtualButton(PlayerSlot _controllerID)
    {
        if (_controllerID == PlayerSlot.PLAYER_1)
        {
            Player1VirtualButton(_controllerID);
        }
        else if (_controllerID == PlayerSlot.PLAYER_2)
        {
            Player2VirtualButton(_controllerID);
        }
    }

    //플레이어1에게 키보드 입력 할당
    void Player1KeySet(PlayerSlot _controllerID)
    {
        KeyBoardDataClass _keyBoardDataClass = new KeyBoardDataClass();
        _keyBoardDataClass.setKeyBoardKeyCode(KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.Keypad1, KeyCode.Keypad2);
        hotkeyTable.Add(_controllerID, _keyBoardDataClass);
    }

    //플레이어2에게 키보드 입력 할당
    void Player2KeySet(PlayerSlot _controllerID)
    {
        KeyBoardDataClass _keyBoardDataClass = new KeyBoardDataClass();
        _keyBoardDataClass.setKeyBoardKeyCode(KeyCode.W, KeyCode.S, KeyCode.A, KeyCode.D, KeyCode.H, KeyCode.J);
        hotkeyTable.Add(_controllerID, _keyBoardDataClass);
    }




    /// <summary>
    /// Player 1's touch zone is the left third of the screen, from x 0 to 0.33 of the width, in
    /// screen pixels.
    /// </summary>
    void Player1JoyPad(PlayerSlot _controllerID)
    {
        Image vImage = joyStickControllerPlayer1.transform.Find("VirtualJoyPad").GetComponent<Image>();
        Image vImageJoyStick = joyStickControllerPlayer1.transform.Find("VirtualJoyStick").GetComponent<Image>();
        JoyPadStoreData(vImage, vImageJoyStick, 0f, Screen.width * 0.33f, _controllerID);

    }

    /// <summary>
    /// Player 2 uses the right third, e.g. x between 1286.4 and 1920 on a 1920-wide screen; its
    /// images start hidden until a touch begins there.
    /// </summary>
    void Player2JoyPad(PlayerSlot _controllerID)
    {
        Image vImage = joyStickControllerPlayer2.transform.Find("VirtualJoyPad").GetComponent<Image>();
        Image vImageJoyStick = joyStickControllerPlayer2.transform.Find("VirtualJoyStick").GetComponent<Image>();
        vImage.gameObject.SetActive(false);
        vImageJoyStick.gameObject.SetActive(false);
        JoyPadStoreData(vImage, vImageJoyStick, Screen.width - (Screen.width * 0.33f), Screen.width, _controllerID);

    }

    /// <summary>
    /// Bounds are screen x coordinates and are compared strictly in ProcessTouchBegin, so a touch
    /// exactly on a bound is ignored.
    /// </summary>
    void JoyPadStoreData(Image vJpad, Image vJStick, float minBoundary, float maxBoundary, PlayerSlot _controllerID)
    {
        JoyPadDataClass _joyPadDataClass = new JoyPadDataClass();
        _joyPadDataClass.VJoyImage = vJpad;
        _joyPadDataClass.VJoyStickImage = vJStick;
        _joyPadDataClass.VJoyImageBoundaryMin = minBoundary;
        _joyPadDataClass.VJoyImageBoundaryMax = maxBoundary;
        vJoyPadTable.Add(_controllerID, _joyPadDataClass);
    }

    void Player1VirtualButton(PlayerSlot _controllerID)
    {
        vButtonPlayer1.SetActive(true);
        VirtualButtonStoreData(vButtonPlayer1, _controllerID);
    }

    void Player2VirtualButton(PlayerSlot _controllerID)
    {
        vButtonPlayer2.SetActive(true);
        VirtualButtonStoreData(vButtonPlayer2, _controllerID);
    }

    /// <summary>
    /// Expects child objects named ButtonStrong and ButtonWeak with VirtualButton components;
    /// strong reports BUTTON_1 and weak BUTTON_2, which ProcessVButtonDown and ProcessVButtonUp map
    /// back to strong and weak events.
    /// </summary>
    void VirtualButtonStoreData(GameObject vButton, PlayerSlot _controllerID)
    {
        ButtonDataClass _buttonDataClass = new ButtonDataClass();
        _buttonDataClass.StrongButton = vButton.transform.Find("ButtonStrong").GetComponent<VirtualButton>();
        _buttonDataClass.WeakButton = vButton.transform.Find("ButtonWeak").GetComponent<VirtualButton>();

        _buttonDataClass.StrongButton.setVButtonKey = VButtonKey.BUTTON_1;
        _buttonDataClass.WeakButton.setVButtonKey = VButtonKey.BUTTON_2;

        _buttonDataClass.StrongButton.setControllerID = _controllerID;
        _buttonDataClass.WeakButton.setControllerID = _controllerID;

        _buttonDataClass.StrongButton.onButton += ProcessVButtonInput;
        _buttonDataClass.WeakButton.onButton += ProcessVButtonInput;

        // Hashtable.Add throws if this slot already has buttons registered.
        vButtonTable.Add(_controllerID, _buttonDataClass);
        vButtonList.Add(vButton);
    }

    /// <summary>
    /// Down and up can both arrive in one callback; down is handled first, so a press and release
    /// in the same event yield both entries.
    /// </summary>
    void ProcessVButtonInput(Hashtable _inputHashTable, PlayerSlot _playerType)
    {
        if(!TurnOnInput)
        {
            return;
        }
        if (ClearData == true)
        {
            commandList.Clear();
            ClearCommandList();
        }

        ContainData = true;

        if (_inputHashTable.ContainsKey(VButtonEvent.BUTTON_DOWN))
        {
            ProcessVButtonDown(_inputHashTable, _playerType);
        }

        if (_inputHashTable.ContainsKey(VButtonEvent.BUTTON_UP))
        {
            ProcessVButtonUp(_inputHashTable, _playerType);
        }
    }

    void ProcessVButtonDown(Hashtable _inputHashTable, PlayerSlot _playerType)
    {
        // The value is the key of the button that fired, read back through an int cast; power is
        // fixed at 1 and velocity is zero, so only a button entry is added.
        VButtonKey _vButtonKey = (VButtonKey)(int)_inputHashTable[VButtonEvent.BUTTON_DOWN];
        if (_vButtonKey == VButtonKey.BUTTON_1)
        {
            CombineOutput(Vector2.zero, _playerType, 1.0f, InputEvent.STRONG_BUTTON_DOWN);
        }
        else if (_vButtonKey == VButtonKey.BUTTON_2)
        {
            CombineOutput(Vector2.zero, _playerType, 1.0f, InputEvent.WEAK_BUTTON_DOWN);
        }
    }

    void ProcessVButtonUp(Hashtable _inputHashTable, PlayerSlot _playerType)
    {
        VButtonKey _vButtonKey = (VButtonKey)(int)_inputHashTable[VButtonEvent.BUTTON_UP];
        if (_vButtonKey == VButtonKey.BUTTON_1)
        {
            CombineOutput(Vector2.zero, _playerType, 1.0f, InputEvent.STRONG_BUTTON_UP);
        }
        else if (_vButtonKey == VButtonKey.BUTTON_2)
        {
            CombineOutput(Vector2.zero, _playerType, 1.0f, InputEvent.WEAK_BUTTON_UP);
        }
    }

    /// <summary>
    /// Handles begin first so a new touch is tracked before hold and end are checked; hold and end
    /// are only looked at while a finger is tracked, which also keeps the [0] index in those
    /// methods in range.
    /// </summary>
    void ProcessVJoyPadInput(Hashtable _inputHashTable, PlayerSlot _playerType)
    {
        // Fetched before the on/off check so that disabled input still resets the tracked touch
        // and hides the pad on every event.
        JoyPadDataClass vJoyPadInfo = (JoyPadDataClass)(vJoyPadTable[_playerType]);
        if(!TurnOnInput)
        {
            if(vJoyPadInfo.BeginPointList != null)
            {
                vJoyPadInfo.BeginPointList.Clear();
            }
            vJoyPadInfo.BeginPointPostion = new Vector2();
            vJoyPadTable[_playerType] = vJoyPadInfo;
            vJoyPadInfo.VJoyImage.gameObject.SetActive(false);
            vJoyPadInfo.VJoyStickImage.gameObject.SetActive(false);
            return;
            
        }

        if (ClearData == true)
        {
            commandList.Clear();
            ClearCommandList();
        }

        if (_inputHashTable.ContainsKey(TouchEvent.TOUCH_BEGIN))
        {
            ProcessTouchBegin(_inputHashTable, _playerType);
        }

        if (vJoyPadInfo.BeginPointList != null)
        {
            if (vJoyPadInfo.BeginPointList.Count > 0)
            {
                if (_inputHashTable.ContainsKey(TouchEvent.TOUCH_HOLD))
                {
                    // Only hold marks new data; begin and end change the pad's state but add no
                    // entries.
                    ContainData = true;
                    ProcessTouchHold(_inputHashTable, _playerType);
                }
                if (_inputHashTable.ContainsKey(TouchEvent.TOUCH_END))
                {
                    ProcessTouchEnd(_inputHashTable, _playerType);
                }
            }
        }

    }
    /// <summary>
    /// Takes the first new touch whose x lies inside this slot's zone, moves both pad images to it
    /// and makes it the tracked finger. A new list replaces any earlier one, so a second finger
    /// landing in the zone takes over tracking. Example: on a 1080-high screen a touch at (300,
    /// 200) places the images at about (213.3, 142.2).
    /// </summary>
    void ProcessTouchBegin(Hashtable _inputHashTable, PlayerSlot _playerType)
    {

        List<Touch> beginPoint = (List<Touch>)_inputHashTable[TouchEvent.TOUCH_BEGIN];
        JoyPadDataClass vJoyPadInfo = (JoyPadDataClass)(vJoyPadTable[_playerType]);
        float boundaryMin = vJoyPadInfo.VJoyImageBoundaryMin;
        float boundaryMax = vJoyPadInfo.VJoyImageBoundaryMax;

        for (int i = 0; i < beginPoint.Count; i++)
        {
            if (beginPoint[i].position.x > boundaryMin)
            {
                if (beginPoint[i].position.x < boundaryMax)
                {
                    Image vImage = vJoyPadInfo.VJoyImage;
                    Image vImageJoyStick = vJoyPadInfo.VJoyStickImage;

                    vImage.rectTransform.anchoredPosition = AdjustInputPos(beginPoint[i].position);
                    vImageJoyStick.rectTransform.anchoredPosition = AdjustInputPos(beginPoint[i].position);

                    vJoyPadInfo.BeginPointList = new List<Touch>();
                    vJoyPadInfo.BeginPointList.Insert(0, beginPoint[i]);
                    // The stored begin position stays in screen pixels; only the image positions
                    // are converted to canvas units.
                    vJoyPadInfo.BeginPointPostion = beginPoint[i].position;
                    vJoyPadTable[_playerType] = vJoyPadInfo;

                    vJoyPadInfo.VJoyImage.gameObject.SetActive(true);
                    vJoyPadInfo.VJoyStickImage.gameObject.SetActive(true);

                    return;
                }
            }
        }

    }

    /// <summary>
    /// Converts a screen pixel position to canvas units using the factors from CarvesAdjust; e.g.
    /// (960, 540) on a 1920x1080 screen becomes about (682.7, 384).
    /// </summary>
    Vector2 AdjustInputPos(Vector2 pos)
    {
        return new Vector2(pos.x * referenceResolution.x, pos.y * referenceResolution.y);
    }

    /// <summary>
    /// Turns the tracked finger's offset from its begin point into a velocity whose length is
    /// distance/50, capped at 1. Example: begin (100,100) and touch (110,100) give distance 10 and
    /// velocity (0.2, 0); touch (300,100) gives distance 200, capped to 50, and velocity (1, 0).
    /// Other fingers are ignored.
    /// </summary>
    void ProcessTouchHold(Hashtable _inputHashTable, PlayerSlot _playerType)
    {
        List<Touch> movePoint = (List<Touch>)_inputHashTable[TouchEvent.TOUCH_HOLD];

        JoyPadDataClass vJoyPadInfo = (JoyPadDataClass)(vJoyPadTable[_playerType]);

        List<Touch> beginPointList = vJoyPadInfo.BeginPointList;
        Vector2 beginPoint = vJoyPadInfo.BeginPointPostion;

        for (int i = 0; i < movePoint.Count; i++)
        {
            Touch tempMovePoint = movePoint[i];

            // Matched by fingerId because a finger's index in the touch list can change between
            // frames; beginPointList[0] exists only because the caller checked Count.
            if (tempMovePoint.fingerId == beginPointList[0].fingerId)
            {
                float distance;
                distance = Vector2.Distance(beginPoint, tempMovePoint.position);
                Vector2 velocity;
                velocity = tempMovePoint.position - beginPoint;
                
                if (distance >  maxTouchDistance)
                {
                    distance = maxTouchDistance;
                }
                // Velocity is in pixels before this clamp, so the clamp both normalizes and scales
                // it; a touch exactly on the begin point gives zero, which CombineOutput then
                // skips.
                velocity = Vector2.ClampMagnitude(velocity, distance / maxTouchDistance);
                
                // Passes pad size 100 and stick size 75; JoyStickSensitive uses these to bound how
                // far the stick image moves.
                vJoyPadInfo.VJoyStickImage.rectTransform.anchoredPosition = JoyStickSensitive(tempMovePoint.position, beginPoint, distance / maxTouchDistance, 100, 75);
                
                CombineOutput(velocity, _playerType, 0f, InputEvent.MOVEMENT);

                // The begin point is written back unchanged, so the pad centre does not follow the
                // finger.
                vJoyPadInfo.BeginPointPostion = beginPoint;
                
                vJoyPadTable[_playerType] = vJoyPadInfo;
                return;
            }
        }
    }
    /// <summary>
    /// Places the stick image along the touch direction, at most (pad size - stick size) * 3 *
    /// sensitivity pixels from the begin point, then converts to canvas units. With 100 and 75 the
    /// cap is 75 * sensitivity: a touch 200 pixels right of the begin point has sensitivity 1, so
    /// the stick sits 75 pixels right. Below 50 pixels the cap is 1.5 times the distance, so the
    /// stick follows the finger exactly.
    /// </summary>
    Vector2 JoyStickSensitive(Vector2 _touchPos, Vector2 _imagePos, float _sensetive, float _sizeJoyPad, float _sizeJoyStick)
    {
        float movableVelocity = _sizeJoyPad - _sizeJoyStick;
        Vector2 touchVector = _touchPos - _imagePos;
        touchVector = Vector2.ClampMagnitude(touchVector, movableVelocity * 3 * _sensetive);
        Vector2 stretchedPoint = touchVector + _imagePos;
        return AdjustInputPos(stretchedPoint);
    }

    /// <summary>
    /// Stops tracking only when the tracked finger lifts; other fingers ending are ignored.
    /// Clearing the list makes the caller skip hold and end until a new begin.
    /// </summary>
    void ProcessTouchEnd(Hashtable _inputHashTable, PlayerSlot _playerType)
    {
        List<Touch> endPoint = (List<Touch>)_inputHashTable[TouchEvent.TOUCH_END];

        JoyPadDataClass vJoyPadInfo = (JoyPadDataClass)(vJoyPadTable[_playerType]);

        List<Touch> beginPointList = vJoyPadInfo.BeginPointList;

        for (int i = 0; i < endPoint.Count; i++)
        {
            if (endPoint[i].fingerId == beginPointList[0].fingerId)
            {
                vJoyPadInfo.BeginPointList.Clear();
                vJoyPadInfo.BeginPointPostion = new Vector2();
                vJoyPadTable[_playerType] = vJoyPadInfo;
                vJoyPadInfo.VJoyImage.gameObject.SetActive(false);
                vJoyPadInfo.VJoyStickImage.gameObject.SetActive(false);
                return;
            }
        }
    }

    /// <summary>
    /// Down, hold and up are processed in that order, so a down in the same event sets the action
    /// latch before hold and up read it.
    /// </summary>
    void ProcessKeyBoardInput(Hashtable _inputHashTable, PlayerSlot _playerType)
    {
        if(!TurnOnInput)
        {
            return;
        }
        if(ClearData == true)
        {
            commandList.Clear();
            ClearCommandList();
        }

        ContainData = true;

        if (_inputHashTable.ContainsKey(KeyEvent.KEY_DOWN))
        {
            ProcessKeyDown(_inputHashTable, _playerType);
        }

        if (_inputHashTable.ContainsKey(KeyEvent.KEY_HOLD))
        {
            ProcessKeyPress(_inputHashTable, _playerType);
        }

        if (_inputHashTable.ContainsKey(KeyEvent.KEY_UP))
        {
            ProcessKeyUp(_inputHashTable, _playerType);
        }

        // The caller's table is emptied once all phases are handled, so the same events cannot be
        // read from it again after this call.
        _inputHashTable.Clear();
    }

    /// <summary>
    /// Sums one unit vector per pressed movement key without normalizing: up and right give (1, 1),
    /// while up and down cancel to zero and add no movement entry. Only one action event is
    /// produced per call, since inputEvent holds a single value.
    /// </summary>
    void ProcessKeyDown(Hashtable _inputHashTable, PlayerSlot _playerType)
    {
        List<KeyCode> keyDown = (List<KeyCode>)_inputHashTable[KeyEvent.KEY_DOWN];

        KeyBoardDataClass keyBoardDataClass = (KeyBoardDataClass)(hotkeyTable[_playerType]);
        Vector2 velX = default(Vector2);
        float buttonPower = 0;
        InputEvent inputEvent = InputEvent.MOVEMENT;
        bool updateKeyCommand = false;

        for (int i = 0; i < keyDown.Count; i++)
        {
            if (keyDown[i] == keyBoardDataClass.MoveUp)
            {
                velX += new Vector2(0, 1); updateKeyCommand = true;
            }
            else if (keyDown[i] == keyBoardDataClass.MoveDown)
            {
                velX += new Vector2(0, -1); updateKeyCommand = true;
            }
            else if (keyDown[i] == keyBoardDataClass.MoveLeft)
            {
                velX += new Vector2(-1, 0); updateKeyCommand = true;
            }
            else if (keyDown[i] == keyBoardDataClass.MoveRight)
            {
                velX += new Vector2(1, 0); updateKeyCommand = true;
            }
            else if (keyDown[i] == keyBoardDataClass.Action1)
            {
                // A new action starts only if no action is latched; if both action keys appear in
                // one list, the first listed wins and the second fails this test.
                if (firstEnterActionEvent == InputEvent.NONE || firstEnterActionEvent == InputEvent.STRONG_BUTTON)
                {
                    buttonPower = 1;
                    firstEnterActionEvent = InputEvent.STRONG_BUTTON;
                    inputEvent = InputEvent.STRONG_BUTTON_DOWN; updateKeyCommand = true;
                }
            }
            else if (keyDown[i] == keyBoardDataClass.Action2)
            {
                if (firstEnterActionEvent == InputEvent.NONE || firstEnterActionEvent == InputEvent.WEAK_BUTTON)
                {
                    buttonPower = 1;
                    firstEnterActionEvent = InputEvent.WEAK_BUTTON;
                    inputEvent = InputEvent.WEAK_BUTTON_DOWN; updateKeyCommand = true;
                }
            }
        }

        if (updateKeyCommand)
        {
            // Direction and action go out together: CombineOutput adds a movement entry when velX
            // is non-zero and a button entry when inputEvent is not MOVEMENT.
            CombineOutput(velX, _playerType, buttonPower, inputEvent);
        }
    }

    /// <summary>
    /// Same summing as ProcessKeyDown for held keys; a held action key yields a hold event only
    /// when it is the latched one, so holding the second action key does nothing.
    /// </summary>
    void ProcessKeyPress(Hashtable _inputHashTable, PlayerSlot _playerType)
    {
        List<KeyCode> keyDown = (List<KeyCode>)_inputHashTable[KeyEvent.KEY_HOLD];

        KeyBoardDataClass keyBoardDataClass = (KeyBoardDataClass)(hotkeyTable[_playerType]);
        Vector2 velX = default(Vector2);
        float buttonPower = 0;
        InputEvent inputEvent = InputEvent.MOVEMENT;
        bool updateKeyCommand = false;

        for (int i = 0; i < keyDown.Count; i++)
        {
            if (keyDown[i] == keyBoardDataClass.MoveUp)
            {
                velX += new Vector2(0, 1); updateKeyCommand = true;
            }
            else if (keyDown[i] == keyBoardDataClass.MoveDown)
            {
                velX += new Vector2(0, -1); updateKeyCommand = true;
            }
            else if (keyDown[i] == keyBoardDataClass.MoveLeft)
            {
                velX += new Vector2(-1, 0); updateKeyCommand = true;
            }
            else if (keyDown[i] == keyBoardDataClass.MoveRight)
            {
                velX += new Vector2(1, 0); updateKeyCommand = true;
            }
            else if (keyDown[i] == keyBoardDataClass.Action1)
            {
                if (firstEnterActionEvent == InputEvent.STRONG_BUTTON)
                {
                    buttonPower = 1;
                    inputEvent = InputEvent.STRONG_BUTTON_HOLD; updateKeyCommand = true;
                }
            }
            else if (keyDown[i] == keyBoardDataClass.Action2)
            {
                if (firstEnterActionEvent == InputEvent.WEAK_BUTTON)
                {
                    buttonPower = 1;
                    inputEvent = InputEvent.WEAK_BUTTON_HOLD; updateKeyCommand = true;
                }
            }
        }
        if (updateKeyCommand)
        {
            CombineOutput(velX, _playerType, buttonPower, inputEvent);
        }

    }

    /// <summary>
    /// Releasing the latched action key emits its up event and resets the latch to NONE so either
    /// action can start again. Zero velocity is passed, so released movement keys add no entry.
    /// </summary>
    void ProcessKeyUp(Hashtable _inputHashTable, PlayerSlot _playerType)
    {
        List<KeyCode> keyDown = (List<KeyCode>)_inputHashTable[KeyEvent.KEY_UP];

        KeyBoardDataClass keyBoardDataClass = (KeyBoardDataClass)(hotkeyTable[_playerType]);
        Vector2 velX = default(Vector2);
        float buttonPower = 0;
        InputEvent inputEvent = InputEvent.MOVEMENT;
        bool updateKeyCommand = false;

        for (int i = 0; i < keyDown.Count; i++)
        {
            if (keyDown[i] == keyBoardDataClass.MoveUp)
            {
                velX += new Vector2(0, 1); updateKeyCommand = true;
            }
            else if (keyDown[i] == keyBoardDataClass.MoveDown)
            {
                velX += new Vector2(0, -1); updateKeyCommand = true;
            }
            else if (keyDown[i] == keyBoardDataClass.MoveLeft)
            {
                velX += new Vector2(-1, 0); updateKeyCommand = true;
            }
            else if (keyDown[i] == keyBoardDataClass.MoveRight)
            {
                velX += new Vector2(1, 0); updateKeyCommand = true;
            }
            else if (keyDown[i] == keyBoardDataClass.Action1)
            {
                if (firstEnterActionEvent == InputEvent.STRONG_BUTTON)
                {
                    buttonPower = 1;
                    inputEvent = InputEvent.STRONG_BUTTON_UP;
                    firstEnterActionEvent = InputEvent.NONE;
                    updateKeyCommand = true;
                }
            }
            else if (keyDown[i] == keyBoardDataClass.Action2)
            {
                if (firstEnterActionEvent == InputEvent.WEAK_BUTTON)
                {
                    buttonPower = 1;
                    inputEvent = InputEvent.WEAK_BUTTON_UP;
                    firstEnterActionEvent = InputEvent.NONE;
                    updateKeyCommand = true;
                }
            }
        }
        if (updateKeyCommand)
        {
            CombineOutput(Vector2.zero, _playerType, buttonPower, inputEvent);
        }
    }
    /// <summary>
    /// Publishes each non-empty buffer under its event key; the lists themselves are stored, not
    /// copies. Update clears the table just before, so the Add branch is the usual path, and an
    /// empty buffer leaves its key absent.
    /// </summary>
    void FinalOutput()
    {
        if (iDataMovement.Count > 0)
        {
            if (!commandList.ContainsKey(InputEvent.MOVEMENT))
            {
                commandList.Add(InputEvent.MOVEMENT, iDataMovement);
            }
            else
            {
                commandList[InputEvent.MOVEMENT] = iDataMovement;
            }
        }

        if (iDataStrongDown.Count > 0)
        {
            if (!commandList.ContainsKey(InputEvent.STRONG_BUTTON_DOWN))
            {
                commandList.Add(InputEvent.STRONG_BUTTON_DOWN, iDataStrongDown);
            }
            else
            {
                commandList[InputEvent.STRONG_BUTTON_DOWN] = iDataStrongDown;
            }
        }
        if (iDataStrongHold.Count > 0)
        {
            if (!commandList.ContainsKey(InputEvent.STRONG_BUTTON_HOLD))
            {
                commandList.Add(InputEvent.STRONG_BUTTON_HOLD, iDataStrongHold);
            }
            else
            {
                commandList[InputEvent.STRONG_BUTTON_HOLD] = iDataStrongHold;
            }
        }
        if (iDataStrongUp.Count > 0)
        {
            if (!commandList.ContainsKey(InputEvent.STRONG_BUTTON_UP))
            {
                commandList.Add(InputEvent.STRONG_BUTTON_UP, iDataStrongUp);
            }
            else
            {
                commandList[InputEvent.STRONG_BUTTON_UP] = iDataStrongUp;
            }
        }
        if (iDataWeakDown.Count > 0)
        {
            if (!commandList.ContainsKey(InputEvent.WEAK_BUTTON_DOWN))
            {
                commandList.Add(InputEvent.WEAK_BUTTON_DOWN, iDataWeakDown);
            }
            else
            {
                commandList[InputEvent.WEAK_BUTTON_DOWN] = iDataWeakDown;
            }
        }
        if (iDataWeakHold.Count > 0)
        {
            if (!commandList.ContainsKey(InputEvent.WEAK_BUTTON_HOLD))
            {
                commandList.Add(InputEvent.WEAK_BUTTON_HOLD, iDataWeakHold);
            }
            else
            {
                commandList[InputEvent.WEAK_BUTTON_HOLD] = iDataWeakHold;
            }
        }
        if (iDataWeakUp.Count > 0)
        {
            if (!commandList.ContainsKey(InputEvent.WEAK_BUTTON_UP))
            {
                commandList.Add(InputEvent.WEAK_BUTTON_UP, iDataWeakUp);
            }
            else
            {
                commandList[InputEvent.WEAK_BUTTON_UP] = iDataWeakUp;
            }
        }
    }

    /// <summary>
    /// Splits one call into up to two entries: a MOVEMENT entry carrying the velocity when it is
    /// non-zero, and a button entry carrying _value for any other event. Only the six down, hold
    /// and up kinds are buffered.
    /// </summary>
    void CombineOutput(Vector2 _velocity, PlayerSlot _playerType, float _value, InputEvent _inputEvent)
    {
        if (_velocity != Vector2.zero)
        {
            InputData iDataVelocity = new InputData();
            iDataVelocity.player = _playerType;
            iDataVelocity.inputEvent = InputEvent.MOVEMENT;
            iDataVelocity.inputData = _velocity;
            iDataMovement.Add(iDataVelocity);
        }

        if (_inputEvent != InputEvent.MOVEMENT)
        {
            InputData iDataEvents = new InputData();
            iDataEvents.player = _playerType;
            iDataEvents.inputEvent = _inputEvent;
            iDataEvents.inputData = _value;

            if (_inputEvent == InputEvent.STRONG_BUTTON_DOWN)
            {
                iDataStrongDown.Add(iDataEvents);
            }
            if (_inputEvent == InputEvent.STRONG_BUTTON_HOLD)
            {
                iDataStrongHold.Add(iDataEvents);
            }
            if (_inputEvent == InputEvent.STRONG_BUTTON_UP)
            {
                iDataStrongUp.Add(iDataEvents);
            }
            if (_inputEvent == InputEvent.WEAK_BUTTON_DOWN)
            {
                iDataWeakDown.Add(iDataEvents);
            }
            if (_inputEvent == InputEvent.WEAK_BUTTON_HOLD)
            {
                iDataWeakHold.Add(iDataEvents);
            }
            if (_inputEvent == InputEvent.WEAK_BUTTON_UP)
            {
                iDataWeakUp.Add(iDataEvents);
            }


        }


    }


}
