/*
 * Decides whether a variable may be offered for input against an expected type held in
 * _stVariableType, in either plain or VAR_IN_OUT mode. A check first consults a cache of pairs
 * already found incompatible. It then loads all precompiled signatures into a case-insensitive map
 * on first use and rejects assignment targets and properties. After that it tries type comparison
 * and interface matching on the variable's type and, outside in-out mode, on its chain of base
 * types. Comparison parses both type strings, recurses through the base types of enums, subranges,
 * strings and references, and resolves user-defined types through identifier infos in the owning
 * application's precompile context. InitAndResetFromLastCallback sets the expected type and clears
 * both the signature map and the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.InputAssistant;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualEditor
{
    /* AssistantIdentifier "CompatibleType"
        Use this assiatant identifier to specify a variable type compatibility check. The user interface
        enables the input of all variables which type is compatible to the value of the field Param. For
        compatibility check the same rules apply as for function call parameters: e.g. type STRING[10] is
        compatible with type STRING, Type WORD is compatible with type INT. Type INT is convertible to
        type WORD, but not compatible.
     */
    [TypeGuid("{A8618128-65A5-4953-A9B3-348B87019BE4}")]
    public class InputAssistantCallbackHelper : ICallbackHelper
    {
        /// <summary>
        /// Expected type that every check compares against; InitAndResetFromLastCallback turns null
        /// into an empty string.
        /// </summary>
        internal string _stVariableType = String.Empty;
        /// <summary>
        /// When true, types must be equal, and neither interfaces nor base types are searched.
        /// </summary>
        internal bool _bVarInOut = false;
        private KnownIncompatibleTypes _knownIncompatibleTypes = new KnownIncompatibleTypes();

        /// <summary>
        /// Lists of rejected types per expected type, kept apart for in-out and plain checks
        /// because the same pair can pass one mode and fail the other.
        /// </summary>
        private class KnownIncompatibleTypes
        {
            public KnownIncompatibleTypes()
            {
                _dictIncompatibleTypes = new Dictionary<string, List<string>>();
                _dictIncompatibleTypesVarInOut = new Dictionary<string, List<string>>();
                // If libraries are still queued for lazy loading, cached results are thrown away
                // once that load finishes.
                if (APEnvironment.LanguageModelMgr.PendingLibrariesInLoadQueue != 0)
                    APEnvironment.LanguageModelMgr.AfterLazyLibraryLoad += OnAfterLazyLibraryLoad;
            }

            private void OnAfterLazyLibraryLoad(object sender, EventArgs e)
            {
                _dictIncompatibleTypes = new Dictionary<string, List<string>>();
                _dictIncompatibleTypesVarInOut = new Dictionary<string, List<string>>();
                // Unsubscribing makes the cache clear only once per instance.
                APEnvironment.LanguageModelMgr.AfterLazyLibraryLoad -= OnAfterLazyLibraryLoad;
            }

            /// <summary>
            /// Lookup uses the default ordinal, case-sensitive string equality of Dictionary and
            /// List.
            /// </summary>
            public bool Contains(string stExpectedType, string stTypeToCheck, bool bVarInOut)
            {
                List<string> lTypes;
                if (bVarInOut)
                    return _dictIncompatibleTypesVarInOut.TryGetValue(stExpectedType, out lTypes) && lTypes.Contains(stTypeToCheck);
                else
                    return _dictIncompatibleTypes.TryGetValue(stExpectedType, out lTypes) && lTypes.Contains(stTypeToCheck);
            }

            /// <summary>
            /// The list is created on first use for an expected type; this method does not filter
            /// duplicates.
            /// </summary>
            public void Add(string stExpectedType, string stIncompatibleType, bool bVarInOut)
            {
                List<string> lTypes;
                if (bVarInOut)
                {
                    if (_dictIncompatibleTypesVarInOut.TryGetValue(stExpectedType, out lTypes))
                        lTypes.Add(stIncompatibleType);
                    else
                    {
                        lTypes = new List<string>();
                        lTypes.Add(stIncompatibleType);
                        _dictIncompatibleTypesVarInOut.Add(stExpectedType, lTypes);
                    }
                }
                else
                {
                    if (_dictIncompatibleTypes.TryGetValue(stExpectedType, out lTypes))
                        lTypes.Add(stIncompatibleType);
                    else
                    {
                        lTypes = new List<string>();
                        lTypes.Add(stIncompatibleType);
                        _dictIncompatibleTypes.Add(stExpectedType, lTypes);
                    }
                }
            }

            private Dictionary<string, List<string>> _dictIncompatibleTypes;
            private Dictionary<string, List<string>> _dictIncompatibleTypesVarInOut;
        }

        #region ICallbackHelper Members

        public AcceptVariableEventHandler CompatibleTypeToVariableCallback
        {
            // The delegate is bound to this instance, so it sees the expected type and mode set by
            // the last reset.
            get { return OnCallCompatibleTypeInputAssistantCallback; }
        }

        internal bool OnCallCompatibleTypeInputAssistantCallback(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent)
        {
            // Only the variable is used; its type is checked by its ToString form.
            return DoTypeCheckforAllVariants(variable.Type.ToString(), variable);
        }

        /// <summary>
        /// Used only by unittests !!!
        /// </summary>
        public bool TypeMatchesUsedType(string variableTypeToCheck)
        {
            return DoTypeCheckforAllVariants(variableTypeToCheck);
        }

        /// <summary>
        /// Example: expected I_A, checked FB_B extends FB_C, and FB_C implements I_A.
        /// ImplementsInterface(FB_B) fails and yields base FB_C. The loop finds FB_C in
        /// _signatures, and ImplementsInterface(FB_C) returns true.
        /// </summary>
        private bool DoTypeCheckforAllVariants(string variableTypeToCheck, IVariable variable = null)
        {
            if (_knownIncompatibleTypes.Contains(_stVariableType, variableTypeToCheck, _bVarInOut))
                return false;

            // The cache lookup above runs before the signatures are loaded, so a cached rejection
            // never triggers the load.
            if (_signatures == null)
                FillSignatures();

            if (variable != null)
            {
                // These rejections depend on the variable rather than its type, so they are not
                // cached.
                if (variable.GetFlag(VarFlag.AssignmentTarget) || variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
                    return false;
            }

            IExpression baseExpression;
            if (ImplementsInterface(variableTypeToCheck, out baseExpression))
                return true;

            // In in-out mode ImplementsInterface never sets a base expression, so the base walk
            // below cannot apply.
            if (_bVarInOut)
            {
                _knownIncompatibleTypes.Add(_stVariableType, variableTypeToCheck, _bVarInOut);
                return false;
            }

            ISignature sigExpression;
            // The walk stops when there is no further base type or the base has no known
            // signature; every failure is cached before returning false.
            while (baseExpression != null && _signatures.TryGetValue(baseExpression.ToString(), out sigExpression))
            {
                if (ImplementsInterface(baseExpression.ToString(), out baseExpression))
                    return true;
            }

            _knownIncompatibleTypes.Add(_stVariableType, variableTypeToCheck, _bVarInOut);
            return false;
        }

        public void InitAndResetFromLastCallback(string stVariableType, bool bVarInOut)
        {
            // Clearing the signatures forces FillSignatures on the next check; replacing the cache
            // drops rejections that belonged to the previous expected type.
            _signatures = null;
            _knownIncompatibleTypes = new KnownIncompatibleTypes();
            _stVariableType = stVariableType;
            if (_stVariableType == null)
                _stVariableType = String.Empty;
            _bVarInOut = bVarInOut;
        }

        #endregion

        protected Dictionary<string, ISignature> _signatures;

        internal void FillSignatures()
        {
            // If a name occurs more than once, the first signature keeps the key; keys ignore
            // case.
            ISignature[] signatures = APEnvironment.LanguageModelMgr.AllPrecompiledSignatures(true, true);
            _signatures = new Dictionary<string, ISignature>(StringComparer.OrdinalIgnoreCase);
            if (signatures != null)
            {
                for (int i = 0; i < signatures.Length; i++)
                {
                    if (!_signatures.ContainsKey(signatures[i].OrgName))
                        _signatures.Add(signatures[i].OrgName, signatures[i]);
                }
            }
        }

        /// <param name="baseExpression">the first basetype, null if there is none</param>
        private bool ImplementsInterface(string stType, out IExpression baseExpression)
        {
            // An unknown type gets only a plain comparison with no signature, and its base
            // expression stays null.
            baseExpression = null;

            ISignature sigTypeToCheck;
            if (!_signatures.TryGetValue(stType, out sigTypeToCheck))
                return CompareTypes(_stVariableType, stType, null, new List<string>());

            if (CompareTypes(_stVariableType, stType, sigTypeToCheck, new List<string>()))
                return true;

            bool bFound = false;
            // Base type and implemented interfaces are looked at only outside in-out mode; the
            // base is returned for the caller's walk even when no interface matches.
            if (!_bVarInOut)
            {
                ISignature2 varTypeSignature2 = sigTypeToCheck as ISignature2;
                if (varTypeSignature2 != null)
                {
                    baseExpression = varTypeSignature2.BaseExpression;

                    if (varTypeSignature2.InterfaceExpressions != null && varTypeSignature2.InterfaceExpressions.Length > 0)
                        bFound = IsRequiredIntefaceImplemented(bFound, varTypeSignature2);
                }
            }

            return bFound;
        }

        /// <param name="parentTypes">to prevent circular references, unusual case may B inherits from A and A has member B</param>
        private bool CompareTypes(string stExpectedType, string stTypeToCheck, ISignature sigTypeToCheck, List<string> parentTypes)
        {
            ILanguageModelBuilder builder = APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder();
            
            ICompiledType ctExpected = builder.ParseType(stExpectedType);
            ICompiledType ctTypeToCheck = builder.ParseType(stTypeToCheck);

            // The parse happens before this ordinal, case-sensitive equality test, so both strings
            // are parsed even when they are identical.
            if (stExpectedType == stTypeToCheck)
                return true;

            // In plain mode a user-defined expected type always goes to user-defined comparison,
            // whatever class the checked type has.
            if (!_bVarInOut && ctExpected.Class == TypeClass.Userdef)
                return CompareUserdefTypes(stExpectedType, stTypeToCheck, sigTypeToCheck, parentTypes);
            
            switch (ctTypeToCheck.Class)
            {
                case TypeClass.Enum:
                case TypeClass.Subrange:
                case TypeClass.String:
                case TypeClass.Reference:
                    ISignature sigBase;
                    _signatures.TryGetValue(ctTypeToCheck.BaseType.ToString(), out sigBase);
                    // Recurses on the base types of both parsed types, looking up a signature for
                    // the checked side's base.
                    return CompareTypes(ctExpected.BaseType.ToString(), ctTypeToCheck.BaseType.ToString(), sigBase, parentTypes);

                case TypeClass.Userdef:
                    return CompareUserdefTypes(stExpectedType, stTypeToCheck, sigTypeToCheck, parentTypes);
                default:
                    break;
            }

            if (_bVarInOut)
            {
                // In in-out mode only exact equality counts.
                return ((ICompiledType2)ctExpected).IsEqual(ctTypeToCheck);//inout variables must have exactly same type!
            }
            else
            {
                ICompiledType2 expected = ctTypeToCheck as ICompiledType2;
                // Compatibility is asked of the checked type toward the expected type; a type
                // without ICompiledType2 fails.
                return expected != null && expected.IsCompatible(ctExpected, null);
            }
        }

        private bool CompareUserdefTypes(string stExpectedType, string stTypeToCheck, ISignature sigTypeToCheck, List<string> parentTypes)
        {
            // A last-segment match ends the check before cycle tracking or any lookup.
            if (CompareQualifiedTypeStrings(stExpectedType, stTypeToCheck))
                return true;

            // Revisiting a type already on this comparison path returns false, which breaks cycles
            // such as a type that both inherits from and contains another.
            if (parentTypes.Contains(stTypeToCheck))
                return false;
            
            parentTypes.Add(stTypeToCheck);

            Guid app;
            // Without a signature the empty application guid is used to fetch the precompile
            // context; no context means no match.
            if (sigTypeToCheck != null)
                app = GetApplicationGuid(sigTypeToCheck);
            else
                app = Guid.Empty;

            IPreCompileContext pcc = APEnvironment.LanguageModelMgr.GetPrecompileContext(app);
            if (pcc == null)
                return false;

            if (CheckIdentifierInfos(stExpectedType, stTypeToCheck, parentTypes, pcc))
                return true;

            return false;
        }

        private bool CompareQualifiedTypeStrings(string stExpectedType, string stTypeToCheck)
        {
            // Example: "Lib.FB_Motor" and "fb_motor" both reduce to their last dotted segment and
            // match.
            return String.Compare(stExpectedType.Split('.').Last(), stTypeToCheck.Split('.').Last(), StringComparison.OrdinalIgnoreCase) == 0;//iec typename is not case sensitive
        }

        /// <summary>
        /// The result of the first identifier info that has a base expression is returned, so later
        /// infos are not examined after it.
        /// </summary>
        private bool CheckIdentifierInfos(string stExpectedType, string stTypeToCheck, List<string> parentTypes, IPreCompileContext pcc)
        {
            IIdentifierInfo[] identifierInfos = pcc.GetIdentifierInfo(Guid.Empty, stTypeToCheck);
            if (identifierInfos == null)
                return false;

            foreach (IIdentifierInfo info in identifierInfos)
            {
                if (info.Signature == null)
                    continue;

                if (CheckSignatures(info.Signature, stExpectedType, stTypeToCheck, parentTypes))
                    return true;

                ISignature2 signature2 = info.Signature as ISignature2;
                if (signature2 != null)
                {
                    IExpression6 baseInterfaces = signature2.BaseExpression as IExpression6;
                    if (baseInterfaces != null)
                    {
                        if (_bVarInOut)
                        {
                            // In in-out mode the base is checked again through identifier infos
                            // rather than through type comparison.
                            return CheckIdentifierInfos(stExpectedType, baseInterfaces.ToString(), parentTypes, pcc);
                        }
                        else
                        {
                            ISignature signature;
                            _signatures.TryGetValue(baseInterfaces.ToString(), out signature);
                            return CompareTypes(stExpectedType, baseInterfaces.ToString(), signature, parentTypes);
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// True when any member, other than one whose type string equals the checked type, compares
        /// compatible with the expected type.
        /// </summary>
        private bool CheckSignatures(ISignature signature, string stExpectedType, string stTypeToCheck, List<string> parentTypes)
        {
            foreach (IVariable variable in signature.All)
            {
                string typeName;
                // Enum members are compared by their base type's name; enums without IEnumType2
                // are skipped.
                if (variable.Type is IEnumType)
                {
                    //IEnumType does not implement ToString()
                    IEnumType2 enumType2 = variable.Type as IEnumType2;
                    if (enumType2 == null)
                        continue;
                    typeName = enumType2.BaseType.ToString();
                }
                else
                    typeName = variable.Type.ToString();

                if (typeName == stTypeToCheck || !CompareTypes(stExpectedType, typeName, signature, parentTypes))
                    continue;

                return true;
            }
            return false;
        }

        /// <summary>
        /// Example: interface expression "Lib.I_Drive" reduces to "I_Drive", which is compared
        /// case-insensitively with the expected type; the scan stops at the first match.
        /// </summary>
        private bool IsRequiredIntefaceImplemented(bool bFound, ISignature2 varTypeSignature2)
        {
            int i = 0;
            while (!bFound && i < varTypeSignature2.InterfaceExpressions.Length)
            {
                string[] types = varTypeSignature2.InterfaceExpressions[i].ToString().Split('.');
                if (_stVariableType.Equals(types[types.Length - 1], StringComparison.OrdinalIgnoreCase))
                    bFound = true;
                else
                    i++;
            }
            return bFound;
        }

        /// <summary>
        /// MessageGuid is tried before ObjectGuid; with no primary project, or neither object
        /// present, the empty guid is returned.
        /// </summary>
        private static Guid GetApplicationGuid(ISignature signature)
        {
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project == null)
                return Guid.Empty;

            if (APEnvironment.ObjectMgr.ExistsObject(project.Handle, signature.MessageGuid))
                return ApplicationGuid(signature.MessageGuid, project);
            if (APEnvironment.ObjectMgr.ExistsObject(project.Handle, signature.ObjectGuid))
                return ApplicationGuid(signature.ObjectGuid, project);
            return Guid.Empty;
        }

        /// <summary>
        /// Walks the parent chain until an object whose type is an application object; reaching the
        /// empty guid yields the empty guid.
        /// </summary>
        private static Guid ApplicationGuid(Guid guidWalk, IProject primaryProject)
        {
            while (guidWalk != Guid.Empty)
            {
                IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(primaryProject.Handle, guidWalk);
                Debug.Assert(mo != null);
                if (typeof(IApplicationObject).IsAssignableFrom(mo.ObjectType))
                    return guidWalk;
                else
                    guidWalk = mo.ParentObjectGuid;
            }

            return Guid.Empty;
        }
    }
}
