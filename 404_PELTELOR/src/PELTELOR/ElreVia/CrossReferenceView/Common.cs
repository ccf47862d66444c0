/*
 * Supports the cross reference and call tree views. It reads the current editor selection and
 * resolves it to a precompiled signature and variable, each identified by an integer precompile
 * id. It then sends the result to whichever of the two views is opened by the given view guid.
 * UpdateContextInformationForCurrentSelection drives that path: it uses the shared
 * SelectedElementTracker to skip automatic updates when the selection is unchanged,
 * VariableVisitor to build an instance path, and GetSearchEntriesToSearch to add property
 * implementations. Other static helpers list precompile contexts, devices and applications, build
 * dotted device and application prefixes, test the keyboard state and forward actions to the
 * engine's primary thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.BrowserCommands;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using System.Windows.Forms;
using System.Diagnostics;

namespace PELTELOR.ElreVia.CrossReferenceView
{
    [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Will be fixed with")]
    internal class Common
    {
        #region Contants (guids)

        /// <summary>
        /// Fixed guids exposed to other code for command categories and views; nothing inside this
        /// class reads them.
        /// </summary>
        public static readonly Guid GUID_BROWSINGCOMMANDCATEGORY = new Guid("{17416da3-1630-4ab1-b220-0325594825f3}");
        public static readonly Guid GUID_VIEWCOMMANDCATEGORY = new Guid("{7550CC92-8A35-4635-A6A8-7B1882215928}");
        public static readonly Guid GUID_CROSSREFERENCEVIEW= new Guid("{2DB0A98A-C05D-41c7-99E6-B6D97D45AF55}");
        public static readonly Guid GUID_CALLTREEVIEW = new Guid("{06AACA20-35B4-45C6-A564-394BB9445F4D}");

        #endregion Contants (guids)

        #region Public Stuff: User defined types (enums), members

        /// <summary>
        /// Column header texts in display order; each position must match the member of the same
        /// name in COLUMN_INDEXES, so reordering or inserting a header requires changing both
        /// together.
        /// </summary>
        internal static readonly string[] Columns = new string[]
        {
            Strings.Name, Strings.POU, Strings.Variable, Strings.Access, Strings.Context, Strings.Type,
            Strings.Address, Strings.Location, Strings.Object, Strings.Comment
        };

        /// <summary>
        /// Indexes into Columns: NAME is 0 and each following member counts up by one, so COMMENT
        /// is 9 and selects the tenth header.
        /// </summary>
        internal enum COLUMN_INDEXES : int
        {
            NAME = 0, POU, VARIABLE, ACCESS, CONTEXT, TYPE, ADDRESS, LOCATION, OBJECT, COMMENT
        }

        /// <summary>
        /// Header texts for the call tree; position 0 is the name column and position 1 the
        /// location column, as CALLTREE_COLUMN_INDICES fixes.
        /// </summary>
        internal static readonly string[] CallTree_Columns = new string[]
        {
            Strings.Name, Strings.Location
        };

        internal enum CALLTREE_COLUMN_INDICES : int
        {
            NAME = 0, LOCATION = 1
        }

        /// <summary>
        /// Collects a (signature id, variable id) pair for each variable that the precompile
        /// utilities report while walking an expression; GetInstances creates one, runs the walk
        /// and reads the pairs back.
        /// </summary>
        internal class VariableVisitor : IVariableVisitor
        {
            /// <summary>
            /// When true, every visited variable is resolved again by name in its scope instead of
            /// using the ids stored on the expression.
            /// </summary>
            private bool _needsTypification = false;
            /// <summary>
            /// Pairs in visiting order: Item1 is the signature's precompile id and Item2 the
            /// variable's; only pairs with both ids known are stored.
            /// </summary>
            private LList<Tuple<int, int>> _signVarTuples = new LList<Tuple<int, int>>();
            public VariableVisitor(bool needsTypification)
            {
                _needsTypification = needsTypification;
            }
            /// <summary>
            /// Returns an empty array when the expression or context is null, or when the
            /// registered precompile utilities do not support IPreCompileUtilities6; otherwise
            /// every variable in expr is visited against sign and precom.
            /// </summary>
            public static Tuple<int, int>[] GetInstances(ISignature4 sign, IExprement expr, IPreCompileContext9 precom, bool needsTypification, bool dropLastVar = true)
            {
                Tuple<int, int>[] result = new Tuple<int, int>[0];
                if (expr == null || precom == null) return result;
                var precomUtils = APEnvironment.LanguageModelUtilities.PreCompileUtils as PELTELOR.ElreVia.LanguageModelUtilities.IPreCompileUtilities6;
                if (precomUtils == null) return result;

                var vistor = new VariableVisitor(needsTypification);
                precomUtils.VisitAllVariables(vistor, sign, precom, expr);
                // The last collected pair is left out: with pairs [p1, p2, p3] the result is [p1,
                // p2]; with none collected Take receives -1 and yields an empty array.
                return vistor.Instances.Take(vistor.Instances.Count() - 1).ToArray();
            }
            /// <summary>
            /// Lazily yields the stored pairs; Count() and Take in GetInstances each enumerate them
            /// afresh.
            /// </summary>
            public IEnumerable<Tuple<int, int>> Instances
            {
                get
                {
                    foreach (var v in _signVarTuples)
                    {
                        yield return v;
                    }
                }
            }

            /// <summary>
            /// Determines the pair for one variable occurrence; the access flag is not used here.
            /// </summary>
            public void visit(IVariableExpression variable, AccessFlag access, IPrecompileScope5 scope)
            {
                int varID = -1;
                int sigID = -1;

                var varExpr = variable as IVariableExpression3;
                // Falls back to a name lookup when typification is requested or when the
                // expression carries -1 for both ids. If the variable is not an
                // IVariableExpression3 and typification is off, neither branch runs and nothing is
                // recorded.
                if (_needsTypification || (varExpr != null && varExpr.PrecompileSignatureId == -1 && varExpr.PrecompileVariableId == -1))
                {
                    // typification (needed if the predications where executed by precom or component scope, not by project complete visitor) to get the id of the variable:
                    if (scope.FindDeclaration(variable.Name, out var foundVar, out var foundSign, out _) && foundSign != null && foundSign is ISignature6 && foundVar != null && foundVar is IVariable4)
                    {
                        // Ids are taken only when the found signature and variable support the
                        // interfaces that expose PrecompileId; otherwise both stay -1.
                        sigID = (foundSign as ISignature6).PrecompileId;
                        varID = (foundVar as IVariable4).PrecompileId;
                    }
                }
                else if (varExpr != null)
                {
                    sigID = varExpr.PrecompileSignatureId;
                    varID = varExpr.PrecompileVariableId;
                }

                // An occurrence with either id still -1 is dropped, so the list holds only fully
                // resolved pairs.
                if (sigID != -1 && varID != -1)
                {
                    _signVarTuples.Add(new Tuple<int, int>(sigID, varID));
                }
            }
        };

        #endregion Public Stuff: User defined types (enums), members

        #region Private stuff: Constants and Methods

        /// <summary>
        /// AnyKeyDown skips this many leading entries of the key state table; in Win32 virtual-key
        /// numbering these include the mouse buttons, so a pressed mouse button does not count as a
        /// key.
        /// </summary>
        private const int MOUSE_STATES = 8;
        /// <summary>
        /// In each state byte the high bit is set while that key is held down.
        /// </summary>
        private const byte KEY_PRESS_MASK = 0x80;
        /// <summary>
        /// GetKeyboardState writes one byte per virtual-key code, 256 in all.
        /// </summary>
        private const int KEY_STATE_BUFFER_SIZE = 256;

        [DllImport("user32.dll", EntryPoint = "GetKeyboardState", SetLastError = true)]
        private static extern bool NativeGetKeyboardState([Out] byte[] keyStates);

        /// <summary>
        /// Reports whether any key after the skipped leading entries is currently held. If the
        /// native call throws, the result is true. If the call returns false without throwing, no
        /// byte gets set and the result is false.
        /// </summary>
        internal static bool AnyKeyDown()
        {
            byte[] keyStates = new byte[KEY_STATE_BUFFER_SIZE];
            // Call GetKeyboardState to retrieve the current state of all keys.
            try
            {
                // The native call runs in every build; only its result is checked by
                // Debug.Assert, which the compiler removes from release builds.
                bool gotState = NativeGetKeyboardState(keyStates);
                Debug.Assert(gotState);
            }
            catch
            {
                return true;
            }
            // Example: a state byte of 0x81 counts as pressed, while 0x01, which has only the low
            // toggle bit set, does not.
            return keyStates.Skip(MOUSE_STATES).Any(s => ((s & KEY_PRESS_MASK) != 0));
        }

        /// <summary>
        /// Lazily yields nothing when there is no primary project. Otherwise it first yields the
        /// contexts from AllPreCompileContexts(true, false), then the library contexts whose code
        /// is part of the project rather than a compiled library.
        /// </summary>
        internal static IEnumerable<IPreCompileContext> GetPrecompileContexts()
        {
            if (null != APEnvironment.Engine.Projects.PrimaryProject)
            {
                // active primary project's contexts:
                foreach (IPreCompileContext ctx in APEnvironment.LanguageModelMgr.AllPreCompileContexts(true, false))
                {
                    yield return ctx;
                }

                // in project included library precom contexts:
                IPreCompileContext[] libraryArray = APEnvironment.LanguageModelMgr.LibraryContexts;
                foreach (IPreCompileContext library in libraryArray)
                {
                    // Only the first signature of a library decides the whole library; a library
                    // with no signatures, or whose first signature is not an ISignature6, is
                    // skipped.
                    ISignature[] signatures = library.AllSignatures;
                    if (null != signatures && signatures.Length > 0)
                    {
                        ISignature6 sig6 = signatures[0] as ISignature6;
                        if (null != sig6)
                        {
                            if (!sig6.IsCompiledLibraryObject)
                            { // this is a in project included library
                                yield return library;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves expression text in the scope of objectGuid to signature and variable pairs.
        /// Returns null, not an empty sequence, when no IPrecompileScope5 is created or the scope
        /// returns no info, so callers must test for null.
        /// </summary>
        internal static IEnumerable<Tuple<ISignature6, IVariable4>> GetSymbolsForString(IPreCompileContext precom, Guid objectGuid, string expression)
        {
            var scope = precom.CreatePrecompileScope(objectGuid) as IPrecompileScope5;
            if (scope == null)
                return null;
            IEnumerable<IIdentifierInfo> infos = scope.GetIdentifierInfo(expression);
            if (infos == null)
                return null;
            // Drops infos whose signature is not an ISignature6, or whose variable exists but is
            // not an IVariable4; Item2 is null when the identifier named a signature alone. The
            // sequence is evaluated lazily when enumerated.
            return infos.Where(info => info.Signature is ISignature6 && (info.Variable == null || info.Variable is IVariable4))
                   .Select(info => new Tuple<ISignature6, IVariable4>(info.Signature as ISignature6, info.Variable as IVariable4));
        }

        /// <summary>
        /// get the fully qualified prefix of a given guid
        /// </summary>
        /// <param name="gdChildObject"></param>
        /// <returns></returns>
        private static string GetDeviceApplicationPrefix(Guid gdChildObject)
        {
            // Returns an empty prefix when there is no primary project or when the project handle
            // is -1.
            if (APEnvironment.Engine.Projects?.PrimaryProject == null)
                return string.Empty;
            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            if (-1 == nProjectHandle)
                return string.Empty;

            // Application objects that own the child; when there are none, the fixed pool prefix
            // is returned instead of a device path.
            var apps = APEnvironment.ObjectMgrUtilities.FindOwningObjects(nProjectHandle, gdChildObject, typeof(IApplicationObject));
            if (!apps.Any())
            {
                // obj belongs to the POOL:
                return "__POOL" + ".";
            }

            // look for the device having that application, NOT the direct parent, 
            // because possibly, the application of the POU/DUT/GVL is hereditary:
            IMetaObjectStub mosDevice = APEnvironment.ObjectMgrUtilities.FindOwningObject(nProjectHandle, gdChildObject, typeof(IDeviceObject));

            // objects without an owning device (e.g. libraries in the repository) get no prefix
            if (null == mosDevice)
                return string.Empty;

            // The prefix is the device name followed by the applications in reverse list order,
            // each ending with a dot: device D with apps [A1, A2] gives "D.A2.A1.".
            LStringBuilder sbPrefix = new LStringBuilder();

            // device first:
            sbPrefix.Append(mosDevice.Name + ".");

            // then apps
            for (int i = apps.Count - 1; 0 <= i; i--)
            {
                IMetaObjectStub mosApp = apps[i];
                string stAppName = mosApp.Name;
                sbPrefix.Append(stAppName + ".");
            }
            return sbPrefix.ToString();
        }

        /// <summary>
        /// Reads the editor selection, turns it into a signature id and a variable id, and shows
        /// the matching result in the view opened for guidOfView. When auto is true, nothing
        /// happens if the tracker sees the same selection as last time. A selection that resolves
        /// to no signature gets a text search only when auto is false.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Will be fixed with FENVAVEL-78501")]
        internal static void UpdateContextInformationForCurrentSelection(Guid guidOfView, bool auto)
        {
            IExpression6 exprFound;
            string selection;
            Guid containingSignGuid;
            IIdentifierInfo[] identifierInfo;
            bool hasChanged;
            _selectedElement.GetAndTrackEditorSelection(auto, out exprFound, out selection, out containingSignGuid, out identifierInfo, out hasChanged);
            // By this point the tracker has already stored the new selection, whether or not the
            // update below succeeds.
            if (!hasChanged)
                return;
            int signID = -1;
            int varID = -1;

            if (exprFound != null)
            {
                // Ids precompiled into the found expression take priority, and the expression's
                // text replaces the raw selection string.
                signID = exprFound.PrecompileSignatureId;
                varID = exprFound.PrecompileVariableId;
                selection = exprFound.ToString();
            }
            // Without an expression, or when its signature id is unresolved, the first identifier
            // info supplies the ids; a missing signature or variable there leaves -1.
            if (exprFound == null || signID == -1)
            {
                if (identifierInfo != null && identifierInfo.Any())
                {
                    signID = identifierInfo.First().Signature != null
                        ? (identifierInfo.First().Signature as ISignature6).PrecompileId
                        : -1;
                    varID = identifierInfo.First().Variable != null
                        ? (identifierInfo.First().Variable as IVariable4).PrecompileId
                        : -1;
                }
            }
            // The view comes from OpenView; if that returns null, nothing further is done.
            var view = APEnvironment.Engine.Frame.OpenView(guidOfView);
            if (view == null)
                return;

            if (signID != -1)
            {
                // Returns silently when the id maps to no signature.
                var sign = APEnvironment.LanguageModelMgr.GetSignatureForPrecompileID(signID);
                if (sign == null)
                    return;
                // The signature's indexer maps varID to a variable; the result is null when that
                // variable is not an IVariable4.
                var var = sign[varID] as IVariable4;

                if (view is CallTreeView)
                {
                    // Actions and transitions are shown under a dotted name made of the parent's
                    // name and their own, e.g. parent "PLC_PRG" with action "Act" gives
                    // "PLC_PRG.Act". Actions find the parent by precompile parent id and
                    // transitions by parent object guid; without a parent nothing is shown.
                    if (sign.POUType == Operator.ActionScope)
                    {
                        var parentSig = APEnvironment.LanguageModelMgr.GetSignatureForPrecompileID(sign.PrecompileParentId);
                        if (parentSig != null)
                            (view as CallTreeView).ShowCallTree($"{parentSig.OrgName}.{sign.OrgName}");
                        return;
                    }
                    else if (sign.POUType == Operator.TransitionScope)
                    {
                        var context = APEnvironment.LanguageModelMgr.GetPrecompileContextOfSignature(sign);
                        var parentSig = APEnvironment.LanguageModelMgr.FindSignature(sign.ParentObjectGuid, out context);
                        if (parentSig != null)
                            (view as CallTreeView).ShowCallTree($"{parentSig.OrgName}.{sign.OrgName}");
                        return;
                    }
                    else if (null != var && sign.OrgName.Equals(var.OrgName))
                    {
                        (view as CallTreeView).ShowCallTree(sign.OrgName);
                        return; // a POU / PROGRAM / etc. was selected.  Find call tree nodes for that
                    }
                    else
                    {
                        (view as CallTreeView).ShowCallTree(new LList<Tuple<ISignature6, IVariable4>>
                        {
                            new Tuple<ISignature6, IVariable4>(sign, var)
                        });
                        return; // a varible or references were selected.  Find call tree nodes for that (not call tree but data flow tree is probably better)
                    }
                }
                else if (view is CrossReferenceView)
                {
                    // The entry starts with just the signature and variable; an instance path is
                    // added below when the selected expression and its containing signature are
                    // found, and the entry may then be expanded by GetSearchEntriesToSearch.
                    var searchEntry = new SearchEntry(sign, var);
                    // A text selection without an expression is parsed here as a statement; only a
                    // first statement that is an expression statement yields an expression.
                    if (exprFound == null && (!string.IsNullOrEmpty(selection)))
                    {
                        var scanner = APEnvironment.LanguageModelMgr.CreateScanner(selection, false, false, false, false);
                        var stat = APEnvironment.LanguageModelMgr.CreateParser(scanner).ParseStatement();
                        if (stat != null && stat.Statements != null && stat.Statements.Length > 0 && stat.Statements[0] is IExpressionStatement)
                        {
                            exprFound = (stat.Statements[0] as IExpressionStatement).Expr as IExpression6;
                        }
                    }
                    if (null != exprFound && containingSignGuid != Guid.Empty)
                    {
                        IPreCompileContext precom;
                        // The containing signature's context must be an IPreCompileContext9 to run
                        // the visitor; a context with an empty application guid is replaced by the
                        // active application's context before the walk.
                        if (APEnvironment.LanguageModelMgr.FindSignature(containingSignGuid, out precom) is ISignature4 containingSign && precom is IPreCompileContext9)
                        {
                            if (precom.ApplicationGuid == Guid.Empty)
                                precom = APEnvironment.LanguageModelMgr.GetPrecompileContext(APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication);
                            // Typification is forced, so every variable of the expression is
                            // resolved by name within containingSign; GetInstances then leaves the
                            // last collected pair out of the path.
                            searchEntry.InstancePath = VariableVisitor.GetInstances(containingSign, exprFound, precom as IPreCompileContext9, true)
                                .ToArray();
                        }
                    }

                    (view as CrossReferenceView).ShowCrossReferences(GetSearchEntriesToSearch(searchEntry));
                    return;
                }
            }
            else if (!string.IsNullOrWhiteSpace(selection) && !auto)
            {
                // A plain text search is reached only by manual requests, since the enclosing
                // condition requires auto to be false.
                if (view is CallTreeView)
                {
                    (view as CallTreeView).ShowCallTree(selection);
                    return;
                }
                else if (view is CrossReferenceView)
                {
                    (view as CrossReferenceView).ShowCrossReferences(selection);
                }
            }
        }

        /// <summary>
        /// Compares by precompile id, so signToCheck counts as implementing signItf when any of its
        /// implemented interfaces has the same id; the result is false when the utilities do not
        /// support IPreCompileUtilities13.
        /// </summary>
        private static bool ImplementsInterface(ISignature6 signToCheck, ISignature6 signItf, ILMPreCompileSet precom)
        {
            if (!(APEnvironment.LanguageModelUtilities.PreCompileUtils is PELTELOR.ElreVia.LanguageModelUtilities.IPreCompileUtilities13 utils))
                return false;
            return utils.GetImplementedInterfaces(signToCheck, precom).OfType<ISignature6>().Select(sign => sign.PrecompileId).Contains(signItf.PrecompileId);
        }

        /// <summary>
        /// Returns search entries to search with, considering localized symbols in implementations. Localized symbols are symbols
        /// that are the result of the scoped declarations in property getters/settesr or methods that have the same name as
        /// variables in the implementing classes - localized symbols will be enrichted by the other signatures (property getter/setter)
        /// </summary>
        /// <param name="entry"></param>
        /// <returns></returns>
        internal static IEnumerable<SearchEntry> GetSearchEntriesToSearch(SearchEntry entry)
        {
            // A null entry, or one lacking a signature or variable, comes back unchanged in a
            // one-element array, so callers may receive an array that holds null.
            if (entry?.Signature == null || entry?.Variable == null)
                return new[] { entry };

            // the signature is a property getter or setter
            if (Operator.PropertyScope == entry.Signature.POUType &&
               // the variable is a property scope
               entry.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
            {
                // The original entry always comes first, followed by one entry for each
                // implementing user found through cross references with Localization access.
                var list = new List<SearchEntry>();
                list.Add(entry);

                // get all users of that property getter or setter
                foreach (ICrossReferenceNode crn in PrecompileCrossRefWrapper.GetSignatureCrossReferences(entry.Signature.PrecompileId).Where(crn => crn.AccessInfo.Access == AccessFlag.Localization))
                {
                    // find the user volatile
                    var userVolatile = APEnvironment.LMServiceProvider.PreCompileService.FindSignature(crn.ObjectGuid, out ILMPreCompileSet userPrecom) as ISignature6;
                    // find the localized symbol by name in that users volatile
                    var localizedSymbol = userVolatile.All
                        .OfType<IVariable4>()
                        .FirstOrDefault(var => var.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY) && var.Name.Equals(entry.Variable.Name, StringComparison.InvariantCultureIgnoreCase));

                    // A user contributes only when it declares a property variable with the same
                    // name (ignoring case) and ImplementsInterface reports it implementing
                    // entry.Signature. Its entry is looked up by full path: for example, prefix
                    // "Dev.App.", user "FB_Impl" and variable "Prop" give "Dev.App.FB_Impl.Prop".
                    if (null != localizedSymbol && ImplementsInterface(userVolatile, entry.Signature, userPrecom))
                    {
                        var searchEntry = CrossReferenceSearcher.TryGetSingleMatchingEntry(GetDeviceApplicationPrefix(crn.ObjectGuid) + userVolatile.OrgName + "." + entry.Variable.OrgName);
                        list.Add(searchEntry);
                    }
                }
                return list;
            }
            // Anything other than a property variable in a property scope passes through alone.
            return new[] { entry };
        }

        ///<summary>
        /// This function returns an application path for the specified application within the specified project.
        /// The path consists of the device names, the global application name and the application specific 
        /// application name, separated by '.'.
        /// The returned string ends with '.', so you can put any object name behind the end.
        /// If applicationGuid does not exist in the project, the function will result in 
        /// an empty string "".
        ///</summary>
        public static string GetAppPath(int nProjectHandle, Guid applicationGuid)
        {
            // Collects names from the application up to the root, then reverses them so the
            // outermost device comes first.
            LList<string> listPath = new LList<string>();
            // Checked only in debug builds, since Debug.Assert is compiled out of release builds.
            Debug.Assert(applicationGuid != Guid.Empty);
            Guid curGuid = applicationGuid;
            for (; ; )
            {
                if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, curGuid))
                    break;
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle,curGuid);
                // Objects on the way up that are neither devices nor applications are walked
                // through but add no name.
                if ((typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType)
                    || typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType)))
                {
                    listPath.Add(mos.Name);
                }
                curGuid = mos.ParentObjectGuid;
                // The walk stops at an object without a parent or at a guid that does not exist.
                // Example: application A under device D under the root gives [A, D], which is
                // reversed to [D, A] and joined as "D.A.".
                if (curGuid == Guid.Empty)
                    break;
            }

            listPath.Reverse();

            if (listPath.Any())
                return String.Join(".", listPath) + ".";
            else
                return String.Empty;
        }

        /// <summary>
        /// Returns the names of all visible applications whose nearest visible device ancestor is
        /// named stDevice, compared ordinally ignoring case. Keying by application guid lists each
        /// application once, though two applications may share a name.
        /// </summary>
        public static string[] GetAllApplications(string stDevice)
        {
            var applications = new Dictionary<Guid, string>();

            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                int nPNR = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                if (nPNR >= 0)
                {
                    Guid[] aGuidAll = APEnvironment.ObjectMgr.GetAllObjects(nPNR);
                    Debug.Assert(aGuidAll != null);
                    foreach (Guid guidObj in aGuidAll)
                    {
                        IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nPNR, guidObj);
                        Debug.Assert(mos != null);

                        // The application's name is saved here because mos is reassigned while
                        // climbing to the device.
                        string stPrefix = mos.Name;

                        // is this a application object and not hidden ? (IEC1131-3 sec.2.1.3)
                        if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType)
                            && !typeof(IHiddenObject).IsAssignableFrom(mos.ObjectType)
                            && !APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(mos)))
                        {
                            while (mos.ParentObjectGuid != Guid.Empty)
                            {
                                // find device object:
                                mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nPNR, mos.ParentObjectGuid);
                                Debug.Assert(mos != null);

                                // is the parent a device object and not hidden 
                                if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType)
                                        && !typeof(IHiddenObject).IsAssignableFrom(mos.ObjectType)
                                    && !APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(mos)))
                                {
                                    // Only the first visible device above counts: if its name
                                    // differs, the application is skipped even when a device
                                    // further up would match.
                                    if (string.Compare(mos.Name, stDevice, StringComparison.OrdinalIgnoreCase) != 0)
                                        break;	// device with different name - do not add

                                    applications[guidObj] = stPrefix;
                                    break;	// stop geneating new candidates
                                }
                                // else: continue searching above until device
                            }
                        }
                    }
                }

            }
            return applications.Values.ToArray();
        }

        /// <summary>
        /// Returns the name of each visible device that is the nearest visible device ancestor of
        /// at least one visible application; devices without such an application are not listed.
        /// </summary>
        internal static string[] GetAllDevices()
        {
            var devices = new LDictionary<Guid, string>();

            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                int nPNR = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                if (nPNR >= 0)
                {
                    Guid[] aGuidAll = APEnvironment.ObjectMgr.GetAllObjects(nPNR);
                    Debug.Assert(aGuidAll != null);
                    foreach (Guid guidObj in aGuidAll)
                    {
                        IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nPNR, guidObj);
                        Debug.Assert(mos != null);

                        // is this an application object and not hidden ?
                        if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType) 
                            && !typeof(IHiddenObject).IsAssignableFrom(mos.ObjectType)
                            && !APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(mos)))
                        {
                            IMetaObjectStub mosParent = null;
                            while (mos.ParentObjectGuid != Guid.Empty)
                            {
                                // find device object:
                                mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nPNR, mos.ParentObjectGuid);
                                Debug.Assert(mos != null);

                                // is this a device object and not hidden 
                                if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType)
                                    && !typeof(IHiddenObject).IsAssignableFrom(mos.ObjectType)
                                    && !APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(mos)))
                                {
                                    mosParent = mos;
                                    break;
                                }
                            }
                            // Keying by device guid lists a device once, however many applications
                            // it holds.
                            if (null != mosParent)
                                devices[mosParent.ObjectGuid] = mosParent.Name;
                        }
                    }
                }
            }

            return devices.Values.ToArray();
        }

        /// <summary>
        /// Check whether var is the implicit local variable representing the return value of function sign.
        /// </summary>
        /// <param name="sign"></param>
        /// <param name="var"></param>
        /// <returns></returns>
        public static bool IsImplicitReturnVariable(ISignature sign, IVariable var)
        {
            // All three names must match with case-sensitive ordinal comparison: function "F" with
            // first output "F" and var "F" gives true, while var "f" gives false. A signature
            // without outputs gives false.
            return sign != null && var != null
                && sign.AllOutputs != null && sign.AllOutputs.Any()
                && sign.AllOutputs.First().Name == var.Name
                && sign.Name == var.Name;
        }

        #endregion Private stuff

        #region Getting Selection from active editor window

        /// <summary>
        /// Remembers the last selection so that automatic updates fire only when it changes; one
        /// static instance is shared by the update and recording methods.
        /// </summary>
        internal class SelectedElementTracker
        {
            /// <summary>
            /// Holds either the expression text or the plain selection text, with the other left
            /// null, plus the guid reported with the selection.
            /// </summary>
            internal struct LastSelection
            {
                public string expressionFound;
                public string stringExpression;
                public Guid containingSignGuid;
                public LastSelection(string expressionFound, string stringExpression, Guid containingSignGuid)
                {
                    this.expressionFound = expressionFound;
                    this.stringExpression = stringExpression;
                    this.containingSignGuid = containingSignGuid;
                }
            }
            /// <summary>
            /// Null until the first query has been made.
            /// </summary>
            private LastSelection? _lastQuery = null;

            /// <summary>
            /// Non-auto queries always report a change. Automatic queries report one when there was
            /// no earlier query, the kind of selection switched, the text differs, or the guid
            /// differs.
            /// </summary>
            public void GetAndTrackEditorSelection(bool auto, out IExpression6 exprFound, out string stringExpression, out Guid containingSignGuid, out IIdentifierInfo[] identifierInfo, out bool hasChanged)
            {
                Common.GetSelection(out exprFound, out stringExpression, out containingSignGuid, out identifierInfo);
                if (exprFound != null)
                {
                    // Expression texts are compared case-sensitively, and the stored state is
                    // replaced only when a change is reported.
                    hasChanged = !auto ||
                        !_lastQuery.HasValue ||
                        (_lastQuery.Value.expressionFound == null || _lastQuery.Value.expressionFound != exprFound.ToString()) ||
                        _lastQuery.Value.containingSignGuid != containingSignGuid;
                    if (hasChanged)
                    {
                        _lastQuery = new LastSelection(exprFound.ToString(), null, containingSignGuid);
                    }
                }
                else
                {
                    // Plain texts are compared ignoring case under the current culture, and the
                    // stored state is replaced on every call.
                    hasChanged = !auto ||
                        !_lastQuery.HasValue ||
                        (_lastQuery.Value.stringExpression == null ||
                            !_lastQuery.Value.stringExpression.Equals(stringExpression, StringComparison.CurrentCultureIgnoreCase)) ||
                        _lastQuery.Value.containingSignGuid != containingSignGuid;

                    _lastQuery = new LastSelection(null, stringExpression, containingSignGuid);
                }
            }

            /// <summary>
            /// Stores the current selection as an automatic query would, so a following automatic
            /// query with the same selection sees no change.
            /// </summary>
            public void Track()
            {
                bool auto = true;
                GetAndTrackEditorSelection(auto, out _, out _, out _, out _, out _);
            }
        }
        /// <summary>
        /// Single tracker shared by UpdateContextInformationForCurrentSelection and
        /// RecordCurrentSelectionForAutoUpdate.
        /// </summary>
        private static SelectedElementTracker _selectedElement = new SelectedElementTracker();

        /// <summary>
        /// Tries a parsed expression first, then plain text, and looks up identifier info only when
        /// a precompile context is available. When a context returns no info, or neither an
        /// expression nor a context is found, stringExpression becomes empty and identifierInfo
        /// stays null.
        /// </summary>
        internal static void GetSelection(out IExpression6 expFound, out string stringExpression, out Guid objectGuid, out IIdentifierInfo[] identifierInfo)
        {
            objectGuid = Guid.Empty;
            identifierInfo = null;
            IPreCompileContext precon;

            APEnvironment.BrowserCommandHelper.GetCurrentSelection(WhatToFind.Expression, out expFound, out stringExpression, out objectGuid, out precon);
            if (expFound == null)
            {
                // This overload returns the selection as text only; a null text becomes empty.
                APEnvironment.BrowserCommandHelper.GetCurrentSelection(WhatToFind.Expression, out stringExpression, out objectGuid, out precon);
                if (stringExpression == null)
                {
                    stringExpression = String.Empty;
                }
                if (precon == null)
                {
                    stringExpression = String.Empty;
                    return;
                }
                var identifierInfos = precon.GetIdentifierInfo(objectGuid, stringExpression);
                if (identifierInfos == null || identifierInfos.Length < 1)
                {
                    stringExpression = String.Empty;
                    return;
                }
                else
                {
                    identifierInfo = identifierInfos;
                }
            }
            else
            {
                // With an expression but no context, the text and expression are kept and
                // identifierInfo stays null.
                if (precon != null)
                {
                    var identifierInfos = precon.GetIdentifierInfo(objectGuid, stringExpression);
                    if (identifierInfos == null || identifierInfos.Length < 1)
                    {
                        stringExpression = String.Empty;
                        return;
                    }
                    else
                    {
                        identifierInfo = identifierInfos;
                    }
                }
            }
        }

        /// <summary>
        /// Splits a selection string into expression text, object guid and precompile context; the
        /// helper's integer output is discarded.
        /// </summary>
        internal static void GetSelectionFromString(string selectionString, out string expression, out Guid objectGuid, out IPreCompileContext pcc)
        {
            APEnvironment.BrowserCommandHelper.GetSelectionFromSelectionString(selectionString, out expression,out int unused, out objectGuid, out pcc);
        }

        #endregion

        /// <summary>
        /// All members are static; the constructor does nothing.
        /// </summary>
        public Common()
        {
        }
        #region Threading

        // all compile functions of the language model are calling out via '__DISPATCH_CS...'
        // to call something within the primary thread.
        // Also all database manipulating functions are doing this.
        internal static void InvokeInPrimaryThread(Action a)
        {
            // Differs from the synchronous variant below only by passing true as the last
            // argument.
            APEnvironment.Engine.InvokeInPrimaryThread(a, null, true);
        }
        // do the same as InvokeInPrimaryThread but the call is syncronuous
        internal static void InvokeInPrimaryThreadSync(Action a)
        {
            APEnvironment.Engine.InvokeInPrimaryThread(a, null, false);
        }

        /// <summary>
        /// Records the currently selected expression for the automatic update.
        /// </summary>
        internal static void RecordCurrentSelectionForAutoUpdate()
        {
            // After this call, an automatic UpdateContextInformationForCurrentSelection with the
            // same selection returns without updating the view.
            _selectedElement.Track();
        }

        #endregion // Threading

    }
}
