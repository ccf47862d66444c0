using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	internal abstract class BasePOU
	{
		/// <summary>
		/// Each instance starts with a fresh GUID, and the setter rejects Guid.Empty, so this value
		/// is never empty.
		/// </summary>
		private Guid _lmGuid = Guid.NewGuid();
		/// <summary>
		/// Starts empty, and the setter below accepts any value, including Guid.Empty.
		/// </summary>
		private Guid _messageGuid = Guid.Empty;
		private string _name;
		private VarInfoList _variables = new VarInfoList();
		private bool _inhibitOnlineChange;
		/// <summary>
		/// These are appended by CreateDeclaration after the concrete declaration, in the order
		/// they were added.
		/// </summary>
		private readonly List<IStatement> _declarationMessagess = new List<IStatement>();

		private readonly List<int> _disabledWarningNumbers = new List<int>();
		protected readonly SortedDictionary<string, string> _attributes = new SortedDictionary<string, string>();

		protected BasePOU(string name)
		{
			// A null or empty name is rejected here and in the Name setter alike.
			if (string.IsNullOrEmpty(name))
				throw new ArgumentException("name");
			_name = name;
		}

		internal void DeclareStaticVariable(VarInfo var)
		{
			if (var == null) throw new ArgumentNullException("var");
			// This changes the caller's VarInfo in place, setting its vartype to Operator.Constant
			// before it is stored.
			var.vartype = Operator.Constant;
			_variables.AddVarInfo(var);
		}

		internal void DeclareVariable(VarInfo var)
		{
			if (var == null) throw new ArgumentNullException("var");
			_variables.AddVarInfo(var);
		}

		internal void DeclareVariables(IEnumerable<VarInfo> vars)
		{
			if (vars == null) throw new ArgumentNullException("vars");
			foreach (VarInfo var in vars)
				_variables.AddVarInfo(var);
		}

		internal void AddDeclarationMessage(IStatement stmt)
		{
			if (stmt == null) throw new ArgumentNullException("stmt");
			_declarationMessagess.Add(stmt);
		}

		internal IEnumerable<VarInfo> Variables
		{
			get { return _variables; }
		}

		internal void AddAttribute(string name, string value)
		{
			if (name == null) throw new ArgumentNullException("name");
			if (value == null) throw new ArgumentNullException("value");
			// Assigning through the indexer overwrites an existing value instead of throwing on a
			// duplicate name.
			_attributes[name] = value;
		}

		internal void AddAttribute(string name)
		{
			if (name == null) throw new ArgumentNullException("name");
			// An empty value marks a flag-style attribute; AddAttributes emits it with a null
			// value.
			AddAttribute(name, string.Empty);
		}

		internal void RemoveAttribute(string name)
		{
			if (name == null) throw new ArgumentNullException("name");
			// Removing a name that is not present does nothing.
			_attributes.Remove(name);
		}

		internal bool HasAttribute(string name)
		{
			if (name == null) throw new ArgumentNullException("name");
			return _attributes.ContainsKey(name);
		}

		protected void AddAttributes(ILanguageModelBuilder3 lmBuilder, IEnumerable<KeyValuePair<string, string>> attributes, ISequenceStatement2 seq)
		{
			Debug.Assert(lmBuilder != null, "lmBuilder != null");
			Debug.Assert(attributes != null, "attributes != null");
			Debug.Assert(seq != null, "seq != null");
			foreach (KeyValuePair<string, string> attr in attributes)
				 seq.AddStatement(lmBuilder.CreatePragmaAttributeStatement(null, attr.Key, attr.Value != string.Empty ? attr.Value : null));
			if (CompilerVersions.GE_V35_5)
				seq.AddStatement(lmBuilder.CreatePragmaAttributeStatement(null, CompileAttributes.ATTRIBUTE_NO_PRECOMPILE_CHECKS, null));
		}

		internal Guid LanguageModelGuid
		{
			get { return _lmGuid; }
			set
			{
				if (value == Guid.Empty)
					throw new ArgumentException("value");
				_lmGuid = value;
			}
		}

		internal Guid MessageGuid
		{
			get { return _messageGuid; }
			set { _messageGuid = value; }
		}

		internal bool InhibitOnlineChange
		{
			get { return _inhibitOnlineChange; }
			set { _inhibitOnlineChange = value; }
		}

		internal string Name
		{
			get { return _name; }
			set
			{
				if (string.IsNullOrEmpty(value))
					throw new ArgumentException("Name");
				_name = value;
			}
		}

		internal bool OmitUptodateCheck
		{
			get { return _attributes.ContainsKey("omit_uptodate_check"); }
			set 
			{
				if (value)
					AddAttribute("omit_uptodate_check", string.Empty);
				else
					RemoveAttribute("omit_uptodate_check");
			}
		}

		internal void DisableWarning(int number)
		{
			if (!_disabledWarningNumbers.Contains(number))
				_disabledWarningNumbers.Add(number);
		}

		/// <summary>
		/// This base step copies only the name and a clone of the variable list. GUIDs, attributes,
		/// warnings and messages keep the new object's own values unless an override copies them.
		/// </summary>
		protected virtual void DuplicateBase(ILanguageModelBuilder3 lmBuilder, BasePOU other)
		{
			Debug.Assert(lmBuilder != null, "lmBuilder != null");
			Debug.Assert(other != null, "other != null");

			other._name = _name;
			other._variables = _variables.Clone();
			
		}

		protected ISequenceStatement GetVariableDeclaration(ILanguageModelBuilder3 lmBuilder, VarInfo vi, out IExprementPosition pos)
		{
			Debug.Assert(lmBuilder != null, "lmBuilder != null");
			Debug.Assert(vi != null, "vi != null");

			// An existing expression object takes precedence over the string. The string is only
			// parsed when no expression is set, and with neither one the variable has no initial
			// value.
			IExpression initValue = null;
			if (vi.InitValueExpr != null)
				initValue = vi.InitValueExpr;
			else if (!string.IsNullOrEmpty(vi.InitValueString))
				initValue = lmBuilder.ParseExpression(vi.InitValueString, true);

			pos = null;
			if (vi.sourceposition != null)
				pos = lmBuilder.CreateExprementPosition(vi.sourceposition.Position);

			ISequenceStatement2 result = lmBuilder.CreateSequenceStatement(null);
			IMessage msg;
			var strType  = vi.type;
			// Only under these compiler-flag combinations, and only for VarInOutAsPointer, is the
			// type prefixed; for example, "INT" becomes "REFERENCE TO INT".
			if (CompilerVersions.GE_V35_15_10 || (CompilerVersions.GE_V35_14_40 && !CompilerVersions.GE_V35_15))
			{
				strType = vi.vartype == Operator.VarInOutAsPointer ? "REFERENCE TO " + vi.type : vi.type;
			}
			var typename = vi.sourceposition != null ? (vi.sourceposition.PositionPragma + strType) : strType;
			ICompiledType complexType = lmBuilder.CreateComplexType(typename, out msg);
			// A null message means the type was created. Otherwise the else branch reports the
			// message and declares no variable, rather than throwing.
			if (msg == null)
			{
				AddAttributes(lmBuilder, vi.AttributesEnumeration, result);

				AddError(vi.stError, result);

				// FB_Init assignments are passed only when this compiler flag is set and
				// assignments exist; otherwise a plain declaration is made and any assignments are
				// ignored.
				if (CompilerVersions.GE_V35_11 && vi.FB_InitMethodAssignments != null)
				{
					result.AddStatement(lmBuilder.CreateInstanceVariableDeclarationStatement(pos, vi.name, complexType,
						initValue, vi.address, vi.FB_InitMethodAssignments));
				}
				else
				{
					result.AddStatement(lmBuilder.CreateVariableDeclarationStatement(pos, vi.name, complexType,
						initValue, vi.address));
				}
			}
			else
			{
				// The builder's message is attached to an empty statement at the variable's
				// position with AlwaysShow, and that empty statement stands in the sequence
				// instead of a declaration.
				IStatement messageVariable = lmBuilder.CreateEmptyStatement(pos);
				lmBuilder.CreateCompilerMessage(pos, messageVariable, msg.Text, msg.Severity, ShowAttribute.AlwaysShow);
				result.AddStatement(messageVariable);
			}
			return result;
		}

		private void AddError(string stError, ISequenceStatement stmt)
		{
			// Null, empty or whitespace-only error text adds nothing.
			if (!string.IsNullOrWhiteSpace(stError))
			{
				stmt.AddError(stError);
			}
		}

		protected ISequenceStatement CreateDeclaration(ILanguageModelBuilder3 lmBuilder, IStatement concreteDeclaration)
		{
			Debug.Assert(lmBuilder != null, "lmBuilder != null");
			Debug.Assert(concreteDeclaration != null, "concreteDeclaration != null");

			var result = lmBuilder.CreateSequenceStatement(null);
			AddDisabledWarnings(lmBuilder, result);
			AddAttributes(lmBuilder, _attributes, result);
			result.AddStatement(concreteDeclaration);
			foreach (var messageStmt in _declarationMessagess)
				result.AddStatement(messageStmt);
			return result;
		}

		private void AddDisabledWarnings(ILanguageModelBuilder3 lmBuilder, ISequenceStatement2 seq)
		{
			Debug.Assert(lmBuilder != null, "lmBuilder != null");
			Debug.Assert(seq != null, "seq != null");
			
			ILanguageModelBuilder7 lmBuilder7 = lmBuilder as ILanguageModelBuilder7;
			if (lmBuilder7 != null)
			{
				foreach (int warningNumber in _disabledWarningNumbers)
				{
					 // The number is padded to four digits after a "C", so 355 becomes "C0355" and
					 // 12345 becomes "C12345".
					 seq.AddStatement(lmBuilder7.CreateWarningDisableRestorePragmaStatement(false, string.Format("C{0:0000}", warningNumber)));
				}
			}
		}

		internal void AddToLanguageModel(ILanguageModelBuilder3 lmBuilder, ILanguageModel languageModel, bool omitUpToDateCheck)
		{
			// The flag is stored on this object and stays set after generation; passing false
			// removes any earlier attribute.
			OmitUptodateCheck = omitUpToDateCheck;
			AddToLanguageModel(lmBuilder, languageModel);
		}

		internal abstract BasePOU Duplicate(ILanguageModelBuilder3 lmBuilder);
		protected abstract void AddToLanguageModel(ILanguageModelBuilder3 lmBuilder, ILanguageModel languageModel);
	}
}
