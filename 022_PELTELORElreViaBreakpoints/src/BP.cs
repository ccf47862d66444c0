/*
 * Models one persisted breakpoint. It is either a code breakpoint, placed by object guid and
 * position, or a data breakpoint, placed by an address or expression string and a length. Each
 * breakpoint also stores its condition, code to run, log format, tasks, hit-count rule and
 * instance filter. Runtime flags (enabled, reached, executed, hit) are plain fields, and their
 * setters report each real change through BPMgr.RaiseBreakpointChanged. Watch expressions are
 * turned into generated watch variables in the application's compile context. Their names and data
 * locations are stored, so that after a login EnableActiveExecutionpoint can rebuild the
 * references through RecreateWatchedVarRefs. Equals and GetHashCode match on location identity,
 * while IsSameBreakpoint also compares the user settings.
 */
using System; 
using System.Collections.Generic; 
using System.Collections; 
using System.Linq; 
using System.Windows.Forms; 
using System.Drawing;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core; 
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects; 
using PELTELOR.ElreVia.Core.Online; 
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.ObjectStorage.Storage32;
using PELTELOR.ElreVia.Core.Messaging;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.OptionStorage;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Breakpoints
{
	#region BP

	/// <summary>
	/// Fields marked DefaultSerialization form the stored state; _watchvars, _bReached, _bIsEnabled
	/// and _bExecuted further down carry no such attribute and are only set at runtime.
	/// </summary>
	[TypeGuid("{56338C81-7ED3-47b7-BBF4-F6CCA2156B0A}")]
	[StorageVersion("3.3.0.0")]
	internal class BP : GenericObject2, IBP8
	{
		/// <summary>
		/// Guid of the application.
		/// </summary>
		[DefaultSerialization("ApplicationGuid")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private Guid _applicationGuid;

		/// <summary>
		/// Also the fallback value for _compiledPOUGuid, both in the code-breakpoint constructor
		/// and in AfterDeserialize.
		/// </summary>
		[DefaultSerialization("ObjectGuid")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private Guid _objectGuid;

		/// <summary>
		/// The data-breakpoint constructor sets this to -1; it is also part of every generated
		/// watch variable name.
		/// </summary>
		[DefaultSerialization("Position")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private long _nPosition;

		[DefaultSerialization("Length")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private int _nLength;

		/// <summary>
		/// Every constructor and Duplicate set this to null; it is read only by the obsolete
		/// InstancePath property and appended to generated watch variable names.
		/// </summary>
		[DefaultSerialization("InstancePath")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private string _stInstancePath;

		/// <summary>
		/// An empty list means the breakpoint applies to every instance (see IsSetForInstance);
		/// AddInstancePath keeps empty strings and duplicates out.
		/// </summary>
		[DefaultSerialization("InstancePathList")]
		[StorageVersion("3.5.10.0")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		[StorageDefaultValueEmptyCollection]
		LList<string> _stInstancePaths = new LList<string>();

		/// <summary>
		/// Duplicate assigns the same array reference to the copy, so both breakpoints then share
		/// it.
		/// </summary>
		[DefaultSerialization("Tasks")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		private string[] _tasks;

		[DefaultSerialization("HitCount")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private int _nHitCount;

		[DefaultSerialization("Watchpoint")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private bool _bWatchpoint;

		/// <summary>
		/// Read and then cleared by EnableActiveExecutionpoint; it is cleared whether enabling
		/// succeeds or fails.
		/// </summary>
		[DefaultSerialization("EnabledAtLastLogin")]
		[StorageVersion("3.5.5.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		[StorageDefaultValue(false)]
		private bool _bEnabledAtLastLogin;

		[DefaultSerialization("IsDataBreakpoint")]
		[StorageVersion("3.5.8.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		[StorageDefaultValue(false)]
		private bool _bIsDataBreakpoint;

		[DefaultSerialization("condition")]
		[StorageVersion("3.5.4.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		[StorageDefaultValue("")]
		private string _stCondition = string.Empty;

		[DefaultSerialization("CodeToExecute")]
		[StorageVersion("3.5.5.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		[StorageDefaultValue("")]
		private string _stCodeToExecute = string.Empty;

		[DefaultSerialization("LogMessageFormat")]
		[StorageVersion("3.5.5.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		[StorageDefaultValue("")]
		private string _stLogMessageFormat = string.Empty;

		/// <summary>
		/// Maps each user expression to its generated watch variable name; being stored, it
		/// outlives _watchvars and drives RecreateWatchedVarRefs.
		/// </summary>
		[DefaultSerialization("WatchVars")]
		[StorageVersion("3.5.5.0")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		[StorageDefaultValueEmptyCollection]
		private LDictionary<string, string> _watchVarExpressions = new LDictionary<string, string>();


		/// <summary>
		/// Keyed by generated variable name, not by expression, so RemoveWatchVariable first looks
		/// the name up in _watchVarExpressions.
		/// </summary>
		[DefaultSerialization("WatchVarLocations")]
		[StorageVersion("3.5.5.0")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		[StorageDefaultValueEmptyCollection]
		private LDictionary<string, IDataLocation> _watchVarLocations = new LDictionary<string, IDataLocation>();

		/// <summary>
		/// Holds either a numeric address string or an expression; GetAreaAndOffset tries the
		/// numeric reading first.
		/// </summary>
		[DefaultSerialization("Data")]
		[StorageVersion("3.5.8.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		[StorageDefaultValue("")]
		private string _stData = string.Empty;

		[DefaultSerialization("DataLength")]
		[StorageVersion("3.5.8.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		[StorageDefaultValue(1)]
		private int _nDataLength = 1;

		[DefaultSerialization("bVisible")]
		[StorageVersion("3.5.8.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		[StorageDefaultValue(true)]
		private bool _bVisible = true;

		[DefaultSerialization("stTags")]
        [StorageVersion("3.5.10.0")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		[StorageDefaultValue(null)]
		private List<string> _stTags;

		[DefaultSerialization("bLocked")]
        [StorageVersion("3.5.10.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		[StorageDefaultValue(false)]
		private bool _bLocked;

		[DefaultSerialization("bStepinto")]
        [StorageVersion("3.5.13.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		[StorageDefaultValue(false)]
		private bool _bStepIntoBreakpoint;

		/// <summary>
		/// Guid.Empty after loading means the value was not stored, and AfterDeserialize replaces
		/// it with _objectGuid.
		/// </summary>
		[DefaultSerialization("CPOUGuid")]
		[StorageVersion("3.5.18.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		[StorageIgnorable]
		private Guid _compiledPOUGuid = Guid.Empty;

		/// <summary>
		/// Maps an expression's reference to the reference of its generated watch variable; null
		/// until the first AddWatchVariable or RecreateWatchedVarRefs, and ClearWatchVariables
		/// treats null as nothing to clear.
		/// </summary>
		private LDictionary<IVarRef, IVarRef> _watchvars;

		private bool _bReached;

		private bool _bIsEnabled;

		private bool _bExecuted;

		/// <summary>
		/// Stamped each time Executed is set true and reset to MinValue when the breakpoint is
		/// disabled.
		/// </summary>
		public DateTime LastExecuted { get; private set; } = DateTime.MinValue;

		/// <summary>
		/// Leaves every field at its initializer; Duplicate builds on this constructor through an
		/// object initializer.
		/// </summary>
		public BP()
		{
			_compiledPOUGuid = Guid.Empty;
		}

		/// <summary>
		/// Code-breakpoint constructor; _nLength, the condition and the data fields keep their
		/// initializer values.
		/// </summary>
		public BP(Guid applicationGuid, int nProjectHandle, Guid objectGuid, long nPosition, string stInstancePath, string[] tasks, HitCountCondition hitCountCondition, int nHitCount, bool bWatchpoint)
		{
			_applicationGuid = applicationGuid;
			ProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			_nPosition = nPosition;
			_tasks = tasks;
			HitCountCondition = hitCountCondition;
			_nHitCount = nHitCount;
			_bWatchpoint = bWatchpoint;

			_stInstancePath = null;
			// A whitespace-only or filtered-away path leaves the instance list empty, which makes
			// the breakpoint apply to all instances.
			if (!string.IsNullOrWhiteSpace(stInstancePath))
			{
				// filter out invalid instance paths
                string stFilteredInstancePath = InstancePathHelper.ExtractValidInstancePath(ApplicationGuid, stInstancePath);
				if(!string.IsNullOrEmpty(stFilteredInstancePath))
					AddInstancePath(stFilteredInstancePath);
			}

			_compiledPOUGuid = _objectGuid;
		}

		/// <summary>
		/// Data-breakpoint constructor; _objectGuid and _compiledPOUGuid stay Guid.Empty here.
		/// </summary>
		public BP(Guid applicationGuid, int nProjectHandle, string stData, int nDataLength, string[] tasks, HitCountCondition hitCountCondition, int nHitCount, bool bWatchpoint)
		{
			_applicationGuid = applicationGuid;
			ProjectHandle = nProjectHandle;
			_nPosition = -1;
			_stInstancePath = null;
			_stData = stData;
			_nDataLength = nDataLength;
			_bIsDataBreakpoint = true;
			_tasks = tasks;
			HitCountCondition = hitCountCondition;
			_nHitCount = nHitCount;
			_bWatchpoint = bWatchpoint;
		}

		/// <summary>
		/// Copies location, tasks, hit-count settings, instance paths and compiled POU guid only;
		/// condition, code to execute, log format, watch variables, data fields and the
		/// Visible/Locked/StepInto flags take their defaults.
		/// </summary>
		public BP Duplicate()
		{
			return new BP()
			{
				_applicationGuid = _applicationGuid,
				ProjectHandle = ProjectHandle,
				_objectGuid = _objectGuid,
				_nPosition = _nPosition,
				_tasks = _tasks,
				HitCountCondition = HitCountCondition,
				_nHitCount = _nHitCount,
				_bWatchpoint = _bWatchpoint,
				_stInstancePath = null,
				_stInstancePaths = new LList<string>(_stInstancePaths),
				_compiledPOUGuid = _compiledPOUGuid
			};
		}

		/// <summary>
		/// When _watchvars is null this returns before touching the stored dictionaries, so
		/// expressions loaded from storage survive a clear made before they were recreated.
		/// </summary>
		internal void ClearWatchVariables()
		{
			if (_watchvars == null)
				return;

			_watchvars.Clear();
			_watchvars = null;
			_watchVarExpressions.Clear();
			_watchVarLocations.Clear();
		}

		/// <summary>
		/// Returns the existing reference if the expression is already watched; otherwise creates
		/// or reuses a watch variable and registers it. Returns null when the compile context is
		/// not ICompileContext13 or no variable is obtained, though _watchvars has already been
		/// allocated by then.
		/// </summary>
		public IVarRef AddWatchVariable(string stExpression)
		{
			IVarRef varRef = null;

			IVarRef watchExpr = APEnvironment.LanguageModelMgr.GetVarReference(stExpression);

			if (_watchvars == null)
				_watchvars = new LDictionary<IVarRef, IVarRef>();
			else if (_watchvars.ContainsKey(watchExpr))
				return _watchvars[watchExpr];

			if (APEnvironment.LanguageModelMgr.GetCompileContext(_applicationGuid) is ICompileContext13 context)
			{
				// VariableName: {ExpressionName}__{BPObjectGuid}__{BPOffset}{BPInstancePath}
				string stVar = (watchExpr.WatchExpression.ToString() + "__" + _objectGuid.ToString() + "__" + _nPosition.ToString() + _stInstancePath).Replace('.', '_').Replace('^', '_').Replace('[', '_').Replace(']', '_').Replace('{', '_').Replace('}', '_').Replace('-', '_');

				// create new          
				IVariable var = context.GetWatchVariable(stVar);

				// A variable with this name may already exist in the context, for example from an
				// earlier registration, and is reused rather than added again.
				if (var == null)
					var = context.AddWatchVariable(stVar, watchExpr.WatchExpression.Type);

				if (var != null)
				{
					varRef = APEnvironment.LanguageModelMgr.GetVarReference(ApplicationGuid, "__WatchVars." + stVar);
					_watchvars.Add(watchExpr, varRef);
					// The stored expression and location may already exist from loaded data, so
					// they are overwritten rather than added.
					_watchVarExpressions[stExpression] = stVar;
					_watchVarLocations[stVar] = var.DataLocation;
				}
			}

			return varRef;
		}

		/// <summary>
		/// With _watchvars null this returns early, leaving the stored expression and location
		/// entries in place.
		/// </summary>
		public void RemoveWatchVariable(string stExpression)
		{
			if (_watchvars == null)
				return;

			IVarRef watchExpr = APEnvironment.LanguageModelMgr.GetVarReference(stExpression);
			_watchvars.Remove(watchExpr);

			if (_watchVarExpressions.ContainsKey(stExpression))
			{
				// Remove var from _watchVarLocations
				string stVarName = _watchVarExpressions[stExpression];
				_watchVarExpressions.Remove(stExpression);
				_watchVarLocations.Remove(stVarName);
			}
		}

		/// <summary>
		/// Reads the stored dictionary rather than _watchvars, so it lists expressions even before
		/// their references are recreated.
		/// </summary>
		public string[] GetWatchedVariables()
		{
			string[] exprList = new string[_watchVarExpressions.Keys.Count];
			_watchVarExpressions.Keys.CopyTo(exprList, 0);
			return exprList;
		}

		/// <summary>
		/// Emits one "target := source;" assignment per watched expression, concatenated without
		/// separators; returns an empty string when no references exist.
		/// </summary>
		internal string GetWatchVariableCode()
		{
			if (_watchvars == null)
				return string.Empty;

			LStringBuilder resultBuilder = new LStringBuilder();

			foreach (IVarRef var in _watchvars.Keys)
			{
				string stVariableName = _watchvars[var].WatchExpression.ToString();
				string stWatchExpression = var.WatchExpression.ToString();

				// For stack-relative variables the text is split on "<signature>."; the first
				// remaining piece is kept, and because empty entries are dropped, an expression
				// that starts with that prefix keeps the part after it.
				if (var.AddressInfo is IAddressInfo4 && (var.AddressInfo as IAddressInfo4).ContainsStackRelativeAddress && APEnvironment.LanguageModelUtilities.CompileUtils is LanguageModelUtilities.ICompileUtilities3)
				{
					// in this case we need to use the correct stack framepointer offset
					IExpression calledSignature;
					(APEnvironment.LanguageModelUtilities.CompileUtils as LanguageModelUtilities.ICompileUtilities3).GetCalledSignatureForStackVariable(var as IVarRef2, out calledSignature);
					if (calledSignature != null)
					{
						// calculate the framepointer label by cutting the expression in the fpmap label
						string[] resultParts = stWatchExpression.Split(new[] { calledSignature.ToString() + "." }, StringSplitOptions.RemoveEmptyEntries);
						if (resultParts.Length > 0)
							stWatchExpression = resultParts[0];
					}
				}

				string stCode = stVariableName + " := " + stWatchExpression + ";";
				resultBuilder.Append(stCode);
			}

			return resultBuilder.ToString();
		}

		/// <summary>
		/// Does nothing and returns false unless the breakpoint was enabled at the last login. On
		/// success it enables the breakpoint; on failure it clears the watch variables.
		/// </summary>
		internal bool EnableActiveExecutionpoint()
		{
			bool bSuccess = false;

			if (WasEnabledAtLastLogin)
			{
				bSuccess = RecreateWatchedVarRefs();
				if (bSuccess)
					IsEnabled = true;
				else EnablingActiveExecutionpointFailed();

				WasEnabledAtLastLogin = false;
			}

			return bSuccess;
		}

		/// <summary>
		/// Also reached through EnableActiveExecutionpoint; ClearWatchVariables empties the stored
		/// dictionaries only if _watchvars is non-null.
		/// </summary>
		internal void EnablingActiveExecutionpointFailed()
		{
			ClearWatchVariables();
			WasEnabledAtLastLogin = false;
		}

		/// <summary>
		/// Expressions need to be recompiled to recreate WatchExpression and DataLocation.
		/// </summary>
		private bool RecreateWatchedVarRefs()
		{
			// No stored expressions means nothing to rebuild, which still counts as success.
			if (_watchVarExpressions.Count == 0)
				return true;

			if (_watchvars == null)
				_watchvars = new LDictionary<IVarRef, IVarRef>();
			else _watchvars.Clear();

			// By this point _watchvars is already empty, so a failure here leaves no references at
			// all.
			if (!(APEnvironment.LanguageModelMgr.GetCompileContext(_applicationGuid) is ICompileContext13 varContext))
				return false; // recreate vars failed

			// References are resolved by full name "<application name>.__WatchVars.<stored name>",
			// while AddWatchVariable resolves "__WatchVars.<name>" against the application guid.
			string appName = ObjectIdApplication.GetApplicationName(Application);
			appName += ".__WatchVars.";

			foreach (KeyValuePair<string, string> kvp in _watchVarExpressions)
			{
				IVarRef expr = APEnvironment.LanguageModelMgr.GetVarReference(kvp.Key);
				string stVarName = kvp.Value; // format: {ExpressionName}__{BPObjectGuid}__{BPOffset}{BPInstancePath}

				// The variable is re-added at its stored data location only if the context does
				// not already have it.
				if (varContext.GetWatchVariable(stVarName) == null)
				{
					IDataLocation location = _watchVarLocations[stVarName];
					varContext.AddWatchVariable(stVarName, expr.WatchExpression.Type, location);
				}

				string stName = appName + kvp.Value;
				IVarRef varRef = APEnvironment.LanguageModelMgr.GetVarReference(stName);
				_watchvars.Add(expr, varRef);
			}

			return true;
		}

		/// <summary>
		/// Data written before CPOUGuid was stored loads as Guid.Empty and falls back to the object
		/// guid.
		/// </summary>
		public override void AfterDeserialize()
		{
			base.AfterDeserialize();

			if (_compiledPOUGuid == Guid.Empty)
				_compiledPOUGuid = _objectGuid;
		}

		#region IBP Members

		public bool Watchpoint
		{
			get
			{
				return _bWatchpoint;
			}
			set
			{
				_bWatchpoint = value;
			}
		}

		public string Condition
		{
			get
			{
				return _stCondition;
			}
			set
			{
				_stCondition = value;
			}
		}

		public string CodeToExecute
		{
			get
			{
				return _stCodeToExecute;
			}
			set
			{
				_stCodeToExecute = value;
			}
		}

		public string LogMessageFormat
		{
			get
			{
				return _stLogMessageFormat;
			}
			set
			{
				_stLogMessageFormat = value;
			}
		}

		/// <summary>
		/// The setter replaces the list and routes every path through AddInstancePath, so empties
		/// and duplicates are dropped.
		/// </summary>
		public IEnumerable<string> InstancePaths
		{
			get
			{
				return _stInstancePaths.ToReadonlyList();
			}
			set
			{
				_stInstancePaths = new LList<string>();

				AddInstancePaths(value);
			}
		}

		internal void AddInstancePaths(IEnumerable<string> instancePaths)
		{
			foreach (string stPath in instancePaths)
				AddInstancePath(stPath);
		}

		internal void AddInstancePath(string instancePath)
		{
			if (string.IsNullOrEmpty(instancePath))
				return;

			if (!_stInstancePaths.Contains(instancePath))
				_stInstancePaths.Add(instancePath);
		}

		internal void RemoveInstancePaths(IEnumerable<string> instancePaths)
		{
			foreach (string stPath in instancePaths)
				_stInstancePaths.Remove(stPath);
		}

		/// <summary>
		/// Requires IsEnabled first, then applies the same instance filter as IsSetForInstance.
		/// </summary>
		public bool IsEnabledForInstance(string stInstancePath)
		{
			if (!IsEnabled)
				return false;

			return IsSetForInstance(stInstancePath);
		}

		/// <summary>
		/// An empty list matches any instance. Otherwise the path must be listed exactly, so a null
		/// path never matches, because AddInstancePath rejects null.
		/// </summary>
		internal  bool IsSetForInstance(string stInstancePath)
		{
			if (!InstancePaths.Any())
				return true;

			if (InstancePaths.Contains(stInstancePath))
				return true;

			return false;
		}

		#endregion

		#region GenericBrowseData Members

		public Guid ApplicationGuid
		{
			get
			{
				return _applicationGuid;
			}
		}

		public ObjectId<IApplicationObject> Application
		{
			get { return ObjectId.InPrimaryProject(_applicationGuid).As<IApplicationObject>(); }
		}

		public int ProjectHandle { get; set; }

		public Guid ObjectGuid
		{
			get
			{
				return _objectGuid;
			}
		}

		public Guid CompiledPOUGuid
		{
			get { return _compiledPOUGuid; }
			set { _compiledPOUGuid = value; }
		}

		public long Position
		{
			get
			{
				return _nPosition;
			}
			set
			{
				_nPosition = value;
			}
		}

		public int Length
		{
            get
            {
                return _nLength;
            }
            set
            {
                _nLength = value;
            }
        }

        #region OBSOLETE

        [Obsolete("Use InstancePaths instead")]
		public string InstancePath
		{
			get
			{
#pragma warning disable CS0612 // Type or member is obsolete
				return _stInstancePath;
#pragma warning restore CS0612 // Type or member is obsolete
            }
        }

        #endregion

        public string[] Tasks
		{
			get
			{
				return _tasks;
			}
		}

		public HitCountCondition HitCountCondition { get; private set; }

		/// <summary>
		/// Stores the enum as its name text; parsing ignores case, and text that fails to parse
		/// leaves HitCountCondition unchanged because the exception is swallowed.
		/// </summary>
		[DefaultSerialization("HitCountCondition")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private string HitCountConditionString
		{
			get
			{
				return HitCountCondition.ToString();
			}
			set
			{
				try
				{
					HitCountCondition = (HitCountCondition)Enum.Parse(typeof(HitCountCondition), value, true);
				}
				catch
				{
				}
			}
		}

		public int HitCount
		{
			get
			{
				return _nHitCount;
			}
		}

		public int CurrentHitCount { get; private set; }

		/// <summary>
		/// The change event fires only when the value actually changes.
		/// </summary>
		public bool Reached
		{
			get
			{
				return _bReached;
			}
			set
			{
				if (this._bReached != value)
				{
					this._bReached = value;
					APEnvironment.BPMgr.RaiseBreakpointChanged(new BPEventArgs(this));
				}
			}
		}

		/// <summary>
		/// Setting true always re-stamps LastExecuted. Setting false is ignored while the
		/// breakpoint is enabled, so the flag stays set until disabling. An event fires only if the
		/// flag changed.
		/// </summary>
		public bool Executed
		{
			get
			{
				return _bExecuted;
			}
			set
			{
				bool bPreviousState = _bExecuted;

				if (value)
				{
					this.LastExecuted = DateTime.Now;
					this._bExecuted = value;
				}
				else if (!value && !this.IsEnabled)
				{
					this._bExecuted = value;
				}

				if (this._bExecuted != bPreviousState)
				{
					APEnvironment.BPMgr.RaiseBreakpointChanged(new BPEventArgs(this));
				}
			}
		}

		/// <summary>
		/// Both outputs are -1 unless resolved. Code breakpoints always return false; data
		/// breakpoints resolve a numeric address through the area table, or otherwise resolve an
		/// expression with absolute address info.
		/// </summary>
		internal bool GetAreaAndOffset(out int usAreaDataBp, out int iOffsetDataBp)
		{
			usAreaDataBp = -1;
			iOffsetDataBp = -1;
			if (IsDataBreakpoint())
			{
				ulong ullAdress;
				if (Common.ConvertToUInt(Data, out ullAdress))
				{
					try
					{
						// Any exception from the area lookup is turned into a false result.
						if (CalculateAreaOffsetFromAddress(ref usAreaDataBp, ref iOffsetDataBp, ullAdress))
							return true;
					}
					catch
					{
						return false;
					}
				}
				else
				{
					IVarRef pExpr = APEnvironment.LanguageModelMgr.GetVarReference(this.ApplicationGuid, this.Data);
					IAbsoluteAddressInfo pAddressInfo = pExpr?.AddressInfo as IAbsoluteAddressInfo;

					if (pAddressInfo != null)
					{
						usAreaDataBp = pAddressInfo.Area;
						iOffsetDataBp = pAddressInfo.Offset;
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the first area whose range contains the address. With start 0x1000 and size
		/// 0x200, address 0x1080 gives offset 0x80, while 0x1200 falls outside because the upper
		/// bound is exclusive.
		/// </summary>
		private bool CalculateAreaOffsetFromAddress(ref int usAreaDataBp, ref int iOffsetDataBp, ulong address)
		{
			ICompileContext10 pRefContext = APEnvironment.LanguageModelMgr.GetCompileContext(this.ApplicationGuid) as ICompileContext10;

			if (pRefContext == null)
			{
				return false;
			}

			int iPointerSize = pRefContext.PointerSize;

			IArea[] pAreas = ObjectIdApplication.GetAreaList(this.Application);
			if (pAreas.Length == 0)
			{
				return false;
			}

			IOnlineApplication22 app = APEnvironment.OnlineMgr.GetApplication(this.ApplicationGuid) as IOnlineApplication22;

			if (app == null)
			{
				return false;
			}

			foreach (IArea pArea in pAreas)
			{
				ulong ti = app.GetAreaStartAddress(iPointerSize, pArea.Index);

				if ((address >= ti) && (address < ((ulong)((long)ti + pArea.Size))))
				{
					usAreaDataBp = pArea.Index;
					iOffsetDataBp = (int)(address - ti);
					return true;
				}
			}
			return false;
		}

		public bool IsHit { get; private set; }

		/// <summary>
		/// Unlike Hit, this changes only the count and leaves IsHit as it is.
		/// </summary>
		public void UpdateHitCount(int nCurrentHitCount)
		{
			if (CurrentHitCount != nCurrentHitCount)
			{
				CurrentHitCount = nCurrentHitCount;
				APEnvironment.BPMgr.RaiseBreakpointChanged(new BPEventArgs(this));
			}
		}

		/// <summary>
		/// Fires when the breakpoint is first hit or when the count changes while hit.
		/// </summary>
		public void Hit(int nCurrentHitCount)
		{
			if (IsHit == false || CurrentHitCount != nCurrentHitCount)
			{
				IsHit = true;
				CurrentHitCount = nCurrentHitCount;
				APEnvironment.BPMgr.RaiseBreakpointChanged(new BPEventArgs(this));
			}
		}

		public void Unhit()
		{
			if (IsHit == true)
			{
				IsHit = false;
				APEnvironment.BPMgr.RaiseBreakpointChanged(new BPEventArgs(this));
			}
		}

		/// <summary>
		/// _bIsEnabled is set before resetting Executed because the Executed setter accepts false
		/// only while disabled; reversing the order would leave Executed true.
		/// </summary>
		public bool IsEnabled
		{
			get
			{
				return _bIsEnabled;
			}
			set
			{
				if (value != _bIsEnabled)
				{
					_bIsEnabled = value;
					if (value == false)
					{
						Reached = false;
						Executed = false;
						LastExecuted = DateTime.MinValue;
					}
					APEnvironment.BPMgr.RaiseBreakpointChanged(new BPEventArgs(this));
				}
			}
		}

		public bool IsSet
		{
			get
			{
				return APEnvironment.BPMgr.IsSet(this);
			}
		}

		/// <summary>
		/// Always false for this type.
		/// </summary>
		public bool IsPending
		{
			get
			{
				return false;
			}
		}

		internal bool WasEnabledAtLastLogin
		{
			get
			{
				return _bEnabledAtLastLogin;
			}
			set
			{
				_bEnabledAtLastLogin = value;
			}
		}

		public Image BPImage
		{
			get
			{
				return BPImages.GetImageForBreakpoint(this);
			}
		}

		public string Data
		{
			get
			{
				return _stData;
			}
		}

		public int DataLength
		{
			get
			{
				return _nDataLength;
			}
		}

		public bool IsDataBreakpoint()
		{
			return _bIsDataBreakpoint;
		}

		public bool Visible
		{
			get
			{
				return _bVisible;
			}
			set
			{
				_bVisible = value;
			}
		}

		#region IBP2 Members

		/// <summary>
		/// Returns the signature of this breakpoint if it is available and null otherwise.
		/// </summary>
		public ISignature GetSignature()
		{
			ICompileContext context = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(_applicationGuid);
			if (context != null)
			{
				return LMHelper.FindSignature(context, this);

			}
			return null;
		}

		#endregion

		#region IBP3 Members

		/// <summary>
		/// Lazily creates the list on first read; callers add to and remove from the returned
		/// collection directly.
		/// </summary>
		public ICollection<string> Tags
		{
			get
			{
				if (_stTags == null)
					_stTags = new List<string>();

				return _stTags;
			}
		}

		#endregion

		#region IBP4 Members

		public bool Locked
		{
			get
			{
				return _bLocked;
			}
			set
			{
				_bLocked = value;
			}
		}

		#endregion

		#region IBP5 Members

		public bool StepIntoBreakpoint
		{
			get
			{
				return _bStepIntoBreakpoint;
			}
			set
			{
				_bStepIntoBreakpoint = value;
			}
		}

		#endregion

		#endregion

		#region Storing

		/// <summary>
		/// Compares location identity only (application, object, project handle, position,
		/// watchpoint flag, data, data length, compiled POU), not conditions or instance paths.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null || GetType() != obj.GetType()) return false;

			BP p = (BP)obj;

			if (_applicationGuid != p._applicationGuid) return false;
			if (_objectGuid != p._objectGuid) return false;
			if (ProjectHandle != p.ProjectHandle) return false;
			if (_nPosition != p._nPosition) return false;
			if (_bWatchpoint != p._bWatchpoint) return false;
			if (_stData != p._stData) return false;
			if (_nDataLength != p._nDataLength) return false;
			if (CompiledPOUGuid != p.CompiledPOUGuid) return false;

			return true;
		}

		/// <summary>
		/// Hashes a subset of the fields Equals compares, so equal breakpoints always hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			return _applicationGuid.GetHashCode() ^
					_objectGuid.GetHashCode() ^
					_nPosition.GetHashCode() ^
					_bWatchpoint.GetHashCode() ^
					ProjectHandle.GetHashCode() ^
					_compiledPOUGuid.GetHashCode();
		}

		/// <summary>
		/// Compares location and user settings, including order-sensitive instance paths. It does
		/// not compare data, data length, compiled POU guid or hit count.
		/// </summary>
		internal bool IsSameBreakpoint(BP other)
		{
			if (other == null)
				return false;

			if (_applicationGuid != other._applicationGuid) return false;
			if (ProjectHandle != other.ProjectHandle) return false;
			if (_objectGuid != other.ObjectGuid) return false;
			if (_nPosition != other.Position) return false;
			if (_nLength != other._nLength) return false;
			if (!SequenceEqual(_tasks, other._tasks)) return false;
			if (HitCountCondition != other.HitCountCondition) return false;
			if (_bWatchpoint != other._bWatchpoint) return false;
			if (_stCondition != other._stCondition) return false;
			if (_stCodeToExecute != other._stCodeToExecute) return false;
			if (_stLogMessageFormat != other._stLogMessageFormat) return false;
			if (_bStepIntoBreakpoint != other._bStepIntoBreakpoint) return false;
			if (!SequenceEqual(InstancePaths, other.InstancePaths)) return false;

			return true;
		}

		/// <summary>
		/// Two nulls or the same reference count as equal, exactly one null counts as unequal, and
		/// otherwise elements must match in order.
		/// </summary>
		private static bool SequenceEqual<T>(IEnumerable<T> a, IEnumerable<T> b)
		  where T : IEquatable<T>
		{
			if (ReferenceEquals(a, b))
			{
				return true;
			}

			if (a == null || b == null)
			{
				return false;
			}

			return a.SequenceEqual(b);
		}

		#endregion
	}

	#endregion
}
