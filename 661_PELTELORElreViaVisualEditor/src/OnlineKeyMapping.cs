using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// This utility class is responsible for mapping windows system keys to VisualObject.Hotkeys.
	/// </summary>
	public class OnlineKeyMapping
	{
		/// <summary>
		/// Returns 0 for every key that is not listed. The key must come without modifier bits,
		/// since a combined value falls outside the ranges and the cases below.
		/// </summary>
		internal static uint MapKey(Keys key)
		{
			HotkeysKeyCode iMapped;
			// The offset arithmetic needs KEY0..KEY9 and KEYA..KEYZ to be consecutive in
			// HotkeysKeyCode, as Keys.D0..D9 and Keys.A..Z are.
			if (key >= Keys.D0 && key <= Keys.D9)
				iMapped = HotkeysKeyCode.KEY0 + ((int)key - (int)Keys.D0);
			else if (key >= Keys.A && key <= Keys.Z)
				iMapped = HotkeysKeyCode.KEYA + ((int)key - (int)Keys.A);
			else
			{
				switch (key)
				{
					case Keys.Back:
						iMapped = HotkeysKeyCode.VKEY_BACK;
						break;
					case Keys.Tab:
						iMapped = HotkeysKeyCode.VKEY_TAB;
						break;
					case Keys.Return:
						iMapped = HotkeysKeyCode.VKEY_RETURN;
						break;
					case Keys.Pause:
						iMapped = HotkeysKeyCode.VKEY_PAUSE;
						break;
					case Keys.Escape:
						iMapped = HotkeysKeyCode.VKEY_ESCAPE;
						break;
					case Keys.Space:
						iMapped = HotkeysKeyCode.VKEY_SPACE;
						break;
					case Keys.Prior:
						iMapped = HotkeysKeyCode.VKEY_PRIOR;
						break;
					case Keys.Next:
						iMapped = HotkeysKeyCode.VKEY_NEXT;
						break;
					case Keys.End:
						iMapped = HotkeysKeyCode.VKEY_END;
						break;
					case Keys.Home:
						iMapped = HotkeysKeyCode.VKEY_HOME;
						break;
					case Keys.Left:
						iMapped = HotkeysKeyCode.VKEY_LEFT;
						break;
					case Keys.Up:
						iMapped = HotkeysKeyCode.VKEY_UP;
						break;
					case Keys.Right:
						iMapped = HotkeysKeyCode.VKEY_RIGHT;
						break;
					case Keys.Down:
						iMapped = HotkeysKeyCode.VKEY_DOWN;
						break;
					case Keys.Print:
						iMapped = HotkeysKeyCode.VKEY_PRINT;
						break;
					case Keys.Insert:
						iMapped = HotkeysKeyCode.VKEY_INSERT;
						break;
					case Keys.Delete:
						iMapped = HotkeysKeyCode.VKEY_DELETE;
						break;
					case Keys.NumPad0:
						iMapped = HotkeysKeyCode.VKEY_NUMPAD0;
						break;
					case Keys.NumPad1:
						iMapped = HotkeysKeyCode.VKEY_NUMPAD1;
						break;
					case Keys.NumPad2:
						iMapped = HotkeysKeyCode.VKEY_NUMPAD2;
						break;
					case Keys.NumPad3:
						iMapped = HotkeysKeyCode.VKEY_NUMPAD3;
						break;
					case Keys.NumPad4:
						iMapped = HotkeysKeyCode.VKEY_NUMPAD4;
						break;
					case Keys.NumPad5:
						iMapped = HotkeysKeyCode.VKEY_NUMPAD5;
						break;
					case Keys.NumPad6:
						iMapped = HotkeysKeyCode.VKEY_NUMPAD6;
						break;
					case Keys.NumPad7:
						iMapped = HotkeysKeyCode.VKEY_NUMPAD7;
						break;
					case Keys.NumPad8:
						iMapped = HotkeysKeyCode.VKEY_NUMPAD8;
						break;
					case Keys.NumPad9:
						iMapped = HotkeysKeyCode.VKEY_NUMPAD9;
						break;
					case Keys.Multiply:
						iMapped = HotkeysKeyCode.VKEY_MULTIPLY;
						break;
					case Keys.Add:
						iMapped = HotkeysKeyCode.VKEY_ADD;
						break;
					case Keys.Separator:
						iMapped = HotkeysKeyCode.VKEY_SEPARATOR;
						break;
					case Keys.Subtract:
						iMapped = HotkeysKeyCode.VKEY_SUBTRACT;
						break;
					case Keys.Decimal:
						iMapped = HotkeysKeyCode.VKEY_DECIMAL;
						break;
					case Keys.Divide:
						iMapped = HotkeysKeyCode.VKEY_DIVIDE;
						break;
					case Keys.F1:
						iMapped = HotkeysKeyCode.VKEY_F1;
						break;
					case Keys.F2:
						iMapped = HotkeysKeyCode.VKEY_F2;
						break;
					case Keys.F3:
						iMapped = HotkeysKeyCode.VKEY_F3;
						break;
					case Keys.F4:
						iMapped = HotkeysKeyCode.VKEY_F4;
						break;
					case Keys.F5:
						iMapped = HotkeysKeyCode.VKEY_F5;
						break;
					case Keys.F6:
						iMapped = HotkeysKeyCode.VKEY_F6;
						break;
					case Keys.F7:
						iMapped = HotkeysKeyCode.VKEY_F7;
						break;
					case Keys.F8:
						iMapped = HotkeysKeyCode.VKEY_F8;
						break;
					case Keys.F9:
						iMapped = HotkeysKeyCode.VKEY_F9;
						break;
					case Keys.F10:
						iMapped = HotkeysKeyCode.VKEY_F10;
						break;
					case Keys.F11:
						iMapped = HotkeysKeyCode.VKEY_F11;
						break;
					case Keys.F12:
						iMapped = HotkeysKeyCode.VKEY_F12;
						break;
					case Keys.F13:
						iMapped = HotkeysKeyCode.VKEY_F13;
						break;
					case Keys.F14:
						iMapped = HotkeysKeyCode.VKEY_F14;
						break;
					case Keys.F15:
						iMapped = HotkeysKeyCode.VKEY_F15;
						break;
					case Keys.F16:
						iMapped = HotkeysKeyCode.VKEY_F16;
						break;
					case Keys.F17:
						iMapped = HotkeysKeyCode.VKEY_F17;
						break;
					case Keys.F18:
						iMapped = HotkeysKeyCode.VKEY_F18;
						break;
					case Keys.F19:
						iMapped = HotkeysKeyCode.VKEY_F19;
						break;
					case Keys.F20:
						iMapped = HotkeysKeyCode.VKEY_F20;
						break;
					case Keys.F21:
						iMapped = HotkeysKeyCode.VKEY_F21;
						break;
					case Keys.F22:
						iMapped = HotkeysKeyCode.VKEY_F22;
						break;
					case Keys.F23:
						iMapped = HotkeysKeyCode.VKEY_F23;
						break;
					case Keys.F24:
						iMapped = HotkeysKeyCode.VKEY_F24;
						break;
					// Keys with no runtime hotkey code map to 0.
					default:
						iMapped = 0;
						break;
				}
			}

			return (uint)iMapped;
		}

		/// <summary>
		/// Only Alt, Control and Shift are mapped; all other bits of modifiers are ignored.
		/// </summary>
		internal static uint MapModifieres(Keys modifiers)
		{
			HotkeyModifiers iMapped = 0;

			if ((modifiers & Keys.Alt) != 0)
				iMapped |= HotkeyModifiers.MODIFIER_ALT;
			if ((modifiers & Keys.Control) != 0)
				iMapped |= HotkeyModifiers.MODIFIER_CTRL;
			if ((modifiers & Keys.Shift) != 0)
				iMapped |= HotkeyModifiers.MODIFIER_SHIFT;

			return (uint)iMapped;
		}
	}
}
