// Written from its callers (no part holds it): the editor of a safety application. It lists the application's
// objects with their versions and CRCs as compared with the last pin (SafetyAppObjectTableModel and its nodes, which
// the application object fills as ComparedEntries), shows the pin state, opens the object of a row, and holds the
// application parameter page where the application has application parameters.
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.Application;
using _3S.ElreVia.SafetyEditor;

namespace _3S.ElreVia.Safety.Application
{
    public class SafetyApplicationEditor : AbstractSafetyEditor
    {
        private readonly Label _labelPinInfo = new Label();
        private readonly TreeTableView _objectTableView = new TreeTableView();
        private readonly SafetyAppObjectTableModel _objectTableModel = new SafetyAppObjectTableModel();

        public SafetyApplicationEditor()
        {
            _labelPinInfo.Dock = DockStyle.Top;
            _objectTableView.Dock = DockStyle.Fill;
            _objectTableView.Model = _objectTableModel;
            Controls.Add(_objectTableView);
            Controls.Add(_labelPinInfo);
        }

        /// <summary>The table of the application's objects.</summary>
        public TreeTableView ObjectTableView
        {
            get { return _objectTableView; }
        }

        /// <summary>Whether the application has application parameters (an SDD file of its own), whose page the
        /// editor then holds.</summary>
        public bool HasAppParameterPage
        {
            get
            {
                IMetaObject metaObject = GetObjectToRead();
                SafetyApplicationObject appObj = metaObject != null ? metaObject.Object as SafetyApplicationObject : null;
                return appObj != null && appObj.InitializeAppParamsForCodeObjects() != null;
            }
        }

        public override void SetObject(int nProjectHandle, Guid objectGuid)
        {
            base.SetObject(nProjectHandle, objectGuid);
            Reload();
        }

        public override void Reload()
        {
            _metaObjectCache = null;
            IMetaObject metaObject = GetObjectToRead();
            SafetyApplicationObject appObj = metaObject != null ? metaObject.Object as SafetyApplicationObject : null;
            if (appObj == null)
                return;
            RefillObjectTable(appObj.ComparedEntries);
            RefreshPinInfo(false);
        }

        /// <summary>Shows the compared objects, numbered in their order.</summary>
        public void RefillObjectTable(SafetyAppObjectTableNode[] entries)
        {
            _objectTableModel.Refill(entries ?? new SafetyAppObjectTableNode[0]);
        }

        /// <summary>Shows the application's pin state; where it cannot be read the error is shown (thrown where asked).</summary>
        public void RefreshPinInfo(bool bThrowException)
        {
            IMetaObject metaObject = GetObjectToRead();
            SafetyApplicationObject appObj = metaObject != null ? metaObject.Object as SafetyApplicationObject : null;
            if (appObj == null)
                return;
            string stPinInfo = appObj.GetAppPinString();
            if (stPinInfo == null)
            {
                EditorsCommon.ShowInternalErrorAndCloseEditor(appObj.ObjectName, bThrowException);
                return;
            }
            _labelPinInfo.Text = stPinInfo;
            EditorsCommon.AdaptPinInfoColor(_labelPinInfo);
        }

        /// <summary>Opens the editor of the object in the table's selected row, found by its name below the application.</summary>
        public void GotoSafetyObject(TreeTableView view)
        {
            if (view.SelectedNodes.Count == 0)
                return;
            SafetyAppObjectTableNode node = view.GetModelNode(view.SelectedNodes[0]) as SafetyAppObjectTableNode;
            IMetaObject appMeta = GetObjectToRead();
            if (node == null || appMeta == null)
                return;
            IMetaObjectStub stub = FindSubObject(appMeta.ProjectHandle, appMeta.SubObjectGuids, node.ObjectName);
            if (stub != null)
                APEnvironment.Engine.Frame.OpenEditorView(stub, Guid.Empty, null);
        }

        private static IMetaObjectStub FindSubObject(int nProjectHandle, Guid[] subObjectGuids, string stName)
        {
            foreach (Guid guid in subObjectGuids)
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
                if (stub.Name == stName)
                    return stub;
                IMetaObjectStub found = FindSubObject(nProjectHandle, stub.SubObjectGuids, stName);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
