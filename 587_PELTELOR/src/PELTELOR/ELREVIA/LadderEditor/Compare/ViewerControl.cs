/*
 * A scrollable control that paints a ladder layout over a data model and keeps a selection of
 * layout elements, each with its absolute position. SetDataModelAndLayout must run before painting
 * or selecting, and InitializeParent before any selection by path, because SelectNetwork and
 * SetSelectedPaths resolve paths through the parent viewer's implementation object. Mouse clicks
 * and network indices are turned into ladder paths and passed to SetSelectedPaths. It rewrites
 * some paths to the parts that are actually drawn, looks up matching elements through the layout
 * service, and records them. SelectedElementsChanged is raised whenever the selection is cleared
 * non-silently or replaced.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ELREVIA.LadderEditor.Controls;
using PELTELOR.ELREVIA.LadderEditor.Paint;
using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ELREVIA.LadderObject.Identification;
using PELTELOR.ELREVIA.LadderObject.Layout;
using PELTELOR.ELREVIA.LadderObject.Layout.Elements;
using PELTELOR.ELREVIA.LadderObjectAP;

namespace PELTELOR.ELREVIA.LadderEditor.Compare {
    public class ViewerControl : LadderControlBase {
        /// <summary>
        /// Starts as the identity matrix and is the only mapping RectangleToControl applies.
        /// </summary>
        private Matrix _canvasToControl = new Matrix();
        /// <summary>
        /// The last element passed to ModifySelectedItems, with its absolute position.
        /// ClearSelectedItems does not reset it.
        /// </summary>
        private Tuple<ILayoutElementBase, PointF> _primaryElement;
        private LadderViewer _parentViewer;
        private System.ComponentModel.IContainer components;

        public ViewerControl() {
            this.InitializeComponent();

            // Keyed by element, so an element can appear at most once in the selection.
            _selectedElements = new Dictionary<ILayoutElementBase, PointF>();

            _focusControl = new Control(this, "__focuscontrol__");
            _focusControl.Visible = false;

            _focusState = new InlineEditState();
            _controlExtensionsHandler = new ControlExtensionsHandler();
            _controlExtensionsHandler.ZoomHandler = new ZoomHandler(this);
            // Builds the zoom matrices right away so they exist before the first paint; the out
            // result is not needed here.
            _controlExtensionsHandler.ZoomHandler.UpdateMatrices(out _);
        }

        public void InitializeParent(LadderViewer parentViewer) {
            _parentViewer = parentViewer;
        }

        internal LadderViewer MainViewer {
            get {
                return _parentViewer;
            }
        }

        internal TextMeasurementService Tms { get; private set; }

        internal void UpdateTextMeasurementService(TextMeasurementService tms) {
            this.Tms = tms;
        }

        public event EventHandler<LayoutElementCollectionEventArgs> SelectedElementsChanged;



        public void SetDataModelAndLayout(LadderDataModel dataModel, ILayoutElementBase layout) {
            _dataModel = dataModel;
            _layout = layout;
            // Rounds the float layout size up so the scroll area covers the whole layout, e.g.
            // 120.3 x 40.0 becomes 121 x 40.
            AutoScrollMinSize = new Size((int)Math.Ceiling(_layout.Width), (int)Math.Ceiling(_layout.Height));
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            // The visitor gets AutoScrollPosition so that drawing follows the current scroll
            // offset.
            using (var paint = new PaintVisitor(_dataModel, e.Graphics, this.Font, this.AutoScrollPosition, this.Size, this)) {
                _layout?.Accept(paint);

                // Orders paths by the X of their first point so late painting runs left to right.
                // First() needs every path to have at least one point.
                paint.PaintedPaths.Sort((p1, p2) => p1.PathPoints.First().X.CompareTo(p2.PathPoints.First().X));
                paint.ParallelPaths.Sort((p1, p2) => p1.PathPoints.First().X.CompareTo(p2.PathPoints.First().X));
                foreach (var path in paint.PaintedPaths) {
                    // A painted path that is also in ParallelPaths is scheduled to be drawn dark.
                    bool paintDark = paint.ParallelPaths.Contains(path);
                    paint.ScheduleLatePaint(path, paintDark);
                }
            }

        }

        internal void SelectNetwork(int value) {
            // Indices at or above the network count are ignored; for example, with 3 networks a
            // value of 3 does nothing.
            if (_dataModel.Networks.Any() && value < _dataModel.Networks.Length) {
                var path = _parentViewer.ImplementationObject.IdentificationModel.GetPath(_dataModel.Networks[value]);
                SetSelectedPaths(new[] { path }, false);
            }
        }

        public Rectangle RectangleToControl(Rectangle rectCanvas) {
            var points = new[] {
                new Point(rectCanvas.Left, rectCanvas.Top),
                new Point(rectCanvas.Right, rectCanvas.Bottom)
            };


            // Only the top-left and bottom-right corners are mapped, and width and height are
            // rebuilt from their difference.
            _canvasToControl.TransformPoints(points);
            return new Rectangle(points[0].X, points[0].Y,
                points[1].X - points[0].X, points[1].Y - points[0].Y);
        }

        #region Selection

        internal override bool GetEditorStateShowPositionMarkerForPath(ILadderPath path) {
            return false;
        }

        internal override bool GetEditorStateShowBookmarksForPath(ILadderPath path) {
            return false;
        }


        internal override ILayoutElementBase[] SelectedElements() {
            return _selectedElements.Keys.ToArray();
        }

        /// <summary>
        /// Replaces the whole selection with one element. The clear raises an empty-selection
        /// event, then a second event carries the new element. Because SetSelectedPaths calls this
        /// for each match, only the last match stays selected.
        /// </summary>
        public void ModifySelectedItems(ILayoutElementBase element, PointF absPosition) {
            ClearSelectedItems(false);
            _selectedElements[element] = absPosition;
            _primaryElement = new Tuple<ILayoutElementBase, PointF>(element, absPosition);
            this.SelectedElementsChanged?.Invoke(this, new LayoutElementCollectionEventArgs(this.SelectedElements()));
        }

        internal override ILayoutElementBase PrimarySelectedElement(out PointF locationInfo) {
            // With no primary element this gives null and PointF.Empty.
            locationInfo = _primaryElement != null ? _primaryElement.Item2 : PointF.Empty;
            return _primaryElement?.Item1;
        }

        internal void SetSelectedPaths(IEnumerable<ILadderPath> pathsToSelect, bool keepCurrentSelection) {
            // A single request against a single current selection may keep the current part
            // selection (see MaybeOverwriteSelection). A null single path leaves everything
            // unchanged.
            if (pathsToSelect.Count() == 1 && _selectedElements.Count == 1) {
                ILadderPath singleNewSelectionPath = pathsToSelect.First();
                if (singleNewSelectionPath == null) {
                    return;
                }
                pathsToSelect = MaybeOverwriteSelection(pathsToSelect, singleNewSelectionPath);
            }

            // Snapshot taken before clearing, so the old selection can be restored below if
            // nothing matches.
            var oldSelectedElements = new Dictionary<ILayoutElementBase, PointF>(_selectedElements);

            if (!keepCurrentSelection) {
                ClearSelectedItems(true);
            }
            // Nulls are dropped only after the single-path check. The query stays lazy and is
            // re-enumerated at each later use.
            pathsToSelect = pathsToSelect.Where((currentPath) => (currentPath != null));

            var specialPathsToSelect = new List<ILadderPath>();
            foreach (var pathToSelect in pathsToSelect) {
                MaybeGetSpecialSelectionPathAndAddToList(_parentViewer.ImplementationObject, specialPathsToSelect, pathToSelect);
            }
            if (specialPathsToSelect.Any()) {
                // A path that equals one of the special paths is removed once, then all special
                // paths are appended. For a whole-element operand path P, both P and P with the
                // InOutVariable part are searched.
                pathsToSelect = pathsToSelect.Where((currentPath) => !specialPathsToSelect.Contains(currentPath)).Concat(specialPathsToSelect);
            }

            IDictionary<ILayoutElementBase, FloatPair> positions;
            foreach (var element in APEnvironment.LayoutService.Find(_layout, pathsToSelect.ToArray(), false, out positions)) {
                FloatPair pos;
                // An element is kept only if its path equals a requested path and the service
                // returned a position for it.
                if (pathsToSelect.Where((currentPath) => element.Path.Equals(currentPath)).Any() && positions.TryGetValue(element, out pos)) {
                    ModifySelectedItems(element, new PointF(pos.X, pos.Y));
                }
            }

            if (!_selectedElements.Any()) {
                // Still each passed specific selected path (e.g. coil) should refer to a drawn element. 
                // So maybe its special "SelectionPath" referred to a "shadow" element instead of a drawn one.
                // Now select the drawn element or networkRootPath instead.
                foreach (KeyValuePair<ILayoutElementBase, PointF> oldSelectedElement in oldSelectedElements) {
                    // Restored without raising SelectedElementsChanged, and _primaryElement is
                    // left as set by any earlier call.
                    _selectedElements.Add(oldSelectedElement.Key, oldSelectedElement.Value);
                }
            }


            UpdateSelectionFocus();
            Invalidate();
        }


        /// <summary>
        /// Adds the path of the part that is drawn for the object at pathToCheck. In/Out variables
        /// map to their first child's InOutVariable part, and ST blocks and blocks map to their
        /// STOrFunctionBlockLayoutElement part. For whole-element paths only, operands map to
        /// InOutVariable and parallel opens or closes map to ParallelLayoutElement. Unresolvable
        /// paths add nothing.
        /// </summary>
        private void MaybeGetSpecialSelectionPathAndAddToList(ILadderImplementationObject implObj, 
            List<ILadderPath> pathsToSelect, ILadderPath pathToCheck) {
            var ladderElementAtPath = implObj.IdentificationModel.GetObject(pathToCheck);
            if (ladderElementAtPath == null) {
                return;
            }
            if (ladderElementAtPath is InVariable || ladderElementAtPath is OutVariable) {
                pathsToSelect.Add(pathToCheck.Descend(0).WithPart(LadderPathPart.InOutVariable));
                return;
            }
            else if(ladderElementAtPath is StructuredTextBlock || ladderElementAtPath is Block) {
                pathsToSelect.Add(pathToCheck.WithPart(LadderPathPart.STOrFunctionBlockLayoutElement));
                return;
            }

            if (pathToCheck.Part == LadderPathPart.WholeElement) {
                if (ladderElementAtPath is Operand) {
                    pathsToSelect.Add(pathToCheck.WithPart(LadderPathPart.InOutVariable));
                }
                else if (ladderElementAtPath is ParallelOpen || ladderElementAtPath is ParallelClosed) {
                    pathsToSelect.Add(pathToCheck.WithPart(LadderPathPart.ParallelLayoutElement));
                }
            }
        }


        /// <summary>
        /// If the new path names the whole of the element that is already selected through one of
        /// its parts, the existing part path is returned instead. For example, when a contact's
        /// sub-part is selected, a request for the whole contact keeps the sub-part.
        /// </summary>
        private IEnumerable<ILadderPath> MaybeOverwriteSelection(IEnumerable<ILadderPath> pathsToSelect, ILadderPath singleNewSelectionPath) {
            var firstSelectedLayoutElementPath = _selectedElements.First().Key.Path;
            if (singleNewSelectionPath != null
                && singleNewSelectionPath.ElementPath.Equals(firstSelectedLayoutElementPath.ElementPath)
                && singleNewSelectionPath.Part == LadderPathPart.WholeElement
                && firstSelectedLayoutElementPath.Part != LadderPathPart.WholeElement) {
                // We now allow to select only an element without parts -> special case for contacts, coils, ...: don't overwrite layoutElement selection with layoutElement itself
                pathsToSelect = new[] { firstSelectedLayoutElementPath };
            }
            return pathsToSelect;
        }

        /// <summary>
        /// bSilently suppresses the empty-selection event. SetSelectedPaths uses this so that
        /// listeners only see the final result.
        /// </summary>
        internal void ClearSelectedItems(bool bSilently) {
            _selectedElements.Clear();
            if (!bSilently) {
                this.SelectedElementsChanged?.Invoke(this, new LayoutElementCollectionEventArgs(new ILayoutElementBase[0]));
            }
        }

        /// <summary>
        /// Without parts the raw paths are returned, de-duplicated. With parts, whole-element paths
        /// are kept and InOutVariable parts are mapped to their In/Out variable objects.
        /// JumpTooltip, InOutShadow, STOrFunctionBlockLayoutElement and JumpShadow paths are
        /// stripped of their part. All other parts are dropped.
        /// </summary>
        internal ILadderPath[] GetSelectedElementPaths(bool selectionWithoutParts) {
            if (!selectionWithoutParts) {
                return SelectedElements().Select(ele => ele.Path).Distinct().ToArray();
            }
            var fullElemPaths = SelectedElements().Where(ele => ele.Path.Part == LadderPathPart.WholeElement).Select(ele => ele.Path);
            var fullInOutVarPaths = SelectedElements().Where(ele => ele.Path.Part == LadderPathPart.InOutVariable).Select(ele => ele.Path);
            var repImpl = _parentViewer.ImplementationObject;
            var ancestorsOfInOutVars = new List<ILadderPath>();
            foreach (var inOutVarPath in fullInOutVarPaths) {
                MaybeAddInOutVarOfOperandToList(repImpl, ancestorsOfInOutVars, inOutVarPath);
            }
            var stOrFunctionBlockPaths = new List<ILadderPath>();
            foreach (var stOrFunctionBlockPath in SelectedElements().Where(ele => ele.Path.Part == LadderPathPart.JumpTooltip || ele.Path.Part == LadderPathPart.InOutShadow).Select(ele => ele.Path)) {
                stOrFunctionBlockPaths.Add(stOrFunctionBlockPath.WithoutPart());
            }
            var jumpTooltipPaths = SelectedElements().Where(ele => ele.Path.Part == LadderPathPart.STOrFunctionBlockLayoutElement || ele.Path.Part == LadderPathPart.JumpShadow).Select(ele => ele.Path.WithoutPart()).ToArray();
            return fullElemPaths.Concat(ancestorsOfInOutVars).Concat(stOrFunctionBlockPaths).Concat(jumpTooltipPaths).Distinct().ToArray();
        }

        /// <summary>
        /// Checks both the part-stripped path and its parent. Each one that resolves to an In/Out
        /// variable is added, so a single operand path can contribute two paths.
        /// </summary>
        private void MaybeAddInOutVarOfOperandToList(ILadderImplementationObject implObj,
            List<ILadderPath> inOutVarsToSelect, ILadderPath operandPath) {
            var inOutVarTryPath = operandPath.WithoutPart();
            var parentTryPath = inOutVarTryPath.GetParent();
            var parentTry = implObj.IdentificationModel.GetObject(parentTryPath);
            if (parentTry != null) {
                if (parentTry is InVariable || parentTry is OutVariable) {
                    inOutVarsToSelect.Add(parentTryPath);
                }
            }

            var tryObj = implObj.IdentificationModel.GetObject(inOutVarTryPath);
            if (tryObj != null) {
                if (tryObj is InVariable || tryObj is OutVariable) {
                    inOutVarsToSelect.Add(inOutVarTryPath);
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e) {
            ILayoutElementBase element = GetElementFromMousePosition(e, true, out float absX, out float absY);
            ModifyMouseSelection(element, absX, absY);
        }

        private void ModifyMouseSelection(ILayoutElementBase element, float absX, float absY) {
            // Takes focus first, so even a click on empty space focuses the control.
            this.Focus();
            if (element == null) {
                ClearSelectedItems(false);
                Invalidate();
                return;
            }

            // True only when the hit element's ElementPath has length zero.
            bool bElementClicked = element.Path.ElementPath.Length == 0;
            if (element.Path.Part == LadderPathPart.RightPowerShadow
             || element.Path.Part == LadderPathPart.LeftPowerShadow) {
                // outside of main layoutElement was clicked so simulate a click into the jump tooltip
                var pathToSelect = element.Path.WithoutPart().GetParent().WithPart(LadderPathPart.STOrFunctionBlockLayoutElement);
                // From the power-shadow part, the part is stripped and one level is climbed, then
                // the STOrFunctionBlockLayoutElement part of that parent is selected.
                SetSelectedPaths(new[] { pathToSelect }, false);
            }
            else if (bElementClicked) {
                var pathToSelect = new[] { element.Path.WithoutPart() };
                SetSelectedPaths(pathToSelect, false);
            }
            else {
                // the click hit a subpart of an element. Select this element.
                var p = new PointF(absX, absY);
                // Selects the hit sub-part directly with the click position, skipping the path
                // rewriting and the focus update done by SetSelectedPaths.
                ModifySelectedItems(element, p);
            }

            Invalidate();
        }


        #endregion Selection

        /// <summary>
        /// Always null, so no block images are supplied by this control.
        /// </summary>
        internal override Image GetBlockImage(ILadderPath path, bool outCommented) {
            return null;
        }


        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Resources are read for the LadderControl type, and Name is set after they are applied so
        /// that it ends up as ViewerControl.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LadderControl));
            this.SuspendLayout();
            // 
            // LadderControl
            // 
            this.AllowDrop = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.DoubleBuffered = true;
            this.Name = "ViewerControl";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
