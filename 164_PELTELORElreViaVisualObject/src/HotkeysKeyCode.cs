using System;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Specifies the available extended key codes that shall be used to
	/// specify hotkeys.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedEnum()]
	public enum HotkeysKeyCode 
	{
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		InvalidKeyCode       = -1,
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Back                 = 8,
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Tab                  = 9,
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Return               = 13,
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Pause                = 19,
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Escape               = 27,
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Space                = 32,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Prior                = 33,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Next                 = 34,
   	 	/// <exclude />
   	 	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		End                  = 35,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Home                 = 36,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Left                 = 37,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Up                   = 38,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Right                = 39,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Down                 = 40,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Print                = 42,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Insert               = 45,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Delete               = 46,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Num_0                = 48,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Num_9                = Num_0+9,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Char_A               = 65,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Char_Z               = Char_A+('Z'-'A'),
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Numpad0              = 96,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Numpad1              = 97,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Numpad2              = 98,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Numpad3              = 99,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Numpad4              = 100,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Numpad5              = 101,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Numpad6              = 102,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Numpad7              = 103,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Numpad8              = 104,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Numpad9              = 105,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Multiply             = 106,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Add                  = 107,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Separator            = 108,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Subtract             = 109,
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Decimal              = 110,
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Divide               = 111,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
    	F1                   = 112,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
    	F2                   = 113,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
    	F3                   = 114,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
    	F4                   = 115,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
    	F5                   = 116,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
    	F6                   = 117,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
    	F7                   = 118,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
    	F8                   = 119,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
    	F9                   = 120,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
    	F10                  = 121,
   	 	/// <exclude />
   	 	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
    	F11                  = 122,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
    	F12                  = 123,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
    	F13                  = 124,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
    	F14                  = 125,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
    	F15                  = 126,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
    	F16                  = 127,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
    	F17                  = 128,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
    	F18                  = 129,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
    	F19                  = 130,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
    	F20                  = 131,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
    	F21                  = 132,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
    	F22                  = 133,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
    	F23                  = 134,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
    	F24                  = 135,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
    	F25                  = 136,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
    	F26                  = 137,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
    	F27                  = 138,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
    	F28                  = 139,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
    	F29                  = 140,
    	/// <exclude />
    	[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
    	F30                  = 141,

		/// <summary>
		/// First KeyVal at which extended KeyCode IDs can start.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		ExtensibleStart = 0x100,

		/// <summary>
		/// Last KeyVal at which extended KeyCode IDs can end.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		ExtensibleEnd = 0x1FF
	}
}
