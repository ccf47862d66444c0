/*
 * Builds the IEC exchange export view and its XML output. A tree-table renderer draws each export
 * node as an optional checkbox, an icon and a name. Export state is tied to the tree by flattening
 * both the node tree and the export-object tree and pairing them by project handle and object
 * GUID. Nodes whose objects cannot be exported are then disabled, and later checkbox changes are
 * copied to MarkedForExport. The action export object writes an Action/Body element and lets
 * registered property providers edit the body through an XmlDocument copy. The remaining helpers
 * convert between the two XML APIs, find or create AddData and Data children, and print an object
 * tree to the console.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Controls;
using ActionObject = PELTELOR.ElreVia.ActionObject;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// Renders cells whose value is an ExportTTNode. Left to right, a cell holds an optional
    /// checkbox image, the node's image, a gap and the display name. Any other cell value makes
    /// every method throw ArgumentException.
    /// </summary>
    internal class ExportTTNodeRenderer : ITreeTableViewRenderer
    {
        /// <summary>
        /// Holds no per-instance state, so this one instance can serve every cell.
        /// </summary>
        internal static readonly ExportTTNodeRenderer Singleton = new ExportTTNodeRenderer();
        /// <summary>
        /// Shared by DrawCell and GetPreferredWidth so drawn and measured text agree. It keeps the
        /// text on one line, centred vertically and cut with an ellipsis. It shows '&amp;'
        /// literally rather than as a hotkey marker.
        /// </summary>
        private static readonly StringFormat STRING_FORMAT = new StringFormat(StringFormat.GenericTypographic)
        {
            Alignment = StringAlignment.Near,
            FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap,
            HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None,
            LineAlignment = StringAlignment.Center,
            Trimming = StringTrimming.EllipsisCharacter
        };
        /// <summary>
        /// Only IMAGE_CHECKED's size is used for layout, so its width is the space reserved for
        /// either checkbox image.
        /// </summary>
        private static readonly System.Drawing.Image IMAGE_CHECKED = Resources.Checked;
        private static readonly System.Drawing.Image IMAGE_UNCHECKED = Resources.Unchecked;

        public void DrawCell(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
        {
            Debug.Assert(node != null);
            Debug.Assert(g != null);
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            if (g == null)
            {
                throw new ArgumentNullException("g");
            }
            ExportTTNode exportNode = (node.CellValues[nColumnIndex] as ExportTTNode);
            if (exportNode == null)
            {
                throw new ArgumentException("The node is invalid.", "node");
            }
            System.Drawing.Rectangle rcBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Cell);
            System.Drawing.Rectangle rcImage;
            // Defaults are used for checkable nodes; non-checkable nodes switch to the gray italic
            // look below.
            System.Drawing.Color crTextColor = System.Windows.Forms.Control.DefaultForeColor;
            System.Drawing.Font fontUsed = System.Windows.Forms.Control.DefaultFont;

            if (exportNode.Checkable)
            {
                // Centres the checkbox vertically: with a 20 px cell and a 16 px image the top
                // offset is (20-16)/2 = 2. The text bounds are then narrowed by the checkbox
                // width.
                rcImage = new System.Drawing.Rectangle(rcBounds.Left, rcBounds.Top + ((rcBounds.Height - IMAGE_CHECKED.Height) / 2), IMAGE_CHECKED.Width, IMAGE_CHECKED.Height);
                g.DrawImageUnscaled(exportNode.Checked ? IMAGE_CHECKED : IMAGE_UNCHECKED, rcImage);
                rcBounds.X += IMAGE_CHECKED.Width;
                rcBounds.Width -= IMAGE_CHECKED.Width;
            }
            else
            {
                // Non-checkable nodes, such as those CheckObjectsExportable found not exportable,
                // get no checkbox slot and show gray italic text.
                crTextColor = System.Drawing.Color.Gray;
                fontUsed = new System.Drawing.Font(fontUsed, System.Drawing.FontStyle.Italic);
            }

            // The node image is centred the same way, and the text starts 6 px after it.
            rcImage = new System.Drawing.Rectangle(rcBounds.Left, rcBounds.Top + ((rcBounds.Height - exportNode.Image.Height) / 2), exportNode.Image.Width, exportNode.Image.Height);
            g.DrawImage(exportNode.Image, rcImage);
            rcBounds.X += (exportNode.Image.Width + 6);
            rcBounds.Width -= (exportNode.Image.Width + 6);

            using (System.Drawing.Brush brush = new System.Drawing.SolidBrush(crTextColor))
            {
                g.DrawString(exportNode.DisplayName, fontUsed, brush, rcBounds, STRING_FORMAT);
            }
        }

        /// <summary>
        /// Returns the cell bounds minus the image, a 4 px gap and, for checkable nodes, the
        /// checkbox width. The area that is left is where the name sits.
        /// </summary>
        public System.Drawing.Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
        {
            Debug.Assert(node != null);
            Debug.Assert(g != null);
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            if (g == null)
            {
                throw new ArgumentNullException("g");
            }
            ExportTTNode exportNode = (node.CellValues[nColumnIndex] as ExportTTNode);
            if (exportNode == null)
            {
                throw new ArgumentException("The node is invalid.", "node");
            }
            System.Drawing.Rectangle rcBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Cell);
            rcBounds.X += (exportNode.Image.Width + 4);
            rcBounds.Width -= (exportNode.Image.Width + 4);
            if (exportNode.Checkable)
            {
                rcBounds.X += IMAGE_CHECKED.Width;
                rcBounds.Width -= IMAGE_CHECKED.Width;
            }
            return rcBounds;
        }

        /// <summary>
        /// Sums image width + 4, the measured name width and the checkbox width when checkable. For
        /// example, a 16 px image, a name measuring 80.6 px (truncated to 80) and a 16 px checkbox
        /// give 116.
        /// </summary>
        public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
        {
            Debug.Assert(node != null);
            Debug.Assert(g != null);
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            if (g == null)
            {
                throw new ArgumentNullException("g");
            }
            ExportTTNode exportNode = (node.CellValues[nColumnIndex] as ExportTTNode);
            if (exportNode == null)
            {
                throw new ArgumentException("The node is invalid.", "node");
            }
            int wPreferred = exportNode.Image.Width + 4;
            wPreferred += (int)g.MeasureString(exportNode.DisplayName, System.Windows.Forms.Control.DefaultFont, -1, STRING_FORMAT).Width;
            if (exportNode.Checkable)
            {
                wPreferred += IMAGE_CHECKED.Width;
            }
            return wPreferred;
        }

        /// <summary>
        /// Needs no Graphics, so it can give the cell's text without a drawing surface.
        /// </summary>
        public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            Debug.Assert(node != null);
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            ExportTTNode exportNode = (node.CellValues[nColumnIndex] as ExportTTNode);
            if (exportNode == null)
            {
                throw new ArgumentException("The node is invalid.", "node");
            }
            return exportNode.DisplayName;
        }
    }

    /// <summary>
    /// Both conversions go through serialization. The result is a separate tree, so later edits to
    /// one side do not reach the other.
    /// </summary>
    public static class ConversionHelper
    {
        /// <summary>
        /// Gets the content of an XmlElement converted to an XElement.
        /// </summary>
        /// <param name="elemXml">Source element of type XmlElement</param>
        public static XElement ConvertToXElement(XmlElement elemXml)
        {
            // Re-parses the element's markup text, so the XElement has no tie to the XmlElement's
            // owner document.
            var xElementOut = XElement.Parse(elemXml.OuterXml);
            return xElementOut;
        }

        /// <summary>
        /// Gets the content of XElement converted to an XmlElement
        /// </summary>
        /// <param name="elemX">Source element of type XElement</param>
        public static XmlElement ConvertToXmlElement(XElement elemX)
        {
            // Each call creates a new XmlDocument, and the returned element is that document's
            // root.
            var xmlDoc = new XmlDocument();
            xmlDoc.Load(elemX.CreateReader());
            return xmlDoc.DocumentElement;
        }
    }

    public static class XmlHelper
    {
        /// <summary>
        /// Finds the AddData element to write into. The first two checks compare only the local
        /// name, so an AddData in any namespace counts. The child lookup matches NS_DEFAULT only,
        /// so a child AddData with no namespace is not found and a new one is appended.
        /// </summary>
        public static XElement GetXElementAddData(XElement elem)
        {
            // Export_400: Make sure there is an AddData node in case the current export object do not have one.
            if (elem.Name.LocalName == "AddData")
            {
                return elem;
            }
            else if (elem.Parent != null &&
                     elem.Parent.Name.LocalName == "AddData")
            {
                return elem.Parent;
            }
            else
            {
                XElement elemTargetAddData;
                XElement elemExistingAddData = elem.Element(IecXchangeNamespaces.NS_DEFAULT + "AddData");
                if (elemExistingAddData != null)
                {
                    elemTargetAddData = elemExistingAddData;
                }
                else
                {
                    // AddData object does not exist. Create it.
                    elemTargetAddData = new XElement(IecXchangeNamespaces.NS_DEFAULT + "AddData");
                    // Changes the caller's tree: the new element is appended as the last child of
                    // elem.
                    elem.Add(elemTargetAddData);
                }
                return elemTargetAddData;
            }
        }

        /// <summary>
        /// Unlike GetXElementAddData, this does not look at the parent. An element whose parent is
        /// Data still gets its own Data child.
        /// </summary>
        public static XElement GetXElementData(XElement elem)
        {
            XElement elemTargetData = elem;
            if (elem.Name.LocalName != "Data")
            {
                // This looks up Data in NS_DEFAULT first, then with no namespace, and creates it
                // in NS_DEFAULT if neither exists.
                XElement elemExistingData = elem.Element(IecXchangeNamespaces.NS_DEFAULT + "Data") ?? elem.Element("Data");
                if (elemExistingData != null)
                {
                    elemTargetData = elemExistingData;
                }
                else
                {
                    // Data object does not exist. Create it.
                    elemTargetData = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Data");
                    elem.Add(elemTargetData);
                }
            }
            return elemTargetData;
        }
    }


    /// <summary>
    /// Connects tree-table nodes to export objects. The constructor flattens both hierarchies and
    /// builds the lookup, so the model and export objects must already be complete when it runs.
    /// </summary>
    internal class ObjectsExportHelper
    {
        /// <summary>
        /// Every node reachable from the model's sentinel, the sentinel included.
        /// </summary>
        private readonly LList<ExportTTNode> _allTTNodes;
        /// <summary>
        /// Tuple compares by value, so lookups with a freshly built key find the stored entry.
        /// </summary>
        private readonly LDictionary<Tuple<int, Guid>, IIecXchangeExportObject> _mappingTTNodeToExpObj;

        internal ObjectsExportHelper(LList<IIecXchangeExportObject> exportObjects, ExportTTModel model)
        {
            // GetAllTTObjects dereferences its argument, so the sentinel must be an ExportTTNode.
            _allTTNodes = GetAllTTObjects(model.Sentinel as ExportTTNode);
            LList<IIecXchangeExportObject> allExpObj = GetAllExportObjects(exportObjects);
            _mappingTTNodeToExpObj = CreateMapping(_allTTNodes, allExpObj);
        }

        /// <summary>
        /// For each node mapped to an AbstractIecXchangeExportObject, asks CanBeExported. On
        /// refusal, the object is unmarked and the node is made non-checkable and unchecked. The
        /// refusal reason becomes the tooltip. Unmapped nodes are left as they are.
        /// </summary>
        internal void CheckObjectsExportable()
        {
            foreach (var ttNode in _allTTNodes)
            {
                bool whatIfCanBeExported = true;
                // Starts as "exportable" so that nodes with no mapping, or with another
                // export-object type, keep their current state.
                string propWhy = string.Empty;
                if(_mappingTTNodeToExpObj.TryGetValue(new Tuple<int,Guid>(ttNode.ProjectHandle, ttNode.ObjectGuid), out var mappedExpObj))
                {
                    if(mappedExpObj is AbstractIecXchangeExportObject abstrObject)
                    {
                        whatIfCanBeExported = abstrObject.CanBeExported( out propWhy);
                        if (!whatIfCanBeExported)
                        {
                            // Export_620: Deselect objects that cannot be exported.
                            abstrObject.MarkedForExport = false;
                        }
                    }
                }
                if(!whatIfCanBeExported)
                {
                    ttNode.Checkable = false;
                    ttNode.Checked = false;
                    ttNode.AdditionalTooltipText = propWhy;
                }
            }
        }

        /// <summary>
        /// Each call adds one more subscription per node, so calling it again makes the handler run
        /// once more per change.
        /// </summary>
        internal void SetupMarkedForExport()
        {
            foreach (var ttNode in _allTTNodes)
            {
                ttNode.CheckedChanged += OnTTNodeCheckedChanged;
            }
        }

        /// <summary>
        /// Copies the new check state into the mapped object's MarkedForExport. Nodes without a
        /// mapping, such as the sentinel or GUID-less nodes, are ignored.
        /// </summary>
        private void OnTTNodeCheckedChanged(object sender, bool e)
        {
            ExportTTNode node = sender as ExportTTNode;
            if(node != null &&
                _mappingTTNodeToExpObj.TryGetValue(new Tuple<int, Guid>(node.ProjectHandle, node.ObjectGuid), out var mappedExpObj))
            {
                mappedExpObj.MarkedForExport = e;
            }
        }

        /// <summary>
        /// For each node, searches the whole flattened object list, so the cost grows with nodes
        /// times objects. Nodes with Guid.Empty are never mapped, even when an object matches.
        /// </summary>
        private static LDictionary<Tuple<int, Guid>, IIecXchangeExportObject> CreateMapping(LList<ExportTTNode> treeTableNodes, LList<IIecXchangeExportObject> expObjs)
        {
            LDictionary<Tuple<int, Guid>, IIecXchangeExportObject> map = new LDictionary<Tuple<int, Guid>, IIecXchangeExportObject>();
            foreach(var node in treeTableNodes)
            {
                var mappedExportObj = expObjs.Find(e => e.ProjectHandle == node.ProjectHandle && e.ObjectGuid == node.ObjectGuid);
                if(mappedExportObj != null && node.ObjectGuid != Guid.Empty)
                {
                    map.Add(new Tuple<int, Guid>(node.ProjectHandle, node.ObjectGuid), mappedExportObj);
                }
            }
            return map;
        }

        /// <summary>
        /// Depth-first, with each parent before its children. Children that are not ExportTTNode
        /// are skipped along with their whole subtree.
        /// </summary>
        private static LList<ExportTTNode> GetAllTTObjects(ExportTTNode parent)
        {
            var result = new LList<ExportTTNode>() { parent };
            if(!parent.HasChildren)
            {
                return result;
            }
            for(int i = 0; i<parent.ChildCount; i++)
            {
                var child = parent.GetChild(i) as ExportTTNode;
                if(child != null)
                {
                    result.AddRange(GetAllTTObjects(child));
                }
            }
            return result;
        }

        /// <summary>
        /// Lists every object of a level before the descendants of each. For [A with child B, C],
        /// result starts as [A, C], and the recursion on A's children then appends B, giving A, C,
        /// B.
        /// </summary>
        private static LList<IIecXchangeExportObject> GetAllExportObjects(LList<IIecXchangeExportObject> exportObjects)
        {
            var result = new LList<IIecXchangeExportObject>();
            result.AddRange(exportObjects);
            foreach (var expObj in exportObjects)
            {
                if(expObj.Children != null && expObj.Children.Length > 0)
                {
                    result.AddRange(GetAllExportObjects(expObj.Children.ToLList()));
                }
            }
            return result;
        }

    }

    public static class DebugHelper
    {
        /// <summary>
        /// Prints one line per object, with children indented 2 more than their parent. indent must
        /// not exceed the length of the dash pattern, since it is used as a Substring length. A
        /// null array prints nothing.
        /// </summary>
        public static void ConsoleOutputObjectTree(IIecXchangeExportObject[] expObjs, int indent = 0)
        {
            if(expObjs == null) return;
            foreach (var obj in expObjs)
            {
                string sIndent = "- - - - - - - - - - - - - - - - - - -".Substring(0, indent);
                string parentName = obj.Parent == null ? "NO parent" : $"Parent=>{obj.Parent.Type} '{obj.Parent.Name}'";
                string numChildrenText = obj.Children == null || obj.Children.Length == 0
                    ? "NO"
                    : $"'{obj.Children.Length}'";
                // Pads so the child-count text starts near column 60. For example, indent 4, type
                // "Action" and a 10-character name give 60 - 20 = 40 spaces, and at least one
                // space is always kept.
                int outputColumnWith = 60;
                var infoLengthOwn = sIndent.Length + $"{obj.Type}".Length;
                // A null name counts as length 0 in the padding.
                var infoLengthChildName = obj?.Name?.Length;
                int numFillers = outputColumnWith - (infoLengthOwn + infoLengthChildName.GetValueOrDefault());
                if (numFillers <= 0) numFillers = 1;
                string filler = new string(' ', numFillers);
                System.Console.WriteLine($"[{(obj.MarkedForExport?"x":" ")}] {sIndent}- {obj.Type} '{obj.Name}' from ObjectGuid '{obj.ObjectGuid}'  {filler}  with {numChildrenText} children, {parentName}");
                if (obj.Children != null && obj.Children.Length > 0)
                {
                    ConsoleOutputObjectTree(obj.Children, indent + 2);
                }
            }
        }
    }


    /// <summary>
    /// Exports one action object as an Action element whose Body holds the implementation, the
    /// build property and provider-supplied properties.
    /// </summary>
    internal class ActionIecXchangeExportObject : AbstractIecXchangeExportObject
    {
        private readonly ActionObject.IActionObject _actionObject;

        internal ActionIecXchangeExportObject(IIecXchangeExportObject parent, ExportTTNode node, ActionObject.IActionObject actionObject) : base(parent, node)
        {
            _actionObject = actionObject;
        }

        public override IecXchangeObjectType Type { get { return IecXchangeObjectType.Action; } }

        internal override void Export(XElement elem, IIecXchangeExportSettings settings, IIecXchangeReporter reporter)
        {
            // Set before the MarkedForExport check, so an unmarked action is still recorded as
            // handled.
            HasBeenExported = true;
            if (!MarkedForExport)
            {
                return;
            }

            XElement actionNode = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Action",
                                        new XAttribute("name", Name));
            elem.Add(actionNode);

            var bodyNode = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Body");
            actionNode.Add(bodyNode);

            AbstractIecXchangeExportObject.ExportBody(bodyNode, ProjectHandle, ObjectGuid, _actionObject.Implementation, reporter);

            // The 'as' cast yields null when the property is absent or of another type. That value
            // goes straight to ExportBuildProperty.
            IBuildProperty buildProp = _actionObject.MetaObject.GetProperty(GUID_BUILDPROPERTY) as IBuildProperty;
            AbstractIecXchangeExportObject.ExportBuildProperty(bodyNode, buildProp);

            // Export_370: Call each plugin that has registered to provide property info
            foreach (IIecXchangeObjectPropertyProvider objPropProv in APEnvironment.ObjectPropertyProviders)
            {
                // The body is passed as a fresh XmlDocument copy built from bodyNode, and what a
                // provider writes into that copy is then copied back into bodyNode.
                XmlElement xmlBody = ConversionHelper.ConvertToXmlElement(bodyNode);
                objPropProv.ExportProperties(xmlBody, _actionObject);
                XElement updatedBody = ConversionHelper.ConvertToXElement(xmlBody);
                // ReplaceAll swaps the content but keeps bodyNode itself inside actionNode. Each
                // next provider therefore starts from the previous provider's output.
                bodyNode.ReplaceAll(updatedBody.Attributes(), updatedBody.Nodes());
            }
        }
    }

}
