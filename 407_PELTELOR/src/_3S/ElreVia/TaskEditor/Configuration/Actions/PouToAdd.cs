using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;

namespace _3S.ElreVia.TaskEditor.Configuration.Actions
{
	/// <summary>
	/// Helper class defining a POU to add.</summary>
	internal sealed class PouToAdd
	{
		#region -----+----- fields -----+-----

		/// <summary>
		/// Table row the call is added at; set once in the constructor and used for the description
		/// and the returned editor position.
		/// </summary>
		private int _iPosition;
		private string _stPOUName;

		/// <summary>
		/// Stays null until the first redo, which stores the call object the performer returns.
		/// </summary>
		private IPouObject _pou;

		#endregion // fields

		#region -----+----- constructors -----+-----

		/// <summary>
		/// Constructor for POU to add.</summary>
		/// <param name="iPosition">Position.</param>
		/// <param name="stPOUName">POU name.</param>
		internal PouToAdd(int iPosition, string stPOUName)
		{
			_iPosition = iPosition;
			_stPOUName = stPOUName;
		}
		#endregion // constructors

		#region -----+----- properties -----+-----

		/// <summary>
		/// Position in table.</summary>
		internal int Position
		{
			get { return _iPosition; }
		}

		/// <summary>
		/// Name of POU.</summary>
		internal string POUName
		{
			get { return _stPOUName; }
		}

		/// <summary>
		///  Created POU Call.</summary>
		internal IPouObject POU
		{
			get { return _pou; }
			// Set by each redo, so after several redos it holds the object from the last one.
			set { _pou = value; }
		}
		#endregion // properties
	}
}
