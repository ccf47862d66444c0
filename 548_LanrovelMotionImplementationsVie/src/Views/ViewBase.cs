/*
 * A WinForms user control that serves as the base for views. It offers virtual lifecycle hooks,
 * with ShowView and HideView toggling Visible. It turns Ctrl+Z and Ctrl+Y key-downs into "Undo"
 * and "Redo" actions raised through TransferKeybordAction. A static helper mirrors segment adapter
 * collection changes onto a graph control. A query over the static CurveViewMapDataSet groups the
 * curve modes valid for this view by category. That data set is shared by every view and must be
 * assigned before GetValidatedModes runs, or the query throws.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Gui.GraphControl.Contracts;
using Lanrovel.Motion.Implementations.View.Entities;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Lanrovel.Motion.Implementations.View.Views
{
    public class ViewBase : UserControl, IView
    {
        internal static HorizontalAlignment NumberAlignment = HorizontalAlignment.Left;
        internal static HorizontalAlignment TextAlignment = HorizontalAlignment.Right;
        /// <summary>
        /// Win32 key-down message id; ProcessCmdKey compares against it, so only plain key-down
        /// messages are checked for the shortcuts.
        /// </summary>
        const int WM_KEYDOWN = 0x100;

        /// <summary>
        /// Raised by PerfromTrasferKeybordAction with the action name, for example "Undo" or
        /// "Redo".
        /// </summary>
        public event EventHandler<ActionNameEventArgs> TransferKeybordAction;

        public ViewBase()
        {
            // Refreshing is virtual, so a derived override of its setter runs here, before the
            // derived constructor body.
            this.Refreshing = false;
            this.InitializeComponent();
        }


        public virtual IViewSession Session { get; }

        /// <summary>
        /// Shows the graph adapter's segments on a graph or tappet control
        /// (IGraphAdapter.SegmentAdapterCollectionChanged): an added segment is created on the
        /// control over its position and width and followed by the view's segment handler; a
        /// removed one is deleted from the control.
        /// </summary>
        protected static void ShowSegmentChange(IGraphControl control, CollectionChangeEventArgs e, PropertyChangedEventHandler segmentPropertyChanged)
        {
            // A null control or an element that is not a segment adapter makes the call a no-op,
            // with no redraw.
            var segmentAdapter = e.Element as ISegmentAdapter;
            if (control == null || segmentAdapter == null)
            {
                return;
            }

            switch (e.Action)
            {
                case CollectionChangeAction.Add:
                    if (segmentPropertyChanged != null)
                    {
                        // Remove unsubscribes the same handler, so callers should pass the same
                        // handler for both actions.
                        segmentAdapter.PropertyChanged += segmentPropertyChanged;
                    }

                    // Position and Width are converted with ToSingle for the control; the segment
                    // is movable and uses system colors.
                    control.CreateSegment(segmentAdapter.SegmentId, segmentAdapter.Position.ToSingle(), segmentAdapter.Width.ToSingle(), Operabilities.Move, System.Drawing.SystemColors.ControlLight, System.Drawing.SystemColors.Highlight);
                    // Carries the adapter's selection state over to the new segment.
                    control.SelectSegment(segmentAdapter.SegmentId, segmentAdapter.IsSelected);
                    break;
                case CollectionChangeAction.Remove:
                    if (segmentPropertyChanged != null)
                    {
                        segmentAdapter.PropertyChanged -= segmentPropertyChanged;
                    }

                    // The containment check skips deleting a segment the control does not hold.
                    if (control.ContainSegment(segmentAdapter.SegmentId))
                    {
                        control.DeleteSegment(segmentAdapter.SegmentId);
                    }

                    break;
            }

            // Redraws after any action on a segment, including one that matched neither case.
            control.InvalidateAndUpdateControl(true);
        }

        public virtual string ViewName { get; }

        public virtual bool Refreshing { get; set; }

        /// <summary>
        /// Gets or sets the curve view map data set.
        /// </summary>
        /// <value>
        /// The curve view map data set.
        /// </value>
        internal static ViewMapDataSet CurveViewMapDataSet { get; set; }

        public virtual void Initialize(IViewSession session)
        {
        }

        public virtual void RegisterEvents()
        {
        }

        public virtual void UnregisterEvents()
        {
        }

        public virtual void ShowView()
        {
            this.Visible = true;
        }

        public virtual void HideView()
        {
            this.Visible = false;
        }

        public void PerfromTrasferKeybordAction(string actionName)
        {
            if (TransferKeybordAction != null)
                TransferKeybordAction(this, new ActionNameEventArgs() { ActionName = actionName });
        }

        /// <summary>
        /// Gets the validated modes.
        /// </summary>
        /// <param name="supportedCurves">The supported curves.</param>
        /// <returns></returns>
        public IEnumerable<IGrouping<int, ValidModeAttributes>> GetValidatedModes(
            ReadOnlyCollection<ICurveAdapter> supportedCurves)
        {
            // Joins the supported model type keys through Category, Categories and View to keep
            // only rows for this ViewName, then joins Curve for the description. Each mode is kept
            // only if some supported curve's CurveId, formatted with invariant culture, equals its
            // trimmed key. For example, a curve whose id formats as "12" matches a key stored as
            // "12 ". The modes are grouped by CategoryId, and ToList runs the query at once.
            return (from d in (CurveViewMapDataSet.SupportedModelTypeKey).AsEnumerable()
                    join c in CurveViewMapDataSet.Category.AsEnumerable()
                        on d.CategoryId equals c.CategoryId
                    join cs in (CurveViewMapDataSet.Categories).AsEnumerable()
                        on c.CategoriesId equals cs.CategoriesId
                    join v in CurveViewMapDataSet.View.AsEnumerable()
                        on cs.ViewId equals v.ViewId
                    join curveMode in (CurveViewMapDataSet.Curve).AsEnumerable()
                        on d.ModelTypeKey equals curveMode.ModelTypeKey
                    where v.Name.Equals(this.ViewName)
                    select new ValidModeAttributes
                    {
                        ModelTypeKey = d.ModelTypeKey.Trim(),
                        CategoryId = d.CategoryId,
                        CategoryName = c.Name,
                        Description = curveMode.Description
                    }
        into mode
                    where supportedCurves.ToList().Any(item => item.CurveId.ToString(CultureInfo.InvariantCulture).Equals(mode.ModelTypeKey.Trim()))
                    group mode by mode.CategoryId)
                .ToList();
        }

        /// <summary>
        /// Forwards the undo and redo keyboard shortcuts.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (msg.Msg == WM_KEYDOWN)
            {
                // WParam holds the virtual key code; the modifiers are read from ModifierKeys.
                Keys keyCode = (Keys)(int)msg.WParam;
                switch (keyCode)
                {
                    // Control must be the only modifier held, so Ctrl+Shift+Z falls through to the
                    // base handling.
                    case Keys.Z when ModifierKeys == Keys.Control:
                        PerfromTrasferKeybordAction("Undo");
                        // Returning true marks the key as handled, so focused child controls do
                        // not also receive it.
                        return true;
                    case Keys.Y when ModifierKeys == Keys.Control:
                        PerfromTrasferKeybordAction("Redo");
                        return true;
                    default:
                        return base.ProcessCmdKey(ref msg, keyData);
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is the container created in InitializeComponent.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
