/*
 * GeneralPOU adds a body sequence and runtime-check attributes on top of BasePOU. CreatePou builds
 * the language-model unit from the body, creating an empty one if none exists, an interface
 * generated from the variables, the message GUID and the online-change flag. The interface holds
 * one declaration list per variable, followed by a unit declaration whose kind comes from
 * GetPOUOperator. It then passes through the OnInterfaceCreated hook and CreateDeclaration.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	internal abstract class GeneralPOU : BasePOU
	{
		private ISequenceStatement2 _implementation;
		private const string AttrIgnoreLinkAlways = "ignore_link_all";
		internal GeneralPOU(string name) : base(name)
		{
			// Every unit starts with the no-check attribute. Under these version and option
			// conditions, units named exactly "Update", or whose names start with "Execute"
			// (case-sensitive), have it removed and gain checks for implicit code instead.
			RuntimeChecks = false;
			if (CompilerVersions.GE_V35_8)
			{
				if(name.Equals("Update") || name.StartsWith("Execute"))
				{
					if (CompilerVersions.LT_V35_16_30 || VisualOptionsWatcher.Singleton.ImplicitChecksForVisualizationPOUs)
					{
						RuntimeChecks = true;
						RuntimeChecksAlsoForImplicitCode = true;
					}
				}
			}
		}

		internal bool RuntimeChecks
		{
			// This is write-only: true removes the no-check attribute and false adds it, so the
			// state lives only in the attribute dictionary.
			set
			{
				if (value)
					RemoveAttribute(CompileAttributes.ATTRIBUTE_NO_CHECK);
				else
					AddAttribute(CompileAttributes.ATTRIBUTE_NO_CHECK);
			}
		}

		internal virtual bool IgnoreLinkAlways
		{
			get
			{
				return _attributes.ContainsKey(AttrIgnoreLinkAlways);
			}
			set
			{
				if (value)
					AddAttribute(AttrIgnoreLinkAlways);
				else
					RemoveAttribute(AttrIgnoreLinkAlways);
			}
		}

		internal bool RuntimeChecksAlsoForImplicitCode
		{
			set
			{
				if (value)
					AddAttribute(CompileAttributes.DO_CHECKS_FOR_IMPLICIT_CODE);
				else
					RemoveAttribute(CompileAttributes.DO_CHECKS_FOR_IMPLICIT_CODE);
			}
		}

		internal ISequenceStatement2 AssureImplementation(ILanguageModelBuilder3 lmBuilder)
		{
			Debug.Assert(lmBuilder != null, "lmBuilder != null");
			// The sequence is created once and the same object is returned on later calls.
			if (_implementation == null)
			{
				_implementation = lmBuilder.CreateSequenceStatement(null);
			}
			return _implementation;
		}

		internal ISequenceStatement2 Implementation
		{
			get { return _implementation; }
			set { _implementation = value; }
		}

		protected virtual void DuplicateBase(ILanguageModelBuilder3 lmBuilder, GeneralPOU other)
		{
			Debug.Assert(lmBuilder != null, "lmBuilder != null");
			Debug.Assert(other != null, "other != null");

			base.DuplicateBase(lmBuilder, other);

			// A null body stays null on the copy; otherwise the body is duplicated through the
			// builder.
			if (_implementation != null)
				other._implementation = (ISequenceStatement2)lmBuilder.DuplicateExprement(_implementation);
		}

		internal ILMPOU CreatePou(ILanguageModelBuilder3 lmBuilder)
		{
			Debug.Assert(lmBuilder != null, "lmBuilder != null");

			ILMPOU result = lmBuilder.CreatePou(Name, LanguageModelGuid);
			// This leaves a non-null Implementation behind, so a method or property passed through
			// CreatePou no longer counts as unused for RemoveUnusedMethods or
			// RemoveUnusedProperties.
			AssureImplementation(lmBuilder);
			result.Body = _implementation;
			result.Interface = GenerateInterface(lmBuilder);
			result.MessageGuid = MessageGuid;
			result.InhibitOnlineChange = InhibitOnlineChange;
			return result;
		}

		private ISequenceStatement GenerateInterface(ILanguageModelBuilder3 lmBuilder)
		{
			Debug.Assert(lmBuilder != null, "lmBuilder != null");
			
			List<IVariableDeclarationListStatement> listStatements = new List<IVariableDeclarationListStatement>();

			foreach (VarInfo vi in Variables)
			{
				IExprementPosition pos;
				ISequenceStatement sequence = GetVariableDeclaration(lmBuilder, vi, out pos);
				// Each variable gets its own declaration list with its own flags, in the order the
				// variables were added.
				IVariableDeclarationListStatement varDecLstStmt = lmBuilder.CreateVariableDeclarationListStatement(null, vi.GetVarFlags(), sequence);
				listStatements.Add(varDecLstStmt);
			}

			IPOUDeclarationStatement pou = lmBuilder.CreatePOUDeclarationStatement(null, GetPOUOperator(), Name);
			Debug.Assert(pou != null, "pou != null");
			((ISettablePOUDeclarationStatement)pou).DeclarationLists = listStatements;

			// IntegratedVisuOnly units skip the hook, so derived classes add no extends or
			// implements lists for them.
			if (!HasAttribute("IntegratedVisuOnly"))
				OnInterfaceCreated(pou);

			return CreateDeclaration(lmBuilder, pou);
		}

		/// <summary>
		/// The default does nothing; FunctionBlock overrides it to set base and interface lists.
		/// </summary>
		protected virtual void OnInterfaceCreated(IPOUDeclarationStatement decl)
		{
		}

		protected abstract Operator GetPOUOperator();
	}
}
