using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// The frame parameter update's dialog (in no part; written from its callers, the update commands of
    /// LiveVisualCommands and the editor view): shows an <see cref="UpdateFrameParametersModel"/> in a tree-table, where
    /// the new parameter values can be edited, and on OK writes the model's result into the frames
    /// (<see cref="DoUpdates"/>, which the callers also run without showing the dialog).
    /// </summary>
    public class UpdateFrameParametersDialog : Form
    {
        private readonly UpdateFrameParametersModel _model;
        private readonly TreeTableView _treeTableView = new TreeTableView();
        private readonly Button _btnOk = new Button();
        private readonly Button _btnCancel = new Button();

        /// <summary>
        /// The frames of one visualization whose referenced visualizations changed their interface.
        /// </summary>
        /// <param name="bUpdateTaskConfiguration">Handed to the model as its nothing-to-do flag: true (the commands)
        /// throws <see cref="UpdateFrameParametersNothingToDoException"/> when no frame needs an update.</param>
        public UpdateFrameParametersDialog(int nProjectHandle, Guid objectGuid, bool bUpdateTaskConfiguration)
            : this(new UpdateFrameParametersModel(APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid), bUpdateTaskConfiguration),
                   string.Format(Strings.UpdateFrameParametersCurrent_NamePattern, APEnvironment.ObjectMgr.GetDottedFullName(nProjectHandle, objectGuid)))
        {
        }

        /// <summary>
        /// The frames of all visualizations of the primary project that reference one of the given (changed) ones.
        /// </summary>
        public UpdateFrameParametersDialog(int[] projectHandles, Guid[] objectGuids, bool bUpdateTaskConfiguration)
            : this(new UpdateFrameParametersModel(GetStubs(projectHandles, objectGuids), bUpdateTaskConfiguration), Strings.UpdateFrameParametersAll_Name)
        {
        }

        /// <summary>
        /// The parameters of one frame of a visualization for the referenced visualization <paramref name="mosReferencedVisu"/>.
        /// </summary>
        public UpdateFrameParametersDialog(int nProjectHandle, Guid objectGuid, bool bUpdateTaskConfiguration, IMetaObjectStub mosReferencedVisu, IVisualElem elemFrame)
            : this(new UpdateFrameParametersModel(APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid), mosReferencedVisu, elemFrame, bUpdateTaskConfiguration),
                   Strings.AssignFrameParameters)
        {
        }

        private UpdateFrameParametersDialog(UpdateFrameParametersModel model, string stTitle)
        {
            _model = model;

            Text = stTitle;
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            Size = new System.Drawing.Size(640, 420);

            _btnOk.Text = "OK";
            _btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _btnOk.Location = new System.Drawing.Point(ClientSize.Width - 170, ClientSize.Height - 32);
            _btnOk.Click += OnOkClick;
            _btnCancel.Text = "Cancel";
            _btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _btnCancel.Location = new System.Drawing.Point(ClientSize.Width - 85, ClientSize.Height - 32);
            _btnCancel.DialogResult = DialogResult.Cancel;

            _treeTableView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _treeTableView.Bounds = new System.Drawing.Rectangle(8, 8, ClientSize.Width - 16, ClientSize.Height - 48);
            _treeTableView.ShowLines = true;
            _treeTableView.ShowPlusMinus = true;
            _treeTableView.ShowRootLines = true;
            _treeTableView.OpenEditOnDblClk = true;
            _treeTableView.Model = _model;

            Controls.Add(_treeTableView);
            Controls.Add(_btnOk);
            Controls.Add(_btnCancel);
            AcceptButton = _btnOk;
            CancelButton = _btnCancel;
        }

        /// <summary>
        /// Writes the model's result into the visualizations: in each frame to change, the frame reference of each
        /// instance (its index among the frame's visualization nodes, as the model's frame node counts them) takes the
        /// children of the new visualization node; each visualization is stored once all its frames are done.
        /// </summary>
        public void DoUpdates()
        {
            foreach (UpdateFrameParametersResultInformation.VisuToChange visu in _model.Result.VisusToChange)
            {
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToModify(visu.ProjectHandle, visu.ObjectGuid);
                try
                {
                    Dictionary<Guid, IVisualElem> frames = new Dictionary<Guid, IVisualElem>();
                    foreach (IVisualElem elem in Utilities.GetElementListFlatIfPossible((IVisualObject)mo.Object))
                    {
                        if (elem.IsFrame)
                        {
                            frames[elem.Identification] = elem;
                        }
                    }

                    foreach (UpdateFrameParametersResultInformation.FrameToChange frame in visu.FramesToChange)
                    {
                        IVisualElem elemFrame;
                        if (!frames.TryGetValue(frame.ElementIdentification, out elemFrame))
                        {
                            continue;
                        }
                        IVisualizationNode[] visNodes = UpdateFrameUtils.FindAllVisualizationNodes(
                            Utilities.FindTypeNodesByAttribute(elemFrame.DescriptionTree, "FrameReferences"));
                        foreach (UpdateFrameParametersResultInformation.VisuInstanceInfo instance in frame.VisuInstancesToUpdate)
                        {
                            ((IVisualizationNode2)visNodes[instance.InstanceIndex]).UpdateChildren(instance.VisuInstanceNode, elemFrame);
                        }
                    }
                }
                finally
                {
                    APEnvironment.ObjectMgr.SetObject(mo, true, null);
                }
            }
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            DoUpdates();
            DialogResult = DialogResult.OK;
            Close();
        }

        private static IMetaObjectStub[] GetStubs(int[] projectHandles, Guid[] objectGuids)
        {
            IMetaObjectStub[] stubs = new IMetaObjectStub[objectGuids.Length];
            for (int i = 0; i < stubs.Length; i++)
            {
                stubs[i] = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandles[i], objectGuids[i]);
            }
            return stubs;
        }
    }
}
