/*
 * Shows the CoE objects that an XMLFileHelper reads from a slave's device description in a
 * multi-select tree, then copies the chosen objects into PDOITEMENTRY slots. SetFormData must come
 * before LoadXMLFile, because the PDO filter reads the direction it stores. GetNumberSelected and
 * both GetFormData overloads read the tree's current selection, normally after the dialog has
 * closed with OK.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>
    /// Picks objects of the slave's CoE object dictionary (of its device description) for a process data
    /// object: the CoE counterpart of EthercatIDNSelect. Only objects mappable into the PDO's direction are
    /// offered when the selection is for a PDO.
    /// </summary>
    public class EthercatSDOSelect : Form
    {
        private readonly TreeTableView _parametersTree = new TreeTableView();
        private EthercatSDOSelectModel _model;
        /// <summary>
        /// Set by SetFormData; when listing PDO-mappable objects, true keeps receive-PDO objects
        /// and false keeps transmit-PDO objects.
        /// </summary>
        private bool _bReceivePDO;

        public EthercatSDOSelect()
        {
            _parametersTree.Dock = DockStyle.Fill;
            _parametersTree.MultiSelect = true;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(_parametersTree);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// Only the direction is kept; the entry argument is not read here.
        /// </summary>
        public void SetFormData(PDOITEMENTRY entry, bool bReceivePDO)
        {
            _bReceivePDO = bReceivePDO;
        }

        public void LoadXMLFile(XMLFileHelper helper, bool bPDOMappable)
        {
            // A fresh model on every call replaces whatever the tree showed before.
            _model = new EthercatSDOSelectModel(_parametersTree, false);
            _parametersTree.Model = _model;
            LDictionary<uint, LList<SDOITEM>> dictionary = helper.CreateObjectDirectoryFromXML();
            if (dictionary == null)
                return;
            foreach (var category in dictionary)
            {
                SDOSelectNode root = null;
                foreach (SDOITEM item in category.Value)
                {
                    // For a PDO the object must be mappable and match the stored direction;
                    // otherwise only writable objects are listed.
                    bool bAdd = bPDOMappable
                        ? item.bIsMappable && (_bReceivePDO ? item.bIsReceivePDO : item.bIsTransmitPDO)
                        : item.bIsWritable;
                    if (!bAdd)
                        continue;
                    // A category's root node is made from its first item, and only once some item
                    // passes the filter, so a category with no passing item gets no node at all.
                    if (root == null)
                        root = _model.AddSDORootNode(category.Value[0]);
                    // The first item already stands as the root, so it is never added again as a
                    // child.
                    if (!ReferenceEquals(item, category.Value[0]))
                        _model.AddSDOChild(item, root);
                }
            }
            _model.AdjustColumnWidths();
        }

        public int GetNumberSelected()
        {
            return _parametersTree.SelectedNodes != null ? _parametersTree.SelectedNodes.Count : 0;
        }

        public void GetFormData(PDOITEMENTRY entry)
        {
            SDOSelectNode node = GetSelectedNode(0);
            if (node != null)
                Fill(entry, node.ItemData);
        }

        /// <summary>Fills one slot per selected object, in selection order.</summary>
        public void GetFormData(PDOITEMENTRY[] entries)
        {
            // Slots beyond the selection stay untouched: three slots with two objects selected
            // fill entries[0] and entries[1] and leave entries[2] as it was.
            for (int i = 0; i < entries.Length; i++)
            {
                SDOSelectNode node = GetSelectedNode(i);
                if (node != null)
                {
                    entries[i] = new PDOITEMENTRY();
                    Fill(entries[i], node.ItemData);
                }
            }
        }

        private static void Fill(PDOITEMENTRY entry, SDOITEM item)
        {
            entry.uiIndex = item.uiIndex;
            entry.usSubIndex = item.usSubIndex;
            entry.uiSize = item.uiSize;
            entry.sName = item.sName;
            entry.sDataType = item.sDataType;
        }

        private SDOSelectNode GetSelectedNode(int iIndex)
        {
            // Null when nothing is selected or the index lies past the selection; both callers
            // then skip the slot.
            if (_parametersTree.SelectedNodes == null || iIndex >= _parametersTree.SelectedNodes.Count)
                return null;
            return _parametersTree.GetModelNode((TreeTableViewNode)_parametersTree.SelectedNodes[iIndex]) as SDOSelectNode;
        }
    }
}
