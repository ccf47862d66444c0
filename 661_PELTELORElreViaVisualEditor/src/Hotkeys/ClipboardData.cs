using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
	/// <summary>
	/// A helper object used when copying/pasting hotkeys.
	/// </summary>
	[TypeGuid("{1691AF7C-9A4C-4c39-A685-0AFD45C0CA75}")]
	[StorageVersion("3.3.1.0")]
	public class ClipboardData : PELTELOR.ElreVia.Core.Objects.GenericObject2
	{
		/// <summary>
		/// Keyword for serialization.
		/// </summary>
		public const string Keyword = "Hotkeys";

		/// <summary>
		/// Constructor.
		/// </summary>
		public ClipboardData()
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public ClipboardData(IHotkeyInput[] hotkeys)
		{
			if (hotkeys == null)
				throw new ArgumentNullException("hotkeys");
			// The caller's array is kept by reference; later changes to it show up in Hotkeys.
			_hotkeys = hotkeys;
		}

		/// <summary>
		/// The hotkeys to be pasted.
		/// </summary>
		public IHotkeyInput[] Hotkeys
		{
			get
			{
				return _hotkeys;
			}
		}
		
		/// <summary>
		/// Serialization reads and writes through this object[] view; the getter copies so the
		/// stored array is separate from _hotkeys.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Reference)]
		[StorageVersionAttribute("3.3.1.0")]
		[DefaultSerialization(ClipboardData.Keyword)]
		private object[] HotkeysToStore
		{
			get 
			{
				object[] ret = new object[_hotkeys.Length];
				Array.Copy(_hotkeys, ret, _hotkeys.Length);
				return ret;
			}
			
			set 
			{
				// The setter rebuilds a typed array; Array.Copy throws if an element is not an
				// IHotkeyInput.
				_hotkeys = new IHotkeyInput[value.Length];
				Array.Copy(value, _hotkeys, value.Length);
			}
		}
		
		private IHotkeyInput[]	_hotkeys;
	}
}
