using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AutoDeclare
{
	/// <summary>
	/// Works out which declaration suggestions apply to an undeclared name and which object each
	/// one would change. It has no state, so the single shared instance is enough.
	/// </summary>
	internal sealed class ObjectAnalyzer
	{
		internal static ObjectAnalyzer Instance { get; } = new ObjectAnalyzer();

		private ObjectAnalyzer() { }

		/// <summary>
		/// Get all possible <see cref="DeclareInfo"/>.
		/// </summary>
		internal IEnumerable<DeclareInfo> DeterminePossibleSmartTags(int iProjectHandle, Guid gdApp, Guid gdObject, IDeclarationInfo declarationInfo)
		{
			ILMPreCompileSet appPrecomSet = APEnvironment.LMServiceProvider.PreCompileService.GetPreCompileSet(gdApp);
			// This must run before the signature lookup, because it can move gdObject to the
			// object that owns the declaration, for example a function block accessed from outside
			// it.
			bool bCanDeclareInstanceVar = DetermineGuidOfObjectWhereToDeclareAndCanDeclareInstanceVar(declarationInfo, ref gdObject);
			ISignature sign = appPrecomSet.GetSignature(gdObject);

			// The order of the checks is the order of the suggestions: local, input, instance
			// variable, structure member. Each check returns null when its kind does not apply.
			DeclareInfo declareInfo = CheckLocalVarPossible(appPrecomSet, iProjectHandle, gdObject, sign);
			if (declareInfo != null) yield return declareInfo;

			declareInfo = CheckInputVarPossible(appPrecomSet, iProjectHandle, gdObject, sign);
			if (declareInfo != null) yield return declareInfo;

			declareInfo = CheckInstanceVarPossible(appPrecomSet, iProjectHandle, gdObject, sign, bCanDeclareInstanceVar);
			if (declareInfo != null) yield return declareInfo;

			declareInfo = CheckStructureMemberPossible(appPrecomSet, iProjectHandle, gdObject, sign, declarationInfo);
			if (declareInfo != null) yield return declareInfo;
		}

		/// <summary>
		/// Determines the object in which the variable is declared and whether an instance variable can be declared.
		/// </summary>
		private static bool DetermineGuidOfObjectWhereToDeclareAndCanDeclareInstanceVar(IDeclarationInfo declarationInfo, ref Guid gdObject)
		{
			// A null declaration info leaves gdObject unchanged and turns off the instance
			// variable suggestion.
			if (declarationInfo == null) return false;

			bool bCanDeclareInstanceVar = false;

			// Struct members are declared in the object of the declaration.
			if (VarFlag.StructMember == declarationInfo.VarFlag)
				gdObject = declarationInfo.ObjectGuid;
			else if (Guid.Empty != declarationInfo.ObjectGuid)
			{
				//check if we have an access to a functionblock member from a child signature
				ISignature6 signAccessing = APEnvironment.LMServiceProvider.PreCompileService.FindSignature(gdObject, out _) as ISignature6;
				// Both lookups may fail or give a signature that is not ISignature6. The two
				// helpers then get null and return false, so gdObject stays as it was.
				ISignature6 signFunctionblockCandidate = APEnvironment.LMServiceProvider.PreCompileService.FindSignature(declarationInfo.ObjectGuid, out _) as ISignature6;

				//check if we have a signature for a functionblock member and is the accessing declaration not in the functionblock or a child signature of the functionblock
				//              then declare in the functionblock
				bCanDeclareInstanceVar = ObjectAnalyzer.IsAccessToFunctionblockMemberFromFunctionblockOrChildSignature(signFunctionblockCandidate, signAccessing);

				// This only redirects to the function block when the access comes from outside it.
				// An access from inside it, or from one of its methods or actions, keeps the
				// accessing object as the target.
				if (ObjectAnalyzer.IsAccessToFunctionblockMemberFromOutside(signFunctionblockCandidate, signAccessing))
					gdObject = declarationInfo.ObjectGuid;
			}

			return bCanDeclareInstanceVar;
		}

		/// <summary>
		/// Check if we have a signature for a functionblock member and is the accessing declaration not in the functionblock or a child signature of the functionblock
		///           in that cases declare in a functionblock not in a child functionblock
		/// </summary>
		internal static bool IsAccessToFunctionblockMemberFromOutside(ISignature6 signFunctionblockCandidate, ISignature6 signAccessing)
		{
			if (signFunctionblockCandidate == null || signAccessing == null)
				return false;
			if (Operator.FunctionBlock != signFunctionblockCandidate.POUType)
				return false;
			if (signFunctionblockCandidate.ObjectGuid == signAccessing.ObjectGuid)
				return false;
			// Only methods and actions can sit inside a function block, so any other type of
			// accessing object counts as outside at this point.
			if (Operator.Method != signAccessing.POUType && Operator.Action != signAccessing.POUType)
				return true;

			//methods and actions can be placed in functionblocks. Therefore get the parent object and check if we have an access to a functionblock member there
			if (-1 == signAccessing.PrecompileParentId)
				return false;
			// Parent and base signatures are matched by name, not by GUID. The loop follows the
			// base chain until the id is -1, and a match anywhere in the chain means the access is
			// inside.
			LanguageModelManager.InternalInterfaces._ISignature sgnParent = APEnvironment.LMServiceProvider.PreCompileService.GetSignatureForPrecompileID(signAccessing.PrecompileParentId) as LanguageModelManager.InternalInterfaces._ISignature;
			if (signFunctionblockCandidate.Name != sgnParent.Name)
			{
				//search all base signatures and check if we have an access to a functionblock member there, too
				while (-1 != sgnParent.PrecompileBaseSignatureId)
				{
					sgnParent = APEnvironment.LMServiceProvider.PreCompileService.GetSignatureForPrecompileID(sgnParent.PrecompileBaseSignatureId) as LanguageModelManager.InternalInterfaces._ISignature;
					if (signFunctionblockCandidate.Name == sgnParent.Name)
						return false;
				}
			}
			else return false;

			return true;
		}

		/// <summary>
		/// Check if we have a signature for a functionblock member and is the accessing declaration in the functionblock or a child signature of the functionblock
		/// </summary>
		internal static bool IsAccessToFunctionblockMemberFromFunctionblockOrChildSignature(ISignature6 signFunctionblockCandidate, ISignature6 signAccessing)
		{
			// This is the counterpart of IsAccessToFunctionblockMemberFromOutside for the inside
			// case. Its result decides whether an instance variable may be offered.
			if (signFunctionblockCandidate == null || signAccessing == null)
				return false;
			if (Operator.FunctionBlock != signFunctionblockCandidate.POUType)
				return false;
			if (signFunctionblockCandidate.ObjectGuid == signAccessing.ObjectGuid)
				return true;
			if (Operator.Method != signAccessing.POUType && Operator.Action != signAccessing.POUType)
				return false;

			//methods and actions can be placed in functionblocks. Therefore get the parent object and check if we have an access to a functionblock member there
			if (-1 == signAccessing.PrecompileParentId)
				return false;
			LanguageModelManager.InternalInterfaces._ISignature sgnParent = APEnvironment.LMServiceProvider.PreCompileService.GetSignatureForPrecompileID(signAccessing.PrecompileParentId) as LanguageModelManager.InternalInterfaces._ISignature;
			if (signFunctionblockCandidate.Name == sgnParent.Name)
				return true;
			else
			{
				//search all base signatures and check if we have an access to a functionblock member there, too
				while (-1 != sgnParent.PrecompileBaseSignatureId)
				{
					sgnParent = APEnvironment.LMServiceProvider.PreCompileService.GetSignatureForPrecompileID(sgnParent.PrecompileBaseSignatureId) as LanguageModelManager.InternalInterfaces._ISignature;
					if (signFunctionblockCandidate.Name == sgnParent.Name)
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Moves the target one level up in the object tree and sets the DeclareInParentObject
		/// flag, so the smart tag text names the parent.
		/// </summary>
		private void ForceDeclarationInParentObject(int iProjectHandle, Guid gdObject, ref EDeclareInfo eDeclareInfo, ref Guid gdObjectToDeclare, ref string stName)
		{
			eDeclareInfo |= EDeclareInfo.DeclareInParentObject;
			//It will be declared in the parent object.
			IMetaObjectStub moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, gdObject);
			moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, moStub.ParentObjectGuid);
			gdObjectToDeclare = moStub.ObjectGuid;
			stName = moStub.Name;
		}

		private bool HandleTransitionOrAction(int iProjectHandle, Guid gdObject, ISignature sign, ref EDeclareInfo eDeclareInfo, ref Guid gdObjectToDeclare, ref string stName)
		{
			// Transitions and actions have no declaration part of their own, so the variable goes
			// into the object that contains them.
			if (sign.HasAttribute(CompileAttributes.ATTRIBUTE_TRANSITION) || Operator.Action == sign.POUType)
			{
				ForceDeclarationInParentObject(iProjectHandle, gdObject, ref eDeclareInfo, ref gdObjectToDeclare, ref stName);
				return true;
			}
			return false;
		}

		private bool HandleProperty(int iProjectHandle, Guid gdObject, ISignature sign, ref EDeclareInfo eDeclareInfo, ref Guid gdObjectToDeclare, ref string stName)
		{
			if (sign.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
			{
				// A property accessor is two levels below the object that takes the declaration,
				// for example accessor, then property, then function block. That is why
				// ParentObjectGuid is followed twice.
				eDeclareInfo |= EDeclareInfo.DeclareInParentObject;
				IMetaObjectStub moStubGet = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, gdObject);
				IMetaObjectStub moStubPrg = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, moStubGet.ParentObjectGuid);
				moStubPrg = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, moStubPrg.ParentObjectGuid);
				gdObjectToDeclare = moStubPrg.ObjectGuid;
				stName = moStubPrg.Name;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Only a method that implements an interface method is moved to the parent. The method's
		/// own declaration then keeps the interface signature unchanged.
		/// </summary>
		private bool HandleInterfaceMethod(int iProjectHandle, Guid gdObject, ISignature sign, ref EDeclareInfo eDeclareInfo, ref Guid gdObjectToDeclare, ref string stName)
		{
			//interface methods cannot be declared within functions, but within functionblocks
			if (!(sign is ISignature6 sign6))
				return false;

			bool bInterfaceMethodFound = false;
			ISignature sgnParent = APEnvironment.LMServiceProvider.PreCompileService.GetSignatureForPrecompileID(sign6.PrecompileParentId);
			foreach (ISignature2 sgnI in APEnvironment.LMServiceProvider.PreCompileService.GetAllInterfaces(sgnParent as ISignature2))
			{
				foreach (ISignature2 sgnM in APEnvironment.LMServiceProvider.PreCompileService.GetAllMethods(sgnI))
				{
					// Matching is by exact, case-sensitive name. The first match stops both loops.
					bInterfaceMethodFound = sgnM.Name.Equals(sign.Name);
					if (bInterfaceMethodFound) break;
				}
				if (bInterfaceMethodFound) break;
			}

			if (bInterfaceMethodFound)
				ForceDeclarationInParentObject(iProjectHandle, gdObject, ref eDeclareInfo, ref gdObjectToDeclare, ref stName);
			return bInterfaceMethodFound;
		}

		/// <summary>
		/// The same applies to a method that overrides a method of a base function block: the
		/// declaration goes into the owning function block so the signature stays unchanged.
		/// </summary>
		private void HandleMethodOfBaseFunctionblock(int iProjectHandle, Guid gdObject, ISignature sign, ref EDeclareInfo eDeclareInfo, ref Guid gdObjectToDeclare, ref string stName)
		{
			bool bMethodFound = false;
			if (!(sign is ISignature6 sign6)) return;

			ISignature2 sgnParent = APEnvironment.LMServiceProvider.PreCompileService.GetSignatureForPrecompileID(sign6.PrecompileParentId) as ISignature2;
			ISignature2 baseSign = APEnvironment.LMServiceProvider.PreCompileService.GetBaseSignature(sgnParent);

			// Walks up the base chain until a method with the same name is found or there is no
			// further base.
			while (baseSign != null && !bMethodFound)
			{
				foreach (ISignature2 sgnM in APEnvironment.LMServiceProvider.PreCompileService.GetAllMethods(baseSign))
				{
					bMethodFound = sgnM.Name.Equals(sign.Name);
					if (bMethodFound) break;
				}
				if (!bMethodFound)
					baseSign = APEnvironment.LMServiceProvider.PreCompileService.GetBaseSignature(baseSign);
			}

			if (bMethodFound)
				ForceDeclarationInParentObject(iProjectHandle, gdObject, ref eDeclareInfo, ref gdObjectToDeclare, ref stName);
		}

		private DeclareInfo CheckLocalVarPossible(ILMPreCompileSet appPrecomSet, int iProjectHandle, Guid gdObject, ISignature sign)
		{
			if (Operator.FunctionBlock == sign.POUType || Operator.Structure == sign.POUType)
				return null; // functionblocks and structures get no local variables

			EDeclareInfo eDeclareInfo = EDeclareInfo.VarLocal;
			Guid gdObjectToDeclare = gdObject;
			string stName = sign.OrgName;
			bool bInParentObject = HandleTransitionOrAction(iProjectHandle, gdObject, sign, ref eDeclareInfo, ref gdObjectToDeclare, ref stName);
			// The signature is fetched again because the target may now be the parent. The checks
			// below test the type of the final target.
			sign = appPrecomSet.GetSignature(gdObjectToDeclare);
			// Actions or transitions of a functionblock get no local variables.
			if (bInParentObject && Operator.FunctionBlock == sign.POUType)
				return null;

			return new DeclareInfo(eDeclareInfo, gdObjectToDeclare, stName, sign.POUType);
		}

		private DeclareInfo CheckInputVarPossible(ILMPreCompileSet appPrecomSet, int iProjectHandle, Guid gdObject, ISignature sign)
		{
			if (Operator.Structure == sign.POUType)
				return null; // Structures cannot have variable inputs

			EDeclareInfo eDeclareInfo = EDeclareInfo.VarInput;
			Guid gdObjectToDeclare = gdObject;
			string stName = sign.OrgName;
			// The handlers are tried in order and the first one that applies wins. The interface
			// and base method checks only run for methods.
			if (!HandleTransitionOrAction(iProjectHandle, gdObject, sign, ref eDeclareInfo, ref gdObjectToDeclare, ref stName) &&
				!HandleProperty(iProjectHandle, gdObject, sign, ref eDeclareInfo, ref gdObjectToDeclare, ref stName) &&
				Operator.Method == sign.POUType &&
				!HandleInterfaceMethod(iProjectHandle, gdObject, sign, ref eDeclareInfo, ref gdObjectToDeclare, ref stName))
			{
				HandleMethodOfBaseFunctionblock(iProjectHandle, gdObject, sign, ref eDeclareInfo, ref gdObjectToDeclare, ref stName);
			}
			sign = appPrecomSet.GetSignature(gdObjectToDeclare);
			return new DeclareInfo(eDeclareInfo, gdObjectToDeclare, stName, sign.POUType);
		}

		/// <summary>
		/// bCanDeclareInstanceVar comes from
		/// DetermineGuidOfObjectWhereToDeclareAndCanDeclareInstanceVar and is false when there is
		/// no declaration info.
		/// </summary>
		private DeclareInfo CheckInstanceVarPossible(ILMPreCompileSet appPrecomSet, int iProjectHandle, Guid gdObject, ISignature sign, bool bCanDeclareInstanceVar)
		{
			// Instance variables cannot be declared in functions, programs or structures.
			if (Operator.Function == sign.POUType ||
				Operator.Program == sign.POUType ||
				Operator.Structure == sign.POUType ||
				!bCanDeclareInstanceVar)

				return null;

			EDeclareInfo eDeclareInfo = EDeclareInfo.InstanceVar;
			Guid gdObjectToDeclare = gdObject;
			string stName = sign.OrgName;
			if (!HandleTransitionOrAction(iProjectHandle, gdObject, sign, ref eDeclareInfo, ref gdObjectToDeclare, ref stName) &&
				!HandleProperty(iProjectHandle, gdObject, sign, ref eDeclareInfo, ref gdObjectToDeclare, ref stName) &&
				Operator.Method == sign.POUType)
			{
				// A method's instance variables are always placed in the object that owns the
				// method.
				ForceDeclarationInParentObject(iProjectHandle, gdObject, ref eDeclareInfo, ref gdObjectToDeclare, ref stName);
			}
			sign = appPrecomSet.GetSignature(gdObjectToDeclare);
			// A function cannot have instance variables.
			if (Operator.Function == sign.POUType)
				return null;

			return new DeclareInfo(eDeclareInfo, gdObjectToDeclare, stName, sign.POUType);
		}

		private DeclareInfo CheckStructureMemberPossible(ILMPreCompileSet appPrecomSet, int iProjectHandle, Guid gdObject, ISignature sign, IDeclarationInfo declarationInfo)
		{
			// This is offered only when the target is a structure and the name was found as a
			// structure member. declarationInfo must be non-null here, or the check throws.
			if (Operator.Structure != sign.POUType || VarFlag.StructMember != declarationInfo.VarFlag)
				return null;

			EDeclareInfo eDeclareInfo = EDeclareInfo.StructureMember;
			Guid gdObjectToDeclare = gdObject;
			string stName = sign.OrgName;
			if (!HandleTransitionOrAction(iProjectHandle, gdObject, sign, ref eDeclareInfo, ref gdObjectToDeclare, ref stName) &&
				!HandleProperty(iProjectHandle, gdObject, sign, ref eDeclareInfo, ref gdObjectToDeclare, ref stName) &&
				Operator.Method == sign.POUType)
			{
				ForceDeclarationInParentObject(iProjectHandle, gdObject, ref eDeclareInfo, ref gdObjectToDeclare, ref stName);
			}
			sign = appPrecomSet.GetSignature(gdObjectToDeclare);
			if (Operator.Function == sign.POUType)
				return null;

			return new DeclareInfo(eDeclareInfo, gdObjectToDeclare, stName, sign.POUType);
		}
	}
}
