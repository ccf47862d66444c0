using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.ObjectManager;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem.Table.TableModel;

namespace PELTELOR.ElreVia.VisualElem.Table
{
    /// <summary>
    /// Resolves table data variables to types, declaration text and table models. The single shared
    /// instance keeps no per-call state.
    /// </summary>
    internal sealed class DataVariableEvaluator
    {
        private static DataVariableEvaluator _instance;

        private DataVariableEvaluator()
        {
            // singleton
        }

        internal static DataVariableEvaluator Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DataVariableEvaluator();
                }

                return _instance;
            }
        }
        
        /// <summary>
        /// Uses the precompile context chosen by DerivePrecompileContext; context must not be null.
        /// </summary>
        public IExpressionInfo GetVariableExpressionInfo(string sVariable, VisualizationContext context)
        {
            Debug.Assert(context != null, "context != null");

            var preCompileContext = DerivePrecompileContext(context);

            var exprInfo = preCompileContext.GetExpressionInfo(context.LanguageModelContextGuid, sVariable);

            return exprInfo;
        }

        /// <summary>
        /// Returns the type info for a data variable (parameter / localvariable) that is tagged as used within given application and visualization
        /// Thanks to qualified(!) naming within the local variables it is additionally checked whether there are signatures for complex datatypes
        /// globally available (!). If such signatures are found the type info is prefixed with the namespace from the lib project manager otherwise
        /// the declared/determined type name is returned
        /// </summary>
        /// <param name="sVariable">The variable name e.g. Info or var.Name</param>
        /// <param name="context">visualization context</param>
        /// <returns>typeinfo of the variable; empty if no type could be determined</returns>
        internal string GetVariableDeclarationInfo(string sVariable, VisualizationContext context)
        {
            var exprInfo = GetVariableExpressionInfo(sVariable, context);
            string variableDeclarationInfo = String.Empty;
            if (exprInfo == null)
            {
                return variableDeclarationInfo;
            }
            IType type = null;
            string stRef = String.Empty;


            // When the language model cannot type the variable, the visualization interface
            // variables are tried first. A match there gets the "REFERENCE TO " prefix; a type
            // found through a "param.member" path does not.
            if (exprInfo.Type == null)
            {
                // try visu parameter -get type from signature
                type = this.DetermineVisuParameter(sVariable, context);
                if (type == null)
                {
                    type = this.DetermineVisuParameterComponent(sVariable, context) ;
                }
                else
                {
                    stRef = "REFERENCE TO ";
                }
            }
            else
            {
                type = exprInfo.Type;
            }

            if (type != null)
            {
                string stTypeInfo = AdaptNamespaceOfType(type, context);

                // Example: interface variable Rows declared as Row, whose signature lies in a
                // library with namespace Lib, gives "REFERENCE TO Lib.Row".
                variableDeclarationInfo = stRef + stTypeInfo;
            }//if

            return variableDeclarationInfo;
        }

        /// <summary>
        /// Acts only when exactly one signature matches; with zero or several the type text stays
        /// as it is. A type already starting with "namespace." is left alone.
        /// </summary>
        private bool HasToAdaptNamespace(IEnumerable<ISignature> foundSignatures, IType type,
            VisualizationContext context, out string stTypeWithAdaptedNamespace)
        {
            stTypeWithAdaptedNamespace = string.Empty;
            if (foundSignatures != null && Fun.Count(foundSignatures) == 1)
            {
                string namespaceOfTypeSignature = string.Empty;
                ISignature signature = Fun.First(foundSignatures);
                // An empty LibraryPath resolves to the primary project.
                IProject project = GetLibraryById(signature.LibraryPath);
                namespaceOfTypeSignature = GetNamespaceFromLibProject(context.VisualizationProjectHandle,
                    context.ApplicationGuid, project);
                if (!string.IsNullOrWhiteSpace(namespaceOfTypeSignature))
                {
                    IArrayType arrayType = type as IArrayType;
                    if (arrayType != null)
                    {
                        if (!arrayType.Base.ToString().StartsWith(namespaceOfTypeSignature + "."))
                        {
                            // For arrays only the element type is prefixed, inside the full text.
                            // Example: "ARRAY [0..4] OF Row" with namespace Lib becomes "ARRAY
                            // [0..4] OF Lib.Row".
                            stTypeWithAdaptedNamespace = type.ToString().Replace(arrayType.Base.ToString(),
                                string.Format("{0}.{1}", namespaceOfTypeSignature, arrayType.Base));
                            return true;
                        }
                    }
                    else
                    {
                        if (!(type.ToString().StartsWith(namespaceOfTypeSignature + ".")))
                        {
                            stTypeWithAdaptedNamespace = string.Format("{0}.{1}", namespaceOfTypeSignature, type);
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private string AdaptNamespaceOfType(IType type, VisualizationContext context)
        {
            Debug.Assert(context != null, "context != null");
            if (type != null)
            {
                var typeName = type.ToString();
                // Signatures are looked up by the element type name, because an array type itself
                // has no signature.
                if (type is IArrayType)
                {
                    typeName = (type as IArrayType).Base.ToString();
                }

                IEnumerable<ISignature> foundSignatures = APEnvironment.LMServiceProvider.PreCompileService.FindSignaturesByName(context.VisualizationProjectHandle, context.ApplicationGuid,
                    context.VisualizationObjectGuid, typeName);

                string stTypeWithAdaptedNamespace;
                if (HasToAdaptNamespace(foundSignatures, type, context, out stTypeWithAdaptedNamespace))
                {
                    return stTypeWithAdaptedNamespace;
                }
                else
                {
                    return type.ToString();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// The library id is compared ignoring case. Returns null when no project matches.
        /// </summary>
        private IProject GetLibraryById(string stId)
        {
            var projects = APEnvironment.Engine.Projects;
            if (string.IsNullOrWhiteSpace(stId))
            {
                return projects.PrimaryProject;
            }

            // find project with given id
            return Fun.Find(
                pro => string.Equals(stId, pro.Id, StringComparison.InvariantCultureIgnoreCase), (IEnumerable<IProject>)projects.Projects);
        }
        /// <summary>
        /// Builds the dotted namespace path of the library as reached from the application. Returns
        /// empty when the utilities lack IPreCompileUtilities4 or no path is found.
        /// </summary>
        private string GetNamespaceFromLibProject(int nProj, Guid gdApp, IProject libProject)
        {
            var lmUtil = APEnvironment.LanguageModelUtilities.PreCompileUtils as IPreCompileUtilities4;
            if (lmUtil == null)
            {
                return string.Empty;
            }

            IGetLibInformation infoObject = lmUtil.CreateLibInfo();

            IProject pro = Fun.Find(proj=>proj.Handle == nProj, (IEnumerable<IProject>)APEnvironment.Engine.Projects.Projects);

            var itemStack = new Stack<ILibManItem>();
            bool bFound = lmUtil.GetItemPathFromProjectRec(itemStack, pro, gdApp, libProject, infoObject);
            if (bFound)
            {
                // The stack is reversed before joining. Example: if it enumerates B then A, the
                // result is "A.B".
                return new DPath(Fun.Reversed(Fun.Map(lmi => lmi.Namespace, (IEnumerable<ILibManItem>)itemStack))).ToString(".");
            }

            return string.Empty;
        }

        internal ITableModel Evaluate(string sVariable, VisualizationContext context)
        {
            string sErrorMessageKey;
            return Evaluate(sVariable, context, out sErrorMessageKey);
        }

        /// <summary>
        /// The error key is set even on success, so callers must check the returned model for null
        /// before using the key. It changes to the syntax-error key only when no expression info
        /// exists.
        /// </summary>
        internal ITableModel Evaluate(string sVariable, VisualizationContext context, out string stErrorMessageKey)
        {
            IExpressionInfo exprInfo = GetVariableExpressionInfo(sVariable, context);
            ITableDataProvider dataProvider = null;
            IType type = null;
            stErrorMessageKey = Strings.InvalidArrayVariable_Message;

            if (exprInfo == null)
            {
                stErrorMessageKey = Strings.InvalidArrayVariableSyntacticallyWrong_Message;
            }
            else
            {
                if(exprInfo.Type==null)
                {
                    type = DetermineVisuParameter(sVariable, context);
                    if(type == null)
                    {
                        type = DetermineVisuParameterComponent(sVariable, context);
                    }
                }
                else
                {
                    type = exprInfo.Type;

                    //type info only returns ST_ANY_NUM as type and no longer the underlying array data type of the variable
                    // if arrays of variable length (e.g. ARRAY [0..4] OF ST_ANY_NUM ) are used (D710143, ST_ANY_CHAR doesn't have this problem).
                    //Thus we must use the char info to get the full type name so that we aren't working with the generalized alias type:
                    QualifyTypeIfNecessary(sVariable, context, ref type);


                }

                if(type != null)
                {
                    dataProvider = TableDataProviderFactory.Instance.getTableDataProvider(type, context, sVariable);
                }
            }

            return dataProvider;
        }

        /// <summary>
        /// Acts only when exactly one identifier matches; otherwise type is left as it was. The
        /// qualified text is parsed again and replaces the passed type.
        /// </summary>
        private void QualifyTypeIfNecessary(string sVariable, VisualizationContext context, ref IType type)
        {
            IPreCompileContext9 preCompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(context.ApplicationGuid) as IPreCompileContext9;

            IIdentifierInfo[] identInfo =
                (preCompileContext.CreatePrecompileScope(System.Guid.Empty) as IPrecompileScope5).GetIdentifierInfo(sVariable);
            if (identInfo != null && identInfo.Length == 1)
            {
                string sNamespace = "";
                // The text before the last dot serves as namespace, so "a.b.c" gives "a.b". No
                // dot, or a dot only at index 0, gives an empty namespace.
                if (sVariable.LastIndexOf('.') > 0)
                {
                    sNamespace = sVariable.Substring(0, sVariable.LastIndexOf('.'));
                }
                // take type info of identifier info and qualify it in given context; in case that the former is e.g. iResult:STRING / INT 
                // then variable is alias to elementary data type located in standard and the given type info (type) would refer to a type in compiling 
                // then perform qualification on it in context.
                string stQualifiedTypeName = VisuUtilities.QualifiedTypeTextCreator.GetQualifiedTypeText(
                    type, identInfo[0].Signature,
                    preCompileContext, preCompileContext,
                    APEnvironment.LanguageModelMgr.CreateScanner("", false, false, false, false), sNamespace);
                IScanner scanner =
                    APEnvironment.LanguageModelMgr.CreateScanner(stQualifiedTypeName, false, false, false, false);
                IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);
                type = parser.ParseTypeDeclaration();
            }
        }

        /// <summary>
        /// Matches all interface variables of the visualization object, ignoring case; the first
        /// match's declared type text is parsed. Returns null when nothing matches.
        /// </summary>
        private IType DetermineVisuParameter(string sVariable, VisualizationContext context)
        {
            IType type = null;
            IVisualObject vo =
                (IVisualObject)APEnvironment.ObjectMgr.GetObjectToRead(context.VisualizationProjectHandle,
                    context.VisualizationObjectGuid).Object;
            IVisualInterfaceService2 visuInterface = APEnvironment.CreateVisualInterfaceService();
            visuInterface.Initialize(vo);
            IVisualInterfaceVariable[] variables = visuInterface.GetVariables(GetVariablesRequest.All);
            bool bFound = false;
            int nCount = 0;
            if (variables != null && variables.Length > 0)
            {
                string compVar = sVariable.ToUpperInvariant();
                while (!bFound && nCount < variables.Length)
                {
                    if (compVar.Equals((variables[nCount].Name).ToUpperInvariant()))
                    {
                        bFound = true;
                    }
                    else
                    {
                        nCount++;
                    }
                }
            }

            if (bFound)
            {
                IScanner scanner =
                    APEnvironment.LanguageModelMgr.CreateScanner(variables[nCount].Type, false, false, false, false);
                IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);
                type = parser.ParseTypeDeclaration();
            }

            return type;
        }

        /// <summary>
        /// Splits at the first dot: "param.member.sub" looks up parameter "param" and member path
        /// "MEMBER.SUB", upper-cased. Returns null with no dot, a dot at index 0, or no parameter,
        /// signature or member found.
        /// </summary>
        private IType DetermineVisuParameterComponent(string sVariable, VisualizationContext context)
        {
            int iPos = sVariable.IndexOf('.');
            if (iPos > 0)
            {
                string stCompStruct = sVariable.Substring(iPos + 1).ToUpperInvariant();
                sVariable = sVariable.Substring(0, iPos);

                var typeFromCompile = this.DetermineVisuParameter(sVariable,context);

                var plmc2 = DerivePrecompileContext(context);

                ISignature[] signatures = null;

                if(typeFromCompile!=null)
                {
                    
                    IScanner scan = APEnvironment.LanguageModelMgr.CreateScanner(typeFromCompile.ToString(), false, false, false, false);
                    IExpression expr = APEnvironment.LanguageModelMgr.CreateParser(scan).ParseOperand();

                    // we may not use plmc2 for this job. There might be multiple types in there with the same name found in different namespaces in this project and it's library dependecies. However, typenames in datapool are qualified, and we check global scope dependencies here. So we have to use be the context of the root namespace when we search signatures to the typename string
                    IPrecompileScope globalScope = plmc2.CreatePrecompileScope(System.Guid.Empty);

                    IPrecompileScope5 scope = null;
                    ISignature typeSign = null;

                    // The global lookup comes first. On failure, the root precompile context is
                    // searched by type name and its first signature is used.
                    typeSign = ((IPrecompileScope3)globalScope).FindSignatureGlobal(expr);

                    if (typeSign != null)
                    {
                        signatures = new ISignature[1];
                        signatures[0] = typeSign;
                        scope = globalScope.NewLocalScope(typeSign) as IPrecompileScope5;
                    }
                    else
                    {
                        // Irgendwo muss es aber passiert sein. dann müssen wir nicht die globale Signatur suchen
                        // jedoch hängt Analyse an dieser Stelle nicht von SPHASE ab
                        // so lese ich wenigstens den Typ aus der Signatur. nun suche ich die Signatur
                        // wir brauchen ein spezielles Scope um die Struktur anzusprechen
                        plmc2 = APEnvironment.LanguageModelMgr.GetPrecompileContext(System.Guid.Empty);
                        signatures = plmc2.FindSignature(typeFromCompile.ToString());
                        if (signatures != null && signatures.Length > 0)
                        {
                            scope = plmc2.CreatePrecompileScope(signatures[0].ObjectGuid) as IPrecompileScope5;
                        }
                    }

                    if (scope != null)
                    {
                        IIdentifierInfo[] infos = scope.GetIdentifierInfo(stCompStruct);

                        if (infos != null && infos.Length > 0)
                        {
                            // Only the first identifier info is used when several match.
                            return infos[0].Type;
                        }
                    }
                }
            }

            return null;
        }



        /// <summary>
        /// A visualization in a project other than the primary one uses that project's library
        /// context. Without a primary project, or when that context is missing, the application
        /// context is used.
        /// </summary>
        private static IPreCompileContext DerivePrecompileContext(VisualizationContext context)
        {
            Debug.Assert(context != null, "context != null");
            var lmMgr = APEnvironment.LanguageModelMgr;
            IPreCompileContext plmc2;
            IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(context.VisualizationProjectHandle);
            IProject PrimaryProject = APEnvironment.Engine.Projects.PrimaryProject;

            if (PrimaryProject != null && context.VisualizationProjectHandle != PrimaryProject.Handle)
            {
                if (project != null)
                {
                    plmc2 = lmMgr.GetLibraryPrecompileContext(project.Id);
                    if (plmc2 != null)
                    {
                        return plmc2;
                    }
                }
            }

            return lmMgr.GetPrecompileContext(context.ApplicationGuid);
        }


        /// <summary>
        /// Names are upper-cased before comparing, so stVariableName must already be upper-case to
        /// match. The first match wins; null if none.
        /// </summary>
        private IVariable SearchVariable(IVariable[] variables, string stVariableName)
        {
            IVariable retVar = null;
            if(variables != null && variables.Length > 0)
            {
                bool bFound = false;
                int nIndex = 0;
                while(!bFound && nIndex < variables.Length)
                {
                    if (variables[nIndex].Name.ToUpperInvariant().Equals(stVariableName))
                    {
                        bFound = true;
                        retVar = variables[nIndex];
                    }
                    else
                    {
                        ++nIndex;
                    }
                }
            }

            return retVar;
        }
        
    }
}
