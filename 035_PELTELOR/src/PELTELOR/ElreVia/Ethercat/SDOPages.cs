using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>
    /// One pending online read or write of the CoE page: the object dictionary node and whether its
    /// write value is to be written (else its value is read).
    /// </summary>
    internal class StackSdoObject
    {
        public StackSdoObject(SDOSelectNode node, bool bWrite)
        {
            Node = node;
            Write = bWrite;
        }

        public SDOSelectNode Node { get; }

        public bool Write { get; }
    }

    /// <summary>
    /// One line of the startup parameter list: its columns are the logical slots of
    /// RemoteDeviceSDOConfigModel.MapColumn (line, index:subindex or IDN, name, value, bit length,
    /// abort, jump, next line, comment).
    /// </summary>
    internal class SDONode : ITreeTableNode
    {
        private readonly RemoteDeviceSDOConfigModel _model;
        private readonly List<SDONode> _children = new List<SDONode>();

        public SDONode(SDOITEM item, RemoteDeviceSDOConfigModel model)
        {
            Item = item;
            _model = model;
        }

        public SDOITEM Item { get; }

        public bool ReadOnly
        {
            get { return Item.bReadOnly; }
        }

        public ITreeTableNode Parent { get; private set; }

        public int ChildCount
        {
            get { return _children.Count; }
        }

        public bool HasChildren
        {
            get { return _children.Count > 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return _children[nIndex];
        }

        public int GetIndex(ITreeTableNode node)
        {
            return _children.IndexOf(node as SDONode);
        }

        public void RemoveChild(SDONode node)
        {
            _children.Remove(node);
            node.Parent = null;
        }

        public object GetValue(int nColumnIndex)
        {
            switch (_model.MapColumn(nColumnIndex))
            {
                case 0:
                    return Item.uiLine.ToString();
                case 1:
                    return _model.IsSercos ? Item.sName : string.Format("16#{0:X4}:16#{1:X2}", Item.uiIndex, Item.usSubIndex);
                case 2:
                    return Item.sName;
                case 3:
                    return Item.sValue;
                case 4:
                    return Item.uiSize.ToString();
                case 5:
                    return Item.bAbortWhenError;
                case 6:
                    return Item.bJumpLineWhenError;
                case 7:
                    return Item.uiJumpLine.ToString();
                default:
                    return Item.sComment;
            }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return !ReadOnly && _model.MapColumn(nColumnIndex) >= 3 && _model.MapColumn(nColumnIndex) != 4;
        }

        public void SetValue(int nColumnIndex, object value)
        {
            switch (_model.MapColumn(nColumnIndex))
            {
                case 3:
                    Item.sValue = Convert.ToString(value);
                    break;
                case 5:
                    Item.bAbortWhenError = Convert.ToBoolean(value);
                    break;
                case 6:
                    Item.bJumpLineWhenError = Convert.ToBoolean(value);
                    break;
                case 7:
                    Item.uiJumpLine = Convert.ToUInt32(value);
                    break;
                case 8:
                    Item.sComment = Convert.ToString(value);
                    break;
            }
            _model.RaiseChanged(this);
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            SDONode node = _children[nIndex1];
            _children[nIndex1] = _children[nIndex2];
            _children[nIndex2] = node;
        }
    }

    /// <summary>
    /// Base of the connector editor pages that are named only by their callers: the page knows its
    /// editor, frame and connector, and reloads and saves the connector's settings.
    /// </summary>
    internal abstract class EtherCATConnectorPage : UserControl, IEditorPage
    {
        internal EthercatBaseEditor Editor { get; set; }

        public IConnectorEditorFrame ConnectorEditorFrame { get; set; }

        public int ConnectorId { get; set; }

        public Control Control
        {
            get { return this; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        public abstract string PageName { get; }

        public virtual void Reload()
        {
        }

        public virtual void Save(bool bCommit)
        {
        }
    }

    /// <summary>The startup parameter (SDO or IDN) list of a slave or module.</summary>
    internal class EtherCATSDOPage : EtherCATConnectorPage
    {
        private readonly TreeTableView _view = new TreeTableView();

        public EtherCATSDOPage()
        {
            _view.Dock = DockStyle.Fill;
            Controls.Add(_view);
        }

        public override string PageName
        {
            get { return Strings.EtherCATSDOPageName; }
        }

        internal RemoteDeviceSDOConfigModel Model { get; private set; }

        /// <summary>Reads the connector's startup parameters into the list.</summary>
        public override void Reload()
        {
            IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, false);
            Editor.XmlHelper.LoadSDOFromConfig(connector);
            Model = new RemoteDeviceSDOConfigModel(_view, false);
            foreach (SDOITEM item in Editor.XmlHelper.GetSDOList)
            {
                Model.AddSDONode(item);
            }
            _view.Model = Model;
        }

        /// <summary>Writes the list back into the connector's host parameters.</summary>
        public override void Save(bool bCommit)
        {
            if (bCommit && Editor != null && Editor.XmlHelper != null)
            {
                Editor.XmlHelper.SaveSDOToConfig(ConnectorEditorFrame.GetConnector(ConnectorId, true));
            }
        }
    }

    /// <summary>The distributed clock settings page of a slave.</summary>
    internal class EtherCATDCPage : EtherCATConnectorPage
    {
        public override string PageName
        {
            get { return Strings.EtherCATDCPageName; }
        }
    }

    /// <summary>The FSoE safety parameter page; positions with SAFETYPOSITIONID select a line.</summary>
    internal class EtherCATSafetyParameterPage : EtherCATConnectorPage
    {
        public override string PageName
        {
            get { return Strings.EtherCATSafetyFSoEPageName; }
        }

        public void Select(long lPosition, int nLength)
        {
            Focus();
        }
    }
}
