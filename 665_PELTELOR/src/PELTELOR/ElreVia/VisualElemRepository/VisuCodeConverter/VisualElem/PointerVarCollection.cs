/*
 * Collects, for a signature, every pointer variable carrying a given attribute, including ones
 * nested in user-defined structures and inherited from base signatures, and records the data type
 * code of each under its dotted path. The constructor does all the work, walking the signatures
 * first and resolving data types second. After that, TryGetType answers lookups by path, ignoring
 * case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Diagnostics;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter.VisualElem
{
	/// <summary>
	/// Collects all variables with specified attribute in a signature.
	/// </summary>
	internal sealed class PointerVarCollection
	{
		internal PointerVarCollection(ISignature signature, IConverterContext converterContext, string stAttributeFilter)
		{
			_stAttributeFilter = stAttributeFilter;
			_lstVariables = new List<VariableInfo>();
			_htDatatypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

			// Starts with an empty prefix, so top-level variables are keyed by their bare
			// normalized name.
			DetermineAllSignatureVariables(signature, converterContext.CompileContext, converterContext.IdentifierGenerator, String.Empty);
			DetermineDataTypes(converterContext);
		}

		#region [VariableInfo]

		[DebuggerDisplay("{m_CompletePath}")]
		private class VariableInfo
		{
			internal string m_CompletePath;
			internal IVariable m_Variable;
			/// <summary>
			/// The signature that declares the variable, possibly a base or nested one, handed to
			/// the IUtilities2 overloads.
			/// </summary>
			internal ISignature m_Signature;

			internal VariableInfo(string completePath, IVariable variable, ISignature signature)
			{
				m_CompletePath = completePath;
				m_Variable = variable;
				m_Signature = signature;
			}
		}
		#endregion [VariableInfo]

		#region heper methods

		/// <summary>
		/// Returns false when no collected pointer has that path; the path must use the normalized,
		/// dotted form built during collection.
		/// </summary>
		internal bool TryGetType(string stQualifiedParentNodeName, out string stType)
		{
			return _htDatatypes.TryGetValue(stQualifiedParentNodeName, out stType);
		}

		private void DetermineAllSignatureVariables(ISignature signature, ICompileContext comcon, IIdentifierGenerator identifierGenerator, string stOwnerPrefix)
		{
			Debug.Assert(signature != null, "sign != null");
			Debug.Assert(comcon != null, "comcon != null");
			Debug.Assert(stOwnerPrefix != null, "stOwnerPrefix != null");

			// Walks the base signature chain with the same prefix, so inherited variables are
			// keyed like the signature's own.
			while (signature != null)
			{
				foreach (IVariable variable in signature.All)
				{
					// Only pointer and user-defined types matter: pointers may be collected,
					// user-defined types are descended into.
					if (TypeClass.Pointer == variable.Type.Class || TypeClass.Userdef == variable.Type.Class)
					{
						string name = identifierGenerator.GetNormalizedIdentifier(variable.OrgName, IdentifierType.Member);

						if (TypeClass.Pointer == variable.Type.Class && variable.HasAttribute(_stAttributeFilter))
						{
							_lstVariables.Add(new VariableInfo(stOwnerPrefix + name, variable, signature));
						}
						
						if (TypeClass.Userdef == variable.Type.Class)
						{
							IUserdefType utStruct = variable.Type as IUserdefType;
							// A SignatureId of -1 leaves no signature to follow, so such a
							// user-defined type is not descended into.
							if (utStruct != null && -1 != utStruct.SignatureId)
							{
								ISignature internalSignature = comcon.GetSignatureById(utStruct.SignatureId);
								// Example: pointer member pt of a struct held in variable s is
								// recorded as s.pt, both names normalized by the identifier
								// generator.
								DetermineAllSignatureVariables(internalSignature, comcon, identifierGenerator, stOwnerPrefix + name + ".");
							}
						}
					}
				}

				if (-1 == signature.BaseSignatureId)
				{
					signature = null;
				}
				else
				{
					signature = comcon.GetSignatureById(signature.BaseSignatureId);
				}
			}
		}

		private void DetermineDataTypes(IConverterContext converterContext)
		{
			IUtilities utilities = converterContext.Utilities;
			IUtilities2 utilities2 = utilities as IUtilities2;
			foreach (VariableInfo variableInfo in _lstVariables)
			{
				string stDatatype = null;
				bool found = false;
				// The IUtilities2 overloads also take the variable's declaring signature; the
				// plain interface receives only the variable.
				if (utilities2 == null)
				{
					if (utilities.IsExplicitlyOverridenDatatype(converterContext, variableInfo.m_Variable))
					{
						found = true;
						stDatatype = utilities.GetDataType(converterContext, variableInfo.m_Variable);
					}
				}
				else
				{
					if (utilities2.IsExplicitlyOverridenDatatype(converterContext, variableInfo.m_Variable, variableInfo.m_Signature))
					{
						found = true;
						stDatatype = utilities2.GetDataType(converterContext, variableInfo.m_Variable, variableInfo.m_Signature);
					}
				}
				// Without an explicit override the data type comes from the variable's type
				// through the DataTypeFactory.
				if(!found)
				{
					stDatatype = converterContext.DataTypeFactory.GetDataType(variableInfo.m_Variable.Type).GetCode(converterContext);
				}

				// The first path wins; a later variable with the same path, compared ignoring
				// case, is skipped.
				if (!_htDatatypes.ContainsKey(variableInfo.m_CompletePath))
					_htDatatypes.Add(variableInfo.m_CompletePath, stDatatype);
			}
		}
		#endregion
		
		#region [slave Declarations]

		/// <summary>
		/// Contains all pointer variables carrying the filter attribute
		/// </summary>
		private List<VariableInfo> _lstVariables;

		// datatype, if pointer for e.g. SizeOf
		private Dictionary<string, string> _htDatatypes;
		private string _stAttributeFilter;

		#endregion [slave Declarations]
	}
}
