/*
 * Builds the description of a struct type. The constructor asks the precompile context for the
 * struct's members and creates one descriptor per typed member through the type generator. Struct
 * and array members recurse back into the generator. Every nested call shares htCreatedTypes and
 * the ref index, so slot numbers keep rising across all nesting levels.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.NativeElement
{
	/// <summary>
	/// Class to describe a NativeElement structured type
	/// </summary>
	internal class StructuredType : ScalarType, IStructuredType
	{
		private readonly List<ITypeBase> _members = new List<ITypeBase>();

		internal StructuredType(NativeElementTypeGenerator typeGenerator,
			Dictionary<string, ITypeBase> htCreatedTypes,
			Guid guidVisu,
			PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext pcc,
			IScopedVariable scopedVariable,
			ref int iCurrentIndex,
			string variableName = "")
			: base(scopedVariable, variableName)
		{
			// Requests the member variables with their variable info and without duplicates, and
			// also reports whether a signature warning occurred.
			IIdentifierInfo[] memberInfos = pcc.FindSubelements(guidVisu, scopedVariable.TypeNameFromApp, (FindSubelementsFlags.Varlist | FindSubelementsFlags.Withvarinfo | FindSubelementsFlags.NoDuplicates), out bool fWarningSignature);

			// In either case the object is still created, but its Members collection stays empty.
			if (memberInfos == null || fWarningSignature)
			{
				return;
			}

			foreach (IIdentifierInfo info in memberInfos)
			{
				// Members without a type are skipped, so Members can hold fewer entries than
				// memberInfos.
				if (info.Type == null)
					continue;

				string stOrgMemberName = info.Variable.OrgName;
				ITypeBase member = null;
				if (info.Type.Class == TypeClass.Struct)
				{
					// Only struct and array members qualify their type name with the signature
					// chosen by GetSignatureForStructuredOrArrayType. Enum, bit and other members
					// use info.Signature directly.
					ISignature containingSigantureChecked = GetSignatureForStructuredOrArrayType(info);

					IScopedVariable structScopedVariable = new ScopedVariable(typeGenerator.ParseType(
						NativeElementTypeGeneratorUtilities.GetQualfiedTypeName(pcc,
							info.Type,
							containingSigantureChecked,
							info.Variable.OrgName)));

					member = typeGenerator.CreateStructuredType(structScopedVariable, htCreatedTypes, ref iCurrentIndex, stOrgMemberName);
				}
				else if (info.Type.Class == TypeClass.Array)
				{
					ISignature containingSigantureChecked = GetSignatureForStructuredOrArrayType(info);

					IScopedVariable arrayScopedVariable = new ScopedVariable(typeGenerator.ParseType(
						NativeElementTypeGeneratorUtilities.GetQualfiedTypeName(pcc,
							info.Type,
							containingSigantureChecked,
							info.Variable.OrgName)));

					member = typeGenerator.CreateArrayType(arrayScopedVariable, htCreatedTypes, ref iCurrentIndex, stOrgMemberName);
				}
				else if (info.Type.Class == TypeClass.Enum)
				{
					// An enum member uses its own enum type and the enum's base type
					// for the description.
					IScopedVariable memberScopedVariable = new ScopedVariable(typeGenerator.ParseType(
						NativeElementTypeGeneratorUtilities.GetQualfiedTypeName(pcc,
							info.Type,
							info.Signature,
							info.Variable.OrgName)));
					// The enum description combines the parsed enum type with the enum's base
					// type.
					IScopedVariable enumScopedVariable = new ScopedVariableBase(memberScopedVariable.Type, NativeElementTypeGeneratorUtilities.BaseType(info.Type));

					member = typeGenerator.CreateEnumType(enumScopedVariable, htCreatedTypes, ref iCurrentIndex, stOrgMemberName);
				}
				else if (info.Type.Class == TypeClass.Bit)
				{
					IScopedVariable bitVariable = new ScopedVariable(typeGenerator.ParseType(
						NativeElementTypeGeneratorUtilities.GetQualfiedTypeName(pcc,
							info.Type,
							info.Signature,
							info.Variable.OrgName)));

					// Bit members are the only ones that also receive the member's variable
					// information.
					member = typeGenerator.CreateSimpleBitType(bitVariable, htCreatedTypes, info.Variable, ref iCurrentIndex);
				}
				else
				{
					// Generate TypeDesc or use one from htCreatedTypes
					IScopedVariable structScopedVariable = new ScopedVariable(typeGenerator.ParseType(
						NativeElementTypeGeneratorUtilities.GetQualfiedTypeName(pcc,
							info.Type,
							info.Signature,
							info.Variable.OrgName)));

					// Scalar members receive no index, so they do not advance iCurrentIndex here.
					member = typeGenerator.CreateScalarType(structScopedVariable, htCreatedTypes, stOrgMemberName);
				}

				// add member
				_members.Add(member);
			}
		}

		/// <summary>
		/// Returns ContainingSignature when the info has a variable and also implements
		/// IIdentifierInfo2; otherwise it returns info.Signature.
		/// </summary>
		private ISignature GetSignatureForStructuredOrArrayType(IIdentifierInfo info)
		{
			// this can only happen if memberinfo.Flags.Has(FindSubelementsFlags.Local))
			// e.g. class methods
			ISignature containingSigantureChecked = info.Signature;
			if (info.Variable != null)
			{
				IIdentifierInfo2 opv2 = info as IIdentifierInfo2;
				if (opv2 != null)
				{
					containingSigantureChecked = opv2.ContainingSignature;
				}
			}

			return containingSigantureChecked;
		}

		/// <summary>
		/// Exposes the internal list itself, not a copy.
		/// </summary>
		public System.Collections.Generic.ICollection<ITypeBase> Members
		{
			get
			{
				return _members;
			}
		}
	}
}
