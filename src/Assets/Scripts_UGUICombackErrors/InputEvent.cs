public enum InputEvent
{
	NONE = 0,
	MOVEMENT,
	STRONG_BUTTON,
	STRONG_BUTTON_DOWN,
	STRONG_BUTTON_HOLD,
	STRONG_BUTTON_UP,
	WEAK_BUTTON,
	WEAK_BUTTON_DOWN,
	WEAK_BUTTON_HOLD,
	WEAK_BUTTON_UP
}

// Keys of the input tables that KeyBoard, VirtualJoypad and VirtualButton hand to InputManager.
public enum KeyEvent
{
	KEY_DOWN,
	KEY_HOLD,
	KEY_UP
}

public enum TouchEvent
{
	TOUCH_BEGIN,
	TOUCH_HOLD,
	TOUCH_END
}

public enum VButtonEvent
{
	BUTTON_DOWN,
	BUTTON_UP
}

public enum VButtonKey
{
	BUTTON_1,
	BUTTON_2
}
