using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.MessageStorage;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace PELTELOR.ElreVia.StaticAnalysisManager
{
    /// <summary>
    /// Statische Analyse
    /// </summary>
    internal abstract class Common
    {
        /// <summary>
        /// GUID für die Struktursicht POUs
        /// </summary>
        public static readonly Guid GUID_SVPOUS = new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");

        /// <summary>
        /// GUID der Struktursicht Geräte
        /// </summary>
        public static readonly Guid GUID_SVDEVICES = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");

        /// <summary>
        /// GUID des Participators in der Prof. Version.
        /// </summary>
        private static readonly Guid GUID_SAN_PARTICIPANT = new Guid("{5FEF22A4-BEBE-4BD6-A35E-DD646E25E9B4}");

        /// <summary>
        /// The static analysis message key
        /// </summary>
        public static readonly string STATIC_ANALYSIS_MESSAGE_KEY = "StaticAnalysisMessage";

        internal static string ICON_STATIC_ANALYSIS = "StaticAnalysisSmall";
        internal static string ICON_STATIC_ANALYSIS_LIGHT = "StaticAnalysisLightSmall";

        /// <summary>
        /// The static analysis utilities
        /// </summary>
        private static StaticAnalysisUtilities s_utils = new StaticAnalysisUtilities();

        public static StaticAnalysisUtilities Utils
        {
            get { return s_utils; }
        }

        /// <summary>
        /// Bereinigt das LMM und löscht die letzten Nachrichten
        /// </summary>
        public static void CleanActiveApplication()
        {
            Guid guidActiveApp = ActiveApplicationGuid;
            LMM.ForceRebuildAll(guidActiveApp);
            LMM.ClearDownloadContext(guidActiveApp);
            SAM.ClearMessages();
        }

        /// <summary>
        /// Ermittelt die aktive Application in dem primären Projekt
        /// </summary>
        /// <returns>Die Guid der Application</returns>
        public static Guid ActiveApplicationGuid
        {
            get
            {
                try { return APEnvironment.Engine.Projects.PrimaryProject?.ActiveApplication ?? Guid.Empty; }
                catch { return Guid.Empty; }
            }
        }

        private static Version s_SanProfessionalVersion;
        private static bool s_bSanProfessionalVersionDetermined = false;

        internal static Version StaticAnalysisProfessionalVersion
        {
            get
            {
                if (!s_bSanProfessionalVersionDetermined)
                {
                    foreach (IStaticAnalysisParticipator participant in APEnvironment.StaticAnalysisParticipators)
                    {
                        object[] arrGuidAttribute = participant.GetType().GetCustomAttributes(typeof(TypeGuidAttribute), false);

                        if ((1 == arrGuidAttribute.Length) && (arrGuidAttribute[0] is TypeGuidAttribute))
                        {
                            Guid guidPart = ((TypeGuidAttribute)arrGuidAttribute[0]).Guid;

                            if (GUID_SAN_PARTICIPANT == guidPart)
                            {
                                s_SanProfessionalVersion = Assembly.GetAssembly(participant.GetType())?.GetName()?.Version;
                                break;
                            }
                        }
                    }

                    if (s_SanProfessionalVersion == null)
                    {
                        s_SanProfessionalVersion = new Version(0, 0);
                    }
                    s_bSanProfessionalVersionDetermined = true;
                }

                return s_SanProfessionalVersion;
            }
        }

        /// <summary>
        /// Prüft, ob das aktuelle Projekt eine Bibliothek ist
        /// </summary>
        /// <param name="project">Das Projekt, welches geprüft wird.</param>
        /// <returns>True, falls das Projekt eine Bibliothek ist</returns>
        public static bool IsLibrary(IProject project)
        {
            return (string.Equals(Path.GetExtension(APEnvironment.Engine.Projects.PrimaryProject.Path), ".library", StringComparison.OrdinalIgnoreCase));
        }

        internal static bool IsLibraryConsideringStaticAnalysisProfessionalVersion(IProject project)
        {
            Version minVersionNewAdvancedSAN = new Version(4, 3, 0, 0);
            if (minVersionNewAdvancedSAN <= StaticAnalysisProfessionalVersion)
            {
                return false;
            }

            return IsLibrary(project);
        }

        /// <summary>
        /// Ermittelt ob eine Signatur aus einer Bibliothek stammt.
        /// </summary>
        /// <param name="sign">Die Signatur</param>
        /// <returns>True, falls es eine Bibliothekssignatur ist, andernfalls false.</returns>
        public static bool IsLibrarySignature(ISignature sign)
        {
            return (!string.IsNullOrEmpty(sign.LibraryPath));
        }

        /// <summary>
        /// Anzahl der Applications im LMM
        /// </summary>
        /// <returns>Die Anzahl.</returns>
        public static int GetApplicationCount()
        {
            int nCount = 0;
            foreach (IPreCompileContext pcon in LMM.PrecompileContexts)
            {
                if (pcon.ApplicationGuid != Guid.Empty)
                {
                    nCount++;
                }
            }
            return nCount;
        }

        /// <summary>
        /// Ermittelt den CompiledPOU für eine Signatur.
        /// </summary>
        /// <param name="sign">Die Signatur.</param>
        /// <param name="comcon">Der Kontext.</param>
        /// <returns>Der CompiledPOU</returns>
        public static ICompiledPOU GetCompiledPOU(ISignature sign, ICompileContext comcon)
        {
            if (sign.POUType == Operator.ActionContainer)
            {
                sign = sign.GetSubSignature("__MAIN");
            }
            return comcon.GetCompiledPOUById(sign.Id);
        }

        /// <summary>
        /// Ermittelt eine Signatur anhand der Id. Falls es __MAIN Signaturen sind, wird die Parent Signatur zurückgegeben.
        /// </summary>
        /// <param name="nSignatureId">Die Signatur Id.</param>
        /// <param name="scope">Der Scope</param>
        /// <returns>Die Signatur.</returns>
        public static ISignature GetSignatureById(int nSignatureId, IScope scope)
        {
            ISignature sign = scope[nSignatureId];
            if (sign == null)
            {
                return null;
            }
            else if (sign.Name == "__MAIN")
            {
                return scope[sign.ParentSignatureId];
            }
            return sign;
        }

        /// <summary>
        /// Ermittelt die Signatur für einen Typen
        /// </summary>
        /// <param name="type">Der Typ.</param>
        /// <param name="scope">Der Scope</param>
        /// <returns>Die Signatur</returns>
        public static ISignature GetSignature(ICompiledType type, IScope scope)
        {
            if (type == null)
            {
                return null;
            }
            if (type.Class == TypeClass.Userdef)
            {
                return GetSignatureById((type as IUserdefType).SignatureId, scope);
            }
            return null;
        }

        /// <summary>
        /// Ermittelt die Signatur zu einem Ausdruck
        /// </summary>
        /// <param name="expr">Der Ausdruck</param>
        /// <param name="scope"></param>
        /// <returns>Die Signatur oder null</returns>
        public static ISignature GetSignature(IExpression expr, IScope scope)
        {
            IExpression3 expr3 = expr as IExpression3;
            if (expr3 != null)
            {
                return expr3.GetSignature(scope);
            }
            return null;
        }

        /// <summary>
        /// Fügt eine Statische Analyse Fehlermeldungen hinzu.
        /// Beachtet Regeln.
        /// </summary>
        /// <param name="rule">Die Regel.</param>
        /// <param name="position">Die Position.</param>
        /// <param name="stError">Der Fehlermeldung.</param>
        /// <param name="alDisabledIds">Die Ids, welche deaktiviert sind.</param>
        public static void AddError(StaticAnalysisRule rule, ISourcePosition position, string stError,
            ICollection<uint> alDisabledIds)
        {
            if (!rule.Active)
            {
                return;
            }
            else
            {
                if (alDisabledIds != null)
                {
                    if (alDisabledIds.Contains(rule.Id) || alDisabledIds.Contains(0))
                    {
                        return;
                    }
                }
            }

            SAM.AddError(rule, position, stError);
        }

        /// <summary>
        /// Fügt einen internen SAM-Fehler ein.
        /// </summary>
        /// <param name="stError"></param>
        public static void AddInternalError(string stError)
        {
            SAM.AddError(stError, Severity.Error, null, false);
        }

        /// <summary>
        /// Fügt eine Statische Analys Information hinzu.
        /// </summary>
        /// <param name="stMessage"></param>
        /// <param name="bShowIcon"></param>
        public static void AddMessage(string stMessage, bool bShowIcon)
        {
            SAM.AddError(stMessage, Severity.Text, null, bShowIcon);
        }

        /// <summary>
        /// Ob die maximale Anzahl von Fehlern erreicht ist.
        /// Optimierung, um HUGE Applications zu meckern.
        /// </summary>
        public static bool MaxErrorsReached
        {
            get
            {
                if (SAM.ErrorCount + SAM.WarningCount > c_MessageLimit)
                {
                    SAM.AddError(
                        string.Format(PELTELOR.ElreVia.StaticAnalysisManager.Strings.MessageLimitExceeded, c_MessageLimit),
                        Severity.Text, null, true);
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Ermittelt die Projekt-Handle.
        /// </summary>
        /// <returns>Die Projekt-Handle</returns>
        public static int PrimaryProjectHandle
        {
            get
            {
                IProject project = APEnvironment.Engine.Projects.PrimaryProject;
                if (project != null)
                {
                    return project.Handle;
                }
                return -1;
            }
        }

        /// <summary>
        /// Ermittelt ein Projekt anhand der LibraryId.
        /// </summary>
        /// <param name="stLibraryId">Die Id der Bibliothek.</param>
        /// <returns>Wenn Bibliothek geladen ist, wird das Projekt zurück gegeben.</returns>
        public static IProject GetProjectByLibraryId(string stLibraryId)
        {
            foreach (IProject project in APEnvironment.Engine.Projects.Projects)
            {
                if (string.Compare(project.Id, stLibraryId, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return project;
                }
            }
            return null;
        }

        /// <summary>
        /// Ermittelt eine Signatur-Icon. POU-Objekte erhalten POU-Icons, Actions, Propertys Methods und Propertys in Interfaces etc..
        /// </summary>
        /// <param name="sign">Die Signatur.</param>
        /// <returns>Das Icon zur Signatur oder null.</returns>
        public static Icon GetIcon(ISignature sign)
        {
            int nHandle;
            try
            {
                nHandle = -1;
                if (IsLibrarySignature(sign))
                {
                    IProject projectLib = GetProjectByLibraryId(sign.LibraryPath);
                    if (projectLib != null)
                    {
                        nHandle = projectLib.Handle;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    nHandle = PrimaryProjectHandle;
                }

                // ObjectGuid ist null bei PROGRAM1.__MAIN.var_temp
                Guid objectGuid = sign.ObjectGuid;
                if (!APEnvironment.ObjectMgr.ExistsObject(nHandle, objectGuid))
                {
                    return null;
                }
                IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nHandle, objectGuid);
                Icon icon = APEnvironment.Engine.Frame.GetIconForObject(metaObject, false);
                if (icon == null)
                {
                    icon = APEnvironment.Engine.Frame.GetIconForObject(metaObject, true);
                }
                return icon;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Prüft, ob die Signatur eine Action ist
        /// </summary>
        /// <param name="sign">Die Signatur</param>
        /// <returns>True, falls es eine Action ist.</returns>
        public static bool IsAction(ISignature sign)
        {
            if (sign.POUType == Operator.FBAction && sign.GetFlag(SignatureFlag.POU_ACTIONIMPLEMENTATION))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Prüft, ob eine Property ist.
        /// </summary>
        /// <param name="sign">Die Signatur</param>
        /// <returns>True, falls Property.</returns>
        public static bool IsProperty(ISignature sign)
        {
            return sign.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY);
        }

        internal static bool IsInitPOU(ICompiledPOU cpou)
        {
            if ((cpou.Name == "FB_INIT") ||
                (cpou.Name == "__VFINIT") ||
                (cpou.Name.EndsWith("__GVL__INIT")))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Prüft, ob eine Transition ist.
        /// </summary>
        /// <param name="sign">Die Signatur</param>
        /// <returns>True, falls Transition.</returns>
        public static bool IsTransition(ISignature sign)
        {
            return sign.HasAttribute(CompileAttributes.ATTRIBUTE_TRANSITION);
        }

        /// <summary>
        /// Prüft, ob es eine Stackvariable ist.
        /// </summary>
        /// <param name="sign">Die Signatur.</param>
        /// <param name="var">Die Variable.</param>
        /// <returns>True, falls es eine Stackvariable ist.</returns>
        internal static bool IsStackVariable(ISignature sign, IVariable var)
        {
            return var.GetFlag(VarFlag.SemTemp)
                || var.GetFlag(VarFlag.Temp)
                || (var.GetFlag(VarFlag.Input)
                && (sign.POUType == Operator.Function || sign.POUType == Operator.FBAction));
        }

        /// <summary>
        /// Ermittelt die Variable zu einer Eigenschaft.
        /// </summary>
        /// <param name="sign">Die Signatur, welche die Eigenschaft darstellt.</param>
        /// <returns>Die Variable.</returns>
        public static IVariable GetPropertyVariable(ISignature sign)
        {
            if (!IsProperty(sign))
            {
                return null;
            }
            foreach (IVariable v in sign.All)
            {
                string stGetProperty = "__GET" + v.Name;
                string stSetProperty = "__SET" + v.Name;
                if ((stGetProperty == sign.Name) || (stSetProperty == sign.Name))
                {
                    return v;
                }
            }
            return null;
        }

        /// <summary>
        /// Prüft, ob das Objekt in einem Pool ist.
        /// </summary>
        /// <param name="objectGuid">Die Guid des Objekte.</param>
        /// <returns>True, falls es im Pool ist.</returns>
        public static bool IsPoolObject(Guid objectGuid)
        {
            if (!APEnvironment.ObjectMgr.ExistsObject(PrimaryProjectHandle, objectGuid))
            {
                return false;
            }
            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(PrimaryProjectHandle, objectGuid);
            if (stub == null)
            {
                return false;
            }
            Guid guidParent = stub.ParentObjectGuid;
            while (guidParent != Guid.Empty)
            {
                IMetaObjectStub stubParent = APEnvironment.ObjectMgr.GetMetaObjectStub(PrimaryProjectHandle, guidParent);
                if (stubParent == null)
                {
                    return false;
                }

                // Wenn unterhalb einer Applikation
                if (typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(stubParent.ObjectType))
                {
                    return false;
                }
                guidParent = stubParent.ParentObjectGuid;
            }
            return true;
        }

        /// <summary>
        /// Überprüft, ob in einer POU Initialisierungscode für die Variable sinnvoll ist.
        /// Auch für in/out, etc.
        /// </summary>
        /// <param name="sign">Die Signatur, welche zu var gehört.</param>
        /// <param name="var">Die Variable, welche überprüft wird</param>
        /// <returns>True, falls es Initialisierungscode geben kann.</returns>
        public static bool HasInitCode(ISignature sign, IVariable var)
        {
            // Variablen mit Pragma no_init werden ignoriert
            if (var.HasAttribute("no_init"))
            {
                return false;
            }

            if (var.GetFlag(VarFlag.SemTemp))
            {
                return true;
            }
            if (var.GetFlag(VarFlag.Inout))
            {
                return true;
            }
            if (var.GetFlag(VarFlag.Temp) || var.GetFlag(VarFlag.Input))
            {
                if (!var.GetFlag(VarFlag.External) && !var.GetFlag(VarFlag.Retain)
                    && !var.GetFlag(VarFlag.Persistent) && !var.GetFlag(VarFlag.Constant))
                {
                    return true;
                }
            }
            if (sign.POUType == Operator.Function || sign.POUType == Operator.FBAction)
            {
                if (var.GetFlag(VarFlag.Output))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Ermittelt, ob die POU einen Rückgabewert hat
        /// </summary>
        /// <param name="scope"></param>
        /// <param name="sign">Die Signatur.</param>
        /// <returns>True, falls die POU einen Rückgabewert.</returns>
        public static bool HasReturnValue(IScope scope, ISignature sign)
        {
            if (sign.POUType == Operator.Function ||
                (sign.POUType == Operator.FBAction && !sign.GetFlag(SignatureFlag.POU_ACTIONIMPLEMENTATION)))
            {
                bool bProperty = false;

                if (sign.POUType == Operator.FBAction &&
                    !sign.GetFlag(SignatureFlag.POU_ACTIONIMPLEMENTATION) &&
                    sign.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY) ||
                    sign.Name.StartsWith("__SET"))
                {
                    bProperty = true;
                }

                if (!IsInterfaceMethod(scope, sign) && !bProperty)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Ermittelt die Variable, welche den Rückgabewert darstellt.
        /// </summary>
        /// <param name="sign">Die Signatur.</param>
        /// <returns>Die Variable oder null.</returns>
        public static IVariable GetReturnVariable(ISignature sign)
        {
            if (sign.POUType == Operator.Function ||
                (sign.POUType == Operator.FBAction && !sign.GetFlag(SignatureFlag.POU_ACTIONIMPLEMENTATION)))
            {
                foreach (IVariable var in sign.AllOutputs)
                {
                    if (var.GetFlag(VarFlag.Output) && var.Name == sign.Name)
                    {
                        return var;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Ermittelt den qualifizierten Signaturnamen mit Punktoperatoren.
        /// </summary>
        /// <param name="sign">Die Signatur.</param>
        /// <param name="scope">Der Scope.</param>
        /// <returns>Der voll qualifizierte Name.</returns>
        public static string GetQualifiedSignatureName(ISignature sign, IScope scope)
        {
            ISignature signParent = GetSignatureById(sign.ParentSignatureId, scope);
            if (signParent != null)
            {
                // POU kann auch ein Punktoperator im Inneren enthalten.
                string stSignName = sign.OrgName;
                if (IsProperty(sign))
                {
                    if (stSignName.StartsWith("__get"))
                    {
                        stSignName = stSignName.Replace("__get", "");
                        if (!IsTransition(sign))
                        {
                            stSignName += ".Get";
                        }
                    }
                    if (stSignName.StartsWith("__set"))
                    {
                        stSignName = stSignName.Replace("__set", "");
                        if (!IsTransition(sign))
                        {
                            stSignName += ".Set";
                        }
                    }
                }

                return signParent.OrgName + "." + stSignName;
            }
            return sign.OrgName;
        }

        /// <summary>
        /// Prüft, ob es eine Methode in einem Interface ist.
        /// </summary>
        /// <param name="scope">Der Scope.</param>
        /// <param name="sign">Die Signatur.</param>
        /// <returns>True, falls es die Methode ist.</returns>
        public static bool IsInterfaceMethod(IScope scope, ISignature sign)
        {
            if (sign.ParentSignatureId == -1)
            {
                return false;
            }

            ISignature signParent = GetSignatureById(sign.ParentSignatureId, scope);
            if (signParent != null && signParent.POUType == Operator.Interface)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Überprüft die eingegebenen Prefixes
        /// </summary>
        /// <param name="stText"></param>
        /// <returns></returns>
        public static bool CheckPrefixes(string stText)
        {
            if (!stText.StartsWith("@"))
            {
		        string[] arrTexts = stText.Split(new char[] { ',' });
		        if (arrTexts.Length == 1 && string.IsNullOrEmpty(arrTexts[0]))
		        {
			        return true;
		        }
		        foreach (string s in arrTexts)
		        {
			        if (string.IsNullOrEmpty(s))
			        {
				        return false;
			        }		
			        else if (!CheckPrefix(s))
			        {
				        return false;
			        }
		        }
            }

            return true;
        }

        private static bool CheckPrefix(string stText)
        {
            IScanner newScanner = LMM.CreateScanner("", false, false, false, false);
            newScanner.Initialize(stText);
            IToken tokenIdentifer;
            if (newScanner.GetNext(out tokenIdentifer) == TokenType.None)
            {
                return true;
            }        

            if (newScanner.GetNext(out tokenIdentifer) != TokenType.None)
            {
                return false;
            }        
            return true;
        }


        /// <summary>
        /// Ermittelt eine SVN zu einer Signatur
        /// </summary>
        /// <param name="signature">Die Signatur</param>
        /// <returns>Die SVN</returns>
        public static ISVNode GetSVNode(ISignature signature)
        {
            ISVNode ret = null;
            ret = GetSVNode(signature.ObjectGuid);
            if (ret == null)
            {
                ret = GetSVNode(signature.MessageGuid);
            }
            return ret;
        }

        private static ISVNode GetSVNode(Guid objectGuid)
        {
            IStructuredView sv = APEnvironment.ObjectMgr.GetStructuredView(PrimaryProjectHandle, GUID_SVDEVICES);
            if (sv == null)
            {
                return null;
            }
            ISVNode svRet = sv.GetNode(objectGuid);
            if (svRet != null)
            {
                ISVNode svParent = svRet;
                while ((svParent = svParent.Parent) != null)
                {
                    if (svParent.IsFolder)
                    {
                        return svRet;
                    }
                }
            }

            sv = APEnvironment.ObjectMgr.GetStructuredView(PrimaryProjectHandle, GUID_SVPOUS);
            if (sv == null)
            {
                return null;
            }
            ISVNode svRetPou = sv.GetNode(objectGuid);
            if (svRetPou != null)
            {
                ISVNode svParent = svRetPou;
                while ((svParent = svParent.Parent) != null)
                {
                    if (svParent.IsFolder)
                    {
                        return svRetPou;
                    }
                }
            }

            if (svRet == null)
            {
                return svRetPou;
            }
            return svRet;
        }

        /// <summary>
        /// Erzeugt aus einer Signatur die SourcePosition.
        /// </summary>
        /// <param name="sign">Die Signatur</param>
        /// <returns>Die SourcePosition</returns>
        public static SourcePosition CreatePosition(ISignature sign)
        {
            Guid guid = sign.MessageGuid; 
            if (guid == Guid.Empty)
                guid = sign.ObjectGuid;

            return new SourcePosition(PrimaryProjectHandle, guid);
        }

        /// <summary>
        /// Erzeugt die SourcePosition zu einer Variable.
        /// </summary>
        /// <param name="sign">Die Signatur</param>
        /// <param name="var">Die Variable</param>
        /// <param name="scope">Der Scope</param>
        /// <returns>Die SourcePosition</returns>
        public static SourcePosition CreatePosition(ISignature sign, IVariable var, IScope scope)
        {
            if (sign == null || var == null)            
            {
                return new SourcePosition(PrimaryProjectHandle, Guid.Empty);
            }
            if (sign.Name == "__MAIN")
            {
                sign = scope[sign.ParentSignatureId];
                if (sign == null)
                {
                    return new SourcePosition(PrimaryProjectHandle, Guid.Empty);
                }

                var = sign[var.OrgName];
                if (var == null)
                {
                    return CreatePosition(sign);
                }
            }

            Guid guid = sign.MessageGuid;
            if (guid == Guid.Empty)
                guid = sign.ObjectGuid;

            return CreatePosition(guid, var.SourcePosition);
        }

        /// <summary>
        /// Erzeugt eine SourcePosition.
        /// </summary>
        /// <param name="guid">Die Objekt-guid</param>
        /// <param name="pos">Die Position</param>
        /// <returns>Die SourcePosition</returns>
        public static SourcePosition CreatePosition(Guid guid, ISourcePosition pos)
        {
            if (pos == null)
            {
                return new SourcePosition(PrimaryProjectHandle, guid, 0, 0, 0, 0);
            }
            return new SourcePosition(PrimaryProjectHandle, guid, pos.Position,
                pos.PositionOffset, pos.PositionCombination, pos.Length);
        }

        /// <summary>
        /// Erzeugt eine SourcePosition.
        /// </summary>
        /// <param name="objectGuid">Die Objekt-guid</param>
        /// <param name="pos">Die Position</param>
        /// <param name="sLenght">Die Länge</param>
        /// <returns>Die SourcePosition</returns>
        public static SourcePosition CreatePosition(Guid objectGuid, ICodePosition pos, short sLenght)
        {
            if (pos == null)
            {
                return new SourcePosition(PrimaryProjectHandle, objectGuid, 0, 0, 0, 0);
            }
            return new SourcePosition(PrimaryProjectHandle, objectGuid, pos.EditorPosition, pos.PositionOffset, 0, sLenght);
        }

        /// <summary>
        /// Ermittelt die Message-Guid.
        /// </summary>
        /// <param name="sign">Die Signatur</param>
        /// <param name="cpou">Der compilierte POU.</param>
        /// <param name="scope"></param>
        /// <returns></returns>
        public static Guid GetMessageGuid(ISignature sign, ICompiledPOU cpou, IScope scope)
        {
            if (cpou != null && cpou is ICompiledPOU6 && ((cpou as ICompiledPOU6).MessageGuid != Guid.Empty))
            {
                return (cpou as ICompiledPOU6).MessageGuid;
            }
            else if (sign == null)
            {
                return Guid.Empty;
            }
            else if (sign.MessageGuid != Guid.Empty)
            {
                return sign.MessageGuid;
            }
            else if (sign.ObjectGuid != Guid.Empty)
            {
                return sign.ObjectGuid;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Ermittelt die SAM.
        /// </summary>
        public static StaticAnalysisManager SAM
        {
            get { return APEnvironment.StaticAnalysisMgr as StaticAnalysisManager; }
        }

        /// <summary>
        /// Ob die SAM lizensiert ist.
        /// </summary>
        public static bool bLicensed
        {
            get
            {
                return !SAM.bLightVersion;
            }
        }

        /// <summary>
        /// Maximale Anzahl der Meldungen, danach brechen Annotateure ab.
        /// </summary>
        private const int c_MessageLimit = 500;

        /// <summary>
        /// Der SignaturBuilder.
        /// </summary>
        private static ILanguageModelBuilder s_LMMBuilder;

        /// <summary>
        /// Der SignaturBuilder.
        /// </summary>
        public static ILanguageModelBuilder LMMBuilder
        {
            get
            {
                if (s_LMMBuilder == null)
                {
                    s_LMMBuilder = LMM.CreateLanguageModelBuilder();
                }
                return s_LMMBuilder;
            }
        }

        /// <summary>
        /// Der LanguageModelManager.
        /// </summary>
        public static ILanguageModelManager23 LMM
        {
            get { return APEnvironment.LanguageModelMgr; }
        }

        /// <summary>
        /// Vergleicht zwei Signaturen anhand der Sortierreihenfolge ihres POU-Typs.
        /// </summary>
        /// <param name="x">Die erste Signatur.</param>
        /// <param name="y">Die zweite Signatur.</param>
        /// <returns>1, -1 oder 0.</returns>
        public static int ComparePOUType(object x, object y)
        {
            int nKeyX = GetSortKey((x as ISignature).POUType);
            int nKeyY = GetSortKey((y as ISignature).POUType);

            if (nKeyX > nKeyY)
                return 1;
            else if (nKeyX < nKeyY)
                return -1;

            return 0;
        }

        private static int GetSortKey(Operator op)
        {
            switch (op)
            {
                case Operator.Function:
                    {
                        return 3;
                    }
                case Operator.ActionContainer:
                    {
                        return 4;
                    }
                case Operator.FB:
                    {
                        return 1;
                    }
                case Operator.Method:
                    {
                        return 2;
                    }
                case Operator.InterfaceMethod:
                    {
                        return 0;
                    }
                default:
                    {
                        return 5;
                    }
            }
        }

        internal static Icon GetIcon(string stIconName)
        {
            return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), string.Format("PELTELOR.ElreVia.StaticAnalysisManager.Resources.{0}.ico", stIconName));
        }
    }
}
