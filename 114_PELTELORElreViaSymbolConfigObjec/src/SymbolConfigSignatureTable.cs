using System;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigObject
{

    /// <summary>
    /// Dictionary of <see cref="ISignature"/> with mapping of <see cref="IVariable"/>.<br/>
    /// Signatures are mapped by <see cref="SymbolConfigSignatureTable.GetSignatureSearchName(string, string)"/>.<br/>
    /// Variables are mapped by name.<br/>
    /// Reference: Online Help for
    /// <list type="bullet">
    /// <item>topic://Core.SymbolConfigObject.SymbolConfiguration/Interface_ISignaturesTable.html</item>
    /// </list>
    /// </summary>
    public sealed class SymbolConfigSignatureTable
    {
        readonly LDictionary<string, ISymbolConfigSignature> _dictSearchName2Signature = new LDictionary<string, ISymbolConfigSignature>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Encapsulated dictionary for faster access.
        /// </summary>
        readonly LDictionary<ISymbolConfigSignature, LDictionary<string, ISymbolConfigVariable>> _dictSignature2Variables = new LDictionary<ISymbolConfigSignature, LDictionary<string, ISymbolConfigVariable>>();

        /// <summary>
        /// All those signatures that have updated variables types (e. g. arrays with updated upper bounds). These signatures need to be updated with cloned signature versions.
        /// </summary>
        readonly LHashSet<string> _updatedSignatures = new LHashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Keys are "name;library", compared ignoring case. A duplicate key keeps the last
        /// signature.
        /// </summary>
        internal SymbolConfigSignatureTable(IEnumerable<ISymbolConfigSignature> signs)
        {
            foreach (ISymbolConfigSignature sign in signs)
            {
                _dictSearchName2Signature[GetSignatureSearchName(sign)] = sign;
            }
        }

        /// <summary>
        /// Find information about a symbol table signature.
        /// </summary>
        /// <param name="sign">Symbol code generator signature.</param>
        /// <returns>Information about the symbol table signature.</returns>
        internal ISymbolConfigSignature FindSymbolSignature(ISignature sign)
        {
            // Returns null when the signature is not in the table; a null signature searches for
            // the empty key.
            _dictSearchName2Signature.TryGetValue(GetSignatureSearchName(sign), out ISymbolConfigSignature result);
            return result;
        }

        /// <summary>
        /// Find information about a symbol table variable.
        /// </summary>
        internal ISymbolConfigVariable FindSymbolVariable(ISignature sign, IVariable var)
        {
            _dictSearchName2Signature.TryGetValue(GetSignatureSearchName(sign), out ISymbolConfigSignature symSign);

            if (symSign != null)
            {
                return this.FindSymbolVariable(symSign, var);
            }

            return null;
        }

        internal ISymbolConfigVariable FindExecutableSymbolVariableByName(ISignature sign, string name)
        {
            _dictSearchName2Signature.TryGetValue(GetSignatureSearchName(sign), out ISymbolConfigSignature symSign);

            if (symSign != null)
            {
                // Callable members are stored with a "()" suffix, so "Foo" is looked up as
                // "Foo()".
                var callableName = name + "()";
                return this.FindSymbolVariable(symSign, callableName);
            }

            return null;
        }

        internal ISymbolConfigVariable FindSymbolVariable(ISymbolConfigSignature sign, IVariable var)
        {

            return FindSymbolVariable(sign, var.Name);
        }

        /// <summary>
        /// Creates member matcher func from given signature or null if signature is not in the table. Matcher func returns true if symbol config signature contains specified variable name.
        /// </summary>
        internal Func<string, bool> GetMemberMatcher(ISignature sign, string callableSuffix)
        {
            _dictSearchName2Signature.TryGetValue(GetSignatureSearchName(sign), out ISymbolConfigSignature result);
            if (result == null) return null;

            return GetVariableMatcher(result, callableSuffix);
        }

        /// <summary>
        /// Returns null rather than a matcher when the signature has no variables. Callers must
        /// treat null as "no member matches".
        /// </summary>
        internal Func<string, bool> GetVariableMatcher(ISymbolConfigSignature sign, string callableSuffix)
        {
            var dict = GetInnerdictionary(sign);
            if (dict == null || dict.Count == 0) return null;

            return (string s) =>
            {
                return dict.ContainsKey(s + callableSuffix);
            };
        }

        internal ISymbolConfigVariable FindSymbolVariable(ISymbolConfigSignature sign, string variableName)
        {
            GetInnerdictionary(sign).TryGetValue(variableName, out ISymbolConfigVariable result);
            return result;
        }
        
        /// <summary>
        /// Gets encapsulated dictionary for given <paramref name="sign"/>.<br/>
        /// If encapsulated dictionary does not exist, makes it first.
        /// </summary>
        LDictionary<string, ISymbolConfigVariable> GetInnerdictionary(ISymbolConfigSignature sign)
        {

            if (!_dictSignature2Variables.TryGetValue(sign, out LDictionary<string, ISymbolConfigVariable> result))
            {
                result = new LDictionary<string, ISymbolConfigVariable>(StringComparer.OrdinalIgnoreCase);
                foreach (var var in sign.Variables)
                {
                    result[var.Name] = var;
                }
                _dictSignature2Variables.Add(sign, result);
            }

            return result;
        }

        /// <summary>
        /// When a variable's actual type string differs from the stored one, for example an array
        /// whose upper bound was settled late, the stored variable is replaced by a clone carrying
        /// the new type.
        /// </summary>
        internal void CheckModifiedSignature(ISignature signature, IVariable variable)
        {
            string signatureName = GetSignatureSearchName(signature);
            if (!_dictSearchName2Signature.TryGetValue(signatureName, out ISymbolConfigSignature originalSignature))
            {
                return;
            }

            ISymbolConfigVariable originalVariable = this.FindSymbolVariable(originalSignature, variable);
            if (originalVariable == null)
            {
                return;
            }

            if (((object)variable.Type).ToString() == originalVariable.Type)
            {
                // Nothing changed.
                return;
            }

            ISymbolConfigSignature modifiedSignature;
            // The signature is cloned only on its first change, so later changes edit that clone
            // in place. The cached variable index is moved to the clone so lookups keep working.
            if (_updatedSignatures.Add(signatureName))
            {
                // This is the first time a variable in this signature is updated, create + replace a modified copy.
                if (CompilerVersions.GE_V35_13_0 && originalSignature is NewCodeGen.SymbolSetSignatureWrapper wrapper)
                {
                    modifiedSignature = wrapper.CreateWrapperCloneForLateTypeChange();
                }
                else
                {
                    modifiedSignature = (ISymbolConfigSignature)((SymbolSignature)originalSignature).Clone();
                }
                _dictSearchName2Signature[signatureName] = modifiedSignature;

                // Update encapsulated dictionaries.
                _dictSignature2Variables[modifiedSignature] = _dictSignature2Variables[originalSignature];
                _dictSignature2Variables.Remove(originalSignature);
            }
            else
            {
                modifiedSignature = originalSignature;
            }

            ISymbolConfigVariable variableClone;
            if (CompilerVersions.GE_V35_13_0 && originalVariable is NewCodeGen.SymbolSetVariableWrapper variableWrapper)
            {
                variableClone = variableWrapper.CreateWrapperCloneWithNewType(((object)variable.Type).ToString());
            }
            else
            {
                variableClone = ((SymbolVariable)originalVariable).CloneWithNewType(((object)variable.Type).ToString());
            }

            // Name matching here is case-sensitive, unlike the case-insensitive index that is
            // updated below.
            for (int i = 0; i < modifiedSignature.Variables.Count; i++)
            {
                if (modifiedSignature.Variables[i].Name.Equals(originalVariable.Name))
                {
                    modifiedSignature.Variables[i] = variableClone;
                    break;
                }
            }

            // Update modified signature's encapsulated dictionary.
            _dictSignature2Variables[modifiedSignature][variableClone.Name] = variableClone;
        }

        internal static string GetSignatureSearchName(ISymbolConfigSignature sign)
        {
            return GetSignatureSearchName(sign.Name, sign.LibraryId);
        }


        private static string GetSignatureSearchName(ISignature sign)
        {
            if (sign == null)
            {
                return string.Empty;
            }
            return GetSignatureSearchName(sign.OrgName, sign.LibraryPath);
        }

        private static string GetSignatureSearchName(string stName, string stLib)
        {
            return string.Format("{0};{1}", stName, stLib);
        }

        internal bool TypesWereModified => _updatedSignatures.Count > 0;

        /// <summary>
        /// Replaces <see cref="ISymbolConfigSignature"/>s having updated types (because of array bound updates).
        /// </summary>
        internal void UpdateCollection(IList<ISymbolConfigSignature> signatures)
        {
            for (int i = 0; i < signatures.Count; i++)
            {
                string name = GetSignatureSearchName(signatures[i]);
                if (_updatedSignatures.Contains(name))
                {
                    signatures[i] = _dictSearchName2Signature[name];
                }
            }
        }


    }
}
