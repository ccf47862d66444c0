/*
 * Builds and queries the instances table of the parameter editor. The table is a tree: roots are
 * POU or GVL objects, the second level has one node per variable that carries a LanrovelParamInst
 * attribute, and the leaves are that variable's parameter entries. It extends the type model with
 * an extra instance-name column at view index 2, so views translate column numbers through
 * GetAdaptedColIndex before the base model's layout applies. InsertAllExitingPragmas rebuilds the
 * whole tree from the project's precompiled signatures, and the lookup methods walk that tree.
 * GetBaseIndexList feeds the duplicate check in PeInstNodeBaseIndex.SetValue, and
 * InstColumnComparer orders roots and instances by name or by base index.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.PeType;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.Resources;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Model;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.PeInstance
{
    class PeInstModel : PeTypeModel
	{
	    /// <summary>
	    /// View column of the instance name; every column at or after it is shifted one place
	    /// against the base type model.
	    /// </summary>
	    public const int ColIndexInstanceName = 2;
	    private const int ColIndexInstanceNameDefaultWidth = 100;

        /// <summary>
        /// Pairs a found POU or GVL stub with the application it was found under and the kind of
        /// root node it should become.
        /// </summary>
        private class PousAndGvlListEntry
        {
            public Guid ApplicationGuid { get; set; }
            public IMetaObjectStub MosObject { get; set; }
            public PeInstNodePouGvl.NodeType EntryType { get; set; }

            public PousAndGvlListEntry(Guid applicationGuid, IMetaObjectStub mosObject, PeInstNodePouGvl.NodeType entryType)
            {
                ApplicationGuid = applicationGuid;
                MosObject = mosObject;
                EntryType = entryType;
            }
        }

        public PeInstModel()
        {
        }

        public override void Init()
        {
            base.Init();
            // Inserted after base.Init so the base columns already exist and the instance-name
            // column pushes the later ones one place right.
            UnderlyingModel.InsertColumn(ColIndexInstanceName, ResourcesEditor.ColInstanceName, HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalStringWithReadOnly, TextBoxTreeTableViewEditor.TextBox, true);
        }

        /// <summary>
        /// Maps a view column to the base model's column: 0 → 0, 1 → 1, 3 → 2, 4 → 3. View column 2
        /// also yields 1, so callers handle the instance-name column before adapting.
        /// </summary>
        public override int GetAdaptedColIndex(int i)
        {
            // Adapt the index because instance name is an additional mandatory column
            return i < ColIndexInstanceName ? i : i - 1;
        }

        protected override string GetColName(int i)
        {
            switch (i)
            {
                // View column 3 gets the index header; every other column is named by the base
                // model using the unshifted number.
                case 3:
                    return ResourcesEditor.ColIndex;
                default:
                    return base.GetColName(i);
            }
        }

        protected override int GetColDefaultWidth(int i)
        {
            if(i == ColIndexInstanceName)
                return ColIndexInstanceNameDefaultWidth;
            // Columns after the instance name reuse the base width of the column they were shifted
            // from, e.g. view column 4 takes base column 3's width.
            if(i > ColIndexInstanceName)
                return base.GetColDefaultWidth(i - 1);

            return base.GetColDefaultWidth(i);
        }

        /// <summary>
        /// Find all pragma.Lanrovel PLCopenXMLClasses.LanrovelParamInst.Name pragmas in the given device and insert them into the model
        /// </summary>
        /// <param name="devObjPlc">IDevicePlcObject of the device in which the editor is being opened</param>
        public override void InsertAllExitingPragmas(IDeviceObject devObjPlc)
        {
            // The tree is rebuilt from scratch on each call, so nodes from a previous call are
            // dropped from the model.
            UnderlyingModel.ClearRootNodes();
            AreMissingDataTypes = false;

            ILanguageModelUtilities2 languageModelUtilsResolved = APEnvironment.LanguageModelUtilities;
            int prjHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            // Device-description items passed later to SignatureHelper.GetTypeInfo to build each
            // instance's parameter leaves.
            var devDescCustomItems = Helper.GetDevDescCustomItemsForPlc(devObjPlc);

            // Get all application objects
            APEnvironment.ObjectManagerUtilities.GetAllMetaObjectStubs(prjHandle, typeof(global::PELTELOR.ElreVia.ApplicationObject.IApplicationObject));

            var applicationGuids = new List<Guid>();
            foreach (var appModelStub in APEnvironment.ObjectManagerUtilities.GetAllMetaObjectStubs(prjHandle, typeof(global::PELTELOR.ElreVia.ApplicationObject.IApplicationObject)))
            {
                applicationGuids.Add(appModelStub.ObjectGuid);
            }

            // Add an empty GUID for root level POU/GVLs 
            applicationGuids.Add(Guid.Empty);

            // Guid.Empty passes the device check below unconditionally, so root-level objects are
            // scanned for whichever device the editor is opened on.
            foreach (var applicationGuid in applicationGuids)
            {
                // Skip app GUIDs that don't belong to this device
                if (applicationGuid != Guid.Empty && devObjPlc != APEnvironment.LanrovelUtilities.DeviceObjects.GetPlcDeviceFromApplication(applicationGuid))
                {
                    continue;
                }

                // Keyed by object GUID so each object is scanned once per application; GVLs are
                // added first, so an object returned by both queries stays a GVL entry.
                var aGvlAndPouList = new Dictionary<Guid, PousAndGvlListEntry>();

                // Find all GVL objects
                foreach (var gvlObjectStub in APEnvironment.ObjectManagerUtilities.GetAllMetaObjectStubs(prjHandle, typeof(global::PELTELOR.ElreVia.GVLObject.IGVLObject), applicationGuid))
                {
                    if (!aGvlAndPouList.ContainsKey(gvlObjectStub.ObjectGuid))
                    {
                        aGvlAndPouList.Add(gvlObjectStub.ObjectGuid, new PousAndGvlListEntry(applicationGuid, gvlObjectStub, PeInstNodePouGvl.NodeType.Gvl));

                    }
                }

                // Find all POU objects
                foreach (var pouObjectStub in APEnvironment.ObjectManagerUtilities.GetAllMetaObjectStubs(prjHandle, typeof(global::PELTELOR.ElreVia.POUObject.IPOUObject), applicationGuid))
                {
                    if (!aGvlAndPouList.ContainsKey(pouObjectStub.ObjectGuid))
                    {
                        aGvlAndPouList.Add(pouObjectStub.ObjectGuid, new PousAndGvlListEntry(applicationGuid, pouObjectStub, PeInstNodePouGvl.NodeType.POU));
                    }
                }

                // One precompile context per application; its signatures supply the variables and
                // attributes scanned below.
                IPreCompileContext preCompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(applicationGuid);

                // Find all LanrovelParamInst pragmas in the pou/gvl list
                foreach (var aGvlPou in aGvlAndPouList.Values)
                {
                    preCompileContext.GetSignature(aGvlPou.MosObject.ObjectGuid);
                    var evaluationContext = languageModelUtilsResolved.PreCompileUtils.CreateContext(applicationGuid, aGvlPou.MosObject.ObjectGuid);
                    // Resolves the GUID of the signature declaring the object's name; when the
                    // context has no such signature the object is skipped.
                    var signatureGuid = languageModelUtilsResolved.PreCompileUtils.GetDeclaringSignature(evaluationContext, aGvlPou.MosObject.Name);

                    ISignature signature = preCompileContext.GetSignature(signatureGuid);
                    if (signature == null) continue;

                    // Created lazily on the first matching attribute, so only objects with at
                    // least one parameter instance become root nodes.
                    PeInstNodePouGvl nodePouGvl = null;

                    foreach (IVariable var in signature.All)
                    {
                        foreach (string attrStringVar in var.Attributes)
                        {
                            const string pragmaStrInst = "LanrovelParamInst";
                            // Plain substring test, ordinal and case-sensitive; the attribute's
                            // value is then read through GetAttributeValue.
                            if (attrStringVar.IndexOf(pragmaStrInst, StringComparison.Ordinal) == -1) continue;

                            LanrovelParamInst paramInst = new LanrovelParamInst(signature.ObjectGuid, signature.OrgName, var.OrgName, var.OriginalType.ToString());

                            // An attribute that fails to parse, or one describing a
                            // base-index-offset instance, ends the scan of this variable's
                            // attributes without adding a node.
                            if (!paramInst.Parse(var.GetAttributeValue(pragmaStrInst)) || paramInst.IsBaseIndexOffsetInstance()) break;

                            if (nodePouGvl == null)
                            {
                                nodePouGvl = new PeInstNodePouGvl(this, aGvlPou.EntryType, aGvlPou.MosObject.ObjectGuid, aGvlPou.MosObject.Name);
                            }

                            PeInstNodeBaseIndex nodeBaseIndex = new PeInstNodeBaseIndex(nodePouGvl, this, paramInst);
                            nodePouGvl?.Children.Add(nodeBaseIndex);

                            // The instance's parameter leaves come from the variable's type,
                            // resolved through the device items and the precompile context.
                            List<LanrovelParamTemplateExt> parVariables = SignatureHelper.GetTypeInfo(devDescCustomItems, preCompileContext, aGvlPou.MosObject.ObjectGuid, aGvlPou.MosObject.Name, var.Name);
                            foreach (var parTemplExt in parVariables)
                            {
                                PeInstNodeVar nodeVar = new PeInstNodeVar(nodeBaseIndex, this, parTemplExt);
                                nodeBaseIndex.Children.Add(nodeVar);
                            }
                            // Only the first matching attribute of a variable is used, so each
                            // variable yields at most one instance node.
                            break;
                        }
                    }

                    if (nodePouGvl != null)
                    {
                        UnderlyingModel.AddRootNode(nodePouGvl);
                    }
                }
            }
        }

        /// <summary>
        /// Linear search of the root level only; returns the first POU/GVL node with that object
        /// GUID, or null.
        /// </summary>
        public PeInstNodePouGvl GetNodePouGvlWithObjectGuid(Guid objectGuid)
        {
            for (var i = 0; i < UnderlyingModel.Sentinel.ChildCount; i++)
            {
                PeInstNodePouGvl nodePouGvl = UnderlyingModel.Sentinel.GetChild(i) as PeInstNodePouGvl;
                if (nodePouGvl != null && nodePouGvl.ObjectGuid == objectGuid)
                {
                    return nodePouGvl;
                }
            }

            return null;
        }

        /// <summary>
        /// Collects the numeric base index of every instance node under every root, in tree order.
        /// Values that don't convert as DInt are left out, and duplicates are kept.
        /// PeInstNodeBaseIndex.SetValue uses the result to reject an index that is already in use.
        /// </summary>
        public int[] GetBaseIndexList()
        {
            List<int> baseIndexList = new List<int>();

            for (var i = 0; i < UnderlyingModel.Sentinel.ChildCount; i++)
            {
                var nodePouGvl = UnderlyingModel.Sentinel.GetChild(i);
                for (var j = 0; j < nodePouGvl.ChildCount; j++)
                {
                    PeInstNodeBaseIndex nodeBaseIndex = nodePouGvl.GetChild(j) as PeInstNodeBaseIndex;

                    object objIndexValue;
                    string objIndexText;

                    if (nodeBaseIndex != null && Helper.ConvertStringValue(TypeClass.DInt, nodeBaseIndex.ParamInst.BaseIndex, out objIndexValue, out objIndexText))
                    {
                        baseIndexList.Add(Convert.ToInt32(objIndexValue));
                    }
                }
            }

            return baseIndexList.ToArray();
        }

        /// <summary>
        /// Depth-first in root order; returns the first instance node whose original type name is
        /// exactly equal (ordinal string equality), or null.
        /// </summary>
        public PeInstNodeBaseIndex FindFbOrDutNode(string originalTypeName)
        {
            for (var i = 0; i < UnderlyingModel.Sentinel.ChildCount; i++)
            {
                var nodeParamInst = FindFbOrDutNodeRecursive(UnderlyingModel.Sentinel.GetChild(i), originalTypeName);
                if (nodeParamInst != null)
                    return nodeParamInst;
            }
            return null;
        }

        /// <summary>
        /// Each child is tested before its subtree is searched, so within one branch a shallower
        /// match wins over a deeper one.
        /// </summary>
        private PeInstNodeBaseIndex FindFbOrDutNodeRecursive(ITreeTableNode parentNode, string originalTypeName)
        {
            for (var i = 0; i < parentNode.ChildCount; i++)
            {
                var child = parentNode.GetChild(i);
                PeInstNodeBaseIndex nodeParamInst = child as PeInstNodeBaseIndex;
                if (nodeParamInst != null && nodeParamInst.ParamInst.OriginalTypeName == originalTypeName)
                    return nodeParamInst;

                if (child.HasChildren)
                {
                    PeInstNodeBaseIndex nodeParamInstRecursive = FindFbOrDutNodeRecursive(child, originalTypeName);
                    if (nodeParamInstRecursive != null)
                        return nodeParamInstRecursive;
                }
            }
            return null;
        }

        public override void SortByColumn(int iColumnIndex)
        {
            UnderlyingModel.Sort(UnderlyingModel.Sentinel, true, new InstColumnComparer(iColumnIndex));
            LastSortedColumn = iColumnIndex;
        }

        /// <summary>
        /// Column comparer for instances table.
        /// </summary>
        protected class InstColumnComparer : ColumnComparer
        {
            /// <summary>
            /// Constructor
            /// </summary>
            public InstColumnComparer(int iColumnIndex)
                : base(iColumnIndex)
            {
            }

            // return -1 if o1 < o2
            // return 0 if o1 = o2
            // return 1 if o1 > o2
            public override int Compare(object o1, object o2)
            {
                // Any exception during comparison makes the pair compare equal instead of aborting
                // the sort.
                try
                {
                    PeInstNodePouGvl o1PouGvl = o1 as PeInstNodePouGvl;
                    if (o1PouGvl != null)
                    {
                        PeInstNodePouGvl o2PouGvl = o2 as PeInstNodePouGvl;
                        if (o2PouGvl != null)
                        {
                            // Two root rows on the variable column sort by POU/GVL name with
                            // ordinal comparison; on columns other than the variable and index
                            // columns they compare equal.
                            if (iColumn == (int)ColTypeIndex.Var)
                            {
                                return String.CompareOrdinal(o1PouGvl.PouOrGvlName, o2PouGvl.PouOrGvlName);
                            }
                            // Index columns order POU/GVL rows by the range of their base indexes:
                            // the lower minimum comes first, on equal minimums the higher maximum
                            // comes last, and only equal ranges count as equal.
                            if (iColumn == 3 || iColumn == 4)
                            {
                                int min1, max1;
                                GetMaxMinIndexOffset(o1PouGvl, out min1, out max1);
                                int min2, max2;
                                GetMaxMinIndexOffset(o2PouGvl, out min2, out max2);

                                if (min1 == -1 || min2 == -1)
                                    return 0;

                                if (min1 != min2)
                                    return (min1 < min2) ? -1 : 1;
                                // Example: ranges 10..30 and 10..40 share the minimum, and because
                                // 30 < 40 this returns -1, so the first row sorts before the
                                // second.
                                if (max1 != max2)
                                    return (max1 > max2) ? 1 : -1;
                            }
                            return 0;
                        }
                    }

                    // Instance rows are ordered by base index only when both sit under the same
                    // root; rows under different roots, and every other column, fall back to the
                    // base comparer.
                    if (iColumn == 3 || iColumn == 4)
                    {
                        PeInstNodeBaseIndex o1BaseIndex = o1 as PeInstNodeBaseIndex;

                        if (o1BaseIndex != null)
                        {
                            PeInstNodeBaseIndex o2BaseIndex = o2 as PeInstNodeBaseIndex;
                            if (o2BaseIndex != null)
                            {
                                if (o1BaseIndex.Parent == o2BaseIndex.Parent)
                                {
                                    if (Helper.ConvertStringValue(TypeClass.DInt, o1BaseIndex.ParamInst.BaseIndex, out var value1, out _) && 
                                        Helper.ConvertStringValue(TypeClass.DInt, o2BaseIndex.ParamInst.BaseIndex, out var value2, out _))
                                    {
                                        int val1 = Convert.ToInt32(value1);
                                        int val2 = Convert.ToInt32(value2);

                                        if (val1 == val2)
                                            return 0;

                                        return (val1 < val2) ? -1 : 1;
                                    }

                                    // If either base index fails to convert, the two instances
                                    // compare equal.
                                    return 0;
                                }
                            }
                        }
                    }

                    return base.Compare(o1, o2);
                }
                catch
                {
                    return 0;
                }
            }

            /// <summary>
            /// Scans the instance children of a root and returns the smallest and largest base
            /// index that convert as DInt. Example: children 20, 10, 30 set min and max to 20 at i
            /// == 0, then min to 10, then max to 30. With no children, or none that convert, both
            /// stay 0.
            /// </summary>
            private void GetMaxMinIndexOffset(PeInstNodePouGvl nodePouGvl, out int min, out int max)
            {
                min = 0;
                max = 0;

                for (var i = 0; i < nodePouGvl.ChildCount; i++)
                {
                    PeInstNodeBaseIndex nodeBaseIndex = nodePouGvl.GetChild(i) as PeInstNodeBaseIndex;

                    object objIndexValue;
                    string objindexText;

                    if (nodeBaseIndex != null && Helper.ConvertStringValue(TypeClass.DInt, nodeBaseIndex.ParamInst.BaseIndex, out objIndexValue, out objindexText))
                    {
                        int index = Convert.ToInt32(objIndexValue);

                        if (i == 0)
                        {
                            min = index;
                            max = index;
                        }
                        else if (index < min)
                        {
                            min = index;
                        }
                        else if (index > max)
                        {
                            max = index;
                        }
                    }
                }
            }
        }
    }
}
