using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagement;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.References;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Help;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.OptionStorage;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.RecipeManObject
{
    #region Helper classes for the Compilation / validation process

    /// <summary>
    /// Language Model Utils
    /// </summary>
    public abstract class LanguageModelUtilities
    {
        /// <summary>
        /// Returns the type name of a resolved architecture specific type, or the given type name otherwise
        /// </summary>
        public static string GetTypeFromXTypeAsString(IRecipeDefinitionObject recipeDefinition, TypeClass tc, string typeAsString)
        {
            // Only the architecture-dependent classes are renamed; every other class returns
            // typeAsString unchanged, and so does an X-type the resolver leaves unresolved.
            switch(tc)
            {
                // replace architecture specific types by hard defined ones
                case TypeClass.Xudint:
                case TypeClass.Xdwrd:
                case TypeClass.Xlint:
                case TypeClass.Utf8string:
                    {
                        // The resolved class can be one with no case below, for example when no
                        // ICodegenerator3 is found and Xdwrd comes back as is; the switch then
                        // falls through to typeAsString.
                        tc = GetTypeFromXType(recipeDefinition, tc);
                        switch (tc)
                        {
                            case TypeClass.Lword:
                                return "LWORD";
                            case TypeClass.Linteger:
                                return "LINT";
                            case TypeClass.Ulinteger:
                                return "ULINT";
                            case TypeClass.Dword:
                                return "DWORD";
                            case TypeClass.Dinteger:
                                return "DINT";
                            case TypeClass.Udinteger:
                                return "UDINT";
                            case TypeClass.String:
                                return "STRING";
                            case TypeClass.Unicodestring:
                                return "WSTRING";
                        }
                    }
                    break;
            }
            return typeAsString;
        }

        internal static bool IsCompilerDefineSet(string compilerDefine, int projectHandle, Guid appGuid, bool bCheckValue, out string stValue)
        {
            stValue = null;

            // check only app defines
            IBuildProperty buildProp = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, appGuid).GetProperty(APEnvironment.BuildPropertyTypeGuid) as IBuildProperty;
            if (buildProp == null)
                return false;

            bool bIsSet = false;
            // The defines are one comma-separated list; lower-casing here does not matter for
            // matching, because the comparison below ignores case anyway.
            string[] arrDevDefinesLower = buildProp.CompilerDefines.ToString().ToLowerInvariant().Split(',');
            if (arrDevDefinesLower != null && arrDevDefinesLower.Length > 0)
            {
                int i = 0;
                // The loop stops at the first matching define, so with bCheckValue stValue holds
                // that define's value; with no match it holds the value parsed from the last
                // entry.
                while (i < arrDevDefinesLower.Length && !bIsSet)
                {
                    string stDevDefineLower = arrDevDefinesLower[i].Trim();

                    if (bCheckValue)
                    {
                        // The define name is replaced in place by its part before '=', so
                        // "debug=1" is compared as "debug" with value "1".
                        stValue = GetCompilerDefineValue(stDevDefineLower, out stDevDefineLower);
                    }

                    // A define given as "NAME=..." matches only when bCheckValue is true, since
                    // otherwise the whole "name=value" text is compared.
                    bIsSet = stDevDefineLower.Equals(compilerDefine, StringComparison.OrdinalIgnoreCase);
                    if (!bIsSet)
                    {
                        i++;
                    }
                }
            }
            return bIsSet;
        }

        private static string GetCompilerDefineValue(string stCompilerDefineFull, out string stCompilerDefine)
        {
            // Only an exact "name=value" pair yields a value; "a=b=c" gives name "a" and a null
            // value, as does a define with no '='.
            string[] arrComps = stCompilerDefineFull.Split('=');
            stCompilerDefine = arrComps[0];

            if (arrComps.Length == 2)
            {
                return arrComps[1];
            }

            return null;
        }
        /// <summary>
        /// Resolves architecture specific Types X* to a corresponding concrete type:
        /// X* is mapped to its 64Bit version if the target supports 64 bit code generation.
        /// Otherwise the X* is mapped to its 32 bit variant.
        /// The compiler dependent string type is mapped to STRING if the NO_UNICODE_SUPPORT compiledefine is set,
        /// otherwise to WSTRING.
        /// </summary>
        public static TypeClass GetTypeFromXType(IRecipeDefinitionObject recipeDefinition, TypeClass tc)
        {
            switch (tc)
            {
                case TypeClass.Xdwrd:
                case TypeClass.Xudint:
                case TypeClass.Xlint:
                    {
                        // Only the owning device's code generator decides the width here; the
                        // application guid computed below is discarded.
                        int iHandle = recipeDefinition.MetaObject.ProjectHandle;
                        Guid guidDefinition = recipeDefinition.MetaObject.ObjectGuid;

                        Common.GetApplicationGuid(iHandle, guidDefinition);

                        Targetsettings targetSettings = new Targetsettings(Common.GetOwningDevice(iHandle, guidDefinition));
                        // A newly constructed object is never null, so this check never breaks
                        // out.
                        if (targetSettings == null)
                            break;

                        ICodegenerator3 cg3 = targetSettings.Codegenerator as ICodegenerator3;
                        // Without an ICodegenerator3 the X-type is returned unresolved.
                        if (cg3 == null)
                            break;

                        // determines codegeneration according to target 64bit support property
                        // if property is not set, default to 32 bit code generation
                        if (cg3.GetProperty(CodegeneratorProperties.Target64BitSupport))
                        {
                            switch (tc)
                            {
                                case TypeClass.Xdwrd:
                                    return TypeClass.Lword;
                                case TypeClass.Xlint:
                                    return TypeClass.Linteger;
                                case TypeClass.Xudint:
                                    return TypeClass.Ulinteger;
                            }
                        }
                        else
                        {
                            switch (tc)
                            {
                                case TypeClass.Xdwrd:
                                    return TypeClass.Dword;
                                case TypeClass.Xlint:
                                    return TypeClass.Dinteger;
                                case TypeClass.Xudint:
                                    return TypeClass.Udinteger;
                            }
                        }
                    }
                    break;
                // Utf8string depends only on the application's NO_UNICODE_SUPPORT define, not on
                // the target's bit width.
                case TypeClass.Utf8string:
                    {
                        int projectHandle = recipeDefinition.MetaObject.ProjectHandle;
                        Guid recipeGuid = recipeDefinition.MetaObject.ObjectGuid;
                        Guid appGuid = Common.GetApplicationGuid(projectHandle, recipeGuid);

                        string stValue;
                        // The define is compared case-insensitively against the application build
                        // property; if the property is missing, WSTRING is chosen.
                        if (LanguageModelUtilities.IsCompilerDefineSet("NO_UNICODE_SUPPORT", projectHandle, appGuid, false, out stValue))
                        {
                            return TypeClass.String;
                        }
                        else
                        {
                            return TypeClass.Unicodestring;
                        }
                    }
            }
            return tc;
        }


        /// <summary>
        /// Determines if it is a IType that comes with its value directly, or has a memory location where its value is stored
        /// </summary>
        /// <param name="tc">The type class to be examined</param>
        /// <returns>The type class indicates a simple type</returns>
        public static bool IsSimpleType(TypeClass tc)
        {
            // The X-types and Utf8string count as simple even before they are resolved to a
            // concrete class.
            switch (tc)
            {
                // these are really all "simple" types
                case TypeClass.Int:
                case TypeClass.Sint:
                case TypeClass.Byte:
                case TypeClass.Word:
                case TypeClass.Dword:
                case TypeClass.Lword:
                case TypeClass.Real:
                case TypeClass.Bool:
                case TypeClass.Bit:
                case TypeClass.Workingtype:
                case TypeClass.Dinteger:
                case TypeClass.Udinteger:
                case TypeClass.Linteger:
                case TypeClass.Ulinteger:
                case TypeClass.String:
                case TypeClass.Longreal:
                case TypeClass.Date:
                case TypeClass.Time:
                case TypeClass.Dateandtime:
                case TypeClass.Location:
                case TypeClass.Implicitlocation:
                case TypeClass.Onbit:
                case TypeClass.Xlint:
                case TypeClass.Xlwrd:
                case TypeClass.Xdint:
                case TypeClass.Xudint:
                case TypeClass.Xdwrd:
                case TypeClass.Timeofday:
                case TypeClass.Unicodestring:
                case TypeClass.Utf8string:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Check for numeric integral datatype
        /// </summary>
        public static bool IsNumericIntegralType(TypeClass tc)
        {
            // This relies on the TypeClass enum order: every member numerically between Byte and
            // Ulinteger, or between Xudint and Xlint, counts as integral, so adding or reordering
            // enum members changes the result.
            if (tc >= TypeClass.Byte && tc <= TypeClass.Ulinteger ||
                tc >= TypeClass.Xudint && tc <= TypeClass.Xlint)
            {
                return true;
            }
            return false;
        }

        public static IType GetVariableType(Guid guidObject, Guid guidApp, string stExpression)
        {
            // The contexts are tried in the order application, parent, global, libraries; the
            // first context that knows the identifier decides, even if its result is null.
            foreach (IPreCompileContext var in GetVariableAccessComCons(guidApp))
            {
                if (var == null)
                    continue;
            
                IIdentifierInfo[] infos = var.GetIdentifierInfo(Guid.Empty, stExpression);

                // For "Prog.var.b", stBaseExpr is "Prog.var" and stVarName is "b"; with no dot, or
                // a leading dot, both stay empty and the fallback below is skipped.
                int index = stExpression.LastIndexOf('.');
                string stBaseExpr = String.Empty;
                string stVarName = String.Empty;
                if (index > 0)
                {
                    stBaseExpr = stExpression.Substring(0, index);
                    stVarName  = stExpression.Substring(index + 1);
                }
            
                if (infos 
                    != null && 
                    infos.Length > 0)
                {
                    IType type = GetVariableTypeFromIdentifierInfos(var, infos, stExpression, stVarName);
                    // if we have not found the given variable, then stExpression may contain an array index -> "myVar[1].b", try "myVar[1]", then "myVar".
                    // just like this we're able to find the base type of myVar.b
                    if (type == null && !String.IsNullOrEmpty(stBaseExpr))
                    {
                        IIdentifierInfo[] baseInfos = var.GetIdentifierInfo(Guid.Empty, stBaseExpr);
                        if (baseInfos != null && baseInfos.Length > 0)
                        {
                            type = GetVariableTypeFromIdentifierInfos(var, baseInfos, stExpression, stVarName);
                        }
                    }
                    // This returns even when type is null, so later contexts are not searched once
                    // one context knew the identifier.
                    return type;
                }
            }
        
            return null;
        }

        public static IType GetVariableTypeFromIdentifierInfos(IPreCompileContext comcon, IIdentifierInfo[] idInfos, string stExpression, string stVariable)
        {
            foreach (IIdentifierInfo idInfo2 in idInfos)
            {
                // A qualified name like "Prog.x" only accepts an info declared in a program named
                // "Prog", compared without case; an info with no signature is rejected unless its
                // name equals the full expression.
                string[] expressions = stExpression.Split('.');
                bool bSignatureMatches = true;
                if (expressions.Length > 1 
                    && !stExpression.Equals(idInfo2.Name))
                {
                    if (idInfo2.Signature == null 
                        || (idInfo2.Signature.POUType == Operator.Program 
                            && idInfo2.Signature.OrgName.ToLowerInvariant() != expressions[0].ToLowerInvariant()))
                    {
                        bSignatureMatches = false;
                    }
                }

                if (bSignatureMatches
                    && idInfo2.Type != null)
                {
                    // detect if there is an index access
                    // if the index access is a pointer, then its base type is used anyway.
                    IExpressionInfo exprInfo = comcon.GetExpressionInfo(Guid.Empty, stExpression);
                    bool bIsIndexAccess = false;
                    if (exprInfo != null)
                        bIsIndexAccess = exprInfo.Expression is IIndexAccessExpression;
                    // The first info that passes decides, so the order of idInfos matters when an
                    // identifier is ambiguous.
                    return GetBaseType(idInfo2.Signature, idInfo2.Type, bIsIndexAccess, stVariable);
                }
            }

            return null;
        }

        private static IType GetBaseType(ISignature sig, IType t, bool bIsIndexAccess, string stVariable)
        {
            IType typeBase = t;
            bool bShallStop = false;
            // Only one array level is stripped per index access; for "a[1]" on an array of arrays,
            // the second array level resolves to null.
            bool bIsArrayIndexAcces = bIsIndexAccess;
            
            while (!bShallStop && typeBase != null)
            {
                switch(typeBase.Class)
                {
                    case TypeClass.Array:
                        if (bIsArrayIndexAcces)
                        {
                            typeBase = ((IArrayType)typeBase).Base;
                            bIsArrayIndexAcces = false;
                        }
                        else
                        {
                            // An array without index access has no single element type, so
                            // resolution stops with null.
                            typeBase = null;
                        }
                        break;
                    case TypeClass.Pointer:
                        // Pointer does not need any further resolving
                        typeBase = ((IPointerType)typeBase).Base;
                        break;
                     case TypeClass.Userdef:
                        // first check if we find a parent signature that declares the userdef type
                        // if not check toplevel for global type declaration
                        typeBase = GetUserDefBaseType(typeBase as IUserdefType2, sig, stVariable);
                        break;
                    default:
                        bShallStop = true;
                        break;
                }
            }

            return typeBase;
        }

        private static IType GetUserDefBaseType(IUserdefType2 udt, ISignature sigType, string stVariable)
        {
            if (udt == null 
                || udt.NameExpression == null 
                || sigType == null)
                return null;

            IPreCompileContext2 pctx2 = APEnvironment.LanguageModelMgr.GetPrecompileContextOfSignature(sigType) as IPreCompileContext2;
            if (pctx2 == null) 
                return null;

            IPrecompileScope2 pso2 = pctx2.CreatePrecompileScope(Guid.Empty) as IPrecompileScope2;
            if (pso2 == null)
                return null;

            ISignature s = pso2.FindSignatureGlobal(udt.NameExpression);
            if (s == null)
                return null;

            IType baseType = null;
            // An enum member resolves to the original type of its first constant.
            if (s.GetFlag(SignatureFlag.Enummember) && s.Constant != null && s.Constant[0] != null && s.Constant[0].OriginalType != null)
            {
                baseType = s.Constant[0].OriginalType.BaseType;
            }
            else if (s.GetFlag(SignatureFlag.Variable) && s.All != null && s.All.Length == 1)
            {
                // handling of userdef ivar: type MyEnum enum A,B,C end_type   
                baseType = s.All[0].Type;
            }
            else if (!String.IsNullOrEmpty(stVariable) && s.All != null && s.All.Length > 1)
            {
                IVariable varDef = s[stVariable];
                if (varDef != null)
                {
                    baseType = varDef.Type;
                }
            }

            return baseType;
        }

        public static ISignature FindSignatureInCorrectOrder(Guid guidApp, string stSign)
        {
            // resolve signatures in correct order -> app, lib, global
            foreach (IPreCompileContext icc in GetVariableAccessComCons(guidApp))
            {
                if (icc == null)
                    continue;
            
                ISignature sig = icc.GetSignature(stSign);
            
                if( sig != null )
                    return sig;
            }

            return null;
        }

        /// <summary>
        /// This method generates an optional compiler switch, i.e. define DO_RECIPELOG,
        /// enclosing an expression that adds log information to the proprietary logger.
        /// It is recommended to call LogEntry.Write too for standard logging.
        /// Define names are case sensitive!
        ///  
        /// >=3.4.2.0
        /// {IF defined(pou:LogAdd) AND defined(DO_RECIPELOG)}
        ///     LogAdd(LOG_STD_LOGGER, '$VAR(Name)', OUTPUT_INFO, 0, $VAR(InformationId), 'Ingredient $VAR(Name) has been deleted');
        /// {END_IF}
        /// </summary>
        /// <param name="stObj">Object name of the code</param>
        /// <param name="stMessage">Message text</param>
        /// <param name="iInfoId">User defined id</param>
        public static string GetOptionalLogOutput(string stObj, string stMessage, int iInfoId)
        {
            // stObj and stMessage are put between single quotes without escaping, so a quote
            // inside either ends the literal in the generated code.
            return
                 "{IF defined(pou:LogAdd) AND defined(DO_RECIPELOG)}\r\n"
                 + "LogAdd(LOG_STD_LOGGER, '" + stObj + "', OUTPUT_INFO, 0, " + iInfoId + ", '" + stMessage + "');\r\n"
                 + "{END_IF}\r\n";
        }

        /// <summary>
        /// This method generates an optional compiler switch, i.e. define DO_RECIPELOG,
        /// enclosing an expression that adds log information to the proprietary logger.
        /// It is recommended to call LogEntry.Write too for standard logging.
        /// Define names are case sensitive!
        ///  
        /// >=3.4.2.0
        /// {IF defined(pou:LogAdd) AND defined(DO_RECIPELOG)}
        ///     LogAdd(LOG_STD_LOGGER, '$VAR(Name)', OUTPUT_INFO, 0, 0, 'Ingredient $VAR(Name) has been deleted');
        /// {END_IF}
        /// </summary>
        /// <param name="stObj">Object name of the code</param>
        /// <param name="stMessage">Message text</param>
        public static string GetOptionalLogOutput(string stObj, string stMessage)
        {
            return GetOptionalLogOutput(stObj, stMessage, 0);
        }

        private static List<IPreCompileContext> GetVariableAccessComCons(Guid guidApp)
        {
            List<IPreCompileContext> listCompileContexts = new List<IPreCompileContext>();

            Guid guidParentObject = Guid.Empty;

            // get app comcon
            if (guidApp != Guid.Empty)
            {
                // Context order: application, then its parent object, then the
                // application-independent context, then libraries; callers depend on this for
                // shadowing.
                IPreCompileContext ctxApp = APEnvironment.LanguageModelMgr.GetPrecompileContext(guidApp);
                if (ctxApp != null)
                {
                    listCompileContexts.Add(ctxApp);
                }

                // get parent guid
                IMetaObjectStub miApp = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, guidApp);
                guidParentObject = miApp.ParentObjectGuid;

                // get comcon of parent object
                if (guidParentObject != Guid.Empty)
                {
                    ctxApp = APEnvironment.LanguageModelMgr.GetPrecompileContext(guidParentObject);
                    if (ctxApp != null)
                    {
                        listCompileContexts.Add(ctxApp);
                    }
                }
            }


            // get app independent contexts
            listCompileContexts.Add(APEnvironment.LanguageModelMgr.GetPrecompileContext(Guid.Empty));

            // get lib-comcons
            foreach (IPreCompileContext lib in APEnvironment.LanguageModelMgr.LibraryContexts)
            {
                // A library is taken when it is global or belongs to this application or its
                // parent; with guidApp empty, only global libraries match.
                if (lib.ApplicationGuid == Guid.Empty ||
                    lib.ApplicationGuid == guidApp ||
                    guidParentObject != Guid.Empty && lib.ApplicationGuid == guidParentObject)
                {
                    listCompileContexts.Add(lib);
                }
            }

            return listCompileContexts;
        }
        
        /// <summary>
        /// Cleans up unused language model entries, behind displayed recipes
        /// </summary>
        /// <param name="guidValues">The currently used object guids</param>
        /// <param name="projectHandle">The project handle</param>
        internal static void CleanObsoleteLanguageModel(ICollection guidValues, int projectHandle)
        {
            foreach (Guid guid in guidValues)
            {
                // Removes the language model for every guid given; the collection is not changed
                // here, so the caller must pass only guids whose models may go.
                APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(projectHandle, guid);
            }
        }

        internal static Guid CreateNameBasedGuid(Guid objectGuid, string nameBase)
        {
            // The guid is derived with SHA-1 from the plug-in guid, the object guid and the name,
            // so the same inputs always give the same guid.
            return GuidHelper.CreateNameBasedGuid(PlugInGuidAttribute.FromAssembly(System.Reflection.Assembly.GetExecutingAssembly()).Guid,
                                                  objectGuid,
                                                  nameBase,
                                                  GuidHelper.UUIDVersion.UUIDV5_NameBasedSHA1);
        }
    }

    /// <summary>
    /// Adds error to base compilerd string
    /// </summary>
    internal class ErrorCollector
    {
        /// <summary>
        /// Adds an error to the code, marks the line with {p lPosition} and adds
        /// a {error} tag, that is interpreted as error message
        /// </summary>
        /// <param name="lPosition">long, line id</param>
        /// <param name="stErrorMessage">String, Error Message</param>
        public void AddError(long lPosition, string stErrorMessage)
        {
            if (stErrorMessage == null)
            {
                throw new ArgumentNullException("stErrorMessage");
            }
            // Single quotes become spaces because the message sits inside '...'; "can't" becomes
            // "can t". Every error is appended as one line, in call order.
            _sb.AppendLine(string.Format("{{p {0}}}{{error '{1}' show_compile}}", lPosition, stErrorMessage.Replace('\'', ' ')));
        }

        /// <summary>
        /// Returns the validated text
        /// </summary>
        public string ErrorText
        {
            get
            {
                return _sb.ToString();
            }
        }
        private StringBuilder _sb = new StringBuilder();
    }

    /// <summary>
    /// Can be used for version dependent validation
    /// </summary>
    public static class CompilerVersions
    {

        /// <summary>
        /// keyword __INJECTCALL
        /// </summary>
        public static bool GE_34_0_0
        {
            get
            {
                // Each property asks the compiler version manager again on every read; nothing is
                // cached.
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((UInt16)3, (UInt16)4, (UInt16)0, (UInt16)0);
            }
        }

        /// <summary>
        /// >= 3.4.1.0 
        /// </summary>
        public static bool GE_34_1
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((UInt16)3, (UInt16)4, (UInt16)1, (UInt16)0);
            }
        }

        /// <summary>
        /// >= 3.4.2.0 
        /// LogAdd
        /// </summary>
        public static bool GE_34_2
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((UInt16)3, (UInt16)4, (UInt16)2, (UInt16)0);
            }
        }

        /// <summary>
        /// >= 3.5.1.0 
        /// Simple and Service Concept
        /// </summary>
        public static bool GE_35_1
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((UInt16)3, (UInt16)5, (UInt16)1, (UInt16)0);
            }
        }


        /// <summary>
        /// >= 3.5.5.0 
        /// new data format with separate node type delete behavior
        /// </summary>
        public static bool GE_35_5
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((UInt16)3, (UInt16)5, (UInt16)5, (UInt16)0);
            }
        }

        /// <summary>
        /// >= 35.6.0.0
        /// new Write commands for the remanent data.
        /// </summary>
        public static bool GE_V35_6 
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((UInt16)3, (UInt16)5, (UInt16)6, (UInt16)0);
            }
        }

        /// <summary>
        /// >= 35.6.40.0
        /// Deleting a remanent batch or batch version now also deletes the corresponding ingredients and batches
        /// </summary>
        public static bool GE_V35_6_40
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((UInt16)3, (UInt16)5, (UInt16)6, (UInt16)40);
            }
        }

        /// <summary>
        /// >= 35.8.0.0
        /// Recipemanager supports firmware files
        /// </summary>
        public static bool GE_V35_8
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((UInt16)3, (UInt16)5, (UInt16)8, (UInt16)0);
            }
        }

        /// <summary>
        /// >= 35.9.0.0
        /// </summary>
        public static bool GE_V35_9
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((UInt16)3, (UInt16)5, (UInt16)9, (UInt16)0);
            }
        }

        /// <summary>
        /// >= 35.10.0.0
        /// __WRITE_REMA_LSSTATIC_DEFAULT_VALUES__
        /// </summary>
        public static bool GE_V35_10
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((UInt16)3, (UInt16)5, (UInt16)10, (UInt16)0);
            }
        }

        /// <summary>
        /// >= 35.11.0.0
        /// Execution of POU as a fixed code called!
        /// DEST-REC-CallData changed!
        /// </summary>
        public static bool GE_V35_11
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((UInt16)3, (UInt16)5, (UInt16)11, (UInt16)0);
            }
        }

        /// <summary>
        /// >= 35.12.0.0
        /// support of opt. Unicode/UTF8 string types: Unicodestring, Utf8string keywords recognized by the compiler
        /// </summary>
        public static bool GE_V35_12
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((UInt16)3, (UInt16)5, (UInt16)12, (UInt16)0);
            }
        }

        /// <summary>
        /// >= 35.12.20.0
        /// support for execution of download CallData. New CallPhase.DownloadExecute is needed for this!
        /// </summary>
        public static bool GE_V35_12_20
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((UInt16)3, (UInt16)5, (UInt16)12, (UInt16)20);
            }
        }

        /// <summary>
        /// >= 35.12.30.0
        /// $Replacement without parameters
        /// </summary>
        public static bool GE_V35_12_30
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((UInt16)3, (UInt16)5, (UInt16)12, (UInt16)30);
            }
        }

        /// <summary>
        /// >= 35.12.50.0
        /// new RemanentDataType.DateTime
        /// </summary>
        public static bool GE_V35_12_50
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((UInt16)3, (UInt16)5, (UInt16)12, (UInt16)50);
            }
        }

        /// <summary>
        /// >= 35.13.0.0
        /// remanent command parameter for timeout is now a reference (variable reference)
        /// </summary>
        internal static bool GE_V35_13
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((UInt16)3, (UInt16)5, (UInt16)13, (UInt16)0);
            }
        }

        /// <summary>
        /// >= 35.13.10.0
        /// Needed for multi files downloads.
        /// </summary>
        internal static bool GE_V35_13_10
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((UInt16)3, (UInt16)5, (UInt16)13, (UInt16)10);
            }
        }

        /// <summary>
        /// >= 35.14.0.0
        /// Needed for WaitCycle(0) on pre 14.0.0.0. Shortcut implemented here.
        /// </summary>
        internal static bool GE_V35_14
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((UInt16)3, (UInt16)5, (UInt16)14, (UInt16)0);
            }
        }

        /// <summary>
        /// >= 35.15.30.0
        /// Supports creation of lock files within $Replacement.
        /// </summary>
        internal static bool GE_V35_15_30
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((UInt16)3, (UInt16)5, (UInt16)15, (UInt16)30);
            }
        }

        /// <summary>
        /// >= 35.16.0.0
        /// Needed for calling remanent function blocks that are instanciated in a Remanent VAR_AT POS_RETAIN POS_PERSISTENT block.
        /// </summary>
        internal static bool GE_V35_16
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((UInt16)3, (UInt16)5, (UInt16)16, (UInt16)0);
            }
        }

        /// <summary>
        /// >= 35.17.0.0
        /// Needed for supporting 64Bit Type WorkingTypes LREAL, LWORD, LINT, ULINT
        /// </summary>
        internal static bool GE_V35_17
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((UInt16)3, (UInt16)5, (UInt16)17, (UInt16)0);
            }
        }

        // --------------------------     V3 ---------------------------------

        /// <summary>
        /// >= 3.3.0.0
        /// Because of the map of data, new instructions with no parameters are not supported below that version.
        /// </summary>
        public static bool GE_33
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((UInt16)3, (UInt16)3, (UInt16)0, (UInt16)0);
            }
        }

        /// <summary>
        /// >= 3.2.0.3
        /// </summary>
        public static bool GE_32_0_3
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((UInt16)3, (UInt16)2, (UInt16)0, (UInt16)3);
            }
        }

        /// <summary>
        /// >= 3.2.0.4
        /// </summary>
        public static bool GE_32_0_4
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((UInt16)3, (UInt16)2, (UInt16)0, (UInt16)4);
            }
        }

        /// <summary>
        /// >= 3.2.1.1
        /// </summary>
        public static bool GE_32_1_1
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((UInt16)3, (UInt16)2, (UInt16)1, (UInt16)1);
            }
        }

        /// <summary>
        /// LT_32_1_1
        /// </summary>
        public static bool LT_32_1_1
        {
            get
            {
                // LT_32_1_1 is always the exact opposite of GE_32_1_1.
                return !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((UInt16)3, (UInt16)2, (UInt16)1, (UInt16)1);
            }
        }

        /// <summary>
        /// &lt; 35.13.0.0
        /// </summary>
        public static bool LT_V35_13
        {
            get
            {
                return !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((UInt16)3, (UInt16)5, (UInt16)13, (UInt16)0);
            }
        }


        // --------------------------     V3.3.0 ---------------------------------

        /// <summary>
        /// >= 33.0.10.0
        /// </summary>
        public static bool GE_33_0_10
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((UInt16)3, (UInt16)3, (UInt16)0, (UInt16)10);
            }
        }

        /// <summary>
        /// >= 33.0.20.0
        /// </summary>
        public static bool GE_33_0_20
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((UInt16)3, (UInt16)3, (UInt16)0, (UInt16)20);
            }
        }

        /// <summary>
        /// >= 33.1.0.0
        /// </summary>
        public static bool GE_33_1
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((UInt16)3, (UInt16)3, (UInt16)1, (UInt16)0);
            }
        }

        /// <summary>
        /// >= 33.1.10.0
        /// </summary>
        public static bool GE_33_1_10
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((UInt16)3, (UInt16)3, (UInt16)1, (UInt16)10);
            }
        }

        /// <summary>
        /// >= 33.2.0.0
        /// </summary>
        public static bool GE_33_2
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((UInt16)3, (UInt16)3, (UInt16)2, (UInt16)0);
            }
        }
    }

    /// <summary>
    /// Helper class to manage object guids within remanent objects
    /// </summary>
    [Obsolete("No longer in use, use name based guid instead")]
    [TypeGuid("{3BCE4913-F2C1-4B54-84E8-6D7EC1809176}")]
    [StorageVersion("3.3.0.0")]
    public class LanguageModelGuidHelper : GenericObject2
    {
        [DefaultSerialization("NamesAndGuids")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.ShallowCopy)]
        private System.Collections.Hashtable _htGuids = new System.Collections.Hashtable();
        // readonly dictionary of cached guids, will be used if no corresponding _htGuids entry was found (e.g. when creating a cleared recipe guidhelper)
        // this dictionary will be ignored during serialization!
        [DefaultDuplication(DuplicationMethod.ShallowCopy)]
        private System.Collections.Generic.Dictionary<string, Guid> _dictReadonlyGuids = new System.Collections.Generic.Dictionary<string, Guid>(StringComparer.OrdinalIgnoreCase);

        public LanguageModelGuidHelper()
        {
        }

        public LanguageModelGuidHelper(ILanguageModelGuidEntryProvider prov)
        {
            if (prov == null)
                throw new ArgumentNullException("prov");

            string[] arrEntryNames = prov.EntryNames;

            if (arrEntryNames == null)
                throw new ArgumentException("prov");

            foreach (string stEntryName in arrEntryNames)
            {
                // Every entry name gets a new random guid, so two helpers built from the same
                // provider share no guids; a null entry name throws on ToUpperInvariant.
                _htGuids[stEntryName.ToUpperInvariant()] = Guid.NewGuid();
            }
        }

        /// <summary>
        /// Gets the value associated with the specified object name.
        /// </summary>
        public Guid this[string stName]
        {
            get
            {
                string stUpperName = stName.ToUpperInvariant();
                // Lookups go through upper-cased keys, so "Speed" and "SPEED" address the same
                // entry in both the persisted table and the readonly cache.
                if (!_htGuids.Contains(stUpperName))
                {
                    // check if we find the key in our readonly cache!
                    Guid g;
                    if (_dictReadonlyGuids.TryGetValue(stUpperName, out g))
                        return g;

                    // A name not yet persisted gets a fresh guid that is cached but kept out of
                    // _htGuids, so repeated reads within this instance return the same value while
                    // GuidValues and serialization ignore it.
                    g = Guid.NewGuid();
                    _dictReadonlyGuids.Add(stUpperName, g);
                    return g;
                }
                return (Guid)_htGuids[stUpperName];
            }
        }

        /// <summary>
        /// Required for a modifieable GuidHelper, to set all guids
        /// </summary>
        /// <param name="stName"></param>
        public void AddGuid(string stName)
        {
            if (stName == null)
                throw new ArgumentNullException("");

            // try to look in cache
            Guid g;
            // The cache holds upper-cased keys but compares them ordinal ignore-case, so the raw
            // name still finds the guid handed out earlier; AddGuid then persists that same guid
            // instead of a new one.
            if (!_dictReadonlyGuids.TryGetValue(stName, out g))
                g = Guid.NewGuid();
            
            // Hashtable.Add throws on a duplicate key, so adding a name that is already present,
            // in any casing, fails.
            _htGuids.Add(stName.ToUpperInvariant(), g);
        }

        /// <summary>
        /// Checks whether the GuidHelper already contains a specific name
        /// </summary>
        /// <param name="stName">String, name</param>
        /// <returns>TRUE if the GuidHelper already created a Guid for that name</returns>
        public bool Contains(string stName)
        {
            if (stName == null)
                throw new ArgumentNullException("");
            return _htGuids.Contains(stName.ToUpperInvariant());
        }

        /// <summary>
        /// Determines whether the helper contains a guid for a given prefix
        /// </summary>
        /// <param name="stPrefix">string, Prefix</param>
        /// <returns>TRUE if the GuidHelper contains the given prefix</returns>
        public bool ContainsByPrefix(string stPrefix)
        {
            bool bFound;
            GetEntryByPrefix(stPrefix, out bFound);
            return bFound;
        }

        /// <summary>
        /// Gets a guid for a given prefix
        /// </summary>
        /// <param name="stPrefix">string, prefix</param>
        /// <returns>Guid, empty if the helper does not contain any entries with the give prefix</returns>
        public Guid GetGuidByPrefix(string stPrefix)
        {
            bool bFound;
            DictionaryEntry entry = GetEntryByPrefix(stPrefix, out bFound);
            if (!bFound)
                return Guid.Empty;

            return (Guid)entry.Value;
        }

        /// <summary>
        /// Gets a name for a given prefix
        /// </summary>
        /// <param name="stPrefix"></param>
        /// <returns>string, name or NULL if the helper does not contain an entry for the given prefix</returns>
        public string GetNameByPrefix(string stPrefix)
        {
            bool bFound;
            DictionaryEntry entry = GetEntryByPrefix(stPrefix, out bFound);
            if (!bFound)
                return null;

            return (string)entry.Key;
        }

        /// <summary>
        /// Gets entry by prefix of object name
        /// </summary>
        /// <param name="stPrefix">String, Prefix</param>
        /// <param name="bFound">OUT, TRUE if entry was found</param>
        /// <returns>DictionaryEntry, KeyValuePair of that entry</returns>
        private DictionaryEntry GetEntryByPrefix(string stPrefix, out bool bFound)
        {
            if (stPrefix == null)
                throw new ArgumentNullException("");

            string stUpperPrefix = stPrefix.ToUpperInvariant();
            // Hashtable order is unspecified, so when several keys share the prefix, any one of
            // them may be returned.
            foreach (DictionaryEntry de in _htGuids)
            {
                // StartsWith without a comparison argument is culture-sensitive; both sides are
                // upper-cased already, so casing does not affect the match.
                if (((string)de.Key).StartsWith(stUpperPrefix))
                {
                    bFound = true;
                    return de;
                }
            } 
            
            bFound = false;
            // With bFound false the default entry has a null key and value, so callers must check
            // bFound before casting.
            return default(DictionaryEntry);
        }

        /// <summary>
        /// Gets a collection of currently used guids
        /// </summary>
        public ICollection GuidValues
        {
            get
            {
                return _htGuids.Values;
            }
        }
    }

    public class SearchableTextBlockHelper
    {
        private StringBuilder _sbTemp = new StringBuilder();
        private ArrayList _alOffsets = new ArrayList();
        private ArrayList _alPositions = new ArrayList();

        public void AddText(string st, long lPos)
        {
            // Each offset is where that text starts in the joined buffer, taken before appending,
            // so the first is always 0; the explicit 0 equals _sbTemp.Length at that point.
            if (_alOffsets.Count == 0)
                _alOffsets.Add(0);
            else
                _alOffsets.Add(_sbTemp.Length);

            _alPositions.Add(lPos);

            // A trailing space separates blocks; after AddText("ab", 7) and AddText("cd", 9) the
            // text is "ab cd " with offsets 0 and 3 and ids 7 and 9.
            _sbTemp.AppendFormat("{0} ", st);

        }
        public SearchableTextBlock GetTextBlock()
        {
            // Offsets and ids are added in pairs by AddText, so the arrays stay parallel: index i
            // maps text offset i to position id i.
            Debug.Assert (_alPositions.Count == _alOffsets.Count);

            SearchableTextBlock stbRet = new SearchableTextBlock();
            stbRet.Text = _sbTemp.ToString();
            stbRet.PositionOffsets = new int[_alOffsets.Count];
            // ArrayList.CopyTo into int[] and Int64[] works only because AddText stores boxed int
            // offsets and boxed long positions.
            _alOffsets.CopyTo(stbRet.PositionOffsets); ;

            stbRet.PositionIds = new Int64[_alPositions.Count];
            _alPositions.CopyTo(stbRet.PositionIds);

            return stbRet;
        }
    }

    #endregion
}
