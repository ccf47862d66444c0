/*
 * Translates Windows Forms key data into the unsigned codes of the visual object hotkey enums.
 * MapKey handles a single key code, and MapModifieres handles the modifier bits. Neither method
 * keeps state, so they can be called in any order.
 */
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
		/// Returns the HotkeysKeyCode for one key as uint, or 0 when the key has no mapping. Pass
		/// the bare key code: a value carrying modifier bits, such as Keys.A combined with
		/// Keys.Shift, lies above Keys.Z and matches no case, so it yields 0.
		/// </summary>
		internal static uint MapKey(Keys key)
		{
			HotkeysKeyCode iMapped;
			// Digits and letters are contiguous runs in Keys and are mapped by offset rather than
			// by case. For example, Keys.D3 is Keys.D0 plus 3, so it becomes Num_0 plus 3.
			if (key >= Keys.D0 && key <= Keys.D9)
				iMapped = HotkeysKeyCode.Num_0 + ((int)key - (int)Keys.D0);
			else if (key >= Keys.A && key <= Keys.Z)
				iMapped = HotkeysKeyCode.Char_A + ((int)key - (int)Keys.A);
			else
			{
				// The remaining keys are mapped one to one. Any key not listed falls through to 0.
				switch (key)
				{
					case Keys.Back:
						iMapped = HotkeysKeyCode.Back;
						break;
					case Keys.Tab:
						iMapped = HotkeysKeyCode.Tab;
						break;
					// Keys.Enter has the same value as Keys.Return, so it also lands here.
					case Keys.Return:
						iMapped = HotkeysKeyCode.Return;
						break;
					case Keys.Pause:
						iMapped = HotkeysKeyCode.Pause;
						break;
					case Keys.Escape:
						iMapped = HotkeysKeyCode.Escape;
						break;
					case Keys.Space:
						iMapped = HotkeysKeyCode.Space;
						break;
					// Keys.PageUp and Keys.PageDown share the values of Keys.Prior and Keys.Next,
					// so they map through these two cases.
					case Keys.Prior:
						iMapped = HotkeysKeyCode.Prior;
						break;
					case Keys.Next:
						iMapped = HotkeysKeyCode.Next;
						break;
					case Keys.End:
						iMapped = HotkeysKeyCode.End;
						break;
					case Keys.Home:
						iMapped = HotkeysKeyCode.Home;
						break;
					case Keys.Left:
						iMapped = HotkeysKeyCode.Left;
						break;
					case Keys.Up:
						iMapped = HotkeysKeyCode.Up;
						break;
					case Keys.Right:
						iMapped = HotkeysKeyCode.Right;
						break;
					case Keys.Down:
						iMapped = HotkeysKeyCode.Down;
						break;
					case Keys.Print:
						iMapped = HotkeysKeyCode.Print;
						break;
					case Keys.Insert:
						iMapped = HotkeysKeyCode.Insert;
						break;
					case Keys.Delete:
						iMapped = HotkeysKeyCode.Delete;
						break;
					case Keys.NumPad0:
						iMapped = HotkeysKeyCode.Numpad0;
						break;
					case Keys.NumPad1:
						iMapped = HotkeysKeyCode.Numpad1;
						break;
					case Keys.NumPad2:
						iMapped = HotkeysKeyCode.Numpad2;
						break;
					case Keys.NumPad3:
						iMapped = HotkeysKeyCode.Numpad3;
						break;
					case Keys.NumPad4:
						iMapped = HotkeysKeyCode.Numpad4;
						break;
					case Keys.NumPad5:
						iMapped = HotkeysKeyCode.Numpad5;
						break;
					case Keys.NumPad6:
						iMapped = HotkeysKeyCode.Numpad6;
						break;
					case Keys.NumPad7:
						iMapped = HotkeysKeyCode.Numpad7;
						break;
					case Keys.NumPad8:
						iMapped = HotkeysKeyCode.Numpad8;
						break;
					case Keys.NumPad9:
						iMapped = HotkeysKeyCode.Numpad9;
						break;
					case Keys.Multiply:
						iMapped = HotkeysKeyCode.Multiply;
						break;
					case Keys.Add:
						iMapped = HotkeysKeyCode.Add;
						break;
					case Keys.Separator:
						iMapped = HotkeysKeyCode.Separator;
						break;
					case Keys.Subtract:
						iMapped = HotkeysKeyCode.Subtract;
						break;
					case Keys.Decimal:
						iMapped = HotkeysKeyCode.Decimal;
						break;
					case Keys.Divide:
						iMapped = HotkeysKeyCode.Divide;
						break;
					case Keys.F1:
						iMapped = HotkeysKeyCode.F1;
						break;
					case Keys.F2:
						iMapped = HotkeysKeyCode.F2;
						break;
					case Keys.F3:
						iMapped = HotkeysKeyCode.F3;
						break;
					case Keys.F4:
						iMapped = HotkeysKeyCode.F4;
						break;
					case Keys.F5:
						iMapped = HotkeysKeyCode.F5;
						break;
					case Keys.F6:
						iMapped = HotkeysKeyCode.F6;
						break;
					case Keys.F7:
						iMapped = HotkeysKeyCode.F7;
						break;
					case Keys.F8:
						iMapped = HotkeysKeyCode.F8;
						break;
					case Keys.F9:
						iMapped = HotkeysKeyCode.F9;
						break;
					case Keys.F10:
						iMapped = HotkeysKeyCode.F10;
						break;
					case Keys.F11:
						iMapped = HotkeysKeyCode.F11;
						break;
					case Keys.F12:
						iMapped = HotkeysKeyCode.F12;
						break;
					case Keys.F13:
						iMapped = HotkeysKeyCode.F13;
						break;
					case Keys.F14:
						iMapped = HotkeysKeyCode.F14;
						break;
					case Keys.F15:
						iMapped = HotkeysKeyCode.F15;
						break;
					case Keys.F16:
						iMapped = HotkeysKeyCode.F16;
						break;
					case Keys.F17:
						iMapped = HotkeysKeyCode.F17;
						break;
					case Keys.F18:
						iMapped = HotkeysKeyCode.F18;
						break;
					case Keys.F19:
						iMapped = HotkeysKeyCode.F19;
						break;
					case Keys.F20:
						iMapped = HotkeysKeyCode.F20;
						break;
					case Keys.F21:
						iMapped = HotkeysKeyCode.F21;
						break;
					case Keys.F22:
						iMapped = HotkeysKeyCode.F22;
						break;
					case Keys.F23:
						iMapped = HotkeysKeyCode.F23;
						break;
					case Keys.F24:
						iMapped = HotkeysKeyCode.F24;
						break;
					// Unmapped keys, including modifier-only keys such as Keys.ShiftKey, give 0
					// instead of throwing.
					default:
						iMapped = 0;
						break;
				}
			}

			// The enum is widened to uint so that callers receive a plain numeric code.
			return (uint)iMapped;
		}

		/// <summary>
		/// Tests the Alt, Control and Shift flag bits independently and ORs in the matching
		/// HotkeyModifiers flag for each one set. For example, Keys.Control | Keys.Shift gives
		/// Control | Shift, and a value with none of the three gives 0.
		/// </summary>
		internal static uint MapModifieres(Keys modifiers)
		{
			HotkeyModifiers iMapped = 0;

			// Each test masks a single flag, so the key code bits in the same value are ignored
			// here.
			if ((modifiers & Keys.Alt) != 0)
				iMapped |= HotkeyModifiers.Alt;
			if ((modifiers & Keys.Control) != 0)
				iMapped |= HotkeyModifiers.Control;
			if ((modifiers & Keys.Shift) != 0)
				iMapped |= HotkeyModifiers.Shift;

			return (uint)iMapped;
		}
	}
}
