/*
 * Keeps a cache that maps variable references to online variables, so that each variable is
 * created once and registered with its online application or device, and each watch request gets
 * an online reference built from the shared variable. CreateWatch checks a reference first: its
 * address, its size, its property flags and a trial address calculation. Then it looks up the
 * variable in the cache or creates it. CreateParameterWatch builds a parameter reference from
 * module, instance and parameter ids and reuses equal cached entries unless the client controls
 * the lifetime. RemoveWatch and ClearWatches unregister entries and drop them, and the GetPrepared
 * methods collect online references whose variables hold a prepared value.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// The Monitoring-Class is responsible for the handling of monitoring
	/// expressions. It manages the IVarRef and the OnlineVarRef objects.
	/// </summary>
	internal class Monitoring
	{
		#region Fields

		/// <summary>
		/// Keyed by the reference object itself, so the key type's Equals and GetHashCode decide
		/// whether two watch requests share one online variable.
		/// </summary>
		private readonly LDictionary<object, OnlineVariable> _ldictVarRefToOnlineVariable = new LDictionary<object, OnlineVariable>();
		private readonly IAddressCalculator _calculator;
		private readonly OnlineManager _onlineManager;
        private bool _bInitialized;

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor of the monitoring class.
		/// </summary>
		/// <param name="om">Reference to the instance of the OnlineManager</param>
		public Monitoring(OnlineManager om)
		{
			_onlineManager = om;
			// May be null, and then the trial address calculation in CreateWatch is skipped.
			_calculator = APEnvironment.TryCreateAddressCalculator();
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Creates an OnlineVarRef for a given IVarRef.
		/// </summary>
		public IOnlineVarRef CreateWatch(IVarRef varRef)
		{
			// Complex addresses skip validation and the cache entirely, and each call wraps the
			// proxy in a new ComplexOnlineVarRef that is not registered anywhere.
			if (varRef.AddressInfo is IComplexAddressInfo)
				return new ComplexOnlineVarRef((varRef.AddressInfo as IComplexAddressInfo).VarRefProxy, varRef);
			
			if (!_bInitialized)
                Initialize();

			if (varRef.AddressInfo == null || varRef.GetFlag(VarRefFlag.NoAddress))
                throw new InvalidVarRefException( APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Monitoring_InvalidExpression"));

		    // Sizes above 32767 are rejected, so an address of size 40000 throws here before any
		    // cache lookup.
		    if (varRef.AddressInfo.Size > Int16.MaxValue)
                throw new InvalidVarRefException(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Monitoring_ExpressionTooLarge"));

			if (varRef.GetFlag(VarRefFlag.Property))
			{
				// By-call properties are refused only when the address info is not the extended
				// kind and the watch type is unknown or user-defined; other properties must carry
				// PropertyToMonitor.
				if (varRef.GetFlag(VarRefFlag.PropertyByCall))
				{
					if ((!(varRef.AddressInfo is IPropertyAddressInfoExtended )) && (varRef.WatchExpression.Type == null || varRef.WatchExpression.Type.Class == TypeClass.UserDef))
						throw new InvalidVarRefException(Strings.Monitoring_PropertyByCallNotForUserdef);
				}
				else if (!varRef.GetFlag(VarRefFlag.PropertyToMonitor))
				{
					throw new InvalidVarRefException(Strings.Monitoring_PropertyMonitoringNotActivated);
				}
			}
			else if (_calculator != null)
			{
				// Only address expressions are checked, and only when a compile context exists for
				// the application; otherwise the reference goes straight to the cache.
				IAddressExpression addrExpr = varRef.WatchExpression as IAddressExpression;
				if (addrExpr != null)
				{
					// Try to calculate the address, but ignore the result. So non persistent errors will also be found.
					ICompileContext context = APEnvironment.LanguageModelMgr.GetCompileContext(varRef.ApplicationGuid);
					if (context != null)
					{
						string error = string.Empty;
						try
						{
							IMessage message;
							bool bCanBeIgnored;
							bool bHasError;
							// The message is read only when bHasError is set, and any thrown
							// exception's text is used instead, so both failure paths end in an
							// InvalidVarRefException.
							_calculator.CalculateAddress(out message, out bCanBeIgnored, out bHasError, varRef.Position, context, addrExpr.DirectAddress, null);
							if (bHasError)
								error = message.Text;
						}
						catch(Exception e)
						{
							error = e.Message;
						}

						if (!string.IsNullOrEmpty(error))
							throw new InvalidVarRefException(error);
					}
				}
			}

			OnlineVariable variable;

			// An existing variable is reused as is and is not registered with the application a
			// second time.
			_ldictVarRefToOnlineVariable.TryGetValue(varRef, out variable);

			if (variable == null)
			{
				variable = new OnlineVariable(varRef, this, varRef.AddressInfo);

				IOnlineApplication application = _onlineManager.GetApplication(varRef.ApplicationGuid);

				// When the application is not found, or a flow reference meets an application
				// without IOnlineApplication13, the variable is still cached but is not registered
				// for monitoring.
				if (application != null)
				{
					if (varRef is IFlowVarRef)
					{
						if (application is IOnlineApplication13)
							(application as IOnlineApplication13).AddFlowExpression(variable);
					}
					else 
						application.AddMonitoringExpression(variable);
				}
			}
			else 
				_ldictVarRefToOnlineVariable.Remove(varRef);

			_ldictVarRefToOnlineVariable.Add(varRef, variable);

			return variable.CreateOnlineVarRef();
		}

        public IOnlineVarRef CreateParameterWatch(Guid guidDevice, int nModuleId, long lParameterId, int nBitOffset, string stType)
        {
            // This overload always throws.
            throw new NotSupportedException("This method is not supported any more. Please use CreateParameterWatch defined in IOnlineManager3 instead");
        }

        public IOnlineVarRef2 CreateParameterWatch(Guid guidDevice, int nModuleType, int nInstance, long lParameterId, int nBitOffset,
            string stType, bool bClientControlled)
        {
            if (!_bInitialized)
                Initialize();

            var addrInfo = new ParameterAddressInfo(nModuleType, nInstance, lParameterId, nBitOffset, stType);
            var varRef = new ParameterVarRef(guidDevice, addrInfo);
            OnlineVariable variable;

            // Client-controlled parameters are neither cached nor registered with the device, so
            // each call gets its own variable.
            if (bClientControlled)
            {
                //Create a new OnlineParameter, since it will be controlled ("deleted") by the client
                variable = new OnlineParameter(varRef, this, addrInfo);
            }
            else
            {
                    // An equal ParameterVarRef has the same device, module type, instance,
                    // parameter id, bit offset and type text, and it reuses the cached parameter.
                    _ldictVarRefToOnlineVariable.TryGetValue(varRef, out variable);

                if (variable == null)
                {
                    variable = new OnlineParameter(varRef, this, addrInfo);

                    // The parameter is registered only when the device implements IOnlineDevice5,
                    // but it is cached either way.
                    if (_onlineManager.GetOnlineDevice(guidDevice) is IOnlineDevice5 dev)
                        dev.AddMonitoringExpression(variable);

                        _ldictVarRefToOnlineVariable.Add(varRef, variable);
                }
            }

            return variable.CreateOnlineVarRef();
        }

		/// <summary>
		/// Gets an array of IMonitoringExpressions for an array of IOnlineVarRefs.
		/// </summary>
		/// <param name="variables">Array of IOnlineVarRefs</param>
		/// <returns>Array of IMonitoringExpressions</returns>
		public IMonitoringExpression[] GetMonitoringExpressions(IOnlineVarRef[] variables)
		{
			if (variables == null)
				throw new ArgumentNullException("variables");

			// Entries are keyed by VarRef, so several online references to the same variable give
			// a single monitoring expression in the result.
			var dictVars = new LDictionary<IVarRef, object>();

			for (int i = 0; i < variables.Length; i++)
			{
				var oe = variables[i];

                // IOnlineVarRef6 is tested first, so its own monitoring expression is used even if
                // the object also matches a later branch.
                if (oe is IOnlineVarRef6)
                {
                    var me = (oe as IOnlineVarRef6).GetMonitoringExpression();

                    if (!dictVars.ContainsKey(me.VarRef))
                        dictVars.Add(me.VarRef, me);
                }
				else if (oe is ComplexOnlineVarRef)
				{
					var complexVarRef = oe as ComplexOnlineVarRef;

					if (!dictVars.ContainsKey(complexVarRef.VarRef))
						dictVars.Add(complexVarRef.VarRef, complexVarRef);
				}
				else if (oe is OnlineVarRef)
				{
                    var ovr = oe as OnlineVarRef;

					if (!dictVars.ContainsKey(ovr.Variable.VarRef))
						dictVars.Add(ovr.Variable.VarRef, ovr.Variable);
				}
				else
					throw new ArgumentException(string.Format("The OnlineVarRef at position {0} was not created by the OnlineManager.", i), "variables");
			}

			var retVal = new IMonitoringExpression[dictVars.Count];

			dictVars.Values.CopyTo(retVal, 0);

			return retVal;
		}

		/// <summary>
		/// Remove a watch expression from the monitoring of the device task
		/// </summary>
		/// <param name="varRef">The variable reference that should be removed.</param>
		public void RemoveWatch(IVarRef varRef)
		{
			// Null references and references that are not cached are ignored without error.
			if (varRef != null && _ldictVarRefToOnlineVariable.ContainsKey(varRef))
			{
                var variable = _ldictVarRefToOnlineVariable[varRef];
                var application = _onlineManager.GetApplication(varRef.ApplicationGuid);

                if (application != null && variable != null)
				{
                    if (varRef is IFlowVarRef)
					{
                        if (application is IOnlineApplication13)
							(application as IOnlineApplication13).RemoveFlowExpression(variable);
					}
					else
						application.RemoveMonitoringExpression(variable);
				}
				
				_ldictVarRefToOnlineVariable.Remove(varRef);
			}
		}

        /// <summary>
        /// Drops the cache entry only; unlike RemoveWatch it neither unregisters the variable nor
        /// invalidates it.
        /// </summary>
        public void RemoveVarRef(IVarRef varref)
        {
            _ldictVarRefToOnlineVariable.Remove(varref);
        }
		#endregion

		#region Internal Methods

		internal void ClearWatches(Guid guidApplication)
		{
			// Removals are gathered and applied after the loop, so the loop does not change the
			// collection it is walking.
			var toRemoveList = new LList<object>();
			var application = _onlineManager.GetApplication(guidApplication);

			foreach (var kv in _ldictVarRefToOnlineVariable)
			{
				// Failures are logged per entry and the loop goes on; if Invalidate throws, that
				// key is not queued and stays in the cache.
				try
				{
					var variable = kv.Value;
					if (variable.VarRef.ApplicationGuid == guidApplication)
					{
						variable.Invalidate();
						toRemoveList.Add(kv.Key);

						//Remove the monitoring expression from the online application
						if (application != null)
						{
							if (kv.Key is IFlowVarRef)
							{
								if (application is IOnlineApplication13)
									(application as IOnlineApplication13).RemoveFlowExpression(kv.Value);
							}
							else
								application.RemoveMonitoringExpression(kv.Value);
						}
					}
				}
				catch (Exception ex)
				{
					Debug.WriteLine(ex);
				}
			}

			foreach (var oRemove in toRemoveList)
				_ldictVarRefToOnlineVariable.Remove(oRemove);
		}

		/// <summary>
		/// Empties the cache without invalidating or unregistering any variable.
		/// </summary>
		internal void ClearWatches()
		{
			_ldictVarRefToOnlineVariable.Clear();
		}

		internal IEnumerable<OnlineVarRef> GetPreparedOnlineVarRefs(Guid guidApplication)
		{
			var list = new LList<OnlineVarRef>();

			// Only variables with a non-null PreparedValue contribute, and each one adds all of
			// its online references.
			foreach (var ovr in _ldictVarRefToOnlineVariable.Values)
				if (ovr.VarRef.ApplicationGuid == guidApplication && ovr.PreparedValue != null)
					list.AddRange(ovr.GetOnlineVarRefs());

			return list;
		}

        internal IEnumerable<OnlineVarRef> GetPreparedOnlineVarRefsForDevice(Guid guidDevice)
        {
            var list = new LList<OnlineVarRef>();

            foreach (var ovr in _ldictVarRefToOnlineVariable.Values)
                if (ovr is OnlineParameter && ((ParameterVarRef)ovr.VarRef).DeviceGuid == guidDevice && ovr.PreparedValue != null)
                    list.AddRange(ovr.GetOnlineVarRefs());

            return list;
        }
		#endregion

        #region Private Methods

        /// <summary>
        /// The only work done is setting the flag; the first call comes from either Create method.
        /// </summary>
        private void Initialize()
        {
            if (_bInitialized)
                return;

            _bInitialized = true;
        }
        #endregion
    }
}
