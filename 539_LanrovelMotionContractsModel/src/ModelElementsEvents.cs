/*
 * Defines event data for model element notifications. RangeChangedEventArgs fixes a start index,
 * an end index and a completion flag at construction. StateEventArgs fixes only IsEnabled there
 * and leaves Index and Mode settable afterwards.
 */
namespace Lanrovel.Motion.Contracts.Model
{
	public class RangeChangedEventArgs : System.EventArgs
	{
		private int startIndex;
		private int endIndex;
		private bool isComplete;

		/// <summary>
		/// No check ties startIndex to endIndex; both are stored as given.
		/// </summary>
		public RangeChangedEventArgs(int startIndex, int endIndex, bool isComplete)
		{
			this.StartIndex = startIndex;
			this.EndIndex = endIndex;
			this.IsComplete = isComplete;
		}

		public int StartIndex
		{
			get { return startIndex; }
			private set { startIndex = value; }
		}

		public int EndIndex
		{
			get { return endIndex; }
			private set { endIndex = value; }
		}

		public bool IsComplete
		{
			get { return isComplete; }
			private set { isComplete = value; }
		}
	}

	public class StateEventArgs : System.EventArgs
	{
		private int index;
		private ContinuityKind mode;
		private bool isEnabled;

		public int Index
		{
			get { return index; }
			set { index = value; }
		}

		public ContinuityKind Mode
		{
			get { return mode; }
			set { mode = value; }
		}

		/// <summary>
		/// Index and Mode keep their defaults, zero and the default ContinuityKind, until a caller
		/// sets them.
		/// </summary>
		public StateEventArgs(bool isEnabled)
		{
			this.IsEnabled = isEnabled;
		}

		public bool IsEnabled
		{
			get { return isEnabled; }
			private set { isEnabled = value; }
		}
	}
}
