// Written from its callers (no part holds it): the logical I/O editor's page of a safety device's communication (F-)
// parameters. Its table (ParamModel, SafetyParameterTableNode) shows the parameter object's visible entries; a value
// or symbolic value typed into a row is set on the entry, the object's code is written again and the device keeps it.
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using _3S.ElreVia.Safety;
using _3S.ElreVia.SafetyEditor;

namespace PELTELOR.ElreVia.Safety.LogicalIO
{
    public class SafetyProtocolParameterPage : AbstractSafetyLogicalIOPage, ISafetyLogicalIOEditorPage
    {
        private readonly Guid _devObjGuid;
        private readonly int _nProjectHandle;
        private readonly IConnectorEditor _connEditor;
        private ISafetyCommunicationParametersObject _paramObject;
        private readonly TreeTableView _cParamTableView = new TreeTableView();
        private readonly ParamModel _model;

        public SafetyProtocolParameterPage(ISafetyCommunicationParametersObject paramObject, IDeviceObject devObj, IConnectorEditor connEditor)
            : base((ISafetyCodeObject)paramObject)
        {
            _paramObject = paramObject;
            _devObjGuid = devObj.MetaObject.ObjectGuid;
            _nProjectHandle = devObj.MetaObject.ProjectHandle;
            _connEditor = connEditor;
            _cParamTableView.Dock = DockStyle.Fill;
            Controls.Add(_cParamTableView);
            _model = new ParamModel(paramObject, this);
            _cParamTableView.Model = _model;
            _model.Refill(null);
        }

        /// <summary>The parameter object the page shows.</summary>
        public ISafetyCommunicationParametersObject Object
        {
            get { return _paramObject; }
        }

        public TreeTableView CParamTableView
        {
            get { return _cParamTableView; }
        }

        public ISafetyCodeObject AuxObject
        {
            get { return (ISafetyCodeObject)_paramObject; }
        }

        public string PageName
        {
            get { return IOConstants.stFPARAM_FACET_NAME; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        public Control Control
        {
            get { return this; }
        }

        /// <summary>Generates the parameter object's code and keeps it in the device, telling failures as the other
        /// safety editors do.</summary>
        public static void DoCommitObjectChange(SafetyProtParamAuxObject paramObj, SafetyProtParamAuxObject paramOld)
        {
            try
            {
                paramObj.GenerateCode();
                paramObj.SaveToDeviceObject();
            }
            catch (Exception e)
            {
                APEnvironment.Engine.MessageService.Error(e.Message + StringsSafety.ObjOtherCheckManually);
            }
        }

        /// <summary>The value typed into the row of the entry.</summary>
        public void SetParameterValue(long lEntryId, string stValue)
        {
            SafetyLogicalIOParamEntry entry = FindEntry(lEntryId);
            long lValue;
            if (entry == null || entry.ReadOnly)
                return;
            if (!long.TryParse(stValue, out lValue)
                && !long.TryParse(ObjectsCommon.RemoveHexPrefix(stValue), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out lValue))
                return;
            entry.SetValueAndSymbValueFromBinaryValue(lValue);
            Commit();
        }

        /// <summary>The symbolic value chosen in the row of the entry.</summary>
        public void SetSymbolicValue(long lEntryId, string stSymbolicValue)
        {
            SafetyLogicalIOParamEntry entry = FindEntry(lEntryId);
            if (entry == null || entry.ReadOnly)
                return;
            entry.SetValueAndBinaryValueFromSymbValue(stSymbolicValue);
            Commit();
        }

        private SafetyLogicalIOParamEntry FindEntry(long lEntryId)
        {
            foreach (ISafetyLogicalIOParamEntry entry in _paramObject.TableEntries)
            {
                if (entry.Id == lEntryId)
                    return entry as SafetyLogicalIOParamEntry;
            }
            return null;
        }

        private void Commit()
        {
            DoCommitObjectChange((SafetyProtParamAuxObject)_paramObject, null);
            _model.Refill(null);
        }

        /// <summary>The row and column of an entry's position; -1 where the page does not show it.</summary>
        public void UniqueIdToLineAndColumn(long lPosition, out short nLine, out short nColumn)
        {
            nLine = -1;
            nColumn = -1;
            long lId = lPosition - IOConstants.POS_CONFIG_EDITOR;
            short nRow = 0;
            foreach (ISafetyLogicalIOParamEntry entry in _paramObject.TableEntries)
            {
                if (!entry.ShowEntry)
                    continue;
                if (entry.Id == lId)
                {
                    nLine = nRow;
                    nColumn = 1;
                    return;
                }
                nRow++;
            }
        }

        /// <summary>Selects and shows the cell.</summary>
        public void Select(short nLine, short nColumn)
        {
            if (nLine < 0 || nLine >= _cParamTableView.Nodes.Count)
                return;
            _cParamTableView.DeselectAll();
            _cParamTableView.Nodes[nLine].Selected = true;
            _cParamTableView.Nodes[nLine].Focus(nColumn);
        }

        public void GetSelection(out long lPosition, out short sOffset, out int nLength)
        {
            lPosition = -1;
            sOffset = 0;
            nLength = 0;
            if (_cParamTableView.SelectedNodes.Count == 0)
                return;
            SafetyParameterTableNode node = _cParamTableView.GetModelNode(_cParamTableView.SelectedNodes[0]) as SafetyParameterTableNode;
            if (node != null)
                lPosition = IOConstants.POS_CONFIG_EDITOR + node.Entry.Id;
        }

        /// <summary>Reads the device's parameter object again.</summary>
        public void Reload()
        {
            SafetyProtParamAuxObject paramObj = (SafetyProtParamAuxObject)_paramObject;
            paramObj.ReadFromDeviceObject();
            _model.Refill(null);
        }

        public void Save(bool bCommit)
        {
            if (bCommit)
                DoCommitObjectChange((SafetyProtParamAuxObject)_paramObject, null);
        }
    }
}
