/*
 * Records a modification stamp: Update sets the local time and increments a counter, and two
 * instances are equal only when both time and count match.
 */
using System;

namespace PELTELOR.ElreVia.ObjectManager
{
	internal class LastChange
	{
		/// <summary>
		/// Starts at DateTime.MinValue with count zero until the first Update.
		/// </summary>
		private DateTime _dtTime = DateTime.MinValue;
		private int      _nModCount;

		internal DateTime Time
		{
			get
			{
				return _dtTime;
			}
		}

		internal int ModCount
		{
			get
			{
				return _nModCount;
			}
		}

		internal void Update()
		{
			_dtTime = DateTime.Now;

			_nModCount++;
		}


		#region overwrites

		public override bool Equals(object obj)
		{
			var other = obj as LastChange;
			return other != null && this.Time == other.Time && this.ModCount == other.ModCount;
		}

		public override int GetHashCode()
		{
			return _dtTime.GetHashCode() ^ _nModCount.GetHashCode();
		}

		#endregion
	}
}
