/*
 * Resolves project objects, breakpoints and editor views to signatures and compiled POUs in a
 * compile context. Lookup by object guid scans every signature and its direct sub-signatures for a
 * matching guid and library path. If none matches, it walks up the object's parents and searches
 * their sub-signatures. The instance-path variants then narrow that result to the declared type of
 * the instance variable the path names. Each FindCompiledPOU overload finds a signature its own
 * way, swaps a program for its "__MAIN" sub-signature when one exists, and fetches the compiled
 * POU by that signature's id.
 */
namespace PELTELOR.ElreVia.Breakpoints
{
	using System;
	using System.Diagnostics;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Views;
	using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
	using PELTELOR.ElreVia.OnlineUI;

	static partial class LMHelper
	{
		/// <summary>
		/// A reference context, when one is available for the application, takes precedence over
		/// the regular compile context.
		/// </summary>
		public static ICompileContext GetCompileContext(Guid applicationGuid)
		{
			ICompileContext comcon = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(applicationGuid);
			if (comcon != null)
				return comcon;
			else
				return APEnvironment.LanguageModelMgr.GetCompileContext(applicationGuid);
		}

		/// <summary>
		/// Returns null when the project handle is unknown. The expected library path is empty for
		/// the primary project, the project Id for a library project, and the instance display name
		/// for any other non-primary project. The first match wins, checking each top-level
		/// signature before its sub-signatures. Only one level of sub-signatures is searched.
		/// </summary>
		private static ISignature GetSignature(ICompileContext comcon, IMetaObjectStub mos)
		{
			var project = APEnvironment.Engine.Projects.GetProjectByHandle(mos.ProjectHandle);
			if (project == null)
			{
				return null;
			}
			string stLibraryPath = string.Empty;
			if (project.Primary == false)
			{
				if (project.Library == true)
					stLibraryPath = project.Id;
				else
					stLibraryPath = InstancePathHelper.GetDisplayName(mos.ProjectHandle);
			}
			foreach (ISignature signature in comcon.AllSignatures)
			{
				if (signature.ObjectGuid == mos.ObjectGuid
					&& InstancePathHelper.IsLibraryPathMatch(signature.LibraryPath, stLibraryPath))
					return signature;
				foreach (ISignature ssig in signature.SubSignatures)
				{
					if (ssig.ObjectGuid == mos.ObjectGuid
						&& InstancePathHelper.IsLibraryPathMatch(ssig.LibraryPath, stLibraryPath))
						return ssig;
				}
			}
			return null;
		}

		private static ISignature FindSignature(ICompileContext comcon, IEditorView editorView)
		{
			return FindSignatureForInstancePath(comcon, editorView);
		}

		private static ISignature FindSignatureForInstancePath(ICompileContext comcon, IEditorView editorView)
		{
			// Views without online mode give null, not the unnarrowed object signature, because
			// there is no instance path to read.
			IHasOnlineMode hasOnline = editorView as IHasOnlineMode;
			if (hasOnline == null)
				return null;
			return FindSignatureForInstancePath(comcon, editorView.Editor.ProjectHandle, editorView.Editor.ObjectGuid, hasOnline.OnlineState.InstancePath);
		}

		/// <summary>
		/// The signature of the object in the instance the path names: the type of that instance (a derived function block's
		/// own, or its method of the same name); the object's signature where no path is given or none matches.
		/// </summary>
		internal static ISignature FindSignatureForInstancePath(ICompileContext comcon, int nProjectHandle, Guid objectGuid, string stInstancePath)
		{
			ISignature sign = FindSignatureForObjectGuid(comcon, nProjectHandle, objectGuid);
			if (sign == null || string.IsNullOrEmpty(stInstancePath))
				return sign;
			// For a method, instance paths are requested on its parent signature rather than the
			// method itself, and the method is later re-resolved inside the instance's type.
			ISignature signInstances = sign.POUType == PELTELOR.ElreVia.Core.LanguageModel.Operator.OP_METHOD ? comcon.GetSignatureById(sign.ParentSignatureId) : sign;
			if (signInstances == null)
				return sign;
			// The returned paths and variable declarations are parallel arrays, so index i of one
			// belongs to index i of the other.
			string[] stInstancePaths = comcon.InstancePaths(signInstances, out IVariable[] vardecls, out ISignature[] signatures);
			if (stInstancePaths != null && vardecls != null)
				FindMatchingSignatureForInstancePath(comcon, stInstancePaths, stInstancePath, vardecls, ref sign);
			return sign;
		}

		private static void FindMatchingSignatureForInstancePath(ICompileContext comcon, 
			string[] stInstancePaths, string stInstancePath, IVariable[] vardecls, ref ISignature sign)
		{
			// Every equal path is applied in turn, so with duplicates the last match determines
			// the result. The result is written back through ref.
			for (int i = 0; i < stInstancePaths.Length; i++)
			{
				if (stInstancePaths[i] == stInstancePath)
				{
					GetSignatureForVariableType(vardecls[i].CompiledType, comcon, ref sign);
				}
			}
		}

		/// <summary>
		/// Only function block and interface types change the signature. An interface is followed
		/// through its BaseType recursively, and any other type class leaves the signature
		/// unchanged.
		/// </summary>
		private static void GetSignatureForVariableType(ICompiledType compiledType, 
			ICompileContext compileContext, ref ISignature sign)
		{
			if (compiledType.Class == TypeClass.FunctionBlock)
			{
				ISignature signVarType = compileContext.GetSignatureById(((IUserdefType)compiledType).SignatureId);
				// An unknown type signature keeps the signature found so far.
				if (signVarType == null)
					return;

				if (sign.POUType == PELTELOR.ElreVia.Core.LanguageModel.Operator.OP_METHOD)
				{
					sign = GetMethodSignatureForVariableType(compileContext, signVarType, sign);
				}
				else
				{
					sign = signVarType;
				}
			}
			else if (compiledType.Class == TypeClass.Interface)
				GetSignatureForVariableType(compiledType.BaseType, compileContext, ref sign);
		}

		/// <summary>
		/// Resolves the editor's method inside the instance's type by first finding, along the
		/// instance type's base chain, the type named like the method's owner. Example: the editor
		/// shows FB_Base.M and the instance is FB_Derived, which extends FB_Base. FB_Derived does
		/// not match, its base FB_Base does, so FB_Base's sub-signature "M" is returned.
		/// </summary>
		private static ISignature GetMethodSignatureForVariableType(
			ICompileContext compileContext,
			ISignature signVarType,
			ISignature signEditorMethod)
		{
			ISignature signEditorType = compileContext.GetSignatureById(signEditorMethod.ParentSignatureId);
			signVarType = GetMatchingParentType(compileContext, signVarType, signEditorType);
			return signVarType.GetSubSignature(signEditorMethod.Name);
		}

		private static ISignature GetMatchingParentType(ICompileContext compileContext, ISignature signVarType, ISignature signEditorType)
		{
			// Starts at the instance type itself and follows BaseSignatureId until a name matches
			// or the chain ends, which returns null.
			do
			{
				if (GetGenericFreeName(signVarType.Name) == GetGenericFreeName(signEditorType.Name))
					return signVarType;
				signVarType = compileContext.GetSignatureById(signVarType.BaseSignatureId);
			} while (signVarType != null);

			return null;
		}

		/// <summary>
		/// Strips generic arguments so "FB&lt;INT&gt;" and "FB&lt;DINT&gt;" both compare as "FB". A
		/// name without '&lt;' is returned unchanged.
		/// </summary>
		private static string GetGenericFreeName(string stSignatureName)
		{
			var _stName = stSignatureName;
			int nGenericIndex = _stName.IndexOf('<');
			if (nGenericIndex >= 0)
				_stName = _stName.Substring(0, nGenericIndex);
			return _stName;
		}

		internal static ISignature FindSignatureForObjectGuid(ICompileContext comcon, int nProjectHandle, Guid objectGuidBP)
		{
			// Objects that no longer exist in the project resolve to null without consulting the
			// compile context.
			if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuidBP))
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuidBP);
				Debug.Assert(comcon != null);
				Debug.Assert(mos != null);

				ISignature sig = GetSignature(comcon, mos);
				if (sig != null)
					return sig;

				Guid objectGuid = mos.ObjectGuid;

				if (FindChildSignature(comcon, mos, objectGuid, out sig))
					return sig;
			}

			return null;
		}

		/// <summary>
		/// Walks every ancestor from the direct parent up to the root, where the parent guid is
		/// empty. At each ancestor that has its own signature, it searches that ancestor's
		/// sub-signatures for the child's guid. The first hit ends the walk, and the walk continues
		/// past ancestors whose sub-signatures do not contain the child.
		/// </summary>
		private static bool FindChildSignature(ICompileContext comcon, IMetaObjectStub mos, Guid objectGuid, out ISignature signature)
		{
			signature = null;
			while (mos.ParentObjectGuid != Guid.Empty)
			{
				mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
				if (GetSignature(comcon, mos) != null)
				{
					// now look for child with objectguid in compileContext
					ISignature[] subsigns = comcon.GetSubSignatures(mos.ObjectGuid);
					if (subsigns != null)
					{
						foreach (ISignature sig in subsigns)
						{
							if (sig.ObjectGuid == objectGuid)
							{
								signature = sig;
								return true;
							}
						}
					}
				}
			}
			return false;
		}

		internal static ISignature FindSignature(ICompileContext comcon, IBP8 bp)
		{
			// A breakpoint whose compiled POU guid differs from its object guid is looked up
			// directly by the compiled guid. Otherwise it is resolved from the object like any
			// other object.
			if (bp.CompiledPOUGuid != bp.ObjectGuid)
			{
				return comcon.GetSignature(bp.CompiledPOUGuid);
			}
			else
			{
				return FindSignatureForObjectGuid(comcon, bp.ProjectHandle, bp.ObjectGuid);
			}
		}

		internal static ICompiledPOU FindCompiledPOU(ICompileContext comcon, IBP8 bp)
		{
			ISignature signature = FindSignature(comcon, bp);
			if (signature == null)
				return null;
			else
			{
				// A program's code is fetched through its "__MAIN" sub-signature. If the program
				// has none, the program signature's own id is used.
				if (signature.POUType == PELTELOR.ElreVia.Core.LanguageModel.Operator.OP_PROGRAM)
				{
					// get __MAIN signature
					var mainSig = signature.GetSubSignature("__MAIN");
					if (mainSig != null)
						signature = mainSig;
				}
				return comcon.GetCompiledPOUById(signature.Id);
			}
		}

		internal static ICompiledPOU FindCompiledPOU(ICompileContext comcon, int nProjectHandle, Guid objectGuid, string stInstancePath)
		{
			// Same as the breakpoint overload, but the signature is narrowed to the given instance
			// path first.
			ISignature signature = FindSignatureForInstancePath(comcon, nProjectHandle, objectGuid, stInstancePath);
			if (signature == null)
				return null;
			else
			{
				if (signature.POUType == PELTELOR.ElreVia.Core.LanguageModel.Operator.OP_PROGRAM)
				{
					// get __MAIN signature
					var mainSig = signature.GetSubSignature("__MAIN");
					if (mainSig != null)
						signature = mainSig;
				}
				return comcon.GetCompiledPOUById(signature.Id);
			}
		}

		internal static ICompiledPOU FindCompiledPOU(ICompileContext comcon, IEditorView editorView)
		{
			// The editor view's online instance path selects the signature. Views without online
			// mode yield null.
			ISignature signature = FindSignature(comcon, editorView);
			if (signature == null)
				return null;
			else
			{
				if (signature.POUType == PELTELOR.ElreVia.Core.LanguageModel.Operator.OP_PROGRAM)
				{
					// get __MAIN signature
					var mainSig = signature.GetSubSignature("__MAIN");
					if (mainSig != null)
						signature = mainSig;
				}
				return comcon.GetCompiledPOUById(signature.Id);
			}
		}

		internal static ICompiledPOU FindCompiledPOUForObjectGuid(ICompileContext comcon, int nProjectHandle, Guid objectGuid)
		{
			// Resolves by object only, with no instance narrowing.
			ISignature signature = FindSignatureForObjectGuid(comcon, nProjectHandle, objectGuid);
			if (signature == null)
				return null;
			else
			{
				if (signature.POUType == PELTELOR.ElreVia.Core.LanguageModel.Operator.OP_PROGRAM)
				{
					// get __MAIN signature
					var mainSig = signature.GetSubSignature("__MAIN");
					if (mainSig != null)
						signature = mainSig;
				}
				return comcon.GetCompiledPOUById(signature.Id);
			}
		}

		/// <summary>
		/// Checks if the signature is a generic with only constant types
		/// In this case no debug info is available and no setting breakpoints allowed
		/// </summary>
		internal static bool IsGenericConstSignature(ICompileContext compileContext, _ISignature sign)
		{
			// The parent's flag also counts, so a method or other sub-signature of a
			// generic-constant type is treated the same way.
			var parentSig = compileContext.GetSignatureById(sign.ParentSignatureId) as _ISignature;
			return (sign.GetFlagInternal(SignatureFlagInternal.SF_GENERICCONST)
				|| parentSig != null && parentSig.GetFlagInternal(SignatureFlagInternal.SF_GENERICCONST));
		}
	}
}
