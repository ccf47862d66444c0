using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisuGenerated.Online.LocalVar;
using PELTELOR.ElreVia.VisuGenerated.PluginAccess;
using PELTELOR.ElreVia.VisuGenerated.Visualisation;
using PELTELOR.ElreVia.ConvertedIECCode;

namespace PELTELOR.ElreVia.VisuGenerated.Online
{
	/// <summary>
	/// Responsible for the online connection.
	/// </summary>
	[TypeGuid("{273BA86B-9D3D-4b17-AD3B-7B5EDB45B102}")]
	public sealed class OnlineManager : IVisuOnlineManager2, IIntegratedVisuOnlineManager2, IVisuOnlineManagerInitialized2,
		IVisualisationVisibilityChangeListener
	{
		#region data

		private Guid _gdOnlineApplication = Guid.Empty;
		private VisualizationData _visualizationData;
		private Dictionary<IVisuOnlineVariable, object> _htVariables = new Dictionary<IVisuOnlineVariable, object>();
		/// <summary>Online vars for each IVisualElementIEC</summary>
		/// <remarks>Visualization and VisualElement are always registered with a null-owner</remarks>
		private Dictionary<IVisualElementIEC, List<IVisuOnlineVariable>> _htElementVariables =
				new  Dictionary<IVisualElementIEC, List<IVisuOnlineVariable>>();

		private List<IOnlineVarRef> _variablesToWrite = new List<IOnlineVarRef>();
		private IVisuMessageManager _messageManager;

		/// <summary>Hold the VarRefCount for the used Conversions</summary>
		private Dictionary<string, int> _htConversionRefCount = new Dictionary<string, int>();

		/// <summary>Holds a dictionary with the online Conversions</summary>
		private Dictionary<string, OnlineConversion> _htConversions = new Dictionary<string, OnlineConversion>();

		private IVariablePreprocessor2 _variablePreprocessor2;

		private IVisuOnlineVariable _currentVisuOnlineVar;
		private bool _bSuppressPrereleaseChecks = false;

		private IGlobalContext _globalContext;
		private IVisuGlobalContextAccess5 _visuGlobalContextAccess5;
		private string _stCurrentVisuBeforeVisuCycle;		

		#endregion

		#region IElreViaVisuOnlineManager Members

		/// <summary>
		/// Registers a variable with its owning IVisualElementIEC an its instance path.
		/// This method must be called for every variable otherwise it will not be
		/// initialized from the online connection.
		/// </summary>
		/// <param name="owningElement">
		/// The owning VisualElementIEC Object e.g. Control.VisuElementLamp.
		/// </param>
		/// <param name="stInstancePath">
		/// The complete instance path e.g. its Visualization.fbLamps.
		/// </param>
		/// <returns>
		/// The registered instance.
		/// </returns>
		public IVisuOnlineVariable RegisterVariable(IVisualElementIEC owningElement, string stInstancePath, IGlobalContext globalContext)
		{
			return RegisterVariableIntern(owningElement, stInstancePath, null, globalContext);
		}

		/// <summary>
		/// Registers a variabe with its instance path.
		/// </summary>
		/// <param name="owningElement">Owning element or visualisation</param>
		/// <param name="stInstancePath">Variable instance path</param>
		/// <param name="stConversion">Conversion program to apply</param>
		private IVisuOnlineVariable RegisterVariableIntern(IVisualElementIEC owningElement, string stInstancePath, string stConversion, IGlobalContext globalContext)
		{
			// With no visualization data, a placeholder variable is returned that is never added
			// to the registries.
			if (null == _visualizationData)
			{
				// We are running in VisualizationSyntaxTest which sets _visualizationData to null
				return new DummyOnlineVar();
			}

			IOnlineVarRefCreateArguments varRefCreateArguments = 
				_visualizationData.GetOnlineVarRefCreateArgumentsFactory().CreateInstance(stInstancePath);
			object vValue = null;
			IVisualisationIEC visualization = null;
			VisualisationParameterType visuParams = VisualisationParameterType.Instance;
			IVisualisationIECParameterAccess3 varResolver = null;
			if( owningElement != null)
			{
				visualization = _visualizationData.GetVisualization(owningElement);
				varResolver  = visualization as IVisualisationIECParameterAccess3;
				if( varResolver != null)
				{
					// Parameters of the owning visualisation are resolved before preprocessing,
					// and visuParams decides below which kind of variable is created. Without an
					// owner or resolver it stays Instance.
					varRefCreateArguments = varResolver.ResolveParameters(varRefCreateArguments, out visuParams);
				}
			}

			// Preprocessing runs on the resolved arguments, but the constant check below still
			// uses the raw instance path.
			if (_variablePreprocessor2 != null)
				varRefCreateArguments = _variablePreprocessor2.PreprocessVariableExpression(varRefCreateArguments);

			IVisuOnlineVariable vVar = null;
			// is it a constant ?
			if (ConstantChecker.IsConstant(stInstancePath, out vValue))
			{
				vVar = new OnlineConstant(vValue);
			}
			else
			{
				// In prerelease builds, every variable with a non-empty path must have an owning
				// element. Only the current-visu registration in Initialize bypasses this check.
				if (PrereleaseChecks.IsPrerelease && !_bSuppressPrereleaseChecks)
				{
					Utilities.Assert(owningElement != null || string.IsNullOrEmpty(stInstancePath),
						string.Format("No owning element for registering variable <{0}> passed", stInstancePath));
				}

				long lSourcePosition = 0;
				// The source position encodes only the owner's top-level element number, narrowed
				// to short.
				int topLevelPos = _visualizationData.GetTopLevelPosition(owningElement);
				IVisualSourcePosition2 varSourcePosition = APEnvironment.CreateVisualSourcePosition();
				varSourcePosition.SetElementNumber((short)topLevelPos);
				lSourcePosition = ((IVisualSourcePosition)varSourcePosition).Position;
				
				// InOut parameters and plain instances get new online variables, differing only in
				// the flag passed. RealValue parameters reuse the variable the owning
				// visualisation already holds for the resolved expression, so no new online
				// variable is created.
				switch (visuParams)
				{
					case VisualisationParameterType.InOut:
						
						if (stConversion == null)
						{							
							vVar = new OnlineVariable(_gdOnlineApplication, varRefCreateArguments,
								owningElement, visualization, lSourcePosition, _visualizationData, this, _messageManager, true);
						}
						else
						{
							vVar = new OnlineVariableWithConversion(_gdOnlineApplication, varRefCreateArguments,
								owningElement, visualization, lSourcePosition, _visualizationData, this, _messageManager, true, stConversion, globalContext);
						}
						
						break;
					case VisualisationParameterType.RealValue:
						Debug.Assert(varResolver != null);
						vVar = varResolver.VisualisationParameters.GetVariable(varRefCreateArguments);
						break;
					default:
						if (stConversion == null)
						{
							vVar = new OnlineVariable(_gdOnlineApplication, varRefCreateArguments,
								owningElement, visualization, lSourcePosition, _visualizationData, this, _messageManager, false);
						}
						else
						{
							vVar = new OnlineVariableWithConversion(_gdOnlineApplication, varRefCreateArguments,
								owningElement, visualization, lSourcePosition, _visualizationData, this, _messageManager, false, stConversion, globalContext);
						}
						break;
				}
			}

			// The same constant or shared parameter variable may be returned for several
			// registrations, so it is added to _htVariables only once. The element list below may
			// still hold it more than once.
			if ( ! _htVariables.ContainsKey(vVar))
				_htVariables.Add(vVar, null);  // because we use a hashtable a null value is sufficient as we ignore the value

			if( owningElement != null)
			{
				List<IVisuOnlineVariable> variablesOfElement;

				if (!_htElementVariables.TryGetValue(owningElement, out variablesOfElement))
				{
					variablesOfElement = new List<IVisuOnlineVariable>();
					_htElementVariables.Add(owningElement, variablesOfElement);
				}

                variablesOfElement.Add(vVar);
            }
            return vVar;
        }

        #region Variable to get info about the current visu

        private bool IsCurrentVisuVariableActivated(int iProjectHandle)
        {
            bool bRet = false;
            // A negative project handle, which the three-argument Initialize passes, always
            // disables the current-visu variable.
            if (0 <= iProjectHandle)
            {
                List<IObject> objects = APEnvironment.ObjectManagerUtilities.GetAllObjects(iProjectHandle,
                typeof(IVisualManagerObject), _gdOnlineApplication);
                if (1 == objects.Count)
                {
                    IVisualManagerViewSettings3 viewSettings3 = ((IVisualManagerObject)objects[0]).ViewSettings as IVisualManagerViewSettings3;
                    if (viewSettings3 != null)
                    {
                        bRet = viewSettings3.UseCurrentVisuGlobally;
                    }
                }
            }
            return bRet;
        }

        #endregion

        /// <summary>
		/// Registers a Conversion Expression with a variablename.
		/// This must be called for every used variable which uses a 
		/// convert expression defined in the ConvLib (e.g. Temp (Kelvin -> Celsius)).
		/// We need this to map the variablename in the expression to its constants
		/// in the online connection.
		/// </summary>
		/// <param name="owningElement">
		/// The owning VisualElementIEC Object e.g. Control.VisuElementLamp.
		/// </param>
		/// <param name="stInstancePath">
		/// The complete instance path e.g. its Visualization.fbLamps.Temp.
		/// </param>
		/// <param name="stConversion">
		/// The expression e.g. F_conv_Kelvin_to_Celsius(Temp).
		/// </param>
		/// <returns>
		/// The registered instance.
		/// </returns>
		public IVisuOnlineVariable RegisterVariableAndConversion(IVisualElementIEC owningElement, string stInstancePath, string stConversion, IGlobalContext globalContext)
		{
			return RegisterVariableIntern(owningElement, stInstancePath, stConversion, globalContext);
		}

		/// <summary>
		/// Create a new OnlineConversion once.
		/// </summary>
		/// <param name="stConversionName">Given conversion name</param>
		internal void CreateOnlineConversion(string stConversionName, long lSourcePosition, IVisualisationIEC visualisationIEC, IVisuStructGlobalClientData globalClientData)
		{
			// Repeated creation with an existing name keeps the first instance and ignores the new
			// position, visualisation and client data.
			if( ! _htConversions.ContainsKey(stConversionName) )
			{
				OnlineConversion newConv = new OnlineConversion(stConversionName, _gdOnlineApplication, _visualizationData, _messageManager, lSourcePosition, visualisationIEC, globalClientData);
				_htConversions.Add(stConversionName, newConv);
			}
		}

		/// <summary>
		/// Return good state for the function with this conversion name.
		/// </summary>
		/// <param name="stConversionName">Given conversion name</param>
		internal bool IsGoodConversion(string stConversionName)
		{
			bool isGood = false;
			if( _htConversions.ContainsKey(stConversionName) )
				isGood = _htConversions[stConversionName].IsGood();

			return isGood;
		}

		/// <summary>
		/// Get the state of the OnlineConversion of the given function.
		/// </summary>
		/// <param name="stConversionName">Given conversion name</param>
		internal VarRefState GetStateConversion(string stConversionName)
		{
			VarRefState state = VarRefState.NotExisting;
			if( _htConversions.ContainsKey(stConversionName) )
				state = _htConversions[stConversionName].GetState();

			return state;
		}

		/// <summary>
		/// Increment reference counter to allow working with the same conversion from different locations
		/// </summary>
		/// <param name="stConversionName">Conversion name</param>
		internal void ResumeConversion( string stConversionName )
		{
			bool bFirstResume = false;

			// Counting uses the name only. The shared conversion is resumed on the first use, and
			// later uses only raise the count, so it is read once however many variables share it.
			if( ! _htConversionRefCount.ContainsKey(stConversionName) )
			{
				_htConversionRefCount.Add(stConversionName, 1);
				bFirstResume = true;
			}
			else
			{
				int actConvRefCount;
				_htConversionRefCount.TryGetValue(stConversionName, out actConvRefCount);
				_htConversionRefCount.Remove(stConversionName);
				_htConversionRefCount.Add(stConversionName, actConvRefCount+1);
			}

			if( bFirstResume )
			{
				// A conversion not yet created by CreateOnlineConversion is still counted, but
				// nothing is resumed.
				if( _htConversions.ContainsKey(stConversionName) ) 
					_htConversions[stConversionName].Resume();
			}
		}

		/// <summary>
		/// Call Suspend for the given conversion before deleting the instances.
		/// </summary>
		/// <param name="stConversionName">Given conversion name</param>
		internal void SuspendConversion(string stConversionName)
		{
			// Suspending is a no-op for names never resumed. The conversion object is suspended
			// and dropped only when its count drops from 1 to 0, so other users keep a running
			// conversion.
			bool bLastSuspend = RemoveConversionFromCountList(stConversionName);

			if( bLastSuspend )
			{
				if( _htConversions.ContainsKey(stConversionName) )
				{
					_htConversions[stConversionName].Suspend();
					// After removal, a later Resume for this name finds no conversion until
					// CreateOnlineConversion is called again.
					_htConversions.Remove(stConversionName);
				}
			}
		}

		/// <summary>
		/// Get the GET converted value of the given function.
		/// </summary>
		/// <param name="VariableValue">The value of the converted variable</param>
		/// <param name="stConversionName">Given conversion name</param>
		/// <returns>the converted value</returns>
		internal object GetValueConversion(object VariableValue, string stConversionName)
		{
			object value = VariableValue;
			if( _htConversions.ContainsKey(stConversionName) )
				value = _htConversions[stConversionName].GetValue(VariableValue);

			return value;
		}

		/// <summary>
		/// Get the checksum of the given conversion.
		/// </summary>
		/// <param name="stConversionName">Given conversion name</param>
		/// <returns>the checksum</returns>
		internal long GetChecksumConversion(string stConversionName)
		{
			long lChecksum = 0;
			if( _htConversions.ContainsKey(stConversionName) )
				lChecksum = _htConversions[stConversionName].GetChecksum();

			return lChecksum;
		}

		/// <summary>
		/// Write a value to the given online conversion.
		/// </summary>
		/// <param name="inputValue">The value wich has to be converted</param>
		/// <param name="stConversionName">Conversion name</param>
		/// <returns>The converted value</returns>
		internal object WriteValueConversion(object inputValue, string stConversionName)
		{
			object retVal = inputValue;
			if( _htConversions.ContainsKey(stConversionName) )
				retVal = _htConversions[stConversionName].WriteValueConversion(inputValue);

			return retVal;
		}

		/// <summary>
		/// Release the given conversion instance.
		/// </summary>
		/// <remarks>Called when a variable is directly beeing written, stConversionName can be null</remarks>
		/// <param name="stConversionName">Convesion name</param>
		internal void ReleaseConversion(string stConversionName)
		{
			// A null name is allowed here, because direct writes have no conversion.
			if( stConversionName != null && _htConversions.ContainsKey(stConversionName) )
				_htConversions[stConversionName].ReleaseConversion();
		}

		/// <summary>
		/// The variable need to be registered manual if no owning element is available (see OnlineServerUtil.PlaceAnimation()).
		/// </summary>
		/// <param name="stConversionName">Conversion name</param>
		/// <param name="VariableVarRef">The inner varref</param>
		internal void SetVariableInConversion(string stConversionName, IOnlineVarRef VariableVarRef)
		{
			if( _htConversions.ContainsKey(stConversionName) )
				_htConversions[stConversionName].CurrentVariable = VariableVarRef;
		}

		/// <summary>
		/// Initialize the given Conversion.
		/// </summary>
		/// <param name="stConversionName">Convesion name</param>
		internal bool InitializeConversion(string stConversionName)
		{
			bool isGood = false;
			if( _htConversions.ContainsKey(stConversionName) )
				isGood = _htConversions[stConversionName].InitializeConversion();

			return isGood;
		}

		#endregion

		#region Helper methods

		/// <summary>
		/// If Conversion not running anymore it has to be suspended, else reduce the RefCount 
		/// (works on different locations with the same conversion).
		/// </summary>
		/// <returns>true if conversion have to be suspended, else false</returns>
		private bool RemoveConversionFromCountList(string stConversion)
		{
			if( _htConversionRefCount.ContainsKey(stConversion) )
			{
				int actConvRefCount;
				_htConversionRefCount.TryGetValue(stConversion, out actConvRefCount);
				// Example: three users give a count of 3. The first two suspends leave 2 and then
				// 1 and return false; the third removes the entry and returns true.
				if( actConvRefCount == 1 )
				{
					// we are removing the last visualisation which needs the current visualisation 
					// variables. We can safely remove the references to the online variables
					_htConversionRefCount.Remove(stConversion);
                    return true;
				}
				else
				{
					_htConversionRefCount.Remove(stConversion);
					_htConversionRefCount.Add(stConversion, actConvRefCount-1);
                    return false;
				}
			}
            return false;
		}

		#endregion
		#region IElreViaVisuOnlineManager2 Members


		public void Initialize(Guid gdOnlineApplication, IGeneratedVisualizationInstance instance, IVisuMessageManager messageManager)
		{
			Initialize(gdOnlineApplication, -1, instance, messageManager);
		}

		/// <summary>
		/// Writes all variables.
		/// </summary>
		public void WriteVariables()
		{
			if (0 < _variablesToWrite.Count)
			{
				// The queue is copied before writing and cleared afterwards. Refs added through
				// AddVariableToWrite are therefore written at most once per call.
				IOnlineVarRef[] ovrsToWrite = _variablesToWrite.ToArray();
				OnlineManagerAccess.WriteVariables(_gdOnlineApplication, ovrsToWrite);
				_variablesToWrite.Clear();
			}
		}

		/// <summary>
		/// Disconnects from the online connection and cleans up.
		/// </summary>
		public void Dispose()
		{
			// The registries are cleared before the current-visu variable is released. An
			// ObjectDisposedException from Release is ignored, so Dispose still completes when the
			// context is already gone.
			_htVariables.Clear();
			_htElementVariables.Clear();
			try
			{
				if (_currentVisuOnlineVar != null)
				{
					_currentVisuOnlineVar.Release(_globalContext);
					_currentVisuOnlineVar = null;
				}
			}
			catch (ObjectDisposedException) { }
		}

		/// <summary>
		/// Preprocesses the variable expressions before diling them to the online part
		/// </summary>
		public IVariablePreprocessor VariablePreprocessor
		{
			set
			{
				// A preprocessor that does not implement IVariablePreprocessor2 clears the field,
				// so registration then skips preprocessing.
				_variablePreprocessor2 = value as IVariablePreprocessor2;
			}
		}

		/// <summary>
		/// Provies to access to IVariablePreprocessor2 when available
		/// </summary>
		public IVariablePreprocessor2 VariablePreprocessor2
		{
			get
			{
				return _variablePreprocessor2;
			}
		}


		/// <summary>Removes variable from the list of its owning element</summary>
		/// <param name="variable">Variable to be removed</param>
		public void RemoveVariable(IVisuOnlineVariable variable)
		{
			Debug.Assert(variable != null);
			// Empty owner lists are collected and removed after the loop, because the dictionary
			// cannot be changed while it is being enumerated. All copies of the variable are
			// removed by reference, not by equality.
			List<IVisualElementIEC> ownersOfVariable = new List<IVisualElementIEC>();
			foreach(KeyValuePair<IVisualElementIEC, List<IVisuOnlineVariable>> kvp in _htElementVariables)
			{
				List<IVisuOnlineVariable> variablesOfElement = kvp.Value;

				variablesOfElement.RemoveAll(delegate(IVisuOnlineVariable varInList)
				{
					return (Object.ReferenceEquals(varInList, variable));
				});

				if (variablesOfElement.Count == 0)
				{
					ownersOfVariable.Add(kvp.Key);
				}
			}
			foreach (IVisualElementIEC ownerOfVariable in ownersOfVariable)
			{
				_htElementVariables.Remove(ownerOfVariable);
			}

			_htVariables.Remove(variable);
		}

		public void Initialize(Guid gdOnlineApplication, int iProjectHande, IGeneratedVisualizationInstance instance, IVisuMessageManager messageManager)
		{
			_gdOnlineApplication = gdOnlineApplication;
			_messageManager = messageManager;
			IVisualizationData data = instance.VisualizationData;
			// A foreign IVisualizationData implementation leaves _visualizationData null, and
			// registration then returns placeholder variables.
			if (data != null && data is VisualizationData)
			{
				_visualizationData = (VisualizationData)data;
			}
			else
			{
				Utilities.Assert(false, "IGeneratedVisualizationInstance.VisualizationData is no VisualizationData instance");
			}

			// The "VisuElems.CURRENTVISU" variable is registered only when the controller's
			// compiler version check passes and exactly one visual manager object enables the
			// global current-visu setting; otherwise _currentVisuOnlineVar stays null and the visu
			// cycle hooks do nothing.
			if (CompilerVersions.GE_V35_8)
			{
				if (IsCurrentVisuVariableActivated(iProjectHande))
				{
					try
					{
						// Registration passes a null owning element, which the prerelease assert
						// in RegisterVariableIntern would reject for a non-empty path, so the
						// checks are suppressed for this call and always re-enabled in the finally
						// block, even if registration or Resume throws.
						_bSuppressPrereleaseChecks = true;
						_globalContext = instance.GlobalContext;
						_visuGlobalContextAccess5 = _globalContext as IVisuGlobalContextAccess5;
					// With a null owner the variable is kept in _htVariables but not in any
					// element list, so visibility changes never suspend it; it is resumed once
					// here and released only in Dispose.
					_currentVisuOnlineVar = RegisterVariableIntern(null, "VisuElems.CURRENTVISU", null, _globalContext); 
						_currentVisuOnlineVar.Resume(_globalContext);
					}
					finally
					{
						_bSuppressPrereleaseChecks = false;
					}
				}
			}
		}
		#endregion


		/// <summary>Adds an onlinevarref to the list of variables to be written (must still be written)</summary>
		/// <param name="onlineVarRef">varref to write</param>
		internal void AddVariableToWrite(IOnlineVarRef onlineVarRef)
		{
			// Duplicate refs are skipped, so a value changed several times between flushes is
			// written once.
			if (!_variablesToWrite.Contains(onlineVarRef))
				_variablesToWrite.Add(onlineVarRef);
		}

		internal IEnumerable<IVisuOnlineVariable> GetVariables(IVisualElementIEC owningElement)
		{
			// may return null
			List<IVisuOnlineVariable> variables;
			// Returns null for an element that has no registered variables.
			_htElementVariables.TryGetValue(owningElement, out variables);
			return variables;
		}


		internal void OnVisuVisibilityChanged(IVisualisationIEC visualization, bool bVisible, IGlobalContext globalContext)
		{
			OnlineVariable vVariable = null;
			OnlineVariableWithConversion vActConv = null;
			IVisualisationIEC visu = null;

			// A variable is matched by the visualisation it was registered under, so hiding one
			// screen suspends only its variables. Constants and other variable types are not
			// touched.
			foreach (IVisuOnlineVariable visuOnlineVariable in _htVariables.Keys)
			{
				if (visuOnlineVariable is OnlineVariable)
				{
					vVariable = visuOnlineVariable as OnlineVariable;
					if (vVariable != null)
					{
						visu = (IVisualisationIEC)vVariable.Visualization;
						if ((visu != null) && (visu.Equals(visualization)))
						{
							if (bVisible) { vVariable.Resume(globalContext); }
							else { vVariable.Suspend(globalContext); }
						}
					}
				}
				if (visuOnlineVariable is OnlineVariableWithConversion)
				{
					vActConv = visuOnlineVariable as OnlineVariableWithConversion;
					if (vActConv != null)
					{
						visu = (IVisualisationIEC)vActConv.Visualization;
						if ((visu != null) && (visu.Equals(visualization)))
						{
							if (bVisible) { vActConv.Resume(globalContext); }
							else { vActConv.Suspend(globalContext); }
						}
					}
				}
			}
		}

		/// <summary>
		/// Writes variables to the online controller.
		/// </summary>
		/// <param name="variable">
		/// Varref to write
		/// </param>
		public void WriteVariable(IOnlineVarRef variable)
		{
			WriteVariables(new IOnlineVarRef[] { variable });
		}

		/// <summary>
		/// Writes variables to the online controller.
		/// </summary>
		/// <param name="variables">
		/// Varrefs to write.
		/// </param>
		public void WriteVariables(IOnlineVarRef[] variables)
		{
			if ((variables != null) && (0 < variables.Length))
			{
				List<IOnlineVarRef> writableVariables = new List<IOnlineVarRef>();
				for (int i = 0; i < variables.Length; i++)
				{
					// Local visualization refs have no controller counterpart and are filtered
					// out. If only local refs are passed, no write call is made.
					if (!(variables[i] is LocalVisualizationVarRef)) { writableVariables.Add(variables[i]); }
				}
				if (0 < writableVariables.Count)
				{
					variables = writableVariables.ToArray();
					OnlineManagerAccess.WriteVariables(_gdOnlineApplication, variables);
				}
			}
		}

		#region IIntegratedVisuOnlineManager members 
		public void BeforeVisuCycle()
		{
			if (null != _visuGlobalContextAccess5 && null != _currentVisuOnlineVar)
			{
				// The current visu is recorded before it is overwritten from the controller, so
				// AfterVisuCycle can tell whether the cycle itself switched screens rather than
				// the controller.
				_stCurrentVisuBeforeVisuCycle = _visuGlobalContextAccess5.GetCurrentVisu();				
				if (_currentVisuOnlineVar.IsGood(_globalContext))
				{
					// The controller value is applied only while the online variable is good, so a
					// missing or stale connection leaves the locally shown screen unchanged.
					_visuGlobalContextAccess5.SetCurrentVisu(_currentVisuOnlineVar.GetValueAsString(_globalContext));
				}
			}
		}

		public void AfterVisuCycle()
		{
			if (null != _visuGlobalContextAccess5 && null != _currentVisuOnlineVar)
			{
				string stCurrentVisu = _visuGlobalContextAccess5.GetCurrentVisu();				
				// The value is written back only when the cycle changed the screen, compared with
				// the value recorded in BeforeVisuCycle. If the name is unchanged, nothing is
				// written, so the controller's value is not echoed back every cycle.
				if (null != stCurrentVisu 
					&& !stCurrentVisu.Equals(_stCurrentVisuBeforeVisuCycle)
					&& _currentVisuOnlineVar.IsGood(_globalContext))
				{
					_currentVisuOnlineVar.WriteValueAsString(stCurrentVisu, _globalContext);
					OnlineVariable ov = _currentVisuOnlineVar as OnlineVariable;
					if (null != ov)
					{
						// Resetting the monitored value after the write keeps the next
						// BeforeVisuCycle from applying the older controller value over the screen
						// just selected.
						ov.ResetMonitoringValue();
					}
				}
			}
		}

		#endregion //IIntegratedVisuOnlineManager members

		#region IVisualisationVisibilityChangeListener Members

		public void OnVisibilityChanged(bool bVisible, IVisualisationIEC visualization, IGlobalContext globalContext)
		{
			OnVisuVisibilityChanged(visualization, bVisible, globalContext);
		}

		#endregion

		internal void WriteVariableBeforeDispose(IOnlineVarRef variableToWrite)
		{
			IOnlineVarRef[] ovr = new IOnlineVarRef[1] { variableToWrite };
			OnlineManagerAccess.WriteVariables(_gdOnlineApplication, ovr);
			// The ref is written immediately and then taken out of the queue, so a later
			// WriteVariables does not write it a second time.
			_variablesToWrite.Remove(variableToWrite);
		}

    }
}
