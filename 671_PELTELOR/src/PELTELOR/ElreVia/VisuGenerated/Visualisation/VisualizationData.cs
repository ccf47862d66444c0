/*
 * Per-visualization state that the generated elements share. Lookup tables map each element object
 * to its top-level position, its id, its IVisualElem and its visualization. An
 * ElementErrorHandling instance turns messages and exceptions into codes and back. The object
 * tracks every online var ref and online expression handed to it, so that Dispose can release them
 * all. It also stores the current client id, which replaces the CURRENTCLIENTID placeholder in
 * variable names.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisuGenerated.Assignments;
using PELTELOR.ElreVia.VisuGenerated.Visualisation.VisualObject;

namespace PELTELOR.ElreVia.VisuGenerated.Visualisation
{
	[TypeGuidAttribute("{E5935BCE-6235-4547-B20C-888FB52A8F24}")]
	public sealed class VisualizationData
		: IVisualizationData5, IVisualizationData4, IVisualizationData3, IVisualizationData2, IVisualizationData, IDisposable

	{
		/// <summary>
		/// The four maps are keyed by the element object itself, so lookups need the same instance
		/// that was registered, unless the element type overrides equality.
		/// </summary>
		private Dictionary<IVisualElementIEC, int> _htTopLevelPositions = new Dictionary<IVisualElementIEC, int>();
		private Dictionary<IVisualElementIEC, int> _htIds = new Dictionary<IVisualElementIEC, int>();
		private Dictionary<IVisualElementIEC, IVisualElem> _htVisualElems = new Dictionary<IVisualElementIEC, IVisualElem>();
		private Dictionary<IVisualElementIEC, IVisualisationIEC> _htVisualisations = new Dictionary<IVisualElementIEC, IVisualisationIEC>();
		private ElementErrorHandling _errorHandling = new ElementErrorHandling();
		private IInputVariablesChecker _inputVariablesChecker = null;
		private IVisuStructClientData _currentClientData = null;
		private IVisualObjectSearchAlgorithms2 _visualObjectSearchAlgorithms2;
		private VisualizationErrorCheckManager _interfaceErrorChecks = new VisualizationErrorCheckManager();
		private List<IOnlineVarRef> _allOnlineVarRefs = new List<IOnlineVarRef>();
		private List<IOnlineExpression> _allOnlineExpressions = new List<IOnlineExpression>();
		private IOnlineVarRefCreateArgumentsFactory _onlineVarRefCreateArgumentsFactory;
		private IVisualizationStyle _visualizationStyle = null;
		private int _iCurrentClientID = -1;
		private readonly IElementCountCache _elementCountCache = new Visualisation.VisualObject.ElementCountCache();
		private const String CURRENTCLIENTID_PLACEHOLDER = "CURRENTCLIENTID";
		#region constructor
		public VisualizationData()
		{
			_visualObjectSearchAlgorithms2 = APEnvironment.CreateCachingVisualizationAlgorithmHelper();
		}
		#endregion
		#region IVisualizationData3 Members

		/// <summary>
		/// The first position stored for an element wins; later calls for the same element are
		/// ignored.
		/// </summary>
		internal void AddMapping(IVisualElementIEC visualElementIEC, int iTopLevelPosition)
		{
			if (!_htTopLevelPositions.ContainsKey(visualElementIEC))
			{
				_htTopLevelPositions.Add(visualElementIEC, iTopLevelPosition);
			}
		}

		internal void AddMappingId(IVisualElementIEC visualElementIEC, int iId)
		{
			if (!_htIds.ContainsKey(visualElementIEC))
			{
				_htIds.Add(visualElementIEC, iId);
			}
		}

		/// <summary>
		/// Unlike the other mapping methods, this one overwrites an existing entry, so the last
		/// IVisualElem set for an element is kept.
		/// </summary>
		public void AddMapping(IVisualElementIEC visualElementIEC, IVisualElem visualElem)
		{
			if (visualElementIEC == null)
			{
				throw new System.ArgumentNullException("visualElementIEC");
			}

			this._htVisualElems[visualElementIEC] = visualElem;
		}


		/// <summary>
		/// The first visualization stored for an element wins. A null element makes the dictionary
		/// throw ArgumentNullException.
		/// </summary>
		public void AddMapping(IVisualElementIEC visualElementIEC, IVisualisationIEC visualisationIEC)
		{
			if (!_htVisualisations.ContainsKey(visualElementIEC))
			{
				_htVisualisations.Add(visualElementIEC, visualisationIEC);
			}
		}

		/// <summary>
		/// The id map takes precedence over the top-level position map: an element mapped to id 4
		/// and position 2 returns 4. The result is -1 for null or unmapped elements.
		/// </summary>
		public int GetTopLevelPosition(IVisualElementIEC visualElementIEC)
		{
			int iTopLevelPosition = -1;
			if (visualElementIEC != null && _htIds.ContainsKey(visualElementIEC))
			{
				iTopLevelPosition = _htIds[visualElementIEC];
			}
			else
				if (visualElementIEC != null && _htTopLevelPositions.ContainsKey(visualElementIEC))
				{
					iTopLevelPosition = _htTopLevelPositions[visualElementIEC];
				}
			return iTopLevelPosition;
		}

		public IVisualElem GetVisualElem(IVisualElementIEC visualElementIEC)
		{
			IVisualElem visualElem = null;
			// Returns null for a null or unmapped element instead of throwing.
			if ((visualElementIEC != null) && _htVisualElems.ContainsKey(visualElementIEC))
			{
				visualElem = _htVisualElems[visualElementIEC];
			}
			return visualElem;
		}

		public IVisualisationIEC GetVisualization(IVisualElementIEC visualElementIEC)
		{
			IVisualisationIEC visualization = null;
			if ((visualElementIEC != null) && _htVisualisations.ContainsKey(visualElementIEC))
			{
				visualization = _htVisualisations[visualElementIEC];
			}
			return visualization;
		}

		public IInputVariablesChecker InputVariablesChecker
		{
			get
			{
				return this._inputVariablesChecker;
			}
			set
			{
				this._inputVariablesChecker = value;
			}
		}

		public IVisuStructClientData ClientData
		{
			get { return _currentClientData; }
			set { _currentClientData = value; }
		}

		public String GetErrorMessage(Int64 lErrorCode)
		{
			return _errorHandling.GetErrorMessage(lErrorCode);
		}

		/// <summary>
		/// Registers the message with the error handling and returns the code for it;
		/// GetErrorMessage turns such a code back into text.
		/// </summary>
		public Int64 GetErrorCode(String stErrorMessage)
		{
			return _errorHandling.RegisterErrorMessage(stErrorMessage);			
		}
			
		internal IVisualObjectSearchAlgorithms2 SearchPathAlgorithms
		{
			get
			{
				return _visualObjectSearchAlgorithms2;
			}			
		}

		public IElementErrorHandling ErrorHandling
		{
			get { return _errorHandling; }
		}

		public IAssignmentTools AssignmentTools
		{
			get { return PELTELOR.ElreVia.VisuGenerated.Assignments.AssignmentTools.Instance; }
		}

		public VisualizationErrorCheckManager InterfaceErrorChecks
		{
			get
			{
				return _interfaceErrorChecks;
			}
		}

		#endregion

		#region IVisualizationData2 Members

		/// <summary>
		/// remember all allocated onlinevarrefs, so that they can be released if necessary
		/// </summary>
		/// <param name="onlineVarRef"></param>
		internal void AddOnlineVarRef(IOnlineVarRef onlineVarRef)
		{
			// Nothing prevents adding the same var ref twice. Each entry is released once in
			// Dispose.
			this._allOnlineVarRefs.Add(onlineVarRef);
		}

		internal void AddOnlineExpression(IOnlineExpression onlineExpression)
		{
			this._allOnlineExpressions.Add(onlineExpression);
		}

		internal void RemoveOnlineVarRef(IOnlineVarRef onlineVarRef)
		{
			Debug.Assert(onlineVarRef != null, "onlineVarRef != null");
			// List.Remove drops only the first matching entry, so a var ref added twice stays
			// tracked once.
			this._allOnlineVarRefs.Remove(onlineVarRef);
		}

		internal void RemoveOnlineExpression(IOnlineExpression onlineVarRef)
		{
			Debug.Assert(onlineVarRef != null, "onlineVarRef != null");
			this._allOnlineExpressions.Remove(onlineVarRef);
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// release all online var refs, so that no more notifications are sent, even if the graphics-object is
		/// no longer registered as event sink
		/// </summary>
		public void Dispose()
		{
			// Each Release sits in its own try/catch, so one failing release does not stop the
			// rest. Clearing the lists afterwards makes a second Dispose do nothing.
			for (int i = 0; i < _allOnlineVarRefs.Count; i++)
			{
				try
				{
					_allOnlineVarRefs[i].Release();
				}
				catch
				{ }
			}
			_allOnlineVarRefs.Clear();

			for (int i = 0; i < _allOnlineExpressions.Count; i++)
			{
				try
				{
					_allOnlineExpressions[i].Release();
				}
				catch
				{ }
			}
			_allOnlineExpressions.Clear();
		}

		#endregion

		#region IVisualizationData2 Members


		public void SetOnlineVarRefCreateArgumentsFactory(IOnlineVarRefCreateArgumentsFactory factory)
		{
			_onlineVarRefCreateArgumentsFactory = factory;
		}

		public IOnlineVarRefCreateArgumentsFactory GetOnlineVarRefCreateArgumentsFactory()
		{
			return _onlineVarRefCreateArgumentsFactory;
		}

		#endregion

		#region IVisualizationData3 Members

		public IVisualizationStyle VisualizationStyle
		{
			get
			{
				return _visualizationStyle;
			}
			set
			{
				_visualizationStyle = value;
			}
		}

		#endregion

		#region IVisualizationData5 Members

		/// <summary>
		///  needed to replace the CURRENTCLIENTID if it is part of the variable names (ClientArea addressing)
		/// </summary>		
		public int CurrentClientID
		{
			// -1 means no client is set; both replace methods then return their input unchanged.
			get 
			{
				return _iCurrentClientID;
			}
			set
			{
				_iCurrentClientID = value;
			}
		}

		/// <summary>
		/// Replaces CURRENTCLIENTID with the current ClientID (if online variable name contains CURRENTCLIENTID)!
		/// </summary>	
		public string ReplaceCurrentClientID(string stExpression)
		{
			// With client id 3, "a[CURRENTCLIENTID]" becomes "a[INT#3]". Every occurrence is
			// replaced, not just the first.
			if (CurrentClientID != -1)
			{				
				if (stExpression.Contains(CURRENTCLIENTID_PLACEHOLDER))
				{
					stExpression = stExpression.Replace(CURRENTCLIENTID_PLACEHOLDER, String.Format("INT#{0}", CurrentClientID.ToString()));
				}
			}
			return stExpression;
		}

		public IOnlineVarRefCreateArguments ReplaceCurrentClientIDInOnlineVarRefCreateArguments(IOnlineVarRefCreateArguments onlineVarRef, Guid gdOnlineApplication)
		{
			// overwrite interface
			IOnlineVarRefCreateArguments overwriteOnlineVarRef = onlineVarRef;
			// The same instance is returned unless a replacement happens.
			if (this.CurrentClientID != -1)
			{
				if (onlineVarRef.GetVariableName().Contains(CURRENTCLIENTID_PLACEHOLDER))
				{
					// The new arguments are built only from the replaced variable name and
					// gdOnlineApplication, with null as the third argument, instead of copying
					// other values from onlineVarRef.
					overwriteOnlineVarRef = new OnlineVarRefCreateArguments(onlineVarRef.GetVariableName().Replace(CURRENTCLIENTID_PLACEHOLDER, String.Format("INT#{0}", this.CurrentClientID.ToString())),
						gdOnlineApplication,
						null);
				}
			}
			return overwriteOnlineVarRef;
		}

		/// <summary>
		/// One cache is created per VisualizationData, and it lives as long as that instance.
		/// </summary>
		internal IElementCountCache ElementCountCache
		{
			get { return _elementCountCache; }
		}

		#endregion
	}
}
