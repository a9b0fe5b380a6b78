using UnityEngine;

// All data which are required for VirtualButtom mapping
class ButtonDataClass
{
	public ButtonDataClass()
	{
	}

	public VirtualButton StrongButton { get; set; }
	public VirtualButton WeakButton { get; set; }
}
