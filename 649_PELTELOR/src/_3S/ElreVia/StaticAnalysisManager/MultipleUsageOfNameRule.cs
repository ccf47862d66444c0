/*
 * Reports name clashes among enumeration constants, top-level objects, methods and variables.
 * Check fills two name tables in a fixed order: libraries first, then the pool, then the
 * application. The first declaration seen owns a name and later duplicates are reported against
 * it, while library signatures are recorded but never reported. Only once both tables are complete
 * does ReportMultipleNames compare the variables of pool and application signatures with methods,
 * enumeration constants and object names. The tables are instance state that each Check call
 * resets.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;

namespace _3S.ElreVia.StaticAnalysisManager
{
	public class MultipleUsageOfNameRule : StaticAnalysisRule
	{
		#region Member variables

		private IScope _scope = null;
		private Guid _guidApplication = Guid.Empty;
		
		/// <summary>
		/// Maps each enumeration constant name to the enumeration that first declared it.
		/// </summary>
		private LDictionary<string, ISignature> _htEnumConstantNames = new LDictionary<string, ISignature>();
		/// <summary>
		/// Maps each object name, excluding functions and methods, to the first signature that
		/// declared it.
		/// </summary>
		private LDictionary<string, ISignature> _htSignatureNames = new LDictionary<string, ISignature>();

		#endregion

		#region Constructor

		public MultipleUsageOfNameRule(RuleId Id, RuleId ParentId, string stNameResource)
			: base(Id, ParentId, stNameResource, false)
		{
		}

		public MultipleUsageOfNameRule(RuleId Id, RuleId ParentId, string stNameResource, string[] arPLCopenIds)
			: base(Id, ParentId, stNameResource, false, arPLCopenIds)
		{
		}

		#endregion

		#region Public methods

		public void Check(IList<ISignature4> signsApplication, IList<ISignature4> signsPool, IPreCompileContext[] precomLibs, IScope scope, Guid guidApplication)
		{
			// An inactive rule leaves both tables and all messages untouched.
			if (_bActive == false)
				return;

			_scope = scope;
			_guidApplication = guidApplication;
			// Both tables are emptied so names from a previous run cannot produce clashes.
			_htEnumConstantNames.Clear();
			_htSignatureNames.Clear();
			
			// Add enumeration constants
			// from libraries
			foreach (IPreCompileContext10 precom in precomLibs)
				AddEnumConstants(precom.GetAllSignaturesFlat(), false);
			// from pool
			AddEnumConstants(signsPool, true);
			// from application
			AddEnumConstants(signsApplication, true);
			
			// Add names from signatures
			_htSignatureNames.Clear();
			// from libraries
			foreach (IPreCompileContext10 precom in precomLibs)
				AddSignatureNames(precom.GetAllSignaturesFlat(), false);
			// from pool
			AddSignatureNames(signsPool, true);
			// from application
			AddSignatureNames(signsApplication, true);
			
			// Report multiple names
			ReportMultipleNames(signsPool);
			// Reporting runs last because the variable checks need both tables fully filled,
			// including names declared after the variable's own POU.
			ReportMultipleNames(signsApplication);
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Only accepted enumerations without the qualified-only attribute contribute; when a
		/// constant name is seen again it is reported if bReportDuplicates is set, and the first
		/// owner is kept.
		/// </summary>
		private void AddEnumConstants(IList<ISignature4> signs, bool bReportDuplicates)
		{
			foreach (ISignature sign in signs)
			{
				if (sign.GetFlag(SignatureFlag.enumeration))
					if (AcceptSignature(sign, _guidApplication))
						if (!sign.HasAttribute(CompileAttributes.ATTRIBUTE_QUALIFIED_ONLY))
							foreach (IVariable varBase in sign.All)
							{
								if (_htEnumConstantNames.ContainsKey(varBase.Name))
								{
									// enumeration constant already exist
									if (bReportDuplicates == true)
									{
										SourcePosition pos = Common.CreatePosition(sign, varBase, _scope);
										ISignature eeParentPrev = _htEnumConstantNames[varBase.Name];
										string stPath = Strings.ThisApplication;
										// The message names the earlier owner's library, or this
										// application when that owner has no library path.
										if (string.IsNullOrEmpty(eeParentPrev.LibraryPath) == false)
											stPath = Strings.Library + " '" + eeParentPrev.LibraryPath + "'";
										string sMsg = string.Format(Strings.MultipleUsageOfEnumerationConstant, varBase.OrgName,
											sign.OrgName, eeParentPrev.OrgName, stPath);
										Common.AddError(this, pos, sMsg, Common.Utils.GetDisabledIds(varBase));
									}
								}
								else
									// add constant name
									_htEnumConstantNames.Add(varBase.Name, (ISignature)sign);
							}
			}
		}

		private void AddSignatureNames(IList <ISignature4> signs, bool bReportDuplicates)
		{
			foreach (ISignature4 s in signs)
			{
				// The cast assumes every signature passed in also implements ISignature7.
				ISignature7 sig = (ISignature7)s;

				// Functions are neither registered nor checked for object name clashes here.
				if (sig.GetFlag(SignatureFlag.Function) == true)
					continue;

				if (AcceptSignature(sig, _guidApplication))
				{
					// A non-empty parent object GUID marks a method; methods are never added to
					// the table and are compared only with their parent POU's name.
					if (sig.ParentObjectGuid != Guid.Empty)
					{
						// sig is a method
						if (bReportDuplicates == true)
						{
							ISignature sigParent = ((ILanguageModelManager22)APEnvironment.LanguageModelMgr).GetSignatureForPrecompileID(sig.PrecompileParentId);
							if (sigParent != null)
							{
								if (sig.Name == sigParent.Name)
								{
									// method with the name of the parent pou
									ISourcePosition pos = Common.CreatePosition(sig);
									string sMsg = string.Format(Strings.SameNameAsParent, sig.OrgName);
									Common.AddError(this, pos, sMsg, Common.Utils.GetDisabledRuleIds(sig, null));
								}
							}
						}
					}
					else
					{
						// check names collision
						if (_htSignatureNames.ContainsKey(sig.Name))
						{
							// object name already used
							if (bReportDuplicates == true)
							{
								// A later object with an already registered name is reported, and
								// the table keeps pointing at the first signature.
								ISourcePosition pos = Common.CreatePosition(sig);
								ISignature eeParentPrev = _htSignatureNames[sig.Name];
								string stPath = Strings.ThisApplication;
								if (string.IsNullOrEmpty(eeParentPrev.LibraryPath) == false)
									stPath = Strings.Library + " '" + eeParentPrev.LibraryPath + "'";
								string sMsg = string.Format(Strings.ObjectNameAlreadyUsed, sig.OrgName, stPath);
								Common.AddError(this, pos, sMsg, Common.Utils.GetDisabledRuleIds(sig, null));
							}
						}
						else
						{
							// add signature name
							_htSignatureNames.Add(sig.Name, sig);
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs three independent checks on each analysed variable, so one variable can raise an
		/// error per matching method plus one each for enumeration constant and object name
		/// clashes.
		/// </summary>
		private void ReportMultipleNames(IList<ISignature4> signs)
		{
			foreach (ISignature4 sig in signs)
			{
				ISignature7 sig7 = (ISignature7)sig;
				if (AcceptSignature(sig7, _guidApplication))
					foreach (IVariable varBase in sig7.All)
						if (Common.Utils.AnalyseVariable(varBase, sig7) == true)
						{
							// Method clashes are checked only for signatures with an empty library
							// path.
							if (string.IsNullOrEmpty(sig7.LibraryPath) == true)
							{
								// check for local variables with same name as methods of this pou
								ISignature[] arMethods = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetAllMethods(sig7, _guidApplication);
								foreach (ISignature sigMethod in arMethods)
								{
									if (varBase.Name == sigMethod.Name)
									{
										SourcePosition pos = Common.CreatePosition(sig7, varBase, _scope);
										string sMsg = string.Format(Strings.VariableHasSameNameAsMethod, varBase.OrgName);
										Common.AddError(this, pos, sMsg, Common.Utils.GetDisabledIds(varBase));
									}
								}
							}

							// check for local variables with same name as constants
							if (!sig7.GetFlag(SignatureFlag.enumeration) && _htEnumConstantNames.ContainsKey(varBase.Name))
							{
								// Variables of an enumeration are excluded from this check,
								// because otherwise each constant would match its own table entry.
								SourcePosition pos = Common.CreatePosition(sig7, varBase, _scope);
								ISignature eeParentPrev = _htEnumConstantNames[varBase.Name];
								string stPath = Strings.ThisApplication;
								if (string.IsNullOrEmpty(eeParentPrev.LibraryPath) == false)
									stPath = Strings.Library + " '" + eeParentPrev.LibraryPath + "'";
								string sMsg = string.Format(Strings.VariableNameEqualToEnumerationConstant, varBase.OrgName,
									sig7.OrgName, eeParentPrev.OrgName, stPath);
								Common.AddError(this, pos, sMsg, Common.Utils.GetDisabledIds(varBase));
							}
							
							// check for local variables with same name as something else (declared in name space)
							if (_htSignatureNames.ContainsKey(varBase.Name))
							{
								// exception: POU local variable declared in return value is allowed to have the same name as the POU
								if (Common.HasReturnValue(_scope, sig7) && varBase.GetFlag(VarFlag.local) && (varBase.Name == sig7.Name))
									continue;
								
								// The continue above skips this report for a local that has the
								// POU's own name when the POU has a return value.
								SourcePosition pos = Common.CreatePosition(sig7, varBase, _scope);
								ISignature eeParentPrev = _htSignatureNames[varBase.Name];
								string stPath = Strings.ThisApplication;
								if (string.IsNullOrEmpty(eeParentPrev.LibraryPath) == false)
									stPath = Strings.Library + " '" + eeParentPrev.LibraryPath + "'";
								string sMsg = string.Format(Strings.VariableNameAlreadyUsed, varBase.OrgName, sig7.OrgName, stPath);
								Common.AddError(this, pos, sMsg, Common.Utils.GetDisabledIds(varBase));
							}
						}
			}
		}

		/// <summary>
		/// Rejects signatures without an object GUID and implicit ones. It also rejects signatures
		/// without a tree node, unless they come from a library or carry do-analysis, and those
		/// whose node's object type is a device object.
		/// </summary>
		private bool AcceptSignature(ISignature sign, Guid guidApplication)
		{
			if (sign.ObjectGuid == Guid.Empty)
				return false;

			if (Common.Utils.IsImplicit(sign, guidApplication))
				return false;

			bool bIsLibSig = Common.IsLibrarySignature(sign);

			ISVNode svNode = Common.GetSVNode(sign);
			if ((svNode == null) && (bIsLibSig == false)
				&& (sign.HasAttribute("do-analysis") == false))
				return false;
			
			if (svNode != null && svNode.GetMetaObjectStub() != null
				&& typeof(IDeviceObject).IsAssignableFrom(svNode.GetMetaObjectStub().ObjectType))
				return false;
			
			return true;
		}

		#endregion
	}
}
