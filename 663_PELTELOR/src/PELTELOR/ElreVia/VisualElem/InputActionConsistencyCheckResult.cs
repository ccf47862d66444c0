/*
 * Holds one consistency-check finding for an input action (message, severity, position, action
 * number and a duplicate-avoidance flag), set in the constructor and exposed through get-only
 * properties.
 */
#region Using
using PELTELOR.ElreVia.Core.Messages;
#endregion

namespace PELTELOR.ElreVia.VisualElem
{
	internal sealed class InputActionConsistencyCheckResult : IInputActionConsistencyCheckResult
	{
		private string _stMessage;
		private Severity _eSeverity;
		private long _lPosition;
		private int _iActionNr;
		private bool _bAvoidDuplicates;
		
		/// <summary>
		/// Stores each argument as given with no validation, so a null message or any position
		/// value passes through unchanged to the getters.
		/// </summary>
		internal InputActionConsistencyCheckResult(string stMessage, Severity eSeverity, long lPosition, int iActionNr, bool bAvoidDuplicates)
		{
			_stMessage = stMessage;
			_eSeverity = eSeverity;
			_lPosition = lPosition;
			_iActionNr = iActionNr;
			_bAvoidDuplicates = bAvoidDuplicates;
		}

		public string Message 
		{ 
			get 
			{
				return _stMessage;
			}
		}
		
		public Severity Severity 
		{
			get 
			{
				return _eSeverity;
			}
		}
		
		public long Position
		{ 
			get 
			{
				return _lPosition;
			}
		}

		public int ActionNr 
		{
			get 
			{
				return _iActionNr;
			}
		}
		
		public bool AvoidDuplicates
		{
			get 
			{
				return _bAvoidDuplicates;
			}
		}
	}
}
