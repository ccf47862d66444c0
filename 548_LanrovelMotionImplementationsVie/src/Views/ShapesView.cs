/*
 * Fills a Windows Forms toolbox with curve entries and starts a drag-and-drop when one of them is
 * dragged. The public Initialize stores the session and gets the graph adapter from the shapes
 * presenter. The internal overload then iterates, category by category, the result of
 * GetValidatedModes on the supported curves. It pairs each mode with an image entry by trimmed key
 * and hands each category's rows to the toolbox. RegisterEvents and UnregisterEvents attach and
 * detach the drag handler.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Contracts.Presenter.Presenters;
using Lanrovel.Motion.Contracts.View;
using Lanrovel.Motion.Gui.OtherControls;
using Lanrovel.Motion.Implementations.View.Entities;

namespace Lanrovel.Motion.Implementations.View.Views
{
    public class ShapesView : ViewBase
    {
        private IViewSession session;
        private IGraphAdapter graphAdapter;
        private IContainer components;
        private ToolboxUserControl toolBoxControl;

        public ShapesView()
        {
            InitializeComponent();
        }

        public override IViewSession Session
        {
            get { return session; }
        }

        public override string ViewName
        {
            get
            {
                return "ShapesView";
            }
        }

        public override void Initialize(IViewSession session)
        {
            this.session = session;

            // The field must be assigned first, because the Session property reads it.
            var currentPresenter = Session.GetPresenter<IShapesViewPresenter>();
            graphAdapter = currentPresenter.GetAdapter<IGraphAdapter>();
        }

        internal void Initialize(IViewSession session, Entities.ImageList curveInformation, string applicationPath)
        {
            Initialize(session);
            // graphAdapter is set only by the call above, so that call must come first.
            var modesByCategory = GetValidatedModes(graphAdapter.SupportedCurves);
            foreach (var modesInCategory in modesByCategory)
            {
                IList<object> curves = new BindingList<object>();

                // Both keys are trimmed, so " Line" matches "Line ". A mode with no image adds no
                // row, and every matching pair adds its own row.
                var items = from validModeAttributes in modesInCategory
                            from imageInfo in curveInformation.Items
                            where validModeAttributes.ModelTypeKey.Trim() == imageInfo.Index.Trim()
                            select new
                            {
                                validModeAttributes,
                                imageInfo
                            };

                // Each row is an untyped array, so the toolbox must read its positions in this
                // order: description, image path, application path, trimmed key, category.
                items.ToList().ForEach(item => curves.Add(new object[] {
                    item.validModeAttributes.Description,
                    item.imageInfo.Path,
                    applicationPath,
                    item.imageInfo.Index.Trim(),
                    item.validModeAttributes.CategoryName
                }));

                // Called once per category, even when no mode in it matched an image.
                toolBoxControl.AddCurves(curves);
            }
        }

        public override void RegisterEvents()
        {
            toolBoxControl.ItemDragged += OnToolBoxControlItemDragged;
        }

        public override void UnregisterEvents()
        {
            toolBoxControl.ItemDragged -= OnToolBoxControlItemDragged;
        }

        private void OnToolBoxControlItemDragged(object sender, ToolboxItemDragEventArgs e)
        {
            ControlDragData shapeData = new ControlDragData();
            // Only the dragged item's text is carried, stored as the draw mode.
            shapeData.CurveDrawMode = e.ItemText;

            toolBoxControl.DoDragDrop(shapeData, DragDropEffects.Copy);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ShapesView));
            this.toolBoxControl = new ToolboxUserControl();
            this.SuspendLayout();
            resources.ApplyResources(this.toolBoxControl, "toolBoxControl");
            this.toolBoxControl.Name = "toolBoxControl";
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.toolBoxControl);
            this.Name = "ShapesView";
            this.ResumeLayout(false);
        }
    }
}
