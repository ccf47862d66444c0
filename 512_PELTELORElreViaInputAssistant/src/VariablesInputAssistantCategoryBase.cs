using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// Base class of all variables input assistant categories
	/// </summary>
	public abstract class VariablesInputAssistantCategoryBase : IInputAssistantCategory2, ISelector
	{
		#region Constructors/finalizers
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="scope">Scope</param>
		/// <param name="kindOf">Kind of variable category</param>
		/// <param name="bIncludeDevAppQualifier">true: the variable name is including the device and application name</param>
		protected VariablesInputAssistantCategoryBase(Scope scope, KindOf kindOf, bool bIncludeDevAppQualifier)
		{
			// The display name is looked up by the runtime type name, so each concrete subclass
			// needs a resource entry under its own class name.
			_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), GetType().Name);
			_scope = scope;
			_kindOf = kindOf;
			_bIncludeDevAppQualifier = bIncludeDevAppQualifier;
		}
		#endregion

		#region IInputAssistantCategory implementation
		/// <summary>
		/// Get the content of this IA category.
		/// </summary>
		/// <param name="bStructuredView">true: return items that are displayed in a tree view</param>
		/// <param name="nProjectHandle">ProjectHandle of the object that wants to know the content of this IA category.</param>
		/// <param name="objectGuid">Object Guid of the object that wants to know the content of this IA category.</param>
		/// <returns>This method returns the items of this category.</returns>
		public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
		{
			// The structured-view flag, project handle and object guid must be stored before
			// collecting, because the collectors read them back through this selector while
			// walking.
			SetFlag(SelectorFlags.StructuredView, bStructuredView);
			_nProjectHandle	= nProjectHandle;
			_objectGuid		= objectGuid;
			// A new scope is built on every call, so nothing from an earlier request carries over
			// into this one.
			InputAssistantScope	iasScope					= new InputAssistantScope(nProjectHandle, objectGuid);
			return Common.CollectVariableCategory(this, iasScope);
		}
		/// <summary>
		/// Get the embedded IInputAssistantCategory2 interface.
		/// </summary>
		public IInputAssistantCategory2 Category {
			get { return this; }
		}
		#endregion

		#region IInputAssistantCategory2 members
		/// <summary>
		/// Checks whether a Flag is set for this selector
		/// </summary>
		/// <param name="sfFlag">member of <see cref="SelectorFlags"/></param>
		public bool GetFlag(SelectorFlags sfFlag) { return (_sfFlags & sfFlag) == sfFlag; }
		/// <summary>
		/// Sets a Selector Flag for this selector
		/// </summary>
		/// <param name="sfFlag">member of <see cref="SelectorFlags"/></param>
		/// <param name="bSetTrue">set or unset flag</param>
		public void SetFlag(SelectorFlags sfFlag, bool bSetTrue)
		{
			// Setting ORs the flag in and clearing masks it out, so the other flags are left
			// untouched; GetFlag with a combined mask is true only if every bit in it is set.
			if(bSetTrue)
				_sfFlags |= sfFlag;
			else
				_sfFlags &= ~sfFlag;
		}
		/// <summary>
		/// Gets the Category Flags
		/// </summary>
		/// <returns>ignored</returns>
		public bool GetFlag(CategoryFlags cfFlag) { return false; }
		/// <summary>
		/// Sets a Category Flag
		/// </summary>
		/// <param name="bSetTrue">ignored</param>
		public void SetFlag(CategoryFlags cfFlag, bool bSetTrue) { }
		/// <summary>
		/// The walker instance, <see cref="PreCompileContextWalker"/>
		/// </summary>
		public PreCompileContextWalker Walker { get { return _walker; } set { _walker = value; } }
		/// <summary>
		/// Name of the category
		/// </summary>
		public string Name { get { return _stName; } set { _stName = value; } }
		/// <summary>
		/// Activates the structured view for every category
		/// </summary>
		public bool EnableStructuredView { get { return true; } }
		/// <summary>
		/// Activates the sort for every category
		/// </summary>
		public bool Sorted { get { return true; } }
		/// <summary>
		/// Checks whether an InputAssistant works on a project / object (not really used)
		/// </summary>
		/// <param name="nProjectHandle">the project used</param>
		/// <param name="objectGuid">the object used</param>
		/// <returns>always returns false</returns>
		public bool IsEmpty(int nProjectHandle, Guid objectGuid) { return false; }
		/// <summary>
		/// The two methods <see cref="ISelector.signatureCallback"/> and <see cref="ISelector.variableCallback"/> are implemented here in a base class.
		/// Activates the insertion of all possible variables at the cursor position. All variables are entered in the code by their full name. 
		/// </summary>
		public bool EnableWithArguments	{ get { return true; } }
		#endregion

		#region ISelector implementation members

		/// <summary>
		/// Variable filter used by the collectors. It is called once per signature with a null
		/// variable to decide whether the whole signature qualifies, and then once for each of its
		/// variables.
		/// </summary>
		bool Callback(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel)
		{
			// A null signature is a caller error and throws rather than quietly filtering the
			// entry out.
			if(signature == null) throw new ArgumentNullException("signature");
			if(Common.Check(signature) == false) return false;
			// Local keeps only the signature of the object being edited. Global keeps only
			// Configuration and Program signatures. Any skips both checks.
			switch(_scope) {
				case Scope.Local :
					if(signature.ObjectGuid != this.objectGuid) return false;
					break;
				case Scope.Global :
					if((signature.POUType != Operator.Configuration) == true && (signature.POUType != Operator.Program) == true)
						return false;
					break;
			}
			// A null variable is the signature-level question, so reaching this line means the
			// signature passed the scope checks.
			if(variable == null) return true;	//all
			// The hiding mask is passed through unchanged to VisibilityUtil.
			if(VisibilityUtil.IsHiddenVariable(signature, variable, unchecked((GUIHidingFlags)(long)0xFFFF000000070001)))
				return false;
			// The Enum flag is tested before Constant, so a variable carrying both flags appears
			// only in the Enums category and never under Constants.
			if(variable.GetFlag(VarFlag.Enum) == true) return _kindOf == KindOf.Enums;
			if(variable.GetFlag(VarFlag.Constant) == true) return _kindOf == KindOf.Constants;
			// Whatever is neither an enum value nor a constant belongs only to the Variables kind.
			return _kindOf == KindOf.Variables;
		}

		/// <summary>The 'signature callback' for an ISelector</summary>	
		public Common.CollectSignaturesCallback signatureCallback { get { return null; } }
		/// <summary>The 'variable callback' for an ISelector</summary>
		public Common.CollectVariablesCallback variableCallback { get { return new Common.CollectVariablesCallback(Callback); } }

		/// <summary>The 'subsignature callback' for an ISelector</summary>
		public Common.CollectSubSignaturesCallback subSignatureCallback { get { return null; } }

		/// <summary>The projectHandle for the current compile multiplex</summary>
		public int nProjectHandle { get { return _nProjectHandle; } }
		/// <summary>The objectGuid for the current compile multiplex</summary>
		public Guid objectGuid { get { return _objectGuid; } }

		/// <summary>Types to be excluded from the iamultiplex (may be empty)</summary>
		/// <example>excludes everything but arrays: <code>
		///	 typesToExclude {	get {	return new List&lt;System.Type&gt;() { typeof(IArrayType) }	} }
		/// </code></example>
		public List<System.Type> typesToExclude { get { return null; } }
		/// <summary>Only types which belong to the given TypeClasses are accepted</summary>
		public TypeClass[] typeClasses { get { return null; } }
		#endregion

		#region Member variables
		/// <summary>
		/// Initialised from the resource lookup in the constructor and can later be replaced
		/// through Name.
		/// </summary>
		private string				_stName;
		private Scope				_scope;
		private	KindOf				_kindOf;
		private	bool				_bIncludeDevAppQualifier;
		private	SelectorFlags		_sfFlags;
		private PreCompileContextWalker _walker;
		/// <summary>
		/// Stays -1 and Guid.Empty until GetItems has run once.
		/// </summary>
		private int					_nProjectHandle = -1;
		private Guid				_objectGuid = Guid.Empty;
		#endregion

		#region Enums

		/// <summary>
		/// Describes whether variables involved are global or local
		/// </summary>
		public enum Scope
		{
			/// <summary>Local variable</summary>
			Local,
			/// <summary>Global variable</summary>
			Global,
			/// <summary>Any variable</summary>
			Any
		}

		/// <summary>
		/// What variables are involved: real variables, constants or enumeration values?
		/// </summary>
		public enum KindOf
		{
			/// <summary>IA shows real variables</summary>
			Variables,
			/// <summary>IA shows constants</summary>
			Constants,
			/// <summary>IA shows constant enumeration values</summary>
			Enums,
		}
		#endregion
	}
	#region Categories for global variables
	/// <summary>
	/// IA category 'Global variables' shows global variables.
	/// </summary>
	[TypeGuid("{418320AF-D2CF-42ce-816A-E045373C00D0}")]
	public class GlobalVariablesInputAssistantCategory : VariablesInputAssistantCategoryBase
	{
		/// <summary>
		/// Ctor
		/// </summary>
		public GlobalVariablesInputAssistantCategory() : base(Scope.Global, KindOf.Variables, false) { }
	}
	/// <summary>
	/// IA category 'Global constants' shows global constant variables.
	/// </summary>
	[TypeGuid("{3359F3E6-1C46-4733-B1A9-8AF04AE519AA}")]
	public class GlobalConstantsInputAssistantCategory : VariablesInputAssistantCategoryBase
	{
		/// <summary>
		/// Ctor
		/// </summary>
		public GlobalConstantsInputAssistantCategory() : base(Scope.Global, KindOf.Constants, false) { }
	}
	/// <summary>
	/// IA category 'Enumerations' shows values of enumerations.
	/// </summary>
	[TypeGuid("{4FB81240-7E9D-48bf-855A-3252941A17C3}")]
	public class EnumerationsInputAssistantCategory : VariablesInputAssistantCategoryBase
	{
		/// <summary>
		/// Ctor
		/// </summary>
		public EnumerationsInputAssistantCategory() : base(Scope.Global, KindOf.Enums, false) { }
	}
	#endregion
	#region Categories for local variables
	/// <summary>
	/// IA category 'Local variables' shows local variables.
	/// </summary>
	[TypeGuid("{2241F47D-FF54-401d-9B58-1B55B530A1A5}")]
	public class LocalVariablesInputAssistantCategory : VariablesInputAssistantCategoryBase
	{
		/// <summary>
		/// Ctor
		/// </summary>
		public LocalVariablesInputAssistantCategory() : base(Scope.Local, KindOf.Variables, false) { }
	}
	/// <summary>
	/// IA category 'Local constants' shows local constant variables.
	/// </summary>
	[TypeGuid("{BCCD96E1-03F2-4252-B7E4-523A854883F8}")]
	public class LocalConstantsInputAssistantCategory : VariablesInputAssistantCategoryBase
	{
		/// <summary>
		/// Ctor
		/// </summary>
		public LocalConstantsInputAssistantCategory() : base(Scope.Local, KindOf.Constants, false) { }
	}
	#endregion
}
