/*
 * Generates a program that registers user-defined types at runtime. Create runs DoCreate first.
 * DoCreate calls CreateTypes, which asks the type generator for one descriptor per user-defined
 * type and counts the descriptor slots through a shared index. DoCreate then emits declarations
 * and RegisterTypes for those descriptors. Next it fills one address array per type and a mapping
 * entry that links those addresses to the type's descriptor, and it registers the mappings. Create
 * then sets the compile attributes and adds the program to the language model. The GVL and its
 * caller follow only when both exist.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

#endregion

namespace PELTELOR.ElreVia.VisualObject.NativeElement
{
	/// <summary>
	/// Class creates a LanguageModel for setup (registering) user defined types
	/// </summary>
	internal class NativeElementUserDefTypesLanguagemodel : NativeElementUserDefTypesLanguagemodelBase
	{
		internal NativeElementUserDefTypesLanguagemodel(UsedVisualizationVariablesContext context,
			LanguageModelHelper lmh,
			ILanguageModelBuilderHelper lmbh,
			IProgramBuilder program)
			: base(context, lmh, lmbh, program)
		{
		}

		/// <summary>
		/// Picks a generator method by the first check that matches: array text, struct, enum,
		/// string with non-default length, then subrange. The map keeps the first descriptor for
		/// each TypeNameFromApp, so later keys with the same name do not replace it. The method
		/// returns the final value of the index that the generator advanced, and DoCreate uses it
		/// as the descriptor count.
		/// </summary>
		private int CreateTypes(NativeElementTypeGenerator typeGenerator, Dictionary<string, ITypeBase> typeToStructuredType)
		{
			int iCurrentIndex = 0;

			// This case-insensitive table is passed to every generator call in the loop, so all of
			// those calls see the same collection.
			Dictionary<string, ITypeBase> htUserDefTypes = new Dictionary<string, ITypeBase>(StringComparer.OrdinalIgnoreCase);
			foreach (IScopedVariable info in _context.NativeElementUserDefTypes.Keys)
			{
				ITypeBase structuredType = null;
				// Arrays are recognized by the text of the application type name, not by the type
				// class, and this check runs before the class checks.
				if (info.TypeNameFromApp.Contains("ARRAY ["))
				{
					structuredType = typeGenerator.CreateArrayType(info, htUserDefTypes, ref iCurrentIndex, "");
				}
				else if (((IType)info.Type).Class == TypeClass.Struct)
				{
					structuredType = typeGenerator.CreateStructuredType(info, htUserDefTypes, ref iCurrentIndex, "");
				}
				else if (((IType)info.Type).Class == TypeClass.Enum)
				{
					structuredType = typeGenerator.CreateEnumType(info, htUserDefTypes, ref iCurrentIndex, "");
				}
				else if (NativeElementTypeGeneratorHelperBase.IsStringWithNonDefaultLength(info.ToString()))
				{
					structuredType = typeGenerator.CreateSpecialStringType(info, htUserDefTypes, ref iCurrentIndex, "");
				}
				else if (info.Type is ISubrangeType)
				{
					structuredType = typeGenerator.CreateSubrangeType(info, htUserDefTypes, ref iCurrentIndex, "");
				}

				// If no branch matched, structuredType is still null and is stored as null.
				if (!typeToStructuredType.ContainsKey(info.TypeNameFromApp))
				{
					typeToStructuredType.Add(info.TypeNameFromApp, structuredType);
				}
			}

			return iCurrentIndex;
		}

		protected void DoCreate()
		{
			// The helper gets the same root array name that is declared below for the descriptor
			// list.
			NativeElementTypeGeneratorHelper helper = new NativeElementTypeGeneratorHelper(_lmbh, _lmh, _program, "userDefTypesRootArr");

			NativeElementTypeGenerator typeGenerator = new NativeElementTypeGenerator(_context, helper);

			_program.AddStatement(null, _lmbh.LMB.CreatePragmaStatement2(null, "implicit on"));

			Dictionary<string, ITypeBase> userDefTypes = new Dictionary<string, ITypeBase>();
			// For example, if the generator hands out 5 slots, cDescriptorTypes is 5 and the root
			// array below becomes ARRAY[0..4].
			int cDescriptorTypes = CreateTypes(typeGenerator, userDefTypes);

			UniqueVarNameHelper uvnh = new UniqueVarNameHelper();
			_program.AddVariableDeclaration(null,
				VarFlag.Local,
				"userDefTypesRootArr",
				String.Format("ARRAY[0..{0}] OF {1}", cDescriptorTypes - 1, "VisuElems.IVisuTypeDesc"));

			// There is one mapping entry per key; with 3 keys this becomes ARRAY[0..2].
			_program.AddVariableDeclaration(null,
				VarFlag.Local,
				"variableAddressToTypeDescRootArr",
				String.Format("ARRAY[0..{0}] OF {1}", _context.NativeElementUserDefTypes.Keys.Count - 1, "VisuElems.VariableAddressToTypeDesc"));

			_program.AddVariableDeclaration(null,
				VarFlag.Local,
				"_iMemberCounter",
				"INT");


			// The same VisuElems.g_typeInformationManager expression is the target of both
			// registration calls.
			IExpression expTypeInformationManager = _lmh.Builder6.CreateCompoAccessExpression(null, _lmbh.Var("VisuElems"), _lmbh.Var("g_typeInformationManager"));

			IExpression expinputArray = _lmbh.LMB.CreateOperatorExpression(null,
				Operator.Reference,
				_lmbh.Var("userDefTypesRootArr"));
			// Builds RegisterTypes with a reference to the root array and the descriptor count as
			// arguments.
			IExpression expMethodRegisterTypes = _lmbh.CreateMethodCallExpression(expTypeInformationManager, "RegisterTypes", expinputArray, _lmh.Builder6.CreateLiteralExpression(null, cDescriptorTypes));


			_program.AddStatement(null, _lmbh.Stmt(expMethodRegisterTypes));


			// Lazy reading needs all three conditions: the active profile is an
			// IVisualizationProfile3, its language model version is at least 2.0, and general
			// property support is on.
			IVisualizationProfile3 activeProfile = APEnvironment.VisualizationProfileMgr.ActiveProfile as IVisualizationProfile3;
			bool bUseLazyVarRead = activeProfile != null &&
				activeProfile.ProfileInfo2.LanguageModelVersionInfo.GE(2, 0) &&
				VisualOptionsWatcher.Singleton.GeneralPropertySupport;

			string sInstVarName = string.Empty;
			int iOuter = 0;
			// iOuter numbers both the adrArray_N locals and the mapping entries, so entry N always
			// describes the Nth key.
			foreach (IScopedVariable info in _context.NativeElementUserDefTypes.Keys)
			{
				// There is one address array per key, sized by that key's context count; a key
				// with 4 contexts gives adrArray_0 as ARRAY[0..3] OF __XWORD.
				_program.AddVariableDeclaration(null,
					VarFlag.Local,
					String.Format("adrArray_{0}", iOuter),
					String.Format("ARRAY[0..{0}] OF __XWORD", _context.NativeElementUserDefTypes[info].Count - 1));

				int iInner = 0;
				foreach (IUserDefTypeContext u in _context.NativeElementUserDefTypes[info])
				{
					IExpression visuVariableExpression = _lmbh.LMB.ParseExpression(u.VariableName);

					IExpression opAdrdess;

					// In lazy mode, each variable gets its own uniquely named __LAZY local. A
					// CallImplicit statement is emitted that links the visu variable with that
					// local, and the address stored is the local's, not the variable's. uvnh is
					// created once per DoCreate, so the names are unique across all keys.
					if (bUseLazyVarRead)
					{
						// build up visu variable declaration which is needed for init variables for ACCESS
						// there is no rewriting of the visualization variable witin LazyRead.compilerPlugin
						//    eg type of inst var = __LAZY
						sInstVarName = uvnh.GetUniqueVarName("instvar");

						_program.AddVariableDeclaration(null, VarFlag.Local, sInstVarName, "__LAZY");

						IVariableExpression2 instVariableExpression = (IVariableExpression2)_lmbh.LMB.CreateVariableExpression(null, sInstVarName);

						IExpressionStatement expressionStatement = _lmbh.LMB.CreateExpressionStatement(
							_lmbh.LMB.CreateOperatorExpression(null, Operator.CallImplicit,
								_lmbh.Dup<IExpression>(visuVariableExpression), _lmbh.Dup(instVariableExpression)));

						_program.AddStatement(null, expressionStatement);

						// Dup is applied wherever the same expression is placed into more than one
						// statement.
						opAdrdess = _lmbh.LMB.CreateOperatorExpression(null, Operator.Reference, _lmbh.Dup(instVariableExpression));
					}
					else
					{
						opAdrdess = _lmbh.LMB.CreateOperatorExpression(null, Operator.Reference, visuVariableExpression);
					}
					// Emits adrArray_N[iInner] := reference for the current context.
					_program.AddStatement(null,
						_lmbh.Assign(_lmbh.CreateLiteralArrayAccess(String.Format("adrArray_{0}", iOuter), iInner),
						opAdrdess));

					++iInner;
				}

				// Fills mapping entry N with three things: a reference to adrArray_N, the number
				// of addresses in it, and the descriptor variable of its type.
				IExpression varAdrArray = _lmbh.LMB.ParseExpression(String.Format("adrArray_{0}", iOuter));
				IExpression expAdrArray = _lmbh.LMB.CreateOperatorExpression(null, Operator.Reference, varAdrArray);
				IExpression leftExpr = _lmbh.LMB.CreateCompoAccessExpression(null, _lmbh.CreateLiteralArrayAccess("variableAddressToTypeDescRootArr", iOuter), _lmbh.Var("pVariableAddresses"));
				_program.AddStatement(null, _lmbh.Assign(_lmbh.Dup(leftExpr), expAdrArray));

				IExpression leftExpr2 = _lmbh.LMB.CreateCompoAccessExpression(null, _lmbh.CreateLiteralArrayAccess("variableAddressToTypeDescRootArr", iOuter), _lmbh.Var("uiNumVariableAddresses"));
				_program.AddStatement(null, _lmbh.Assign(_lmbh.Dup(leftExpr2), _lmbh.LMB.ParseExpression(String.Format("{0}", _context.NativeElementUserDefTypes[info].Count))));

				// Every key was added to userDefTypes by CreateTypes, so this lookup finds an
				// entry. Keys that share a type name also share the first descriptor created for
				// that name.
				ITypeBase type = userDefTypes[info.TypeNameFromApp];
				IExpression expTypeDesc = _lmbh.Var(type.TypeVariableName);
				IExpression leftExpr3 = _lmbh.LMB.CreateCompoAccessExpression(null, _lmbh.CreateLiteralArrayAccess("variableAddressToTypeDescRootArr", iOuter), _lmbh.Var("itfTypeDesc"));
				_program.AddStatement(null, _lmbh.Assign(_lmbh.Dup(leftExpr3), expTypeDesc));

				++iOuter;
			}

			IExpression expinputArray2 = _lmbh.LMB.CreateOperatorExpression(null,
				Operator.Reference,
				_lmbh.Var("variableAddressToTypeDescRootArr"));
			// At this point iOuter equals the number of keys, and that number is passed as the
			// mapping count.
			expMethodRegisterTypes = _lmbh.CreateMethodCallExpression(expTypeInformationManager, "RegisterVariableAddressToTypeDescMapping", expinputArray2,
				_lmh.Builder6.CreateLiteralExpression(null, iOuter));

			_program.AddStatement(null, _lmbh.Stmt(expMethodRegisterTypes));

			_program.AddStatement(null, _lmbh.LMB.CreatePragmaStatement2(null, "implicit off"));

			_program.AddStatement(null, _lmh.Builder.CreateEmptyStatement(null));
		}

		/// <summary>
		/// The null check is a debug assertion only. The item is added to the language model held
		/// by the context.
		/// </summary>
		internal void AddToLanguageModel(IHasVarDeclaration pou)
		{
			Debug.Assert(pou != null, "pou != null");

			pou.AddToLanguageModel(null, _context.LMH.LanguageModel);
		}

		/// <summary>
		/// The program must be added to the language model before the GVL and the caller. So the
		/// attributes are set first, then the program is added, and then the GVL and caller are
		/// added when both exist.
		/// </summary>
		internal void Create()
		{
			DoCreate();

			AddTopLevelAndInitcallAttributes();

			// the program has to be added as first in the language model so do it here explizit so that all other items will be added lateron
			AddToLanguageModel(_program);

			if (_gvl != null && _programCaller != null)
			{
				AddToLanguageModel(_gvl);
				AddToLanguageModel(_programCaller);
			}
		}

		/// <summary>
		/// The init-slot and signature attributes on the caller and GVL are set only when both of
		/// them exist. The program always receives its own signature flag.
		/// </summary>
		protected void AddTopLevelAndInitcallAttributes()
		{
			if (_gvl != null && _programCaller != null)
			{
				_programCaller.AddAttribute("call_after_global_init_slot", GlobalInitCallSlot.ToString());
				_programCaller.AddAttribute(CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, 1073741824L.ToString());

				_gvl.AddAttribute("global_init_slot", GlobalInitCallSlot.ToString());
				_gvl.AddAttribute(CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, 1073741824L.ToString());
			}

			long lAttributeFlag = 18270388224L;
			(_program as IFunctionBlockBuilder).AddAttribute(CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, lAttributeFlag.ToString());
		}
	}
}
