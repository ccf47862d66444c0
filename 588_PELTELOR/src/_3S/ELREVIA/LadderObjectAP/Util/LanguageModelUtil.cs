/*
 * Resolves names in the language model in the context of a calling object. FindSignatureByName is
 * the main entry. It upper-cases the name and searches through FindSignaturesByName, which retries
 * with a resolved type prefix for dotted names. For an action or method called from a function
 * block, it may swap the first match for one defined under the block's base. The other helpers
 * find the enclosing application, collect variables without duplicate names, strip a PARAMS prefix
 * from type strings, and read an identifier's comment and address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ELREVIA.LadderObject;

namespace _3S.ELREVIA.LadderObjectAP.Util
{
    /// <summary>
    ///     Provides utility methods for the language model.
    /// </summary>
    public static class LanguageModelUtil
    {
        #region Methods

        /// <summary>
        /// Walks up the parent chain, starting from the object itself, until it reaches an object
        /// whose type implements IApplicationObject. It returns Guid.Empty when a parent guid of
        /// Guid.Empty is reached without finding one.
        /// </summary>
        internal static Guid GetApplication(Guid objectGuid, Int32 nProjectHandle)
        {
            var guidApplication = Guid.Empty;
            for (var guid = objectGuid; guid != Guid.Empty; guid = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid).ParentObjectGuid)
            {
                if (typeof(IApplicationObject).IsAssignableFrom(APEnvironment.ObjectMgr
                    .GetMetaObjectStub(nProjectHandle, guid).ObjectType))
                {
                    guidApplication = guid;
                    break;
                }
            }

            return guidApplication;
        }

        internal static IVariable2[] GetAllVariables(Guid guidApplication, ISignature2 sign)
        {
            IVariable2[] variables;
            // Without an application the unscoped query is used and filtered to IVariable2; with
            // one, the application-scoped query is used.
            if (guidApplication == Guid.Empty)
            {
                variables = APEnvironment.LanguageModelMgr.GetAllVariables(sign).OfType<IVariable2>().ToArray();
            }
            else
            {
                variables = APEnvironment.LanguageModelMgr.GetAllVariables(sign, guidApplication);
            }

            // Variables are merged by name, ignoring case, and the first occurrence is kept, so X
            // and x count as one.
            return variables.Distinct(new VariableComparer()).ToArray();
        }

        internal static ISignature[] FindSignaturesByName(string stName, ILocus locus, bool bSearchInGlobalPool)
        {
            Boolean IsEmpty(ISignature[] res)
            {
                return res == null || res.Length == 0;
            }

            // With bSearchInGlobalPool, the overload that also passes Guid.Empty is used.
            var signatures = bSearchInGlobalPool
                ? APEnvironment.LanguageModelMgr.FindSignaturesByName(locus.ProjectHandle(), Guid.Empty, locus.ObjectGuid(),
                    stName)
                : APEnvironment.LanguageModelMgr.FindSignaturesByName(locus.ProjectHandle(), locus.ObjectGuid(), stName);
            var lastIndexOf = stName.LastIndexOf('.');
            // The retry runs only when nothing was found and the name has a dot after its first
            // character. The part before the last dot is resolved to its type, and the dotted tail
            // is appended to it; for example, fbInst.Run with fbInst of type MyFB is searched
            // again as MyFB.Run.
            if (IsEmpty(signatures) && lastIndexOf > 0)
            {
                // Any exception in the retry is swallowed, and signatures keeps the result of the
                // last search that completed.
                try
                {
                    var typePrefix = GetTypePrefix(stName, locus.ObjectGuid());
                    if (!string.IsNullOrEmpty(typePrefix))
                    {
                        // Only the leading prefix text is substituted; the member part is kept
                        // as written.
                        var stType = typePrefix + stName.Substring(lastIndexOf);
                        signatures = APEnvironment.LanguageModelMgr.FindSignaturesByName(locus.ProjectHandle(),
                            locus.ObjectGuid(), stType);
                        if (IsEmpty(signatures) && bSearchInGlobalPool)
                        {
                            signatures = APEnvironment.LanguageModelMgr.FindSignaturesByName(locus.ProjectHandle(),
                                Guid.Empty, locus.ObjectGuid(), stType);
                        }
                    }
                }
                catch
                {
                }
            }

            return signatures;
        }

        /// <summary>
        /// Returns the type of the part before the last dot, as text. It returns an empty string
        /// when there is no dot after the first character, no pre-compile context, or no first
        /// identifier info with a type.
        /// </summary>
        internal static string GetTypePrefix(string stTypeString, Guid callingObjectGuid)
        {
            var num = stTypeString.LastIndexOf('.');
            if (num <= 0)
            {
                return string.Empty;
            }

            var substring = stTypeString.Substring(0, num);
            IPreCompileContext preCompileContext;
            APEnvironment.LanguageModelMgr.FindSignature(callingObjectGuid, out preCompileContext);
            if (preCompileContext == null)
            {
                return string.Empty;
            }

            var identifierInfo2 = preCompileContext.GetIdentifierInfo(callingObjectGuid, substring);
            if (identifierInfo2 != null && identifierInfo2.Length != 0)
            {
                var identifierInfo3 = identifierInfo2[0];
                if (identifierInfo3?.Type != null)
                {
                    return identifierInfo3.Type.ToString();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// When the type text starts with PARAMS (any case) and contains ')', the text from five
        /// characters after the last ')' is kept. For example, with the last ')' at index 10, the
        /// text from index 15 on is kept, which is empty for a length of 15. A shorter string, or
        /// any exception, gives the full type text.
        /// </summary>
        internal static string GetVariableType(IVariable ivar)
        {
            var variableType = ivar.Type.ToString();
            try
            {
                if (variableType.StartsWith("PARAMS", StringComparison.InvariantCultureIgnoreCase) &&
                    variableType.LastIndexOf(")") >= 0)
                {
                    if (variableType.LastIndexOf(")") + 5 <= variableType.Length)
                    {
                        variableType = variableType.Substring(variableType.LastIndexOf(")") + 5);
                    }
                    else
                    {
                        variableType = ivar.Type.ToString();
                    }
                }
            }
            catch (Exception)
            {
                variableType = ivar.Type.ToString();
            }

            return variableType;
        }

        /// <summary>
        /// Matching uses the upper-cased name, and the first match is the default answer. Null
        /// comes back when nothing matches or when the chosen match is not an ISignature2.
        /// </summary>
        public static ISignature2 FindSignatureByName(string stType, ILocus locus, bool bSearchInGlobalScope)
        {
            var stBlockType = stType.ToUpperInvariant();
            ISignature[] signs = FindSignaturesByName(stBlockType, locus, bSearchInGlobalScope);
            if (signs == null || signs.Length == 0)
            {
                return null;
            }

            ISignature signToFind = signs[0];

            void MaybeUseSignatureOfBasePOU(ISignature signActualPOU)
            {
                var signBasePOU = APEnvironment.LanguageModelMgr.GetBaseSignature(signActualPOU as ISignature2);
                if (signBasePOU == null)
                {
                    return;
                }

                ISignature[] signaturesOfBasePOU = FindSignaturesByName(stBlockType,
                    new Locus(locus.ProjectHandle(), signBasePOU.ObjectGuid), bSearchInGlobalScope);
                if (signaturesOfBasePOU?.Length > 0)
                {
                    var basePOUSignatureOfCall =
                        signs.FirstOrDefault(s => s.ParentObjectGuid == signBasePOU.ObjectGuid);
                    if (basePOUSignatureOfCall != null)
                    {
                        signToFind = basePOUSignatureOfCall;
                    }
                }
            }

            // This applies only when the first match is an action or method and the caller is a
            // function block. If the caller has a base, the search is repeated from the base
            // object. If that finds anything, the first match in the original list whose parent is
            // the base replaces the default.
            if (signs[0].POUType == Operator.Action || signs[0].POUType == Operator.Method)
            {
                var signCallingPOU = APEnvironment.LanguageModelMgr.FindSignature(locus.ObjectGuid(), out _);
                if (signCallingPOU != null && signCallingPOU.POUType == Operator.FunctionBlock)
                {
                    MaybeUseSignatureOfBasePOU(signCallingPOU);
                }
            }

            return signToFind as ISignature2;
        }

        private static Boolean IsExcludedFromBuild(IMetaObject metaObject)
        {
            return APEnvironment.LanguageModelMgr
                .IsExcludedFromBuild(metaObject.ProjectHandle, metaObject.ObjectGuid);
        }

        /// <summary>
        /// Returns false when the object cannot be read.
        /// </summary>
        internal static Boolean IsExcludedFromBuild(ILocus locus)
        {
            var metaObject = APEnvironment.ObjectMgr.GetObjectToRead(locus.ProjectHandle(), locus.ObjectGuid());
            return metaObject != null && IsExcludedFromBuild(metaObject);
        }

        internal static ISignature2 FindSignature(Guid guidObj)
        {
            return APEnvironment.LanguageModelMgr.FindSignature(guidObj, out _) as ISignature2;
        }

        internal static ISignature GetBaseSignature(ISignature signature)
        {
            return APEnvironment.LanguageModelMgr.GetBaseSignature(signature as ISignature2);
        }

        /// <summary>
        /// Both outputs start empty and stay empty when there is no pre-compile context or no
        /// identifier info. The comment is converted from reStructuredText to plain text, and a
        /// missing variable or address gives an empty address.
        /// </summary>
        internal static void GetIdentifierSymbols(
            string operandExpression, ILocus locus, out String stComment, out String stAddress)
        {
            stComment = string.Empty;
            stAddress = string.Empty;
            APEnvironment.LanguageModelMgr.FindSignature(locus.ObjectGuid(), out IPreCompileContext ctx);
            if (ctx != null)
            {
                var identifierInfo = ctx.GetIdentifierInfo(locus.ObjectGuid(), operandExpression)?.FirstOrDefault();
                if (identifierInfo != null)
                {
                    var iTTS2 = APEnvironment.CreateToolTipService();
                    stComment = iTTS2.ConvertReStructuredTextDocuCommentToPlainText(identifierInfo.Comment);
                    stAddress = identifierInfo.Variable?.Address?.ToString() ?? string.Empty;
                }
            }
        }

        #endregion
    }

    /// <summary>
    ///     A comparer which compares <see cref="IVariable" />s by their name.
    /// </summary>
    internal class VariableComparer : IEqualityComparer<IVariable2>
    {
        #region Methods

        /// <summary>
        /// Equality and hashing both ignore case ordinally, which keeps them consistent for
        /// Distinct.
        /// </summary>
        public Boolean Equals(IVariable2 x, IVariable2 y)
        {
            return string.Equals(x.Name, y.Name, StringComparison.OrdinalIgnoreCase);
        }

        public Int32 GetHashCode(IVariable2 obj)
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(obj.Name);
        }

        #endregion
    }
}
