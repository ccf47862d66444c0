using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	///	represents an item in the inputassistant tree, which refers to an IST-object
	///	in general an object compilable by the precompiler
	///	(POUs, VariableLists, (other) Symbolsystems)
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	[SuppressMessage("PELTELOR.ElreVia.LintExtensor", "LX:AP:DisposableFieldsMustBeDisposed")]
	[SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	[CLSCompliant(false)]
	internal class SignatureInputAssistantItem : InputAssistantItemBase, ISignatureInputAssistantItem, IInputAssistantItemSupportsDocumentation
	{
		#region Fields

		private ISignature _signature;
		private ISignature _signTopLevel;
		/// <summary>"type": program..</summary>
		private string _stType;
		/// <summary>"objecticon"</summary>
		private Icon _icon;
		/// <summary>Is the item selectable?</summary>
		private bool _bSelectable;
		private string _stDocumentation;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Builds a completion item for a signature; iapcc and signature must not be null,
		/// signTopLevel may be null and then GetFlag reports neither QualifiedOnly from the GVL
		/// attribute nor IsGVLItem.
		/// </summary>
		public SignatureInputAssistantItem(InputAssistantScope assistantScope, IAPreCompileContext iapcc, ISignature signature, ISignature signTopLevel, string stName, string stQualifiedName, bool bSelectable)
			: base(iapcc, stName, stQualifiedName, false)
		{
			if (iapcc == null)
			{
				throw new ArgumentNullException("pcc");
			}
			if (signature == null)
			{
				throw new ArgumentNullException("signature");
			}
			_signature = signature;
			_signTopLevel = signTopLevel;
			// The type text is taken once here from the signature and never refreshed.
			_stType = Common.GetPOUTypeString(signature);
			_bSelectable = bSelectable;

			// Must run after _signature is set; a GVL gets the fixed GVL icon, every other
			// signature asks the scope for its icon.
			AssignIcon(signature, assistantScope);
		}

		/// <summary>
		/// Determines the icon for a signature and assigns it
		/// </summary>
		/// <param name="signature"></param>
		/// <param name="assistantScope"></param>
		private void AssignIcon(ISignature signature, InputAssistantScope assistantScope)
		{
			if (Common.UseGVLIcon(signature))
			{
				_icon = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.InputAssistant.Resources.GVLSmall.ico");
				return;
			}

			_icon = assistantScope.GetIcon(signature);
		}
		#endregion Constructors

		#region Properties

		/// <summary>
		/// Gets and sets the item selectable or not
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1044:PropertiesShouldNotBeWriteOnly")]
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
		/// Gets the comment for an item
		/// </summary>
		public override string Comment
		{
			get
			{
				ISignature2 sign = _signature as ISignature2;
				if (sign == null)
				{
					return string.Empty;
				}

				// Missing attribute yields an empty string rather than null, so callers can show
				// the comment without a null check.
				if (sign.HasAttribute("''NORMAL__COMMENT"))
				{
					return sign.GetAttributeValue("''NORMAL__COMMENT");
				}

				return string.Empty;
			}
		}

		internal void SetDocumentation(string stDocumentation)
		{
			_stDocumentation = stDocumentation;
		}

		/// <summary>
		/// Gets and sets the documentation of the item as an HTML formatted string
		/// </summary>
		public override string HtmlDocumentation
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Gets the type of the item
		/// </summary>
		public override string Type
		{
			get
			{
				return _stType;
			}
		}

		/// <summary>
		/// Gets the icon of item
		/// </summary>
		public override Icon Icon
		{
			get
			{
				return _icon;
			}
		}

		internal void SetIcon(Icon icon)
		{
			_icon = icon;
		}

		/// <summary>
		/// Gets the signature of the POU
		/// </summary>
		public ISignature Signature
		{
			get
			{
				return _signature;
			}
		}

		/// <summary>
		/// Gets the origin of the IST-Object, usually the library name
		/// </summary>
		public override string Origin
		{
			get
			{
				// An explicitly set origin wins; an empty or null one falls back to the library
				// path of the precompile context.
				if (!string.IsNullOrEmpty(_stOrigin))
				{
					return _stOrigin;
				}

				return _iapcc.LibraryPath;
			}
			set
			{
				_stOrigin = value;
			}
		}

		#endregion Properties

		#region Public methods

		/// <summary>
		/// Adds the items corresponding to stAccessPath recursively to the dictionary
		/// </summary>
		/// <param name="stAccessPath">accesspath for identifier</param>
		/// <param name="items">Collection of intellisense items</param>
		public override void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
		{
			if (stAccessPath == null)
			{
				return;
			}

			// Split is done once up front; for "A.B.C" it gives three parts and the first is
			// matched against this item's name.
			string[] stSubStrings = stAccessPath.Split('.');
			string stPath = stAccessPath;

			// A GVL is added under its own name only at the top level; deeper paths are stripped
			// of the GVL name and handed to the children.
			if (_signature.POUType == Operator.TYPE_GVL)
			{
				// represent the gvl by its name
				if (stAccessPath == string.Empty || stAccessPath == ".")
				{
					IInputAssistantItem item;
					// check if there allready exist an item
					if (items.TryGetValue(this.Name, out item))
					{
						// check if the signature of this object is from a gvl
						SignatureInputAssistantItem item2 = item as SignatureInputAssistantItem;
						if (item2 != null)
						{
							// compare the path of the gvls
							if (item2.Signature != null && !string.IsNullOrEmpty(item2.Signature.LibraryPath))
							{
								if (this.Signature == null || string.IsNullOrEmpty(this.Signature.LibraryPath))
								{
									// prefere this gvl before an already existing one if the already existing 
									// one does not have a library path
									// i.e. in global vars project
									items[this.Name] = this;
								}
							}
						}
					}
					else
					{
						// add the gvl because its not already in the list
						items[this.Name] = this;
					}
				}
				else
				{
					// path is not empty means we have to go further to the next level 
					// only for the corresponding variable
					if (stSubStrings[0].ToUpper() == this.Name.ToUpper())
					{
						// Removes the name plus its dot, e.g. "GVL.x" becomes "x"; a bare "GVL"
						// becomes an empty string, which the children treat as top level.
						if (stSubStrings.Length > 1)
						{
							stPath = stAccessPath.Remove(0, stSubStrings[0].Length + 1);
						}
						else
						{
							stPath = stAccessPath.Remove(0, stSubStrings[0].Length);
						}
					}
				}

			}
			else
			{
				if (stAccessPath == string.Empty || stAccessPath == ".")
				{
					// A second item with an already used name is added under "Namespace.Name"
					// instead, unless that key exists or equals the existing item's qualified key.
					if (!items.ContainsKey(this.Name))
					{
						items[this.Name] = this;
					}
					else
					{
						// check for namespaces
						if (!string.IsNullOrEmpty(this.Namespace))
						{
							string sName = this.Namespace + "." + this.Name;
							string checkName = string.Empty;
							IInputAssistantItem4 other = items[this.Name] as IInputAssistantItem4;
							if (other != null)
							{
								checkName = other.Namespace + "." + other.Name;
							}
							if (!items.ContainsKey(sName) && sName != checkName)
							{
								items[sName] = this;
							}
						}
					}
					// At the top level a non-GVL signature adds only itself and never walks its
					// children.
					return;
				}
				else // normal pou fb variable whatever
				{
					// Paths whose first part names another item add nothing from this subtree.
					if (stSubStrings[0].ToUpper() != this.Name.ToUpper())
					{
						return;
					}
					else
					{
						// first path element corresponds to this item
						// we have to search recursively further
						stPath = ".";
						if (stSubStrings.Length > 1)
						{
							stPath = stAccessPath.Remove(0, stSubStrings[0].Length + 1);
						}
					}
				}
			}

			// Children receive the shortened path so that each level consumes one path element.
			IEnumerable<IInputAssistantItem> children = GetItems();
			foreach (IInputAssistantItem child in children)
			{
				IInputAssistantItem2 child2 = child as IInputAssistantItem2;
				if (child2 != null)
				{
					child2.AddIntelliSenseItems(stPath, items);
				}
			}
		}

		#endregion Public methods

		#region Protected methods

		/// <summary>
		/// Fills and describes all childern of the current item as
		/// implementing className doesn't support this, no childern creation for pous
		/// </summary>
		public override void FillChildren()
		{
		}

		/// <summary>
		/// Gets a flag of the item
		/// </summary>
		/// <param name="itemFlag">flag</param>
		/// <returns>value of flag</returns>
		public override bool GetFlag(ItemFlags itemFlag)
		{
			// QualifiedOnly is true when the precompile options demand it or when the enclosing
			// GVL carries the qualified-only attribute.
			if (itemFlag == ItemFlags.QualifiedOnly)
			{
				// if qualification is set in precompiler options or qualified only is set for object in local properties pages
				if (_iapcc.QualifiedOnly)
				{
					return true;
				}
				if (_signTopLevel != null && _signTopLevel.POUType == Operator.TYPE_GVL)
				{
					if (_signTopLevel.HasAttribute(CompileAttributes.ATTRIBUTE_QUALIFIED_ONLY))
					{
						return true;
					}
				}
			}
			if (itemFlag == ItemFlags.IsGVLItem)
			{
				return _signTopLevel != null && _signTopLevel.POUType == Operator.TYPE_GVL;
			}

			return false;

		}

		public override string GVLPrefix
		{
			get
			{
				if (GetFlag(ItemFlags.IsGVLItem))
				{
					// Only reached when IsGVLItem is true, so _signTopLevel is not null here.
					return _signTopLevel.OrgName;
				}
				return null;
			}
		}

		#endregion Protected methods

		#region Documentation

		public string Documentation
		{
			get
			{
				// A documentation text set through SetDocumentation takes precedence over the text
				// built from the signature.
				if (!string.IsNullOrEmpty(_stDocumentation))
				{
					return _stDocumentation;
				}

				ISignature2 signature = _signature as ISignature2;
				if (signature == null)
				{
					return string.Empty;
				}

				return GetDocumentation(signature, false);
			}
		}

		public System.Collections.Generic.IEnumerable<IDocumentationItem> InputsOutputs
		{
			get
			{
				ISignature2 signature = _signature as ISignature2;
				if (signature == null)
				{
					yield break;
				}

				LList<VariableInfo> all;
				LList<VariableInfo> internals;
				LList<VariableInfo> externals;
				LList<VariableInfo> inputsOutputs;
				// Only the inputsOutputs list is used; the other lists returned are ignored here.
				Common.GetAllVariables(signature, out all, out internals, out externals, out inputsOutputs);
				foreach (VariableInfo viVar in inputsOutputs)
				{
					// Variables rejected by Common.Check are left out; a null ISignature6 cast is
					// passed on as is.
					if (viVar.Variable == null || !Common.Check(signature as ISignature6, viVar.Variable, null))
					{
						continue;
					}
					// For transactions and property setters every listed variable is documented,
					// not only the ones flagged as inputs, outputs or return values.
					if (viVar.Variable.GetFlag(VarFlag.INPUT) ||
						viVar.Variable.GetFlag(VarFlag.INOUT) ||
						viVar.Variable.GetFlag(VarFlag.RETURN) ||
						viVar.Variable.GetFlag(VarFlag.OUTPUT) ||
						viVar.Variable.GetFlag(VarFlag.PUTFLAG) ||
						signature.POUType == Operator.TYPE_TRANSACTION ||
						signature.GetFlag(SignatureFlag.PROPERTY_SETTER))
					{
						string name = viVar.Variable.OrgName;
						if (!string.IsNullOrEmpty(viVar.InheritedFrom))
						{
							// Inherited variables are shown as "name (Base)".
							name += " (" + viVar.InheritedFrom + ")";
						}
						string type = Common.GetTypeString(viVar.Variable);
						VarFlag scope = viVar.GetVariableScope();
						string comment = null;
						if (viVar.Variable.Comment != null)
						{
							comment = viVar.Variable.Comment;
						}
						string defaultValue = null;
						if (viVar.Variable.Initial != null)
						{
							defaultValue = viVar.Variable.Initial.ToString();
						}

						yield return new DocumentationItem(name, type, scope, comment, defaultValue);
					}
				}
			}
		}

		[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string")]
		private string GetDocumentation(ISignature2 signature, bool bAsHtml)
		{
			LStringBuilder sbModuleStyleDoc = new LStringBuilder();

			string stType = Common.GetPOUTypeString(signature);
			// ALLINONE signatures write header and type on one line, e.g. "FUNCTION F : INT"; the
			// type is added only when exactly one variable exists.
			if (signature.GetFlag(SignatureFlag.ALLINONE))
			{
				sbModuleStyleDoc.Append(stType + " " + signature.OrgName);
				IVariable[] vrsAry = signature.All;
				if (vrsAry != null && vrsAry.Length == 1)
				{
					if (vrsAry[0] != null && vrsAry[0].Type != null)
					{
						sbModuleStyleDoc.Append(" : " + Common.GetTypeString(vrsAry[0]) + Environment.NewLine);
					}
					else
					{
						sbModuleStyleDoc.Append(Environment.NewLine);
					}
				}
			}
			else
			{
				// The header ends with a line break, so EXTENDS and IMPLEMENTS begin on the line
				// after it.
				sbModuleStyleDoc.AppendLine(stType + " " + signature.OrgName);

				if (signature.BaseExpression != null)
				{
					sbModuleStyleDoc.Append((" EXTENDS "));
					sbModuleStyleDoc.Append(signature.BaseExpression.ToString());
				}

				IExpression[] expIntfs = signature.InterfaceExpressions;
				if (expIntfs != null && expIntfs.Length != 0)
				{
					sbModuleStyleDoc.Append((" IMPLEMENTS "));
					bool bFirst = true;
					foreach (IExpression expIntf in expIntfs)
					{
						if (bFirst)
						{
							bFirst = false;
						}
						else
						{
							sbModuleStyleDoc.Append(", ");
						}
						sbModuleStyleDoc.Append(expIntf.ToString());
					}
				}
			}

			sbModuleStyleDoc.AppendLine();
			string stDocComment = null;
			// A documentation comment is preferred over a normal comment; with neither, only the
			// header is returned.
			if (signature.HasAttribute("''DOCU__COMMENT"))
			{
				stDocComment = signature.GetAttributeValue("''DOCU__COMMENT");
			}
			else if (signature.HasAttribute("''NORMAL__COMMENT"))
			{
				stDocComment = signature.GetAttributeValue("''NORMAL__COMMENT");
			}

			if (!string.IsNullOrEmpty(stDocComment))
			{
				if (bAsHtml)
				{
					sbModuleStyleDoc.Append("<p>");
				}
				sbModuleStyleDoc.AppendLine(stDocComment);
			}
			return sbModuleStyleDoc.ToString();
		}

		#endregion Documentation
	}
}
