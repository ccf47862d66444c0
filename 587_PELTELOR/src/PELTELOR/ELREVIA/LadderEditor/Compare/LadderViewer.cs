/*
 * Draws one ladder implementation object, together with its modification marks, inside a scrolling
 * viewer control, and reports which network is selected. A caller first passes the object and
 * modifications to SetImplementationObject, which also records the project handle and object GUID
 * from the object's owner. It then calls UpdateContent, which measures text with a Graphics from
 * the inner control and builds a fresh layout from the data model. Display options are copied from
 * OptionsHelper once, in the constructor. Selection changes inside the inner control are raised
 * again as this control's own event, with this control as the sender.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ELREVIA.LadderEditor.Controls;
using PELTELOR.ELREVIA.LadderObject.Diff;
using PELTELOR.ELREVIA.LadderObject.Layout;
using PELTELOR.ELREVIA.LadderObject.Layout.Elements;
using PELTELOR.ELREVIA.LadderObject.Layout.Options;
using PELTELOR.ELREVIA.LadderObjectAP;

namespace PELTELOR.ELREVIA.LadderEditor.Compare
{
    public class LadderViewer : UserControl
    {
        /// <summary>
        /// The inner control does all drawing, scrolling and selection; this class only feeds it
        /// layouts and translates its selection.
        /// </summary>
        private readonly ViewerControl                  _control = new ViewerControl();
        /// <summary>
        /// Filled once from OptionsHelper in the constructor; later changes to those settings reach
        /// only viewers created afterwards.
        /// </summary>
        private readonly LayoutOptions                  _options = new LayoutOptions();
        private ILadderImplementationObject             _implObj;
        private System.ComponentModel.IContainer        components = null;

        /// <summary>
        /// Passed to the layout service so changed elements can be marked; it is replaced on each
        /// SetImplementationObject call.
        /// </summary>
        public IMods        Mods            { get; private set; }
        /// <summary>
        /// ProjectHandle and ObjectGuid form the Locus that each layout is built for.
        /// </summary>
        public int          ProjectHandle   { get; private set; }
        public Guid         ObjectGuid      { get; private set; }

        public event EventHandler<LayoutElementCollectionEventArgs> SelectedElementsChanged;

        public LadderViewer()
        {
            InitializeComponent();

            _options.Operands.ShowAddresses = OptionsHelper.ShowOperandAddresses;
            _options.Operands.ShowComments = OptionsHelper.ShowOperandComments;
            _options.Operands.ShowSymbolComments = OptionsHelper.ShowOperandSymbolComments;
            _options.Operands.MaxAvgCharsPerLine = OptionsHelper.OperandMaxAvgCharsPerLine;
            _options.Operands.MaxLineCount = OptionsHelper.OperandMaxLineCount;

            _options.Network.ShowNetworkTitle = OptionsHelper.ShowNetworkTitle;
            _options.Network.ShowNetworkComment = OptionsHelper.ShowNetworkComment;
            _options.Network.ShowNetworkSeparators = OptionsHelper.ShowNetworkSeparators;

            _options.BlockOption.ShowIcon = OptionsHelper.ShowIcon;

            _control.Dock = DockStyle.Fill;
            _control.InitializeParent(this);
            Controls.Add(_control);
        }
       
        /// <summary>
        /// In design mode the base handler is skipped along with the subscription, and
        /// OnHandleDestroyed mirrors this, so subscribing and unsubscribing stay paired.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            if (DesignMode)
            {
                return;
            }
            base.OnHandleCreated(e);

            _control.SelectedElementsChanged += OnSelectedElementsChanged;
        }

        private void OnSelectedElementsChanged(object sender, LayoutElementCollectionEventArgs e)
        {
            // The sender is replaced with this viewer, which is what the diff viewer compares
            // against to tell the left pane from the right.
            SelectedElementsChanged?.Invoke(this, e);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            if (DesignMode)
            {
                return;
            }
            base.OnHandleDestroyed(e);

            _control.SelectedElementsChanged -= OnSelectedElementsChanged;
        }

        public ILadderImplementationObject ImplementationObject { get { return _implObj; } }
        /// <summary>
        /// Gives direct access to AutoScrollPosition, so reads are negative offsets while writes
        /// take positive ones.
        /// </summary>
        public Point ScrollPosition { get { return _control.AutoScrollPosition; } set { _control.AutoScrollPosition = value; } }

        public int SelectedNetwork
        {
            get
            {
                // Only the first selected element is used; its network id is looked up in the data
                // model's network array. The result is -1 when nothing is selected or when the id
                // is no longer in the model.
                var elements = _control.SelectedElements();
                if (elements.Any())
                {
                    string nwId = elements[0].Path.NetworkId;
                    return Array.FindIndex(
                        _implObj.DataModel.Networks,
                        (network) => { return network.Id == nwId; });
                }
                return -1;
            }
            set
            {
                // Negative values are ignored, and so is the current index, which keeps an already
                // selected network from being cleared and selected again.
                if (SelectedNetwork != value && value >= 0)
                {
                    _control.ClearSelectedItems(true);
                    _control.SelectNetwork(value);
                }
            }
        }

        /// <summary>
        /// implObj and its OwnerObject.MetaObject are dereferenced at once, so the object must
        /// carry an owner. Nothing is redrawn until UpdateContent runs.
        /// </summary>
        internal void SetImplementationObject(ILadderImplementationObject implObj, IMods mods)
        {
            _implObj = implObj;
            ProjectHandle = implObj.OwnerObject.MetaObject.ProjectHandle;
            ObjectGuid = implObj.OwnerObject.MetaObject.ObjectGuid;
            Mods = mods;
        }

        internal void UpdateContent()
        {
            // The Graphics exists only for text measurement during the layout build and is
            // disposed when the block ends.
            using (Graphics graph = _control.CreateGraphics())
            {
                var measService = new TextMeasurementService(graph, _control.Font);
                // Each call builds a new layout with a freshly generated short id, reflecting the
                // current data model, modifications and options.
                ILayoutElementBase layout = APEnvironment.LayoutService.GetLayout(
                    _implObj.DataModel,
                    _implObj.IdentificationModel,
                    measService,
                    Mods,
                    _options,
                    new Locus(ProjectHandle, ObjectGuid),
                    PELTELOR.ELREVIA.LadderObject.ShortId.Generate(),
                    null,
                    false
                    );
                // The data model and the matching layout are handed over together, then the
                // measurement service used to build them is passed on.
                _control.SetDataModelAndLayout(_implObj.DataModel, layout);
                _control.UpdateTextMeasurementService(measService);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LadderViewer));
            this.SuspendLayout();
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "LadderViewer";
            this.ResumeLayout(false);
        }
    }        
}
