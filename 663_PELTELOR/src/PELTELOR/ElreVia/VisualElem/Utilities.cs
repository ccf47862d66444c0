/*
 * Static helpers for the visualization element code. They rename references during refactoring,
 * add entries to global text lists and image pools, find visualizations and dialogs across
 * projects and applications, search type node trees by name, path, suffix or attribute, switch
 * visibility and editability attributes, and read profile and overlay settings. Most methods go
 * through APEnvironment's object manager: they resolve a project handle (usually the primary
 * project's, or -1 when there is none) and an object GUID to a meta object stub, then walk parent
 * or sub-object links. Two pieces of static state are shared. One is a visual interface service
 * that every dialog parameter lookup initializes again before reading variables. The other is a
 * cache of Html5 checks keyed by element type name. Tree searches recurse depth-first in preorder,
 * using each type node as the enumerable of its children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OptionStorage;
using PELTELOR.ElreVia.Compression.Checksums;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Views;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.ObjectCommands;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using System.Diagnostics.CodeAnalysis;

using CompilerVersions = PELTELOR.ElreVia.VisualObject.CodeGeneration.CompilerVersions;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Provides usefull methods.
    /// </summary>
    internal abstract class Utilities
    {
        /// <summary>
        /// Walks up the base signature chain from the given signature until one holds a variable
        /// with the same precompile id and the same original name, and returns that signature. If
        /// the chain runs out first, it returns the starting signature. Example: a variable
        /// declared in base block B is looked up from derived A. A gives no match, GetBaseSignature
        /// yields B, B matches, and B is returned.
        /// </summary>
        internal static ISignature GetSignatureForVariable(ISignature signature, IVariable variable)
        {
            ISignature signatureCurrent = signature;
            // A hit by precompile id alone is not enough: the loop also requires OrgName to match.
            // A variable found under that id with a different original name counts as no match.
            IVariable varOfSignature = ((ISignature6)signatureCurrent).GetVariableForPrecompileId(((IVariable4)variable).PrecompileId);
            while (varOfSignature == null || varOfSignature.OrgName != variable.OrgName)
            {
                // Climbs one level through the language model manager. A null result means the top
                // of the inheritance chain was reached.
                signatureCurrent = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetBaseSignature((ISignature2)signatureCurrent);
                if (signatureCurrent == null)
                {
                    // When no signature in the chain declares the variable, the caller still gets
                    // a usable signature: the one it passed in.
                    signatureCurrent = signature;
                    break;
                }
                varOfSignature = ((ISignature6)signatureCurrent).GetVariableForPrecompileId(((IVariable4)variable).PrecompileId);
            }
            return signatureCurrent;
        }

        /// <summary>
        /// Replaces the old name at exactly node.PositionOffset with the new name, comparing
        /// case-insensitively. The texts depend on the match type. A textual match uses the
        /// shadowed old and new texts from ICrossReferenceNode2. A variable match uses the rename
        /// operation's names. Example: expression "a+Foo", offset 2, old "foo", new "Bar".
        /// Substring(2,3) is "Foo", which equals "foo" ignoring case, so the result is "a+" + "Bar"
        /// + "" = "a+Bar" and bModified is true.
        /// </summary>
        internal static string Replace(string stExpression, IRefactoringRenameOperation renameOperation, ICrossReferenceNode node, out bool bModified)
        {
            // Set first so that every return path leaves the out flag defined, and false unless
            // the splice happens.
            bModified = false;

            string stOldText = string.Empty;
            string stNewText = string.Empty;

            if (CrossReferenceMatchType.Textual == node.MatchType)
            {
                // A textual match on a node without ICrossReferenceNode2 leaves both texts as the
                // empty strings set above.
                ICrossReferenceNode2 n2 = node as ICrossReferenceNode2;
                if(n2 != null)
                {
                    stOldText = n2.ShadowedOldText;
                    stNewText = n2.ShadowedNewText;
                }
            }
            else if(CrossReferenceMatchType.Variable == node.MatchType)
            {
                stOldText = renameOperation.OldName;
                stNewText = renameOperation.NewName;
            }


            int iOldLength = stOldText.Length;
            string stOldInExpression = string.Empty;

            // Bounds guard, so Substring never throws: if the old text cannot fit at that offset,
            // stOldInExpression stays empty. Example: expression length 4, offset 2, old length 3
            // gives 4 < 5, so nothing is read.
            if (stExpression.Length >= node.PositionOffset + iOldLength)
            {
                stOldInExpression = stExpression.Substring(node.PositionOffset, iOldLength);
            }

            if (stOldInExpression.Equals(stOldText, StringComparison.OrdinalIgnoreCase))
            {
                bModified = true;
                // Splices the new text in place of the matched range and keeps everything before
                // and after it. The new text may be longer or shorter than the old one.
                return stExpression.Substring(0, node.PositionOffset) + stNewText + stExpression.Substring(node.PositionOffset + iOldLength);
            }

            // nothing has been changed
            return stExpression;
        }

        /// <summary>
        /// Applies Replace to the referenced visualization name with "__vis" appended, then strips
        /// that suffix again if it survived the replacement. Example: "Main" becomes "Main__vis";
        /// renaming "Main" to "Start" at offset 0 gives "Start__vis", which is returned as "Start".
        /// When nothing was replaced, the untouched original string is returned rather than the
        /// suffixed one.
        /// </summary>
        internal static string RenameReferencedVisualization(string stReferencedVisualization, IRefactoringRenameOperation renameOperation, ICrossReferenceNode node, out bool bModified)
        {
            string stOrg = stReferencedVisualization;

            stReferencedVisualization += "__vis";
            stReferencedVisualization = Replace(stReferencedVisualization, renameOperation, node, out bModified);

            if (bModified)
            {
                // The suffix is removed only if the result still ends with it. If the replaced
                // range reached into the suffix, the text comes back exactly as Replace produced
                // it.
                if (stReferencedVisualization.EndsWith("__vis"))
                {
                    stReferencedVisualization = stReferencedVisualization.Substring(0, stReferencedVisualization.Length - "__vis".Length);
                }
            }
            else
            {
                return stOrg;
            }

            return stReferencedVisualization;
        }

        /// <summary>
        /// Asks a fresh global text list searcher, scoped to the owning object of the primary
        /// project, which text list applies to stText, and returns that list's GUID. bExists and
        /// stId come straight from the searcher. The project handle falls back to -1 without a
        /// primary project; the assertion reports that only in debug builds.
        /// </summary>
        public static Guid GetGlobalTextListGuid(Guid guidOwningObject, bool bApplicationGuid, string stText, out bool bExists, out string stId)
        {
            int projectHandle = (APEnvironment.Engine.Projects.PrimaryProject != null) ? APEnvironment.Engine.Projects.PrimaryProject.Handle : -1;
            System.Diagnostics.Debug.Assert(projectHandle >= 0);
            IGlobalTextListSearcher glsearcher = APEnvironment.CreateGlobalTextListSearcher();
            glsearcher.Initialize(projectHandle, guidOwningObject, bApplicationGuid);
            IMetaObjectStub globalTextListInfo = glsearcher.SearchForTextList(stText, out bExists, out stId);

            return globalTextListInfo.ObjectGuid;
        }

        /// <summary>
        /// Convenience overload that passes false for bApplicationGuid, so the searcher is
        /// initialized with the owning object treated as a plain object GUID.
        /// </summary>
        public static string AddTextToGlobalTextList(Guid guidOwningObject, string stText, string stIdProposal, List<IMetaObject> textListsToModify)
        {
            return AddTextToGlobalTextList(guidOwningObject, false, stText, stIdProposal, textListsToModify);
        }

        /// <summary>
        /// Runs only when the new value contains the "%t" placeholder. If the system text list
        /// object is not in the primary project yet and the owning object lies under an
        /// application, it runs the command that creates the list. It prefers ICommandManager2's
        /// direct execution of the standard command. Otherwise it fetches the command, builds batch
        /// arguments, and runs the batch only when arguments were produced.
        /// </summary>
        public static void AddSystemTextlistIfNecessary(Guid OwningObjectGuid, string stnewValue)
        {
            const string stIdentifier = "%t";
            if (stnewValue.Contains(stIdentifier))
            {
                int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                if (projectHandle > -1)
                {
                    // An existing system text list ends the method early, so repeated calls with
                    // "%t" values create the list at most once.
                    if (APEnvironment.ObjectMgr.ExistsObject(projectHandle, Utilities.SystemTextListObject))
                        return;  // System text list is present -> nothing to do
                    // Objects not owned by any application get no system text list; a null owner
                    // returns silently.
                    IApplicationObject ao = APEnvironment.ObjectMgrUtilities.FindOwningObject(
                        projectHandle, OwningObjectGuid, typeof(IApplicationObject)) as IApplicationObject;
                    if (ao == null)
                        return;
                    if (APEnvironment.Engine.CommandManager is ICommandManager2)
                        ((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteStandardCommand(Utilities.CreateSystemTextListCommand, false);
                    else
                    {
                        IStandardCommand standardCommand = APEnvironment.Engine.CommandManager.GetCommand(Utilities.CreateSystemTextListCommand) as IStandardCommand;
                        if (standardCommand != null)
                        {
                            string[] batchArgs = standardCommand.CreateBatchArguments();
                            if (batchArgs != null)
                                standardCommand.ExecuteBatch(batchArgs);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds stText to the global text list that applies to the owning object and returns the id
        /// assigned. With textListsToModify null, the list is taken for modification, changed, and
        /// written back at once through SetObject. With a list given, changes are batched: an entry
        /// already in the list for the same text list GUID with IsToModify set is reused, otherwise
        /// the fetched object is appended and the caller must write it back. Errors while locating
        /// the list become a visual error message instead of an exception.
        /// </summary>
        public static string AddTextToGlobalTextList(Guid guidOwningObject, bool bApplicationGuid, string stText, string stIdProposal, List<IMetaObject> textListsToModify)
        {
            IMetaObject textListToModify = null;
            string stId = string.Empty;
            bool bTextListShouldBeSet = false;
            try
            {
                bool bExists;
                int projectHandle = (APEnvironment.Engine.Projects.PrimaryProject != null) ? APEnvironment.Engine.Projects.PrimaryProject.Handle : -1;
                System.Diagnostics.Debug.Assert(projectHandle >= 0);
                // Also fills stId. If the lookup succeeds but a later step throws, that id is what
                // gets returned, because no text is added without an object to modify.
                Guid guidGlobalTextList = GetGlobalTextListGuid(guidOwningObject, bApplicationGuid, stText, out bExists, out stId);

                if (textListsToModify != null)
                {
                    // Assumes the list must be fetched and added unless an entry for the same text
                    // list is found below. This prevents two modifiable copies of one text list in
                    // the caller's batch.
                    bTextListShouldBeSet = true;
                    foreach (IMetaObject metaObject in textListsToModify)
                    {
                        // Matches by object GUID and requires IsToModify, so a read-only copy of
                        // the same text list in the batch is not reused.
                        if (metaObject.ObjectGuid == guidGlobalTextList && metaObject.IsToModify)
                        {
                            //Brauchen es nicht nocheinmal hinzufügen
                            bTextListShouldBeSet = false;
                            textListToModify = metaObject;
                            break;
                        }
                    }
                }
                else
                {
                    bTextListShouldBeSet = true;
                }

                if (bTextListShouldBeSet)
                {
                    // Fetching for modification happens only when no batched copy exists, so the
                    // reused entry keeps collecting texts from successive calls.
                    textListToModify = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, guidGlobalTextList);
                }
            }
            catch (Exception ex)
            {
                // The failure is reported against the owning object. textListToModify stays null,
                // so the add step below is skipped.
                string stMessage = string.Format(Strings.ModifyingGlobalTextListFailed_Pattern, ex.Message);
                APEnvironment.MessageStorage.AddMessage(APEnvironment.VisualMessageCategory, new VisualMessage(Severity.Error, stMessage, guidOwningObject));
            }
            if (textListToModify != null)
            {
                try
                {
                    IGlobalTextListObject globalTextListObject = (IGlobalTextListObject)textListToModify.Object;
                    // The newer interface lets the caller propose an id; the older one only takes
                    // the text and picks the id itself.
                    IGlobalTextListObject2 textListObject2 = globalTextListObject as IGlobalTextListObject2;
                    if (textListObject2 != null)
                    {
                        stId = textListObject2.AddText(stText, stIdProposal);
                    }
                    else
                    {
                        stId = globalTextListObject.AddText(stText);
                    }

                }
                finally
                {
                    // Runs even if AddText throws, so the fetched object is always either written
                    // back or handed to the caller. The exception itself still propagates, since
                    // nothing catches it here.
                    if (textListsToModify == null)
                    {
                        //intern addieren
                        APEnvironment.ObjectMgr.SetObject(textListToModify, true, null);
                    }
                    //die caller müssen dieser liste noch die TextListen hinzufügen
                    else if (bTextListShouldBeSet)
                    {
                        // Added only when this call fetched the object. A reused batch entry is
                        // already in the list, so no duplicate appears.
                        textListsToModify.Add(textListToModify);
                    }
                }
            }
            return stId;
        }

        /// <summary>
        /// Same lookup scheme as the text list search, for image pools. The searcher is always
        /// initialized with false for the application flag. bExists and stId report whether
        /// stFileName is already in the pool and under which id.
        /// </summary>
        public static Guid GetGlobalImagePoolGuid(Guid guidOwningObject, string stFileName, out bool bExists, out string stId)
        {
            int projectHandle = (APEnvironment.Engine.Projects.PrimaryProject != null) ? APEnvironment.Engine.Projects.PrimaryProject.Handle : -1;
            System.Diagnostics.Debug.Assert(projectHandle >= 0);
            IGlobalImagePoolSearcher poolSearcher = APEnvironment.CreateGlobalImagePoolSearcher();
            poolSearcher.Initialize(projectHandle, guidOwningObject, false);
            IMetaObjectStub imagePoolInfo = poolSearcher.SearchForImagePool(stFileName, out bExists, out stId);
            return imagePoolInfo.ObjectGuid;
        }

        /// <summary>
        /// Returns the id of stFileName in the global image pool that applies to the owning object,
        /// adding the file first if it is not there yet. The pool is taken for modification and
        /// always written back in the finally block, even if adding throws. A lookup failure is
        /// logged as a visual error and yields an empty id.
        /// </summary>
        public static string AddGlobalImagePoolItem(Guid guidOwningObject, string stFileName)
        {
            IMetaObject imagePoolToModify = null;
            string stId = string.Empty;
            try
            {
                bool bExists;
                int projectHandle = (APEnvironment.Engine.Projects.PrimaryProject != null) ? APEnvironment.Engine.Projects.PrimaryProject.Handle : -1;
                System.Diagnostics.Debug.Assert(projectHandle >= 0);
                Guid guidGlobalImagePool = GetGlobalImagePoolGuid(guidOwningObject, stFileName, out bExists, out stId);
                // An existing entry returns its id before anything is taken for modification, so
                // nothing is written back in that case.
                if (bExists)
                    return stId;
                imagePoolToModify = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, guidGlobalImagePool);
            }
            catch (Exception ex)
            {
                string stMessage = string.Format(Strings.ModifyingGlobalImagePoolFailed_Pattern, ex.Message);
                APEnvironment.MessageStorage.AddMessage(APEnvironment.VisualMessageCategory, new VisualMessage(Severity.Error, stMessage, guidOwningObject));
            }
            if (imagePoolToModify != null)
            {
                try
                {
                    // The id comes from the newly created pool item; this object manager write
                    // happens in the same call.
                    stId = ((IGlobalImagePoolObject)imagePoolToModify.Object).AddImagePoolItem(stFileName).ID;
                }
                finally
                {
                    APEnvironment.ObjectMgr.SetObject(imagePoolToModify, true, null);
                }
            }
            return stId;
        }

        /// <summary>
        /// method for getting the full visualization name
        /// </summary>
        /// <param name="mosVisu">the visu we want to get the name for</param>
        /// <returns>the full visu name</returns>
        public static string GetFullVisuname(IMetaObjectStub mosVisu)
        {
            // Uses the visualization's own project and its parent object as the search context, so
            // the path is expressed as seen from where the visualization sits.
            return GetFullVisuname(mosVisu, mosVisu.ProjectHandle, mosVisu.ParentObjectGuid);
        }

        /// <summary>
        /// method for getting the full visualization name
        /// </summary>
        /// <param name="mosVisu">the visu we want to get the name for</param>
        /// <param name="iSearchingProjectHandle"></param>
        /// <param name="gdSearchApplication"></param>
        /// <returns>the full visu name</returns>
        public static string GetFullVisuname(IMetaObjectStub mosVisu, int iSearchingProjectHandle, Guid gdSearchApplication)
        {
            // The arguments are checked before any lookup: null throws ArgumentNullException, and
            // a stub whose object type does not implement IVisualObject throws ArgumentException.
            if (mosVisu == null)
            {
                throw new ArgumentNullException("mosVisu");
            }

            if (!typeof(IVisualObject).IsAssignableFrom(mosVisu.ObjectType))
            {
                throw new ArgumentException("mosVisu");
            }
            string stName = mosVisu.Name;

            IVisualObjectSearchAlgorithms2 algo = APEnvironment.CreateVisualizationAlgorithmHelper();
            // The path is computed relative to the searching project and application, so one
            // visualization can yield different names in different contexts. GetAllDialogs uses
            // this by requesting a name per application and inspecting its dots.
            return algo.GetVisualizationPathWithContext(mosVisu.ProjectHandle,mosVisu.ObjectGuid, iSearchingProjectHandle, gdSearchApplication);
        }



        /// <summary>
        /// Returns the id stored on nodes that implement IPropertyViewNode3, and an empty string
        /// for all other nodes. CreatePropertyViewNode sets that id to the node name, so for nodes
        /// built there the key is the name.
        /// </summary>
        internal static String GetKey(IPropertyViewNode propertyViewNode)
        {
            IPropertyViewNode3 pvn3 = propertyViewNode as IPropertyViewNode3;
            if (pvn3 != null)
            {
                return pvn3.GetId();
            }
            return string.Empty;
        }

        
        /// <summary>
        /// Hides or shows a node and its whole subtree through the "Visible" attribute. Hiding
        /// records "PermanentlyInvisible" on nodes that already carried Visible=false, so a later
        /// show keeps them hidden. Example: a node defined with Visible="FALSE" is hidden, gains
        /// the marker, and a later show leaves Visible in place. A node without Visible gets
        /// Visible=false on hide and loses it on show. Nodes whose attributes are not
        /// TypeNodeAttributes are skipped together with their children.
        /// </summary>
        internal static void SetNodeVisible(ITypeNode node, bool bVisible)
        {
            if (node.Attributes is TypeNodeAttributes)
            {
                TypeNodeAttributes attributes = node.Attributes as TypeNodeAttributes;
                if(bVisible)
                {
                    // Showing removes "Visible" only from nodes without the permanent marker. The
                    // marker itself is never removed here.
                    if (!attributes.HasAttribute(ATTRIBUTE_PERMANENTLY_INVISIBLE))
                    {
                        attributes.RemoveAttribute("Visible");
                    }
                }
                else
                {
                    // Calls are expected to alternate. A second hide with no show in between finds
                    // Visible=false from the first hide and sets the permanent marker, so that
                    // node then stays hidden. The value is compared case-insensitively through
                    // ToLowerInvariant.
                    if (attributes.HasAttribute("Visible") && attributes.GetAttributeValue("Visible").ToLowerInvariant().Equals("false"))
                    {
                        attributes.AddAttribute(ATTRIBUTE_PERMANENTLY_INVISIBLE, "true");
                    }
                    attributes.AddAttribute("Visible", "false");
                }

                // Recursion uses ChildCount and GetChild, and each child applies the same
                // permanent-marker logic on its own.
                int iChildCount = node.ChildCount;
                for (int i = 0; i < iChildCount; ++i)
                {
                    SetNodeVisible(node.GetChild(i), bVisible); 
                }
            }
        }

        /// <summary>
        /// Acts on the one node only, without recursion, setting or clearing both "Visible" and
        /// "VisibleChildren". Unlike SetNodeVisible, showing removes both attributes without
        /// looking at any permanent marker.
        /// </summary>
        internal static void SetNodeAndChildrenVisible(ITypeNode node, bool bVisible)
        {
            if (node.Attributes is TypeNodeAttributes)
            {
                TypeNodeAttributes attributes = node.Attributes as TypeNodeAttributes;
                if (bVisible)
                {
                    attributes.RemoveAttribute("Visible");
                    attributes.RemoveAttribute("VisibleChildren");
                }
                else
                {
                    attributes.AddAttribute("Visible", "false");
                    attributes.AddAttribute("VisibleChildren", "false");
                }
            }
        }

        /// <summary>
        /// Marker name used by SetNodeVisible to remember nodes that were invisible by definition.
        /// It is internal, so other code can test for it as well.
        /// </summary>
        internal static readonly string ATTRIBUTE_PERMANENTLY_INVISIBLE = "PermanentlyInvisible";
        /// <summary>
        /// Marker name used by SetNodeEnabled to remember nodes that were not editable by
        /// definition.
        /// </summary>
        private static readonly string ATTRIBUTE_PERMANENTLY_DISABLED = "PermanentlyDisabled";

        /// <summary>
        /// Same scheme as SetNodeVisible, applied to the "Editable" attribute with
        /// "PermanentlyDisabled" as the marker. A node already carrying Editable=false stays
        /// read-only after enabling. The change recurses through every child, and the same rule
        /// applies: a second disable without an enable in between sets the marker.
        /// </summary>
        internal static void SetNodeEnabled(ITypeNode node, bool bEnable)
        {
            if (node.Attributes is TypeNodeAttributes)
            {
                TypeNodeAttributes attributes = node.Attributes as TypeNodeAttributes;
                if(bEnable)
                {
                    if (!attributes.HasAttribute(ATTRIBUTE_PERMANENTLY_DISABLED))
                    {
                        attributes.RemoveAttribute("Editable");
                    }
                }
                else
                {
                    if (attributes.HasAttribute("Editable") && attributes.GetAttributeValue("Editable").ToLowerInvariant().Equals("false"))
                    {
                        attributes.AddAttribute(ATTRIBUTE_PERMANENTLY_DISABLED, "true");
                    }
                    attributes.AddAttribute("Editable", "false");
                }

                int iChildCount = node.ChildCount;
                for (int i = 0; i < iChildCount; ++i)
                {
                    SetNodeEnabled(node.GetChild(i), bEnable);
                }
            }
        }

        /// <summary>
        /// Decides whether a frame property node feeds a value into the frame. A single mapping
        /// always counts. An interface variable mapping counts only when the referenced visible
        /// interface variable of vo is declared as an input. Any other node type or mapping, a null
        /// vo, or a service without IVisualInterfaceService5 gives false.
        /// </summary>
        public static bool IsFrameInterfaceVariableInput(IHierarchicalPropertiesNodeBase node, IVisualObject vo)
        {
            IHierarchicalPropertyNode propertyNode = node as IHierarchicalPropertyNode;
            if (propertyNode != null)
            {
                if (propertyNode.DataEntry.MappingType == MappingType.SingleMapping)
                {
                    return true;
                }
                if (propertyNode.DataEntry.MappingType == MappingType.InterfaceVariable)
                {
                    // A new service is created for each call, so this check never touches the
                    // static service shared by the dialog parameter lookups.
                    IVisualInterfaceService5 visualInterfaceService = APEnvironment.CreateVisualInterfaceService() as IVisualInterfaceService5;
                    if(visualInterfaceService != null && vo != null)
                    {
                        visualInterfaceService.Initialize(vo, true);
                        // The mapped name is uppercased but compared ordinally and
                        // case-sensitively, so it matches only when the service reports the
                        // variable name in uppercase. Example: a mapping to "xValue" is looked up
                        // as "XVALUE".
                        IVisualInterfaceVariable variable = visualInterfaceService.GetVariables(GetVariablesRequest.OnlyVisible).FirstOrDefault(
                            viv => string.Equals(viv.Name, propertyNode.DataEntry.Variable.ToUpper()));
                        if (variable != null && variable.VariableType == Core.LanguageModel.Operator.Input)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Scans every object of every open project and keeps the stubs whose object type
        /// implements IVisualObject. The order follows project enumeration, then GetAllObjects
        /// within each project. It reads one stub per object, so its cost grows with the total
        /// number of objects; the dialog searches call it once per search.
        /// </summary>
        public static IMetaObjectStub[] GetAllVisualizationStubs()
        {
            ArrayList alRet = new ArrayList();

            foreach(IProject prj in APEnvironment.Engine.Projects.Projects)
            {
                foreach(Guid gd in APEnvironment.ObjectMgr.GetAllObjects(prj.Handle))
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(prj.Handle, gd);
                    if(typeof(IVisualObject).IsAssignableFrom(mos.ObjectType))
                    {
                        alRet.Add(mos);
                    }
                }
            }
            IMetaObjectStub[] retVal = new IMetaObjectStub[alRet.Count];
            alRet.CopyTo(retVal);
            return retVal;
        }

        /// <summary>
        /// Property key used to read the IVisualProperty from a stub in GetAllDialogs.
        /// </summary>
        public static readonly Guid VisualPropertyGuid = new Guid("{477D844B-9B2A-407E-90A4-D36FD6DDE2FC}");

        /// <summary>
        /// GUID of the system text list object whose presence AddSystemTextlistIfNecessary checks.
        /// The following GUID identifies the command it runs to create that list.
        /// </summary>
        public static readonly Guid SystemTextListObject = new Guid("{D6B0A62F-1F38-4065-A2E6-8D4878245E18}");
        public static readonly Guid CreateSystemTextListCommand = new Guid("{82C0C3FC-24FA-48CC-9895-A528315B4E66}");

        /// <summary>
        /// Overload for callers that do not need to know whether the dialog was found; the flag is
        /// discarded.
        /// </summary>
        internal static IVisualInterfaceVariable[] DetermineDialogParameters(string stDialogName, int projectHandle, Guid callingObject, bool bFilterNotSupportedDialogs=false)
        {
            bool visuFound;
            return DetermineDialogParameters(stDialogName, projectHandle, callingObject, out visuFound, bFilterNotSupportedDialogs);
        }

        /// <summary>
        /// Resolves a dialog by name relative to the calling object and returns its interface
        /// variables, as chosen by GetVariablesRequest.Num. Not found gives an empty array, never
        /// null, with visuFound false. With the filter on, a dialog whose interface text contains
        /// "NotSupportedInIV" also yields an empty array and visuFound stays false, even though the
        /// visualization exists.
        /// </summary>
        internal static IVisualInterfaceVariable[] DetermineDialogParameters(string stDialogName, int projectHandle, Guid callingObject, out bool visuFound, bool bFilterNotSupportedDialogs=false)
        {
            IVisualInterfaceVariable[] retVal = new IVisualInterfaceVariable[0];
            IMetaObjectStub searchedDialog = FindDialog(stDialogName, projectHandle, callingObject);
            visuFound = false;
            if (searchedDialog != null)
            {
                IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(
                    searchedDialog.ProjectHandle, searchedDialog.ObjectGuid);

                if (bFilterNotSupportedDialogs)
                {
                    IVisualObject visualObject = metaObject.Object as IVisualObject;
                    if (visualObject != null)
                    {
                        if (visualObject.Interface.Text.Contains("NotSupportedInIV"))
                        {
                            return retVal;
                        }
                    }
                }

                // The static service is shared by all calls, so each call initializes it with the
                // current visualization again before reading variables, replacing whatever the
                // previous call left.
                _visualInterfaceService.Initialize((IVisualObject)metaObject.Object);
                retVal = _visualInterfaceService.GetVariables(GetVariablesRequest.Num);
                visuFound = true;
            }
            return retVal;
        }

        /// <summary>
        /// Name-only variant: finds the dialog by comparing full names across all visualizations
        /// and applies no support filter.
        /// </summary>
        internal static IVisualInterfaceVariable[] DetermineDialogParametersObsolete(string stDialogName)
        {
            IVisualInterfaceVariable[] retVal = new IVisualInterfaceVariable[0];
            IMetaObjectStub searchedDialog = FindDialogObsolete(stDialogName);
            if (searchedDialog != null)
            {
                IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(
                    searchedDialog.ProjectHandle, searchedDialog.ObjectGuid);
                _visualInterfaceService.Initialize((IVisualObject)metaObject.Object);
                retVal = _visualInterfaceService.GetVariables(GetVariablesRequest.Num);
            }
            return retVal;
        }

        /// <summary>
        /// With the GE_V35_4 compiler flag and a valid project handle, the dialog is searched by
        /// the visualization algorithm, scoped to the application derived from the calling object.
        /// In every other case the search falls back to comparing full names. Either path returns
        /// null when nothing matches.
        /// </summary>
        static IMetaObjectStub FindDialog(string stDialogName, int projectHandle, Guid callingObject)
        {
            if (CompilerVersions.GE_V35_4 && projectHandle >= 0)
            {
                IVisualObjectSearchAlgorithms2 algorithm = APEnvironment.CreateVisualizationAlgorithmHelper();
                Guid ownerAppGuid = DeriveAppGuidFromObjectGuid(projectHandle, callingObject);
                      
                int projectHandleFound;
                Guid visuGuidFound;
                // The found handle may belong to another project than the one searched, so the
                // stub is read from the project the algorithm reports.
                if(algorithm.FindVisualization(stDialogName, projectHandle, ownerAppGuid, out projectHandleFound, out visuGuidFound))
                {
                    return APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandleFound, visuGuidFound);
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return FindDialogObsolete(stDialogName);
            }
        }

        /// <summary>
        /// Returns the direct parent of the calling object as the application scope. This is one
        /// step up, not a walk to an application as in GetApplicationGuid. When a primary project
        /// exists and the handle belongs to another project, it returns Guid.Empty, and the search
        /// then runs without an application scope.
        /// </summary>
        private static Guid DeriveAppGuidFromObjectGuid(int projectHandle, Guid objectGuid)
        {
            if (!(APEnvironment.Engine.Projects.PrimaryProject == null || 
                APEnvironment.Engine.Projects.PrimaryProject.Handle == projectHandle))
            {
                return Guid.Empty;
            }
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
            System.Diagnostics.Debug.Assert(mos != null);
            return mos.ParentObjectGuid;
        }

        /// <summary>
        /// Linear scan over all visualization stubs with an exact, case-sensitive comparison of
        /// full names; the first match wins. Example: with three stubs where the second name equals
        /// stDialogName, iFound stops at 1 and that stub is returned. No stubs or no match gives
        /// null.
        /// </summary>
        static IMetaObjectStub FindDialogObsolete(string stDialogName)
        {
            IMetaObjectStub[] visualizations = GetAllVisualizationStubs();
            if (visualizations != null && visualizations.Length > 0)
            {
                bool bFound = false;
                int iFound = 0;
                while (!bFound && iFound < visualizations.Length)
                {
                    string stVisuName = GetFullVisuname(visualizations[iFound]);
                    if (stDialogName.Equals(stVisuName))
                    {
                        bFound = true;
                    }
                    else
                    {
                        ++iFound;
                    }
                }
                if (bFound)
                {
                    return visualizations[iFound];
                }
            }
            return null;
        }

        /// <summary>
        /// Overload without owner context: names are computed in each visualization's own context,
        /// not per application.
        /// </summary>
        public static string[] GetAllDialogs(int searchType) 
        {
            return GetAllDialogs(searchType, false);
        }
        
        /// <summary>
        /// Overload that scopes naming to the application owning gdOwningObject in project
        /// nProjectHandle.
        /// </summary>
        public static string[] GetAllDialogs(int nProjectHandle, Guid gdOwningObject, int searchType) 
        {
            return GetAllDialogs(searchType, false, nProjectHandle,gdOwningObject);
        }

        /// <summary>
        /// Overload that passes -1 and Guid.Empty, which GetAllDialogs reads as "no specific owning
        /// object".
        /// </summary>
        public static string[] GetAllDialogs(int searchType, bool bFromAllApplications)
        {
            return GetAllDialogs(searchType, bFromAllApplications, -1, Guid.Empty);
        }

        /// <summary>
        /// Returns the sorted, de-duplicated names of visualizations usable as dialogs. Stubs are
        /// filtered by usage type and searchType, and each name is computed in the context of the
        /// application or applications that apply.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Will be done with VIS-6038")]
        public static string[] GetAllDialogs(int searchType, bool bFromAllApplications,int nProjectHandle,Guid gdOwningObject, bool bUseVisuDialogs = true)
        {
            // A value of -1 means no primary project. In that case each visualization keeps its
            // own-context name unless a specific owner was given.
            int nPrimaryProject = APEnvironment.Engine.Projects.PrimaryProject?.Handle ?? -1;
            IMetaObjectStub[] stubs = GetAllVisualizationStubs();
            // Used as a set: the keys are the names and the values stay null, so one visualization
            // seen from several applications, or two yielding the same name, appears once.
            Dictionary<string, object> hs = new Dictionary<string, object>();
            bool bSpecificGuid = false;
            // Specific mode needs both a real project handle and a non-empty owner. Either one
            // missing falls back to the general modes.
            if (nProjectHandle != -1 && gdOwningObject != Guid.Empty)
            {
                bSpecificGuid = true;
            }
                
            List<Guid> lstAppGuids = new List<Guid>();
            Guid gdApp = Guid.Empty;
            if (bSpecificGuid)
            {
                // GetApplicationGuid walks up the owner's parents. An owner outside any
                // application gives Guid.Empty and adds nothing here.
                gdApp = GetApplicationGuid(nProjectHandle,gdOwningObject);
                if(gdApp!=Guid.Empty)
                    lstAppGuids.Add(gdApp);
            }

            // With no owning application, all application objects of the primary project are
            // gathered when all-application mode is on. A specific owner without an application
            // forces that mode. Example: an owner not under any application leaves gdApp empty, so
            // bFromAllApplications becomes true and every application of the primary project is
            // collected.
            if (gdApp == Guid.Empty)
            {
                if (bSpecificGuid)
                    bFromAllApplications = true;
                if (bFromAllApplications && nPrimaryProject != -1)
                {
                    foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(nPrimaryProject))
                    {
                        IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nPrimaryProject, guid);
                        if (typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(stub.ObjectType))
                        {
                            lstAppGuids.Add(guid);
                        }
                    }
                }
            }

            foreach (IMetaObjectStub stub in stubs)
            {
                // Stubs without an IVisualProperty, and those marked Hidden or Library, never
                // become dialogs.
                IVisualProperty visProp = stub.GetProperty(VisualPropertyGuid) as IVisualProperty;
                if(visProp != null && visProp.UsageType != VisualUsageType.Hidden && visProp.UsageType != VisualUsageType.Library)
                {
                    // searchType holds DialogSearchType values: all dialogs, only keypads, or
                    // everything except keypads. Any other value matches no stub.
                    if (searchType == DialogSearchType.AllDialogs || 
                        (searchType == DialogSearchType.OnlyNumpadsKeypads && visProp.UsageType == VisualUsageType.Keypad) ||
                        (searchType == DialogSearchType.AllWithoutNumpadsKeypads && visProp.UsageType != VisualUsageType.Keypad))
                    {
                        ICollection<string> iNames;
                        // Own-context naming: used without a specific owner when there is no
                        // primary project or not all applications were requested.
                        if ((nPrimaryProject == -1 || !bFromAllApplications) && !bSpecificGuid)
                        {
                            iNames = new string[] { GetFullVisuname(stub) };
                        }
                        else
                        {
                            // If no application was collected at all, naming falls back to the
                            // visualization's own context.
                            if (gdApp == Guid.Empty && lstAppGuids.Count == 0)
                            {
                                iNames = new string[] { GetFullVisuname(stub) };
                            }
                            else
                            {
                                iNames = new List<string>();
                                foreach (Guid gd in lstAppGuids)
                                {
                                    string stName = string.Empty;
                                    // The context project is the caller's project for a specific
                                    // owner and the primary project otherwise.
                                    if(bSpecificGuid)
                                        stName = GetFullVisuname(stub, nProjectHandle, gd);
                                        else
                                        stName = GetFullVisuname(stub, nPrimaryProject, gd);
                                    
                                    // Only names with at most one dot are kept. Example: "Lib.Dlg"
                                    // passes, while "A.B.Dlg" is skipped because a second dot
                                    // follows the first.
                                    if (stName.Contains("."))
                                    {
                                        int iIndex = stName.IndexOf(".");
                                        //unterstützt nur direkte Sub, from 4.0 nicht mehr mehrsub      
                                        if (stName.IndexOf(".", iIndex + 1) > -1)
                                            continue;
                                        
                                    }
                                    
                                    // Visualizations of the primary project are kept under any
                                    // name. Those from other projects are kept only when their
                                    // name is qualified with a dot.
                                    if(stub.ProjectHandle == nPrimaryProject || stName.Contains("."))
                                        ((List<string>)iNames).Add(stName);

                                }
                            } 
                        }
                      
                        foreach (string name in iNames)
                        {
                            // User management dialogs are excluded wherever these markers appear
                            // in the name, not only as a prefix.
                            if (!name.Contains("VUM_UserManagement") && !name.Contains("VUM_Login") && !name.Contains("VUM_ChangePassword"))
                            {
                                // With bUseVisuDialogs false, names starting with "VisuDialogs"
                                // are dropped as well.
                                if (bUseVisuDialogs || !name.StartsWith("VisuDialogs"))
                                    hs[name] = null;
                            }
                        }
                    }
                }
            }

            // List.Sort uses the default culture-sensitive string comparison, so the order may
            // depend on the current culture.
            List<string> result = new List<string>(hs.Keys);
            result.Sort();
            return result.ToArray();
        }

        /// <summary>
        /// Looks in the primary project first, then in every project in enumeration order. The
        /// primary project may be checked twice, and the first project containing the GUID supplies
        /// the stub. An unknown GUID gives null.
        /// </summary>
        public static IMetaObjectStub FindMetaObjectStubInAllProjects(Guid guid)
        {
            var projects = APEnvironment.Engine.Projects;
            if (projects.PrimaryProject != null &&
            APEnvironment.ObjectMgr.ExistsObject(projects.PrimaryProject.Handle, guid))
            {
                    return APEnvironment.ObjectMgr.GetMetaObjectStub(projects.PrimaryProject.Handle, guid);
            }

            
            foreach(IProject prj in projects.Projects)
            {
                if (APEnvironment.ObjectMgr.ExistsObject(prj.Handle, guid))
                {
                    return APEnvironment.ObjectMgr.GetMetaObjectStub(prj.Handle, guid);
                }
            }

            return null;

        }
        /// <summary>
        /// Returns the first stub with this name whose object type implements IVisualObject,
        /// searching the primary project first and then every project. Non-visual objects with the
        /// same name are skipped. Without a primary project the first pass is an empty array.
        /// </summary>
        public static IMetaObjectStub FindMetaObjectStubInAllProjects(string stObjectName)
        {
            var projects = APEnvironment.Engine.Projects;
            Guid[] foundGuids = (projects.PrimaryProject != null) ? APEnvironment.ObjectMgr.GetAllObjects(projects.PrimaryProject.Handle, stObjectName) : new Guid[0];
            foreach (Guid guid in foundGuids)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projects.PrimaryProject.Handle, guid);
                if (typeof(IVisualObject).IsAssignableFrom(mos.ObjectType))
                {
                    return mos;
                }
            }

            foreach (IProject prj in projects.Projects)
            {
                foundGuids = APEnvironment.ObjectMgr.GetAllObjects(prj.Handle, stObjectName);
                foreach (Guid guid in foundGuids)
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(prj.Handle, guid);
                    if (typeof(IVisualObject).IsAssignableFrom(mos.ObjectType))
                    {
                        return mos;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the node in tnToSearchIn that corresponds to tnToSearchFor and returns its child
        /// template when that node is a dynamic array. Candidates need the same name, the same
        /// runtime type, and a parent with the same name. Zero candidates, more than one, or a
        /// single candidate that is not a DynamicArrayNode all give null. Example: candidates under
        /// parents "Columns" and "Rows", with the target's parent named "Columns", leave one match.
        /// Every candidate must have a parent, because its parent's name is read.
        /// </summary>
        public static ITypeNode FindTemplateNode(ITypeNode tnToSearchFor, ITypeNode[] tnToSearchIn, string stPath)
        {
            System.Diagnostics.Debug.Assert(tnToSearchFor.Parent != null);

            List<ITypeNode> foundNodes = new List<ITypeNode>();
            FindNodesByNameAndType(tnToSearchFor, tnToSearchIn, foundNodes);

            bool bFoundMoreThanOne = false;
            ITypeNode tnNode = null;
            foreach (ITypeNode node in foundNodes)
            {
                if (node.Parent.Name == tnToSearchFor.Parent.Name)
                {
                    if (tnNode != null)
                    {
                        bFoundMoreThanOne = true;
                    }
                    tnNode = node;
                }
            }

            if (bFoundMoreThanOne)
            {
                return null;
            }

            DynamicArrayNode dynNode = tnNode as DynamicArrayNode;
            if (dynNode != null)
            {
                return dynNode.ChildTemplate;
            }

            return null;
        }

        /// <summary>
        /// Finds all nodes in the typenodetree with the same path and type as the node given.
        /// </summary>
        /// <param name="tnToSearchFor">Typenode to search for</param>
        /// <param name="tnsToSearchIn">TypeNodeTrees to search in</param>
        /// <param name="lstFoundNodes">List containing all found nodes. The method fills this list and must be an empty list.</param>
        private static void FindNodesByNameAndType(ITypeNode tnToSearchFor, IEnumerable tnsToSearchIn, List<ITypeNode> lstFoundNodes)
        {
            // Each ITypeNode enumerates its children, so passing tn as the enumerable descends one
            // level. Matching uses the exact, case-sensitive name and the exact runtime type, and
            // matches are appended in preorder.
            System.Diagnostics.Debug.Assert(tnToSearchFor != null);
            System.Diagnostics.Debug.Assert(tnsToSearchIn != null);
            System.Diagnostics.Debug.Assert(lstFoundNodes != null);

            foreach (ITypeNode tn in tnsToSearchIn)
            {
                if (tn.Name == tnToSearchFor.Name && tn.GetType() == tnToSearchFor.GetType())
                {
                    lstFoundNodes.Add(tn);
                }
                FindNodesByNameAndType(tnToSearchFor, tn, lstFoundNodes);
            }
        }

        /// <summary>
        /// Checks only the given collection, with no descent into children. The name is compared
        /// case-insensitively and the runtime type exactly, and the first match is returned, or
        /// null.
        /// </summary>
        public static TypeNode FindEquivalentTypeNodeByNameAndType(ICollection tns, TypeNode tnToSearchFor)
        {
            foreach (TypeNode node in tns)
            {
                if (string.Compare(node.Name, tnToSearchFor.Name, StringComparison.OrdinalIgnoreCase) == 0 && node.GetType() == tnToSearchFor.GetType())
                {
                    return node;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds typenodes by completepath. The path must be absolut
        /// </summary>
        /// <param name="typeNode">Node to begin the search</param>
        /// <param name="sPath"></param>
        /// <returns>Array of all found typenodes</returns>
        public static ITypeNode[] FindTypeNodesByPath(ITypeNode typeNode, string sPath)
        {
            // Starts with the children of typeNode, so the start node itself is never compared.
            // Paths must equal CompletePath exactly. A null path gives an empty array, not null.
            ArrayList alRet = new ArrayList();
            if (sPath != null)
            {
                //Es wird die gesamte Struktur durchsucht
                foreach (ITypeNode node in typeNode)
                {
                    FindTypeNodesByPath(node, sPath, alRet);
                }
            }
            ITypeNode[] retVal = new ITypeNode[alRet.Count];
            alRet.CopyTo(retVal);
            return retVal;
        }

        /// <summary>
        /// Finds typenodes by completepath in a whole description tree: its root nodes and their descendants (the
        /// table's column actions search the tree of the element).
        /// </summary>
        public static ITypeNode[] FindTypeNodesByPath(ITypeNodeTree typeNodeTree, string sPath)
        {
            // Unlike the node overload, the roots themselves are compared, followed by all their
            // descendants.
            ArrayList alRet = new ArrayList();
            if (sPath != null)
            {
                foreach (ITypeNode node in typeNodeTree.TypeNodes)
                {
                    FindTypeNodesByPath(node, sPath, alRet);
                }
            }
            return (ITypeNode[])alRet.ToArray(typeof(ITypeNode));
        }

        /// <summary>
        /// Preorder recursion that keeps descending after a match, so every node in the subtree
        /// with an equal complete path is collected.
        /// </summary>
        private static void FindTypeNodesByPath(ITypeNode typeNode, string sPath, ArrayList alRet)
        {
            System.Diagnostics.Debug.Assert(alRet != null);
            if (typeNode.CompletePath.Equals(sPath))
            {
                alRet.Add(typeNode);
            }
            foreach (ITypeNode node in typeNode)
            {
                FindTypeNodesByPath(node, sPath, alRet);
            }
        }

        /// <summary>
        /// Like the path search, but matches any node whose complete path ends with the suffix. The
        /// suffix is plain text, not a path segment. Example: "Text" matches both "Elem.m_Text" and
        /// "Elem.Text". The start node itself is skipped here as well.
        /// </summary>
        public static ITypeNode[] FindTypeNodesByPathSuffix(ITypeNode typeNode, string sPathSuffix)
        {
            ArrayList alRet = new ArrayList();
            if (sPathSuffix != null)
            {
                foreach (ITypeNode node in typeNode)
                {
                    FindTypeNodesByPathSuffix(node, sPathSuffix, alRet);
                }
            }
            ITypeNode[] retVal = new ITypeNode[alRet.Count];
            alRet.CopyTo(retVal);
            return retVal;
        }

        private static void FindTypeNodesByPathSuffix(ITypeNode typeNode, string sPathSuffix, ArrayList alRet)
        {
            System.Diagnostics.Debug.Assert(alRet != null);
            // EndsWith without a comparison argument uses the current culture's rules.
            if (typeNode.CompletePath.EndsWith(sPathSuffix))
            {
                alRet.Add(typeNode);
            }
            foreach (ITypeNode node in typeNode)
            {
                FindTypeNodesByPathSuffix(node, sPathSuffix, alRet);
            }
        }

        /// <summary>
        /// Follows Parent links recursively until a node without a parent. A node that is already a
        /// root is returned as is.
        /// </summary>
        public static ITypeNode FindRoot(ITypeNode typeNode)
        {
            if (typeNode.Parent == null)
            {
                return typeNode;
            }
            return FindRoot(typeNode.Parent);
        }

        /// <summary>
        /// Looks up a root by name in the cached tree of the "VisuFbElemSimple" element and returns
        /// a clone of it. A missing tree or name gives null.
        /// </summary>
        public static ITypeNode GetOverlayTypeNode(string stOverlayTypeNode)
        {
            OptimizedTypeNodeTree tnt = OptimizedTypeNodeTree.TreeForElement("VisuFbElemSimple");
            if (tnt != null)
            {
                foreach (ITypeNode tnCurrentRoot in tnt.TypeNodes)
                {
                    if (tnCurrentRoot.Name == stOverlayTypeNode)
                    {
                        //Wir klonen die Typenode, da wir sonst der Struktur einen neuen Namen geben, was
                        //alle andere instanzen (EntryPoint) ins Chaos stuerzt!
                        return CloneHelper.CloneTypeNode((TypeNode)tnCurrentRoot);
                    }
                }
            }
            return null;
        }

        public static ITypeNode GetOverlayStateVariable()
        {
            // Works on a clone from GetOverlayTypeNode, so the flattening below leaves the
            // element's cached tree unchanged.
            ITypeNode tnRoot = GetOverlayTypeNode("m_pStateVariables");
            if (tnRoot != null)
            {
                //Wir flachen die Struktur etwas ab
                ITypeNode[] res = FindTypeNodesByPath(tnRoot,"m_pStateVariables..State");
                if (res.Length == 1)
                {
                    TypeNode tn = res[0] as TypeNode;
                    if (tn != null)
                    {
                        // Keeps only the "bInvisible" child of the State node. The child is held
                        // before RemoveAllChilds and added back, and the break stops enumeration
                        // right after the children change. If that child is not a TypeNode, State
                        // is left with no children.
                        foreach (ITypeNode t in tn)
                        {
                            if (t.Name == "bInvisible")
                            {
                                TypeNode tnChild = t as TypeNode;
                                tn.RemoveAllChilds();
                                if (tnChild == null)
                                    break;
                                tn.AddChild(tnChild);
                                break;
                            }
                        }
                    }
                }
            }
            return tnRoot;
        }

        /// <summary>
        /// Ensures a type node tree carries the three overlay roots (static center, absolute
        /// animation, state variables) by inserting cloned overlay nodes for whichever are missing,
        /// in that order. InsertOverlayTypeNode is called even when nothing is missing. Input that
        /// is not a TypeNodeTree is returned as null, since the initial cast fails.
        /// </summary>
        public static TypeNodeTree OptimizeTypeNodeForOverlay(ITypeNodeTree tnt)
        {
            TypeNodeTree tntRet = tnt as TypeNodeTree;
            if (tnt is TypeNodeTree)
            {
                //Wir stellen fest ob wir die Overlays unterstützen können
                bool bAnimationPresent = false;
                bool bStaticCenterPresent = false;
                bool bStateVariablesPresent = false;
                // Only root names are checked; nodes deeper in the tree do not count as present.
                foreach (ITypeNode node in tnt.TypeNodes)
                {
                    if (node.Name == "m_pAbsoluteAnimation")
                    {
                        bAnimationPresent = true;
                    }

                    if (node.Name == "m_StaticCenter")
                    {
                        bStaticCenterPresent = true;
                    }

                    if (node.Name == "m_pStateVariables")
                    {
                        bStateVariablesPresent = true;
                    }
                }

                List<ITypeNode> lstToAdd = new List<ITypeNode>();

                if (!bStaticCenterPresent)
                {
                    //Wir fuegen die TypeNode des Statischen Zentrums ein
                    lstToAdd.Add(GetOverlayTypeNode("m_StaticCenter"));
                }

                if (!bAnimationPresent)
                {
                    //Wir fuegen die TypeNode der 3D Animation ein
                    lstToAdd.Add(GetOverlayTypeNode("m_pAbsoluteAnimation"));
                }

                if (!bStateVariablesPresent)
                {
                    //Wir fuegen die TypeNode der StateVariablen ein
                    ITypeNode tn = GetOverlayStateVariable();
                    lstToAdd.Add(tn);
                }

                tntRet = tntRet.InsertOverlayTypeNode(lstToAdd) as TypeNodeTree;
            }
            return tntRet;
        }

        /// <summary>
        /// Finds typenodes containing the given attribute
        /// </summary>
        /// <param name="tn">Typenode to search</param>
        /// <param name="stAttr">String containing the name of the attribute</param>
        /// <returns>Array containing the found typenodes</returns>
        public static ITypeNode[] FindTypeNodesByAttribute(ITypeNode tn, string stAttr)
        {
            ArrayList alRet = new ArrayList();
            if (stAttr != null)
            {
                if (tn.Attributes.HasAttribute(stAttr))
                {
                    alRet.Add(tn);
                }
                foreach (ITypeNode node in tn)
                {
                    FindTypeNodesByAttribute(node, stAttr, alRet);
                }
            }
            ITypeNode[] retVal = new ITypeNode[alRet.Count];
            alRet.CopyTo(retVal);
            return retVal;
        }

        /// <summary>
        /// Finds all typenodes (see further below "FindTypeNodesByAttribute"), but
        /// iterates over all roots of the passed typenode tree.
        /// </summary>
        /// <param name="tnt"></param>
        /// <param name="stAttr"></param>
        /// <returns></returns>
        public static ITypeNode[] FindTypeNodesByAttribute(ITypeNodeTree tnt, string stAttr)
        {
            ArrayList alRet = new ArrayList();
            if (stAttr != null && tnt != null)
            {
                foreach (ITypeNode tn in tnt.TypeNodes)
                {
                    FindTypeNodesByAttribute(tn, stAttr, alRet);
                }
            }
            ITypeNode[] retVal = new ITypeNode[alRet.Count];
            alRet.CopyTo(retVal);
            return retVal;
        }

        /// <summary>
        /// Returns the first node in preorder, across the roots in order, that has the attribute. A
        /// null tree, or a null or empty attribute name, gives null.
        /// </summary>
        internal static ITypeNode FindFirstTypeNodeByAttribute(ITypeNodeTree tnt, string stAttr)
        {
            if (tnt != null && !string.IsNullOrEmpty(stAttr))
            {
                foreach (ITypeNode tn in tnt.TypeNodes)
                {
                    ITypeNode retVal;
                    if ((retVal = FindFirstTypeNodeByAttribute(tn, stAttr)) != null)
                    {
                        return retVal;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Checks the root, then each child before descending into that child. The result is the
        /// first match in preorder.
        /// </summary>
        private static ITypeNode FindFirstTypeNodeByAttribute(ITypeNode rootNode, string stAttr)
        {
            if (rootNode.Attributes.HasAttribute(stAttr))
            {
                return rootNode;
            }
            foreach (ITypeNode node in rootNode)
            {
                if (node.Attributes.HasAttribute(stAttr))
                {
                    return node;
                }
                ITypeNode retVal;
                if ((retVal = FindFirstTypeNodeByAttribute(node, stAttr)) != null)
                {
                    return retVal;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds a typenode by roots name
        /// </summary>
        /// <param name="tnt">TypenodeTree containing the roots to search in</param>
        /// <param name="stName">Searched roots name</param>
        /// <returns>Found roots typenode, return null if no matching root is found</returns>
        public static ITypeNode FindTypeNodeByName(ITypeNodeTree tnt, string stName)
        {
            if (stName != null && tnt != null)
            {
                foreach (ITypeNode tn in tnt.TypeNodes)
                {
                    if (tn.Name != null && tn.Name.Equals(stName))
                    {
                        return tn;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// First asks the language-model-aware attribute interface whether the common attribute
        /// applies for the given language model version. If that interface is missing or reports
        /// the answer as unknown, it falls back to a plain lookup of stAttr by name.
        /// </summary>
        private static bool NodeHasAttribute(ITypeNode node, CommonAttributes ca, uint currentLanguagemodelVersion, string stAttr)
        {
            ITypeNodeAttributes3 ta3 = node.Attributes as ITypeNodeAttributes3;
            if (ta3 != null)
            {
                bool bUnknown;
                bool res = ta3.HasAttribute(ca, currentLanguagemodelVersion, out bUnknown);
                if (!bUnknown)
                {
                    return res;
                }
            }
            return node.Attributes.HasAttribute(stAttr);
        }

        private static void FindTypeNodesByCommonAttribute(ITypeNode tn,
            CommonAttributes ca, uint currentLanguageModelVersion, string stAttr, List<ITypeNode> ret)
        {
            System.Diagnostics.Debug.Assert(ret != null);
            System.Diagnostics.Debug.Assert(tn != null);

            // Collects the node itself when it matches, then recurses, so results are in preorder
            // and nested matches are kept.
            if (NodeHasAttribute(tn, ca, currentLanguageModelVersion, stAttr))
            {
                ret.Add(tn);
            }
            foreach (ITypeNode node in tn)
            {
                FindTypeNodesByCommonAttribute(node, ca, currentLanguageModelVersion, stAttr, ret);
            }
        }

        /// <summary>
        /// Runs the common-attribute search over all roots. A null tree or null attribute name
        /// gives an empty array, never null.
        /// </summary>
        public static ITypeNode[] FindTypeNodesByCommonAttribute(ITypeNodeTree tnt,
            CommonAttributes ca, uint currentLanguageModelVersion, string stAttr)
        {
            List<ITypeNode> ret = new List<ITypeNode>();
            if (stAttr != null && tnt != null)
            {
                foreach (ITypeNode tn in tnt.TypeNodes)
                {
                    FindTypeNodesByCommonAttribute(tn, ca, currentLanguageModelVersion, stAttr, ret);
                }
            }
            return ret.ToArray();
        }

        /// <summary>
        /// On a match below, this returns the matching node itself, found in preorder. The public
        /// overload likewise returns the matching node.
        /// </summary>
        private static ITypeNode FindFirstTypeNodeByCommonAttribute(ITypeNode tn,
            CommonAttributes ca, uint currentLanguageModelVersion, string stAttr)
        {
            System.Diagnostics.Debug.Assert(tn != null);

            if (NodeHasAttribute(tn, ca, currentLanguageModelVersion, stAttr))
            {
                return tn;
            }
            // Children are searched in order, and the first match from any subtree ends the whole
            // search.
            foreach (ITypeNode node in tn)
            {
                ITypeNode retVal = FindFirstTypeNodeByCommonAttribute(node, ca, currentLanguageModelVersion, stAttr);
                if (retVal != null)
                {
                    return retVal;
                }
            }
            return null;
        }

        internal static ITypeNode FindFirstTypeNodeByCommonAttribute(
            ITypeNodeTree tnt, CommonAttributes ca, uint currentLanguageModelVersion, string stAttr)
        {
            // Roots are tried in order, and the first root whose subtree holds a match decides the
            // result.
            if (stAttr != null && tnt != null)
            {
                foreach (ITypeNode tn in tnt.TypeNodes)
                {
                    ITypeNode retVal = FindFirstTypeNodeByCommonAttribute(tn, ca, currentLanguageModelVersion, stAttr);
                    if (retVal != null)
                    {
                        return retVal;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// This function finds a visualization by its name in the local or any other project (master, or multi view)
        /// </summary>
        /// <param name="algorithm">the visualization algorithm helper interface </param>
        /// <param name="visu">name of the visualization as found in the visualization list box</param>
        /// <param name="iProjectHandle">handle to the project</param>
        /// <param name="guidOwningObject">Guid of the owning object</param>
        /// <param name="projectHandle">project handle of the meta object found</param>
        /// <param name="objectGuid">object guid of the meta object found</param>
        /// <returns>true if the visualization was found</returns>
        private static bool FindVisualization(IVisualObjectSearchAlgorithms2 algorithm, string visu, int iProjectHandle, Guid guidOwningObject, out int projectHandle, out Guid objectGuid)
        {
            System.Diagnostics.Debug.Assert(algorithm != null);
            return algorithm.FindVisualization(visu, iProjectHandle, guidOwningObject, out projectHandle, out objectGuid);
        }

        /// <summary>
        /// Only visualization nodes implementing IVisualizationNode3 are considered. The referenced
        /// visualization name is resolved in the context of the owner's application and its object
        /// is read. The result is true only when the object is an IVisualObject9 whose frame
        /// interface configuration exists and has at least one entry. In all other cases the out
        /// value is null and the result is false.
        /// </summary>
        public static bool CheckFrameInterfaceConfigurationExists(ITypeNode node, int iProjectHandle, Guid guidOwningObject,
            out IHierarchicalProperties frameConfiguration)
        {
            IVisualizationNode3 node3 = node as IVisualizationNode3;
            if (node3 != null)
            {
                IVisualObjectSearchAlgorithms2 algo = APEnvironment.CreateVisualizationAlgorithmHelper();
                string referencedVisualization = ((IVisualizationNode)node3).ReferencedVisualization;
                Guid gdApp = Utilities.GetApplicationGuid(iProjectHandle, guidOwningObject);
                int prjHandle;
                Guid objGuid;
                if (Utilities.FindVisualization(algo, referencedVisualization, iProjectHandle, gdApp, out prjHandle, out objGuid))
                {
                    IVisualObject9 vo9 = APEnvironment.ObjectMgr.GetObjectToRead(prjHandle, objGuid).Object
                        as IVisualObject9;
                    if (vo9 != null && vo9.FrameInterfaceConfiguration != null && 
                        vo9.FrameInterfaceConfiguration.Entries.Any())
                    {
                        frameConfiguration = vo9.FrameInterfaceConfiguration;
                        return true;
                    }
                }
            }
            frameConfiguration = null;
            return false;
        }

        /// <summary>
        /// Returns the direct parent of the visualization in whichever project holds it first, or
        /// Guid.Empty when the GUID is unknown. Unlike GetApplicationGuid, it does not walk further
        /// up to an application object.
        /// </summary>
        public static Guid GetApplicationGuidFromVisuGuid(Guid visuObjGuid)
        {
            IMetaObjectStub mosVisu = FindMetaObjectStubInAllProjects(visuObjGuid);
            if (mosVisu != null)
            {
                 return mosVisu.ParentObjectGuid;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Walks up from the object through ParentObjectGuid until it reaches an object
        /// implementing IApplicationObject. The object itself counts if it is an application.
        /// Example: visualization, then folder, then application returns the application's GUID. A
        /// negative handle, an empty GUID, a missing stub, or reaching the top without an
        /// application gives Guid.Empty.
        /// </summary>
        public static Guid GetApplicationGuid(int nProjectHandle, Guid objectGuid)
        {
            if (nProjectHandle < 0 || objectGuid == Guid.Empty)
            {
                return Guid.Empty;
            }

            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
            while (stub != null)
            {
                if (typeof(IApplicationObject).IsAssignableFrom(stub.ObjectType))
                {
                    return stub.ObjectGuid;
                }

                if (stub.ParentObjectGuid == Guid.Empty)
                {
                    break;
                }
                stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, stub.ParentObjectGuid);
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Returns the application GUID only when the project contains exactly one application
        /// object. Zero applications or two or more give Guid.Empty. Example: with applications A
        /// and B, A is remembered, and meeting B returns Guid.Empty at once.
        /// </summary>
        public static Guid GetSingleApplicationGuid(int ProjectHandle)
        {
            Guid guidApp = Guid.Empty;
            bool bFound = false;
            Guid[] arrayOfGuids = APEnvironment.ObjectMgr.GetAllObjects(ProjectHandle);
            for (int j = 0; j < arrayOfGuids.Length; j++)
            {
                IMetaObjectStub subStub = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, arrayOfGuids[j]);
                if (subStub != null && typeof(IApplicationObject).IsAssignableFrom(subStub.ObjectType))
                {
                    if (!bFound)
                    {
                        guidApp = subStub.ObjectGuid;
                        bFound = true;
                    }
                    else
                    {
                        return Guid.Empty;
                    }
                }
            }
            return guidApp;
        }

        /// <summary>
        /// Iterator: lookups happen only while the caller enumerates. With an empty application
        /// GUID it yields matching objects from the whole project. Otherwise it yields only the
        /// direct sub-objects of that application whose type matches, not deeper descendants.
        /// </summary>
        public static IEnumerable<IMetaObjectStub> FindApplicationObjectsByType(int projectHandle, Type t, Guid gdSearchingApplication)
        {
            if (gdSearchingApplication == Guid.Empty)
            {
                foreach (IMetaObjectStub stub in FindObjectsByType(projectHandle, t))
                {
                    yield return stub;
                }
            }
            else
            {
                IMetaObjectStub mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle,
                    gdSearchingApplication);
                foreach (Guid g in mosApp.SubObjectGuids)
                {
                    var subStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, g);
                    if (t.IsAssignableFrom(subStub.ObjectType))
                    {
                        yield return subStub;
                    }

                }
            }
            
        }
        /// <summary>
        /// Finds objects in all applications of the project
        /// </summary>
        /// <param name="projectHandle">Handle of the project to search in</param>
        /// <param name="t">Type of the objects to find</param>
        public static IEnumerable<IMetaObjectStub> FindObjectsByType(int projectHandle,Type t)
        {
            // Covers every object of the project, whatever its parent, including objects outside
            // any application.
            foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
            {
                var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid);
                if (t.IsAssignableFrom(stub.ObjectType))
                {
                    yield return stub;
                }
            }
        }

        /// <summary>
        /// Returns the first direct child of the application whose type implements
        /// IVisualManagerObject, or Guid.Empty if there is none.
        /// </summary>
        internal static Guid FindVisualManager(int nProjectHandle, Guid gdApplication)
        {
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdApplication);
            System.Diagnostics.Debug.Assert(mos != null);
            foreach (Guid g in mos.SubObjectGuids)
            {
                IMetaObjectStub mosSub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, g);
                if (typeof(IVisualManagerObject).IsAssignableFrom(mosSub.ObjectType))
                {
                    return g;
                }
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Takes the first node in preorder that carries a "ScaleType" attribute and reads the
        /// node's own value, not the attribute's. "ANISOTROPIC" and "FIXED", compared
        /// case-insensitively, map to their ratio types. Any other value, a non-string value, a
        /// non-basic node, or no node at all gives NoScaling.
        /// </summary>
        public static ScaleType DetermineFrameType(ITypeNodeTree tnt)
        {
            ITypeNode[] retVal = FindTypeNodesByAttribute(tnt, "ScaleType");
            if (retVal.Length > 0)
            {
                if (retVal[0] is IBasicTypeNode && ((IBasicTypeNode)retVal[0]).Value is string)
                {
                    string stScaleType = (string)((IBasicTypeNode)retVal[0]).Value;
                    if (string.Compare(stScaleType, "ANISOTROPIC", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return ScaleType.AnisotropicRatio;
                    }
                    if (string.Compare(stScaleType, "FIXED", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return ScaleType.FixedRatio;
                    }
                }
            }
            return ScaleType.NoScaling;
        }

        /// <summary>
        /// Acts only on exactly two nodes: one basic node as the counter and one dynamic array, in
        /// either order. Then the array's CounterNode is set to the counter. Example: counter and
        /// array in either order link them. Two basic nodes return at once, and a pair without a
        /// dynamic array changes nothing.
        /// </summary>
        public static void CheckForDynamicArray(TypeNode[] tns)
        {
            if (tns.Length != 2) return;

            IBasicTypeNode tnCounter = null;
            ArrayList notCounters = new ArrayList();
            for (int i = 0; i < tns.Length; ++i)
            {
                if (tns[i] is IBasicTypeNode)
                {
                    if (tnCounter != null)
                        return;
                    tnCounter = (IBasicTypeNode)tns[i];
                }
                else if (tns[i] is IDynamicArrayNode)
                {
                    notCounters.Add((IDynamicArrayNode)tns[i]);
                }
            }

            if (tnCounter != null && notCounters.Count > 0)
            {
                foreach (object o in notCounters)
                {
                    ((IDynamicArrayNode)o).CounterNode = tnCounter;
                }
            }
        }

        /// <summary>
        /// Preorder search that returns the first node whose CompletePath equals the given path. It
        /// descends only through nodes implementing IStructuredTypeNode, using ChildCount and
        /// GetChild.
        /// </summary>
        internal static ITypeNode FindTypeNodeByCompletePath(ITypeNode typeNode, string stCompletePathToFind)
        {
            if (stCompletePathToFind.Equals(typeNode.CompletePath))
            {
                return typeNode;
            }
            IStructuredTypeNode tnsn = typeNode as IStructuredTypeNode;
            if (tnsn != null)
            {
                for (int i = 0; i < tnsn.ChildCount; ++i)
                {
                    ITypeNode tnFound = FindTypeNodeByCompletePath(tnsn.GetChild(i), stCompletePathToFind);
                    if (tnFound != null)
                    {
                        return tnFound;
                    }
                }
            }
            return null;
        }
		
		/// <summary>
        /// Path must be absolut (starts with root)
        /// </summary>
        /// <param name="tnRoot">Typenode to begin the search</param>
        /// <param name="stNames">Absolut path</param>
        /// <returns>Typenode found</returns>
        public static ITypeNode FindTypeNodeByPath(ITypeNode tnRoot, string[] stNames)
        {
            // Each level consumes the first name, compared case-insensitively, and passes the rest
            // down to the children. Example: ["Elem","Pos","X"] from root "Elem" searches its
            // children with ["Pos","X"], then the children of "Pos" with ["X"], which returns "X".
            // The first match in child order wins. Null or empty input, or a mismatch, gives null.
            if (tnRoot == null || stNames == null || stNames.Length == 0)
            {
                return null;
            }
            if (stNames.Length == 1 && string.Compare(tnRoot.Name, stNames[0], StringComparison.OrdinalIgnoreCase) == 0)
            {
                return tnRoot;
            }
            else
            {
                System.Diagnostics.Debug.Assert(stNames.Length > 0);
                if(string.Compare(stNames[0], tnRoot.Name, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    string[] stNamesNew = new string[stNames.Length - 1];
                    Array.Copy(stNames, 1, stNamesNew, 0,stNames.Length - 1);
                    foreach (ITypeNode tn in tnRoot)
                    {
                        ITypeNode tnFound = FindTypeNodeByPath(tn, stNamesNew);
                        if (tnFound != null)
                        {
                            return tnFound;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Finds typenodes by attribute
        /// </summary>
        /// <param name="tn">Typenode to search</param>
        /// <param name="stAttr">String containing the attribute</param>
        private static void FindTypeNodesByAttribute(ITypeNode tn, string stAttr, ArrayList alRet)
        {
            // Shared preorder helper for both public attribute searches. It appends the node
            // itself before its descendants.
            System.Diagnostics.Debug.Assert(alRet != null);
            if (tn.Attributes.HasAttribute(stAttr))
            {
                alRet.Add(tn);
            }
            foreach (ITypeNode node in tn)
            {
                FindTypeNodesByAttribute(node, stAttr, alRet);
            }
        }

        
        /// <summary>
        /// Builds a property view node with its item. Null strings become empty strings, and a null
        /// data object becomes an empty string too. Where supported, the node id is set to the
        /// name, which is what GetKey returns later. On nodes implementing IPropertyViewNode4, bit
        /// 1 of AdditionalFlag is set with an OR, so other bits are kept.
        /// </summary>
        public static IPropertyViewNode CreatePropertyViewNode(
            string stName, string stDesc, string stCategory, PropertyViewAccess access, PropertyViewType type,
            Object dataObject, object tag)
        {
            if (stName == null) stName = string.Empty;
            if (stDesc == null) stDesc = string.Empty;
            if (stCategory == null) stCategory = string.Empty;
            if (dataObject == null) dataObject = string.Empty;

            IPropertyViewNode pvn;
            IPropertyViewItem pvi;
            PropertyViewFactoryHelp.CreateNodeAndItem(out pvn, out pvi);
            System.Diagnostics.Debug.Assert(pvi != null);
            System.Diagnostics.Debug.Assert(pvn != null);

            IPropertyViewNode3 node3 = pvn as IPropertyViewNode3;
            if(node3 != null)
            {
                node3.SetId(stName);
            }
            pvi.Name = stName;
            pvi.Description = stDesc;
            pvi.Category = stCategory;
            pvi.Access = access;
            pvi.Type = type;
            pvi.DataObject = dataObject;
            pvi.Tag = tag;
            pvn.Item = pvi;

            IPropertyViewNode4 node = pvn as IPropertyViewNode4;
            if (node != null)
            {
                node.AdditionalFlag |= 1;
            }
            return pvn;
        }

        public static long CalculateCrc32(string st)
        {
            // Each char is cast to a byte, which keeps only its low 8 bits. Example: "AB" becomes
            // bytes 0x41 and 0x42, while a char above 255 loses its high byte. All bytes are then
            // fed once into the Crc32 checksum, and its value is returned.
            byte[] bytes = new byte[st.Length];

            System.Diagnostics.Debug.Assert(st != null);
            Crc32 crc32 = new Crc32();
            char[] stChars = st.ToCharArray();
            for (int i = 0; i < st.Length; ++i)
            {
                bytes[i] = (byte)stChars[i];
            }
            int iLength = st.Length;
            crc32.Update(bytes, 0, iLength);
            return crc32.Value;
        }

        /// <summary>
        /// A known named color wins, and its resolved color is assigned to ColValue.Color.
        /// Otherwise the stored color is used, and a missing one is set to black before being
        /// returned, so the result is never undefined.
        /// </summary>
        internal static System.Drawing.Color GetColorOrNamedColor(ColorOrNamedColor ColValue)
        {
            if (NamedColorHelper.IsNamedColor(ColValue.NamedColor))
            {
                ColValue.Color = NamedColorHelper.GetColor(ColValue.NamedColor);
                return ColValue.Color.Value;
            }
            else
            {
                if (ColValue.Color.HasValue)
                    return ColValue.Color.Value;
                else
                {
                    ColValue.Color = Color.Black;
                    return ColValue.Color.Value;
                }
            }
        }

        /// <summary>
        /// checks if a the Definition of a VisuElem Element (e.g. "BasicButton" or "BasicIndicator") contains the "UserManagement" Attribute and the project has a UserManagement
        /// </summary>
        /// <param name="stTypeName">Name of the Element Definition in the Repository</param>
        /// <param name="OwningObjectGuid">GUID of the Editor instance</param>
        /// <param name="bForHotkeys">HotkeyElement (no UserMgmtCheck)</param>
        /// <returns></returns>
        public static bool VisuUsermanagementExists(string stTypeName, Guid OwningObjectGuid, bool bForHotkeys)
        {
            // Applies to element types that carry the "UserManagement" attribute, or to any type
            // when bForHotkeys is set. The non-short-circuit | evaluates both operands. In the
            // owner's application, the first direct child implementing IVisualManagerObject6 is
            // loaded and decides through the meta object overload. An owner that is missing or
            // outside any application counts as having user management. An application without
            // such a manager, or an element type that does not qualify, gives false.
            bool bVisuMgmtExists = false;
            IVisualElementIdentification5 visEldent = APEnvironment.VisualElementRepository.FindInstalledElement(stTypeName)
                as IVisualElementIdentification5;
            if ((visEldent != null && visEldent.HasAttribute("UserManagement")) | bForHotkeys)
            {
                int iProjectHandle = -1;
                if (APEnvironment.Engine.Projects.PrimaryProject != null)
                {
                    iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                }
                Guid ownerApp = Guid.Empty;
                // The owner must exist in the primary project, since iProjectHandle is the primary
                // project's handle or -1.
                if (APEnvironment.ObjectMgr.ExistsObject(iProjectHandle, OwningObjectGuid))
                {
                    ownerApp = Utilities.GetApplicationGuid(iProjectHandle, OwningObjectGuid);
                }
                //check Project for Visu-Usermanagementconstant in VisuManagerObject
                if (ownerApp != Guid.Empty)
                {
                    Guid[] gdoWpgs = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, ownerApp).SubObjectGuids;
                    if (gdoWpgs != null)
                    {
                        for (int i = 0; i < gdoWpgs.Length; i++)
                        {
                            IMetaObjectStub moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, gdoWpgs[i]);
                            if (typeof(IVisualManagerObject6).IsAssignableFrom(moStub.ObjectType))
                            {
                                IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, moStub.ObjectGuid);
                                if (metaObj.Object is IVisualManagerObject6)
                                {
                                    return VisuUsermanagementExists(metaObj);
                                }
                            }
                        }
                    }
                }
                else
                {
                    bVisuMgmtExists = true;
                }
            }
            return bVisuMgmtExists;
        }

        /// <summary>
        /// checks if there is a UserMgmtObject assigned or is a valid IUserMgmtConnConfiguration
        /// </summary>
        /// <param name="MetaObject"></param>
        /// <returns></returns>
        public static bool VisuUsermanagementExists(PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject)
        {
            // The remote user management settings are checked first. If they are invalid, user
            // management exists only when the manager has VisuUserMgmt assigned through
            // IVisualManagerObject5. If they are valid, it exists only when a custom user
            // management was returned. An object that is not a visual manager object of that
            // interface gives false.
            bool bVisuMgmtExists = false;
            IVisualManagerObject6 vmo = MetaObject.Object as IVisualManagerObject6;
            if (vmo != null) 
            {
                IVisuUserManagement customVUM;
                bool valid = APEnvironment.CreateUtilitiesVisuUserMgmt().CheckRemoteUserMgmtsSettings(vmo, out customVUM);
                if (!valid)
                {
                    if (((IVisualManagerObject5)vmo).VisuUserMgmt != null)
                        bVisuMgmtExists = true;
                    else
                        return bVisuMgmtExists;
                }
                else if (customVUM != null)
                    bVisuMgmtExists = true;
                else
                    return bVisuMgmtExists;
                
            }
            return bVisuMgmtExists;
        }

        /// <summary>
        /// gets the current VisuElems version (like 3.4.0.0) from the profile
        /// </summary>
        /// <returns>the version of the library</returns>
        public static Version GetCurrentVisuElemsVersion()
        {
            // Looks in the active visualization profile for the library whose company is "System"
            // and whose title is "VisuElems", both compared case-insensitively. No active profile,
            // or no such library, gives null.
            IVisualizationProfile profile = APEnvironment.VisualProfileMgr.ActiveProfile;
            if (profile == null)
            {
                return null;
            }
            foreach(IVisualizationLibrary library in profile.Libraries)
            {
                if (library.Company.Equals("System", StringComparison.OrdinalIgnoreCase)
                    && library.Title.Equals("VisuElems", StringComparison.OrdinalIgnoreCase))
                {
                    return library.Version;
                }
            }
            return null;
        }

        /// <summary>
        /// gets the current VisuElemBase version (like 3.4.0.0) from the profile
        /// </summary>
        /// <returns>the version of the library</returns>
        public static Version GetCurrentVisuElemBaseVersion()
        {
            // Same lookup as for VisuElems, for the library titled "VisuElemBase".
            IVisualizationProfile profile = APEnvironment.VisualProfileMgr.ActiveProfile;
            if (profile == null)
            {
                return null;
            }
            foreach (IVisualizationLibrary library in profile.Libraries)
            {
                if (library.Company.Equals("System", StringComparison.OrdinalIgnoreCase)
                    && library.Title.Equals("VisuElemBase", StringComparison.OrdinalIgnoreCase))
                {
                    return library.Version;
                }
            }
            return null;
        }

        /// <summary>
        /// checks if the compilersetting for visuoverlay is set
        /// </summary>
        /// <returns>true if the define exists</returns>
        public static bool IsOverlayVisuActive
        {
            get
            {
                // True when the overlay define is reported as set, or when overlay properties are
                // enabled for libraries and the primary project is a library file.
                return IsOverlayVisuDefineSet || IsEnabledOverlayInLibs();
            }
        }

        /// <summary>
        /// checks if the compilersetting for integrated visu display variant is set
        /// </summary>
        public static bool IsIntegratedVisuActive(int projectHandle, Guid gdAppGuid)
        {
            bool bIntegratedVisuActive = false;
            IVisualInformationService visualInfoService = APEnvironment.CreateVisualizationInformationService();
            // An empty application GUID returns false before the service is asked. An
            // ArgumentException from the service is taken as "integrated visualization in use".
            if (gdAppGuid == Guid.Empty) { return false; }
            try
            {
                bIntegratedVisuActive = visualInfoService.UsesIntegratedVisualization(projectHandle, gdAppGuid);
            }
            catch (ArgumentException)
            {
                bIntegratedVisuActive = true;
            }
            return bIntegratedVisuActive;
        }

        /// <summary>
        /// checks if a browser client exists
        /// </summary>
        public static bool WVClientExists(int projectHandle, Guid gdAppGuid)
        {
            bool bHtml5VisuActive = false;
            IVisualInformationService visualInfoService = APEnvironment.CreateVisualizationInformationService();
            EDisplayVariant displayVariant = visualInfoService.GetCurrentDisplayVariants(projectHandle, gdAppGuid);
            // The display variants form a flag set, so the browser client counts as present when
            // the Browser bit is set, whatever other variants are combined with it.
            if ((displayVariant & EDisplayVariant.Browser) != 0)
            {
                bHtml5VisuActive = true;
            }
            return bHtml5VisuActive;
        }

        /// <summary>
        /// checks if the compilersetting for visuoverlay is set (outside the property view)
        /// </summary>
        /// <returns>true if the define exists</returns>
        public static bool IsOverlayVisuDefineSet
        {
            get
            {
                IVisualManagerObject overlayVisuVmo = APEnvironment.VisualManagerObject;
                // Without a visual manager object the define counts as set, so IsOverlayVisuActive
                // is then true as well.
                return overlayVisuVmo?.IsOverlayVisuDefineSet() ?? true;
            }
        }

        /// <summary>
        /// return alternate define to use, if not set (not only in visuoverlay)
        /// </summary>
        /// <returns></returns>
        public static string OverlayDefine
        {
            get
            {
                IVisualManagerObject overlayVisuVmo = APEnvironment.VisualManagerObject;
                // Returns an empty string when there is no manager object or it reports no
                // attribute, so callers never receive null.
                return overlayVisuVmo?.OverlayCompilerAttribute ?? string.Empty;
            }
        }

        /// <summary>
        /// checks if overlayfeatures are usable in the plc profile
        /// </summary>
        /// <returns>true if usable</returns>
        public static bool IsOverlayUsable
        {
            get
            {
                bool overlayIsUsable = false;
                IVisualManagerObject overlayVisuVmo = APEnvironment.VisualManagerObject;
                if (overlayVisuVmo != null)
                {
                    // Overlay counts as usable only when a manager object exists and reports no
                    // reason against it; no manager means false.
                    overlayIsUsable = (overlayVisuVmo.IsOverlayUsable() == EOverlayNotUsableReason.NoReason);
                }
                return overlayIsUsable;
            }
        }


        /// <summary>
        /// Iterator that loads each matching object for reading only while the caller enumerates,
        /// then casts it to T. Order and selection come from GetAllObjectStubsOfTypeBelow.
        /// </summary>
        public static IEnumerable<T> GetAllObjectsOfTypeBelow<T>(int projectHandle, Guid objectGuid)
        {
            foreach (IMetaObjectStub mosT in GetAllObjectStubsOfTypeBelow<T>(projectHandle, objectGuid))
            {
                yield return (T) APEnvironment.ObjectMgr.GetObjectToRead(mosT.ProjectHandle, mosT.ObjectGuid).Object;
            }
        }

        /// <summary>
        /// Yields the starting object first if it matches T, then recurses into each sub-object in
        /// order, which gives a preorder over the whole subtree. Nested iterators add one level of
        /// forwarding per depth.
        /// </summary>
        public static IEnumerable<IMetaObjectStub> GetAllObjectStubsOfTypeBelow<T>(int projectHandle, Guid objectGuid)
        {
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
            if (typeof(T).IsAssignableFrom(mos.ObjectType))
            {
                yield return mos;
            }
            foreach (Guid subObjd in mos.SubObjectGuids)
            {
                foreach (var childSub in GetAllObjectStubsOfTypeBelow<T>(projectHandle, subObjd))
                {
                    yield return childSub;
                }
            }
        }

        public static bool CheckObjectVersionLessThan(IArchiveVersionInfo info, object obj, Version compareVersion)
        {
            // A null info or an unknown target version gives false. Example: a target version of
            // 3.5 compared with 4.0 gives true, and 4.0 compared with 4.0 gives false.
            var v = info?.GetTargetVersion(obj);
            return (v != null) && (v < compareVersion);
        }

        /// <summary>
        /// Created once, when the class is first initialized, and shared by both dialog parameter
        /// lookups; each of them initializes it again before use.
        /// </summary>
        private static IVisualInterfaceService _visualInterfaceService = APEnvironment.CreateVisualInterfaceService();

        /// <summary>
        /// Cache from element type name to whether the installed element supports Html5. Entries
        /// are added on first query and never removed.
        /// </summary>
        private static Dictionary<string, bool> _htIsHtml5Control = new Dictionary<string, bool>();

        internal static bool IsHtml5Control(IVisualElem elem)
        {
            // Only the first query for a type name goes to the element repository. Later calls
            // return the cached answer, so an element installed later is not noticed until the
            // process restarts.
            if (!_htIsHtml5Control.ContainsKey(elem.TypeName))
            {
                // is the right element at all?
                IHtml5VisualElementIdentification visualElementIdentification = APEnvironment.VisualElementRepository.FindInstalledElement(elem.TypeName) as IHtml5VisualElementIdentification;
                _htIsHtml5Control.Add(elem.TypeName, visualElementIdentification != null);
            }
            return _htIsHtml5Control[elem.TypeName];
        }

        public static void AddSimpleStandardCategoryIfMissing(TypeNodeAttributes typeNodeAttributes)
        {
            // Those widgets will be visible as simple and standard so
            if (!typeNodeAttributes.HasAttribute("Category"))
            {
                // add attributes to ensure downward compatibility
                typeNodeAttributes.AddAttribute("Category", "Simple|Standard");
            }
        }

        internal static bool IsLibrary(string path)
        {
            // Null, empty, or whitespace paths are not libraries. The extension is compared in
            // lowercase, so "Proj.LIBRARY" counts and "Proj.project" does not.
            if (string.IsNullOrWhiteSpace(path))
            {
                return false;
            }
            return Path.GetExtension(path).ToLowerInvariant() == ".library";
        }

        internal static bool IsEnabledOverlayInLibs()
        {
            // Both the option and a library-file primary project are required. Without a primary
            // project the path is null, and IsLibrary returns false.
            if (OptionHelper.ShowOverlayPropertiesInLibs)
            {
                return IsLibrary(APEnvironment.Engine.Projects.PrimaryProject?.Path);
            }
            else
            {
                return false;
            }
        }
    }
}
