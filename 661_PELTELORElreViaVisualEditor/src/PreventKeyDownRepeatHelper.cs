using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// This class helps to prevent the automatic keyDown repetition, based on the windows system.
	/// </summary>
	/// <remarks>
	/// Foreach KeyDown event call <see cref="IsValidKeyDown"/> and handle the key only if the function returns true.
	/// <para/>Make sure to only check one key at once.
	/// </remarks>
	internal class PreventKeyDownRepeatHelper
	{
		/// <summary>
		/// Checks the <paramref name="key"/> against the last one.
		/// </summary>
		/// <param name="key">the current key</param>
		/// <remarks>
		/// Call this on KeyDown event. <br/>
		/// Make sure to only check one key at once.
		/// </remarks>
		/// <returns>true if the key is OK</returns>
		public bool IsValidKeyDown( System.Windows.Forms.Keys key )
		{
			// Tracks a single key: pressing a different key makes that one current, and the
			// earlier one is no longer followed.
			bool bValid = false;

			if ( key != _currentlyDownKey )
			{
				// new key pressed
				_currentlyDownKey = key;
				_bNewlyDown = true;

				// The first KeyDown of a key is always accepted.
				bValid = true;
			}
			else if ( _bNewlyDown )
			{
				// got same key in a row
				int dwNow = Environment.TickCount;
				// Still inside the first auto-repeat delay: repeats are always rejected here.
				// KeyboardDelay 0..3 gives 230 to 920 ms. The time is measured from the previous
				// call, not from the first press.
				if ( dwNow - _TicksKeyDown > 230 * ( SystemInformation.KeyboardDelay + 1 ) ) // I've seen: KeyDelay==2 -> SystemInformation.KeyboardDelay==0
				{
					// user sets the timeout
					_bNewlyDown = false;
					// ignore button press
					bValid = false;
				}
			}
			else
			{
				// got same key again
				int dwNow = Environment.TickCount;
				// After the delay, a repeat counts only if more than 300 ms passed since the
				// previous call; auto-repeat events arrive faster than this.
				if ( dwNow - _TicksKeyDown > 300 )
				{
					bValid = true;
				}
			}

			// Updated on every call, including rejected ones, so a held key keeps pushing the
			// reference time forward.
			_TicksKeyDown = Environment.TickCount;

			return bValid;
		}

		/// <summary>
		/// Notifies this instance, that a key is released.
		/// </summary>
		/// <param name="key">the released key</param>
		public void NotifyKeyUp( System.Windows.Forms.Keys key )
		{
			// A release of another key leaves the tracked key unchanged.
			if ( key == _currentlyDownKey )
			{
				_currentlyDownKey = System.Windows.Forms.Keys.None;
				_bNewlyDown = false;
			}
		}

		#region Privates

		private Keys _currentlyDownKey;
		private bool _bNewlyDown;
		private int _TicksKeyDown;

		#endregion Privates
	}
}
