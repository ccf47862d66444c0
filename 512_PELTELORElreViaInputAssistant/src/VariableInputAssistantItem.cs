/*
 * Wraps one IVariable as a completion entry. The constructor fixes the displayed type string. Icon
 * and Documentation are derived from the variable's flags and attributes unless SetIcon or
 * SetDocumentation supplied overrides. AddIntelliSenseItems either offers the item itself, under a
 * qualified key when a namespace or GVL prefix applies, or strips its own segment from the dotted
 * access path and forwards the rest to its children. FillChildren hands the variable's type to the
 * selector's walker so those children can be filled.
 */
using System.Collections.Generic;
using System.Drawing;
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// Represents a Variable in the Input Assistant.
	/// </summary>
	internal class VariableInputAssistantItem : InputAssistantItemBase, IVariableInputAssistantItem, IInputAssistantItemSupportsDocumentation
	{
		/// <summary>
		/// Creates a new variable item.
		/// </summary>
		/// <param name="iapcc">Pre compile context.</param>
		/// <param name="variable">Variable object.</param>
		/// <param name="stName">Type name.</param>
		/// <param name="stQualifiedName">Fully qualified type name.</param>
		/// <param name="bSelectable">Returns if the item is selectable.</param>
		/// <param name="signTopLevel">Top level signature</param>
		/// <param name="selector">Selector</param>
		/// <param name="bDynamic">Type is dynamic.</param>
		public VariableInputAssistantItem(
			IAPreCompileContext iapcc, 
			IVariable variable, 
			string stName, 
			string stQualifiedName, 
			bool bSelectable,
			ISignature signTopLevel,
			ISelector selector,
			bool bDynamic) : base(iapcc, stName, stQualifiedName, bDynamic)
		{
			// Both the context and the variable are required, because Origin, Comment, Address and
			// the documentation text dereference them without further checks.
			if (iapcc == null)
				throw new ArgumentNullException("pcc");
			if (variable == null)
				throw new ArgumentNullException("variable");

			_selector = selector;
			_bSelectable = bSelectable;
			_signTopLevel = signTopLevel;
			_variable = variable;

			// The type string is computed once and read by both Type and the documentation text;
			// if it were INT, a constant variable shows CONSTANT INT.
			_stType = Common.GetTypeString(variable);
			//Check Flag: CONSTANT
			if (_variable.GetFlag(VarFlag.VFConstant))
				_stType = _stType.Insert(0, @"CONSTANT ");
		}

		ISelector Selector 
		{
			get
			{
				return _selector;
			}
		}

		/// <summary>
		/// Returns the comment for this item.
		/// </summary>
		public override string Comment
		{
			get
			{
				return _variable.Comment;
			}
		}

		/// <summary>
		/// A non-empty string set here replaces the text GetDocumentation would otherwise build;
		/// null or empty brings the built text back.
		/// </summary>
		internal void SetDocumentation(string stDocumentation)
		{
			_stDocumentation = stDocumentation;
		}

		/// <summary>
		/// Return the HTML representation of the documentation for this item.
		/// </summary>
		public override string HtmlDocumentation
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Return the representation icon for this item.
		/// </summary>
		public override Icon Icon
		{
			get
			{
				// An icon given through SetIcon wins over every flag-based choice below.
				if (_icon != null)
					return _icon;

				if (_variable == null)
					return null;
				// The first matching flag decides, so a variable flagged both VFInput and VFStatic
				// shows the input icon.
				if (_variable.GetFlag(VarFlag.VFInput))
					return s_iconVarInput;
				if (_variable.GetFlag(VarFlag.VFOutput))
					return s_iconVarOutput;
				if (_variable.GetFlag(VarFlag.VFInOut))
					return s_iconInOut;
				if (_variable.GetFlag(VarFlag.VFStatic))
					return s_iconStatic;
				if (_variable.GetFlag(VarFlag.VFTemp))
					return s_iconTemp;
				if (_variable.GetFlag(VarFlag.VFEnum))
					return s_iconEnum;
				// Properties get the property icon, or the transition icon when they also carry
				// the transition attribute; everything else falls back to s_iconVar, which
				// AccessInputAssistantItem also uses as its default.
				if (_variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
				{
					if (_variable.HasAttribute(CompileAttributes.ATTRIBUTE_TRANSITION))
						return s_iconTransition;
					return s_iconProperty;
				}

				return s_iconVar;
			}
		}

		internal void SetIcon(Icon icon)
		{
			_icon = icon;
		}

		/// <summary>
		/// Returns if the item is selectable.
		/// </summary>
		public override bool Selectable
		{
			get
			{
				return _bSelectable;
			}
			set
			{
				_bSelectable = value;
			}
		}

		/// <summary>
		/// Type of variable.
		/// </summary>
		public override string Type
		{
			get
			{
				return _stType;
			}
		}

		/// <summary>
		/// Address of variable.
		/// </summary>
		public override IDirectVariable Address
		{
			get
			{
				return _variable.Address;
			}
		}

		/// <summary>
		/// Variable.
		/// </summary>
		public IVariable Variable
		{
			get
			{
				return _variable;
			}
		}

		/// <summary>
		/// Find the items which match with the given access path and call its AddIntelliSenseItems() method again.
		/// If the access path is empty and the item name match with the search string add it.
		/// Every item calls its child's AddIntelliSenseItems() method again.
		/// </summary>
		/// <param name="stAccessPath">The tail of the search string.</param>
		/// <param name="items">Collection of items.</param>
		public override void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
		{
			if (stAccessPath == null)
				return;

			// An empty path or a lone "." means completion happens at this level, so the item
			// offers itself instead of descending.
			if (stAccessPath == string.Empty || stAccessPath == ".")
			{
				// A variable with a namespace or a GVL prefix is listed under its qualified key
				// rather than its bare name.
				if (!string.IsNullOrEmpty(Namespace) || !string.IsNullOrEmpty(GVLPrefix))
				{
					AddWithQualifiedName(items);
					return;
				}

				// The first item stored under a name stays; later items with the same name are
				// ignored.
				if (!items.ContainsKey(Name))
					items[Name] = this;
			}
			else
			{
				string stNewAccessPath;
				// The first segment must name this variable; the remaining path goes to every
				// child that supports recursive lookup.
				if (!GetAccessPath(stAccessPath, out stNewAccessPath))
					return;

				foreach (IInputAssistantItem item in GetItems())
				{
					IInputAssistantItem2 ia2 = item as IInputAssistantItem2;
					if (ia2 != null)
						ia2.AddIntelliSenseItems(stNewAccessPath, items);
				}
			}
		}

		/// <summary>
		/// Skips adding when the qualified key is taken, or when the item already stored under the
		/// bare name spells the same qualified path: an entry x with namespace Lib and prefix GVL
		/// yields Lib.GVL.x, matching this item's key.
		/// </summary>
		private void AddWithQualifiedName(Dictionary<string, IInputAssistantItem> items)
		{
			string stQualifiedName = BuildQualifiedName();
			string namespaceVar = string.Empty;

			if (items.ContainsKey(Name))
			{
				IInputAssistantItem4 variable = items[Name] as IInputAssistantItem4;
				if (variable != null)
				{
					if (!string.IsNullOrEmpty(variable.Namespace))
						namespaceVar = variable.Namespace + ".";

					IInputAssistantItem5 ia5 = variable as IInputAssistantItem5;
					if (ia5 != null && !string.IsNullOrEmpty(ia5.GVLPrefix))
						namespaceVar = namespaceVar + ia5.GVLPrefix + ".";

					namespaceVar = namespaceVar + variable.Name;
				}
			}

			if (!items.ContainsKey(stQualifiedName) && stQualifiedName != namespaceVar)
				items[stQualifiedName] = this;
		}

		/// <summary>
		/// Joins namespace, prefix and name with dots, leaving out an empty namespace or prefix:
		/// Lib, GVL and x give Lib.GVL.x; no namespace with prefix GVL gives GVL.x.
		/// </summary>
		private string BuildQualifiedName()
		{
			string space;

			if (!string.IsNullOrEmpty(Namespace))
			{
				space = Namespace + ".";
				if (!string.IsNullOrEmpty(GVLPrefix))
					space = space + GVLPrefix + ".";
				space = space + Name;
			}
			else
			{
				space = GVLPrefix + "." + Name;
			}

			return space;
		}

		/// <summary>
		/// Compares the first dot segment with Name ignoring case. An exact match drops the segment
		/// and its dot, so arr.len becomes len and a lone arr becomes ".". If they differ only by
		/// trailing [, ] or ^, as p^ against p, the whole path is passed on unchanged. Any other
		/// segment returns false.
		/// </summary>
		private bool GetAccessPath(string stAccessPath, out string stNewAccessPath)
		{
			string[] astTokens = stAccessPath.Split('.');
			string firstToken = astTokens[0].TrimEnd('[', ']', '^');

			stNewAccessPath = ".";
			if (astTokens[0].ToUpper() == Name.ToUpper())
			{
				if (astTokens.Length > 1)
					stNewAccessPath = stAccessPath.Remove(0, astTokens[0].Length + 1);
			}
			else if (Name.ToUpper() == firstToken.ToUpper())
			{
				stNewAccessPath = stAccessPath;
			}
			else
				return false;
			return true;
		}

		/// <summary>
		/// Origin of the type.
		/// </summary>
		public override string Origin
		{
			get
			{
				// Without an explicit origin, the library path of the precompile context is
				// reported.
				if (string.IsNullOrEmpty(_stOrigin))
					return _iapcc.LibraryPath;
				return _stOrigin;
			}
		}

		/// <summary>
		/// Fill all children of variable.
		/// </summary>
		public override void FillChildren()
		{
			// A variable without a type has no components to fill.
			if (Variable.Type == null)
				return;
			Selector.Walker.FillVariableComponents(this, Variable.Type, _iapcc, _bDynamic, _signTopLevel, Selector);
		}

		/// <summary>
		/// QualifiedName is set only when the top-level signature's POU type is Operator.Flag;
		/// OnlyQualifiedName additionally needs the qualified-only attribute; every other flag
		/// reads false. _signTopLevel must be non-null here.
		/// </summary>
		public override bool GetFlag(ItemFlags itemFlag)
		{
			if (itemFlag == ItemFlags.QualifiedName && _signTopLevel.POUType == Operator.Flag)
				return true;
			if (itemFlag == ItemFlags.OnlyQualifiedName &&
				_signTopLevel.POUType == Operator.Flag &&
				_signTopLevel.HasAttribute(CompileAttributes.ATTRIBUTE_QUALIFIED_ONLY))
				return true;
			return false;
		}

		public override string GVLPrefix
		{
			get
			{
				// Null means no prefix; BuildQualifiedName and AddIntelliSenseItems depend on
				// that.
				if (GetFlag(ItemFlags.QualifiedName))
					return _signTopLevel.OrgName;
				return null;
			}
		}

		public string Documentation 
		{ 
			get 
			{
				return GetDocumentation();
			} 
		}

		public IEnumerable<IDocumentationItem> InputsOutputs 
		{
			get { return null; }
		}

		private string GetDocumentation()
		{
			if (!string.IsNullOrEmpty(_stDocumentation))
				return _stDocumentation;

			string stFlags = string.Empty;

			// The first matching flag names the declaration section, with VAR as fallback;
			// CONSTANT, RETAIN and PERSISTENT are appended independently of it and of each other.
			if (_variable.GetFlag(VarFlag.VFGlobal))
				stFlags = @"VAR_GLOBAL";
			else if (_variable.GetFlag(VarFlag.VFInOut))
				stFlags = @"VAR_IN_OUT";
			else if (_variable.GetFlag(VarFlag.VFInput))
				stFlags = @"VAR_INPUT";
			else if (_variable.GetFlag(VarFlag.VFOutput))
				stFlags = @"VAR_OUTPUT";
			else if (_variable.GetFlag(VarFlag.VFStatic))
				stFlags = @"VAR_STAT";
			else
				stFlags = @"VAR";

			if (_variable.GetFlag(VarFlag.VFConstant))
				stFlags += @" CONSTANT";
			if (_variable.GetFlag(VarFlag.VFRetain))
				stFlags += @" RETAIN";
			if (_variable.GetFlag(VarFlag.VFPersistent))
				stFlags += @" PERSISTENT";

			// For x of type INT, initial value 5, in VAR_INPUT, the first line reads "x: INT :=
			// 5(VAR_INPUT)", followed by a blank line and the variable's comment.
			LStringBuilder stDoc = new LStringBuilder();
			stDoc.Append(_variable.OrgName);
			if (_variable.Address != null)
				stDoc.Append(" AT " + _variable.Address.ToString());
			stDoc.Append(@": " + _stType);
			if (_variable.Initial != null)
				stDoc.Append(" := " + _variable.Initial.ToString());
			stDoc.AppendLine("(" + stFlags + ")");
			stDoc.AppendLine();
			stDoc.AppendLine(_variable.Comment);

			return stDoc.ToString();
		}

		#region Fields

		/// <summary>
		/// Icons are loaded once per class from embedded resources; the internal and public ones
		/// are shared with other item classes.
		/// </summary>
		internal static Icon s_iconVarInput = APEnvironment.Engine.ResourceManager.GetIcon(typeof(VariableInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.VarInputSmall.ico");
		internal static Icon s_iconVarOutput = APEnvironment.Engine.ResourceManager.GetIcon(typeof(VariableInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.VarOutputSmall.ico");
		internal static Icon s_iconInOut = APEnvironment.Engine.ResourceManager.GetIcon(typeof(VariableInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.VarInOutSmall.ico");
		internal static Icon s_iconStatic = APEnvironment.Engine.ResourceManager.GetIcon(typeof(VariableInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.VarStatSmall.ico");
		internal static Icon s_iconTemp = APEnvironment.Engine.ResourceManager.GetIcon(typeof(VariableInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.VarTempSmall.ico");
		static Icon s_iconEnum = APEnvironment.Engine.ResourceManager.GetIcon(typeof(VariableInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.EnumSmall.ico");
		static Icon s_iconTransition = APEnvironment.Engine.ResourceManager.GetIcon(typeof(VariableInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.TransitionSmall.ico");
		static Icon s_iconProperty = APEnvironment.Engine.ResourceManager.GetIcon(typeof(VariableInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.PropertySmall.ico");
		public static Icon s_iconVar = APEnvironment.Engine.ResourceManager.GetIcon(typeof(VariableInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.VarSmall.ico");

		/// <summary>
		/// When set, _icon overrides the flag-based icon, just as _stDocumentation overrides the
		/// built documentation.
		/// </summary>
		Icon _icon = null;
		private bool _bSelectable = true;
		private ISignature _signTopLevel = null;
		private IVariable _variable = null;
		private string _stType = null;
		private ISelector _selector = null;
		private string _stDocumentation = null;

		#endregion
	}
}
