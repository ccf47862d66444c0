using PELTELOR.ElreVia.Core.LanguageModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter
{
    /// <summary>
    /// Creates the interface of visual element signatures
    /// </summary>
    internal class VisualElementInterfaceSignatureWrapper
    {
        #region Fields

        private const string s_stVisuInterfaceExplicit = "visualelementinterface_explicitely";
        private const string s_stVisuInterfaceOmit = "visualelementinterface_omit";
        private const string s_stVisuInterfaceUse = "visualelementinterface_use";

        #endregion
 
        #region Methods

        #region Interface

		/// <summary>
		/// Method to create a tailored interface for a given meta signature.
		/// </summary>
		/// <param name="sign"><see cref="PELTELOR.ElreVia.Core.LanguageModel.ISignature"/> for which the interface has to be created.</param>
		/// <param name="interfaceList">List of <see cref="PELTELOR.ElreVia.Core.LanguageModel.ISignature"/> identifiers to be used.</param>
		/// <param name="identifierTypes">List of <see cref="PELTELOR.ElreVia.IECCodeConverter.IdentifierType"/> for the identifier of the signature; resulting.</param>
		/// <param name="declList">List of declarations; needed by RepositoryTypeResolver to create the declarations during compile(memory).</param>
		/// <param name="implList">List of declarations; needed by RepositoryTypeResolver to create the implementations during compile(memory).</param>
		public static void FillSignature(ISignature2 sign, List<string> interfaceList, List<IdentifierType> identifierTypes, List<string> declList, List<string> implList)
        {
            if (sign == null)
            {
                throw new ArgumentNullException("sign");
            }

            // The explicit attribute is read from the signature itself and is passed on to its
            // variables and methods; methods then read their own attribute for their own
            // variables.
            bool bExpicitlySelected = sign.HasAttribute(s_stVisuInterfaceExplicit);

            // An omitted signature adds nothing at all, including its own name, variables and
            // methods.
            if (sign.HasAttribute(s_stVisuInterfaceOmit))
            {
                return;
            }

            // The POU type decides whether the name goes into declList, implList, or neither; the
            // interface list is filled whatever the type.
            switch (sign.POUType)
            {
                case Operator.GlobalVariables:
                    // Note: Global variables must exist and be initialized in iq (no obfuscation). At present, they exist in VisuToolKit, only.
                    declList.Add(sign.OrgName); 
                    break;

                case Operator.Union:
                    // Unions are added to declList except these two names.
                    if ((!sign.OrgName.Equals("VisuStructSecurity")) && (!sign.OrgName.Equals("VisuStructColorAreas")))
                    {
                        // Note: Both structures are an exception because of their empty interface in 2.3 visu; they exist and are initialized in iq (no obfuscation). At present, they exist in VisuToolKit, only.
                        declList.Add(sign.OrgName); 
                    }
                    break;

                case Operator.Structuretype:
                    // A structure is declared only when it carries the Output flag.
                    if (sign.GetFlag(SignatureFlag.Output))
                    {
						declList.Add(sign.OrgName);
                    }
                    break;

           		case Operator.Functionblock:
                    implList.Add(sign.OrgName);
                    break;

                case Operator.Function: // VisuElem.WriteMessage in Class VisuElem, when used by the templates.
                    implList.Add(sign.OrgName);
                    break; 

				case Operator.Program : // SM3_Util
					declList.Add(sign.OrgName);
					break;
            }

            // interfaceList and identifierTypes are parallel lists: each name added gets its type
            // at the same index, so both must always be appended together.
            if (!interfaceList.Contains(sign.OrgName))
            {
				interfaceList.Add(sign.OrgName);
                identifierTypes.Add(IdentifierType.POUIdentifier);
            }

            // Variables are collected before methods, so when a name occurs in both, it is typed
            // as a variable.
            FillVariables(sign, interfaceList, identifierTypes, bExpicitlySelected);
            FillMethods(sign, interfaceList, identifierTypes, bExpicitlySelected);
        }

        /// <summary>
        /// Fills the interface with the method identifiers of the given signature.
        /// </summary>
        /// <param name="sign"><see cref="PELTELOR.ElreVia.Core.LanguageModel.ISignature"/> for which the interface has to be created.</param>
        /// <param name="interfaceList">List of <see cref="PELTELOR.ElreVia.Core.LanguageModel.ISignature"/> identifiers to be used.</param>
        /// <param name="identifierTypes">List of <see cref="PELTELOR.ElreVia.IECCodeConverter.IdentifierType"/> for the identifier of the signature.</param>
        /// <param name="bExpicitlySelected">True: Method declarations are expected explicitly attributed as relevant. False: All method declarations are being used.</param>
        private static void FillMethods(ISignature2 sign, List<string> interfaceList, List<IdentifierType> identifierTypes, bool bExpicitlySelected)
        {
			foreach (ISignature2 signMethod in APEnvironment.LanguageModelMgr.GetAllMethods(sign))
            {
                // Methods marked Internal or omit are skipped completely, together with their
                // variables.
                if ((!signMethod.HasAttribute("Internal")) && (!signMethod.HasAttribute(s_stVisuInterfaceOmit)))
                {
                    if (!bExpicitlySelected || (bExpicitlySelected && signMethod.HasAttribute(s_stVisuInterfaceUse)))
                    {
                        // A method already in the list, for example under a variable name, keeps
                        // its earlier entry, but its variables are still collected.
                        if (!interfaceList.Contains(signMethod.OrgName))
                        {
                            interfaceList.Add(signMethod.OrgName);
                            identifierTypes.Add(IdentifierType.MethodIdentifier);
                        }

                        // The method's own explicit attribute decides how its variables are
                        // filtered, no matter how the method itself was selected.
                        bool bExpicitlySelectedMethod = signMethod.HasAttribute(s_stVisuInterfaceExplicit);

                        FillVariables(signMethod, interfaceList, identifierTypes, bExpicitlySelectedMethod);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the interface with the variable identifiers of the given signature.
        /// </summary>
        /// <param name="sign"><see cref="PELTELOR.ElreVia.Core.LanguageModel.ISignature"/> for which the interface has to be created.</param>
        /// <param name="interfaceList">List of <see cref="PELTELOR.ElreVia.Core.LanguageModel.ISignature"/> identifiers to be used.</param>
        /// <param name="identifierTypes">List of <see cref="PELTELOR.ElreVia.IECCodeConverter.IdentifierType"/> for the identifier of the signature.</param>
        /// <param name="bExpicitlySelected">True: Variable declarations are expected explicitly attributed as relevant. False: All variable declarations are being used.</param>
        private static void FillVariables(ISignature2 sign, List<string> interfaceList, List<IdentifierType> identifierTypes, bool bExpicitlySelected)
        {
            foreach(IVariable var in Utilities.GetAllVariables(sign))
            {
                Operator varType = GetVariableType(var);

                if (IsRelevantVarType(sign, varType) == true)
                {
                    // The attribute table is built but not read afterwards in this method; a
                    // repeated attribute name would make Hashtable.Add throw.
                    Hashtable tblAttributes = new Hashtable();
                    foreach(string stAttr in var.Attributes)
                    {
                    	string stValue = var.GetAttributeValue(stAttr);
                        if (stValue == null)
                        {
                          stValue = string.Empty;
                        }
						
                        tblAttributes.Add(stAttr, stValue);
                    }
					// "clientid" is excluded case-insensitively, and a name already present is
					// never added twice.
					if (!interfaceList.Contains(var.OrgName) && (!var.OrgName.ToLowerInvariant().Equals("clientid")) /* identifier to exclude from templatestub */ && !var.HasAttribute(s_stVisuInterfaceOmit))
					{
						if (!bExpicitlySelected || (bExpicitlySelected && var.HasAttribute(s_stVisuInterfaceUse)))
						{
							interfaceList.Add(var.OrgName);
							identifierTypes.Add(IdentifierType.VarIdentifier);
						}
					}
                }
            }
        }

        /// <summary>
        /// Determines whether the given variable type is relevant for the interface.
        /// </summary>
        /// <param name="sign"><see cref="PELTELOR.ElreVia.Core.LanguageModel.ISignature"/> for which the interface has to be created.</param>
        /// <param name="varType">An <see cref="PELTELOR.ElreVia.Core.LanguageModel.Operator"/> value which identifies the variable.</param>
        /// <returns>True: the variable is considered to be relevant. False: otherwise.</returns>
        private static bool IsRelevantVarType(ISignature sign, Operator varType)
        {
            Debug.Assert(sign != null, "sign != null");

            if (varType == Operator.Undefined)
            {
                return false;
            }

            // Constants never become part of the interface.
            if (varType == Operator.Const)
            {
                return false;
            }

            // Inputs of methods, functions and POU type 187 are left out; other kinds of POU keep
            // their inputs.
            if ((sign.POUType == Operator.Method || sign.POUType == Operator.Function || (int)sign.POUType == 187) && 
                varType == Operator.VarInput)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines the <see cref="PELTELOR.ElreVia.Core.LanguageModel.Operator"/> value of the given variable.
        /// </summary>
        /// <param name="var"><see cref="PELTELOR.ElreVia.Core.LanguageModel.IVariable"/> of interest.</param>
        /// <returns>A value of <see cref="PELTELOR.ElreVia.Core.LanguageModel.Operator"/>.</returns>
        private static Operator GetVariableType(IVariable var)
        {
            // The flag checks run in priority order, so a variable that is both InOut and Input
            // maps to VarInOut.
            if (var.HasFlag(VarFlag.InOut))
            {
                return Operator.VarInOut;
            }
            if (var.HasFlag(VarFlag.NonVolatile))
            {
                return Operator.NonVolatile;
            }
            if (var.HasFlag(VarFlag.Retain))
            {
                return Operator.Retain;
            }
            if (var.HasFlag(VarFlag.Input))
            {
                return Operator.VarInput;
            }

			// Internal variables map to VarInput, so the input exclusion for methods and functions
			// applies to them as well.
			if (var.HasFlag (VarFlag.Internal))
			{
				return Operator.VarInput;
			}

            // Variables with none of these flags are Undefined, and IsRelevantVarType drops them.
            return Operator.Undefined;
        }

		#endregion

        #endregion
    }
}
