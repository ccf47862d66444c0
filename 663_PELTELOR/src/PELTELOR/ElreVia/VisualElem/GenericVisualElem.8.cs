using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem.VisualEditActions;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.VisualElem
{
    public partial class GenericVisualElem
        : GenericObject2
        , IVisualElem26
    {
        internal partial class VisualRectElem
            : RotatableVisualElem
        {
            /// <summary>
            /// Copies the element's X, Y, width and height members into the rectangle of a
            /// PositionInfoRect. The base call runs first so the rotation part of the position info
            /// is filled before the rectangle is added.
            /// </summary>
            protected override void FillPositionInfo(object positionInfo)
            {
                base.FillPositionInfo(positionInfo);

                // The cast throws InvalidCastException unless the caller passes the
                // PositionInfoRect type that this element family creates.
                PositionInfoRect prInfo = (PositionInfoRect)positionInfo;
                // Each member is read through a TypeSafeInteger and used with AsInt to get a plain
                // int for the Rectangle.
                TypeSafeInteger typeSafeX = new TypeSafeInteger(_vemX);
                TypeSafeInteger typeSafeY = new TypeSafeInteger(_vemY);
                TypeSafeInteger typeSafeWidth = new TypeSafeInteger(_vemWidth);
                TypeSafeInteger typeSafeHeight = new TypeSafeInteger(_vemHeight);

                prInfo.Rectangle = new Rectangle(
                    typeSafeX.AsInt,
                    typeSafeY.AsInt,
                    typeSafeWidth.AsInt,
                    typeSafeHeight.AsInt);
            }

            /// <summary>
            /// Restores the position saved by FillPositionInfo. The base part is applied first,
            /// then the rectangle is applied through SetRect.
            /// </summary>
            internal override void ApplyPositionInfoObject(object positionInfo)
            {
                base.ApplyPositionInfoObject(positionInfo);
                PositionInfoRect prInfo = (PositionInfoRect)positionInfo;
                this.SetRect(
                    prInfo.Rectangle.X,
                    prInfo.Rectangle.Y,
                    prInfo.Rectangle.Width,
                    prInfo.Rectangle.Height);
            }

            #region Properties of the property view
            private IPropertyViewItem PiX
            {
                get { return GetPropertyViewItem(_vemX); }
            }

            private IPropertyViewItem PiY
            {
                get { return GetPropertyViewItem(_vemY); }
            }

            private IPropertyViewItem PiWidth
            {
                get { return GetPropertyViewItem(_vemWidth); }
            }

            private IPropertyViewItem PiHeight
            {
                get { return GetPropertyViewItem(_vemHeight); }
            }
            #endregion

            public enum VisualRectShape
            {
                RECTANGLE,
                ROUNDRECT,
                CIRCLE,
                LINE
            }

            private static Rectangle s_rRect = Rectangle.Empty;
            private static Rectangle _rRect = Rectangle.Empty;

            private struct VisuPoint
            {
                public Int16 X;
                public Int16 Y;

                public VisuPoint(Int16 X, Int16 Y)
                {
                    this.X = X;
                    this.Y = Y;
                }

                #region Conversion operators
                /// <summary>
                /// The narrowing casts truncate silently in an unchecked context. For example, x =
                /// 40000 becomes -25536, so coordinates must stay within the Int16 range.
                /// </summary>
                public static explicit operator VisuPoint(Point p)
                {
                    return new VisuPoint((Int16)p.X, (Int16)p.Y);
                }

                public static explicit operator VisuPoint(Size s)
                {
                    return new VisuPoint((Int16)s.Width, (Int16)s.Height);
                }

                public static explicit operator Point(VisuPoint p)
                {
                    return new Point((int)p.X, (int)p.Y);
                }
                #endregion

                #region Equality operators
                public static bool operator ==(VisuPoint left, VisuPoint right)
                {
                    return left.X == right.X && left.Y == right.Y;
                }

                public static bool operator !=(VisuPoint left, VisuPoint right)
                {
                    return !(left == right);
                }

                public override bool Equals(object obj)
                {
                    return obj is VisuPoint && this == (VisuPoint)obj;
                }

                /// <summary>
                /// Points whose coordinates are swapped give the same hash, because XOR is
                /// symmetric. For example, (3,5) and (5,3) both hash alike. Equality still tells
                /// them apart.
                /// </summary>
                public override int GetHashCode()
                {
                    return X.GetHashCode() ^ Y.GetHashCode();
                }
                #endregion
            }

            private struct VisuPaintRect
            {
                public VisuPoint ptTopLeft;
                public VisuPoint ptTopRight;
                public VisuPoint ptBottomRight;
                public VisuPoint ptBottomLeft;

                /// <summary>
                /// Only two corners are given. The other two are built from them, so the four
                /// points always form an axis-aligned rectangle.
                /// </summary>
                public VisuPaintRect(VisuPoint ptTopLeft, VisuPoint ptBottomRight)
                {
                    this.ptTopLeft = ptTopLeft;
                    ptTopRight = new VisuPoint(ptBottomRight.X, ptTopLeft.Y);
                    this.ptBottomRight = ptBottomRight;
                    ptBottomLeft = new VisuPoint(ptTopLeft.X, ptBottomRight.Y);
                }

                public static explicit operator VisuPaintRect(Rectangle r)
                {
                    // Bottom-right is location plus size. For example, a rectangle at (10,20) with
                    // size 30x40 gives (40,60). Each coordinate is truncated to Int16.
                    return new VisuPaintRect((VisuPoint)r.Location, (VisuPoint)(r.Location + r.Size));
                }

                public static explicit operator VisuPaintRect(PaintRectangle r)
                {
                    return new VisuPaintRect((VisuPoint)r.ptTopLeft, (VisuPoint)r.ptBottomRight);
                }
            }

            private struct PaintRectangle
            {
                public Point ptTopLeft;
                public Point ptTopRight;
                public Point ptBottomRight;
                public Point ptBottomLeft;

                public PaintRectangle(Point ptTopLeft, Point ptBottomRight)
                {
                    this.ptTopLeft = ptTopLeft;
                    ptTopRight = new Point(ptBottomRight.X, ptTopLeft.Y);
                    this.ptBottomRight = ptBottomRight;
                    ptBottomLeft = new Point(ptTopLeft.X, ptBottomRight.Y);
                }

                public static explicit operator PaintRectangle(Rectangle r)
                {
                    return new PaintRectangle(r.Location, r.Location + r.Size);
                }
            }

            private class PositionInfoRect
                : PositionInfoRotatable
            {
                public PositionInfoRect()
                { }

                internal Rectangle Rectangle { get; set; }
            }
        }

        /// <summary>
        /// A table element. Mouse, keyboard, cursor and extra painting go to a table edit handler
        /// dispatcher first, and the rectangle behaviour of the base class serves as the fallback.
        /// </summary>
        internal sealed class VisualTableElem : VisualRectElem, IVisualElemSpecialPainting
        {
            public VisualTableElem(
                GenericVisualElem owner,
                IVisualElemMemberList memberList,
                bool bInit,
                string stPathRowHeaderWidth,
                string stPathShowRowHeader,
                string stPathRowHeight)
                : base(owner, memberList, bInit)
            {
                _tableEditHandlerDispatcher = new Table.VisualEditActions.TableEditHandlerDispatcher(
                    owner,
                    this);

                _stPathRowHeaderWidth = stPathRowHeaderWidth;
                _stPathShowRowHeader = stPathShowRowHeader;
                _stPathRowHeight = stPathRowHeight;
            }

            /// <summary>
            /// The table handler is asked only while the element is selected. If it returns no
            /// cursor, the base rectangle cursor is used.
            /// </summary>
            public override Cursor GetCursor(int x, int y, ref CursorState csState)
            {
                Cursor cursor = null;
                if (Selected)
                {
                    cursor = _tableEditHandlerDispatcher.GetCursor(x, y, ref csState);
                }

                if (null == cursor)
                {
                    cursor = base.GetCursor(x, y, ref csState);
                }

                return cursor;
            }

            /// <summary>
            /// The base hit test comes first. The table handler is asked only when the base reports
            /// no modify click.
            /// </summary>
            public override bool IsClickedToModify(int x, int y)
            {
                bool fClickedToModify = base.IsClickedToModify(x, y);

                if (false == fClickedToModify)
                {
                    fClickedToModify = _tableEditHandlerDispatcher.IsClickedToModify(x, y);
                }

                return fClickedToModify;
            }

            /// <summary>
            /// The guid is not stored on the table itself. It is pushed down to every sub element
            /// of the owner that is an IVisualElem.
            /// </summary>
            internal override Guid OwningObjectGuid
            {
                set
                {
                    foreach (object obj in _owner._subElements.Values)
                    {
                        if (obj is IVisualElem)
                        {
                            ((IVisualElem)obj).OwningObjectGuid = value;
                        }
                    }
                }
            }

            /// <summary>
            /// bProcessed is reset first so that message types other than down, move and up report
            /// unprocessed and return null.
            /// </summary>
            public override IUndoableAction[] HandleMouse(
                Control control,
                MessageType mtType,
                int x,
                int y,
                ref bool bProcessed)
            {
                IUndoableAction[] uaCommands = null;

                bProcessed = false;

                switch (mtType)
                {
                    case MessageType.MouseDown:
                        uaCommands = _tableEditHandlerDispatcher.HandleMouseDown(x, y, ref bProcessed);
                        break;

                    case MessageType.MouseMove:
                        uaCommands = _tableEditHandlerDispatcher.HandleMouseMove(x, y, ref bProcessed);
                        break;

                    case MessageType.MouseUp:
                        uaCommands = _tableEditHandlerDispatcher.HandleMouseUp(x, y, ref bProcessed);
                        break;
                }

                return uaCommands;
            }

            /// <summary>
            /// Key events are always forwarded together with the current mouse position, so the
            /// handler can act on the cell under the pointer.
            /// </summary>
            internal override void HandleKeyboardEvent(bool bDown, Keys key, Keys modifiers, int iMouseX, int iMouseY)
            {
                if (bDown) _tableEditHandlerDispatcher.HandleKeyDown(key, modifiers, iMouseX, iMouseY);
                else _tableEditHandlerDispatcher.HandleKeyUp(key, modifiers, iMouseX, iMouseY);
            }

            public override void DoAdditionalPainting(Graphics graphics)
            {
                _tableEditHandlerDispatcher.DoAdditionalPainting(graphics);
            }

            internal string PathRowHeaderWidth
            {
                get { return _stPathRowHeaderWidth; }
            }

            internal string PathShowRowHeader
            {
                get { return _stPathShowRowHeader; }
            }

            internal string PathRowHeight
            {
                get { return _stPathRowHeight; }
            }

            protected override bool RepaintDuringRectangleEdit
            {
                get { return false; }
            }

            /// <summary>
            /// While table columns are being dragged, the value 0 is returned, so Paint draws no
            /// dotted outline. In every other drag state the outline is drawn after the other
            /// visual elements.
            /// </summary>
            public SpecialPaintMode PaintMode
            {
                get {
                    if (_dsDragState != DragState.TableColumns)
                        return SpecialPaintMode.PaintAfterVisualElems;
                    return 0;
                }
            }

            public void Paint(SpecialPaintMode paintInfo, System.Drawing.Graphics g)
            {
                if (g == null) throw new ArgumentNullException("g");
                // Only the after-elements pass draws anything. Any other mode is ignored.
                if (paintInfo != SpecialPaintMode.PaintAfterVisualElems) return;

                using (Pen pen = new Pen(Color.Black))
                {
                    pen.DashStyle = DashStyle.Dot;
                    g.DrawRectangle(pen, GetRect());
                }
            }

            IVisualElemEditHandler _tableEditHandlerDispatcher;

            private string _stPathRowHeaderWidth;
            private string _stPathShowRowHeader;
            private string _stPathRowHeight;
        }

        /// <summary>
        /// Holds a copy of an editor context. SetTargetConstrains adapts the target constraints to
        /// one element.
        /// </summary>
        internal class EditorContext :
            IVisualElemEditiorContext2
        {
            public bool Online { get; set; }
            public IVisualElemTargetConstraint[] TargetConstraints
            {
                get { return _targetConstraints; }
            }

            public int ProjectHandle
            {
                get { return _nProjectHandle; }
            }

            public Guid ObjectGuid
            {
                get { return _gdObject; }
            }

            public IVisualizationStyle CurrentlyActiveStyle
            {
                get { return _style; }
            }

            public IAvailableHotkeysProvider AvailableHotkeysProvider
            {
                get { return _availableHotkeys; }
            }

            public IHotkeysConfiguration HotkeysConfiguration
            {
                get { return _hotkeysConfig; }
            }

            object IVisualElemEditiorContext.AvailableHotkeysProvider
            {
                get { return _availableHotkeys; }
            }

            object IVisualElemEditiorContext.HotkeysConfiguration
            {
                get { return _hotkeysConfig; }
            }

            /// <summary>
            /// The defaults describe no project: handle -1, an empty guid, no style, no hotkeys and
            /// offline.
            /// </summary>
            internal EditorContext()
            {
                _targetConstraints = null;
                _nProjectHandle = -1;
                _gdObject = Guid.Empty;
                _style = null;
                _availableHotkeys = null;
                _hotkeysConfig = null;
                this.Online = false;
            }

            internal EditorContext(IVisualElemEditiorContext editorCtx, GenericVisualElem elem)
            {
                Debug.Assert(editorCtx != null, "editorCtx != null");
                Debug.Assert(elem != null, "elem != null");

                _nProjectHandle = editorCtx.ProjectHandle;
                _gdObject = editorCtx.ObjectGuid;
                _style = editorCtx.CurrentlyActiveStyle;
                // These casts throw if the source context holds hotkey objects of other types.
                _availableHotkeys = (IAvailableHotkeysProvider)editorCtx.AvailableHotkeysProvider;
                _hotkeysConfig = (IHotkeysConfiguration)editorCtx.HotkeysConfiguration;
                // Online is copied only when the source also implements the second interface.
                // Otherwise it stays at its default of false.
                var editorContext = editorCtx as IVisualElemEditiorContext2;
                if (editorContext != null)
                    this.Online = editorContext.Online;
                this.SetTargetConstrains(editorCtx.TargetConstraints, elem);
            }

            internal void SetHoteysInfo(
                IAvailableHotkeysProvider availableHotkeysProvider,
                IHotkeysConfiguration hotkeysConfiguration)
            {
                _availableHotkeys = availableHotkeysProvider;
                _hotkeysConfig = hotkeysConfiguration;
            }

            /// <summary>
            /// A null array leaves the current constraints unchanged. Otherwise a new array of the
            /// same length is built, in the same order as the input.
            /// </summary>
            internal void SetTargetConstrains(IVisualElemTargetConstraint[] targetConstraints, GenericVisualElem elem)
            {
                Debug.Assert(elem != null, "elem != null");

                if (targetConstraints != null)
                {
                    _targetConstraints = new IVisualElemTargetConstraint[targetConstraints.Length];
                    int i = 0;
                    foreach (IVisualElemTargetConstraint elem2D in targetConstraints)
                    {
                        // A selective constraint is cloned before Active is set, so the caller's
                        // shared instance is never changed. It is active when the '|'-separated
                        // list holds this element's name, which is matched case-sensitively, or
                        // "all" in any letter case. For example, "Rect1|ALL" is active for every
                        // element.
                        if (elem2D.Flag == VisualElemTargetContraintFlags.SelectiveActivate)
                        {
                            bool bActive = false;
                            string[] astElement = elem2D.ElementList.Split('|');

                            foreach (string stElementName in astElement)
                            {
                                if (stElementName.Equals(elem._stName)
                                    || stElementName.ToLowerInvariant().Equals("all"))
                                {
                                    bActive = true;
                                }
                            }
                            _targetConstraints[i] = (IVisualElemTargetConstraint)((ICloneable)elem2D).Clone();
                            _targetConstraints[i].Active = bActive;
                        }
                        else
                        {
                            // Non-selective constraints are shared, not cloned. Indexing with i
                            // works because i advances in step with the foreach.
                            _targetConstraints[i] = targetConstraints[i];
                        }
                        i++;
                    }

                    // Whenever new constraints are set, a sentinel that already has children is
                    // dropped.
                    if (elem._sentinel != null
                        && elem._sentinel.ChildCount != 0)
                    {
                        elem._sentinel = null;
                    }
                }
            }

            private IVisualElemTargetConstraint[] _targetConstraints;
            private int _nProjectHandle;
            private Guid _gdObject;
            private IVisualizationStyle _style;
            private IAvailableHotkeysProvider _availableHotkeys;
            private IHotkeysConfiguration _hotkeysConfig;
        }

        /// <summary>
        /// The animation counts as configured only when BringToForeground holds non-whitespace
        /// text. AnimationDuration alone does not configure it.
        /// </summary>
        internal class VisualElemClientObjectConfiguration : IClientObjectConfiguration2
        {
            public VisualElemClientObjectConfiguration(string animationDuration, string bringToForeground)
            {
                this.AnimationDuration = animationDuration;
                this.BringToForeground = bringToForeground;
            }

            public bool AnimationConfigured
            {
                get { return false == string.IsNullOrWhiteSpace(this.BringToForeground); }
            }

            public string AnimationDuration { get; set; }

            public string BringToForeground { get; set; }
        }

        /// <summary>
        /// Captures selection, the modify point and the lookup tables of an element, its complex
        /// inputs by name, and its sub elements by key, recursively. AssignToElem can then move
        /// that state onto a rebuilt element.
        /// </summary>
        private class ElementEditState : IVisualElemEditState
        {
            public ElementEditState(GenericVisualElem baseElem)
            {
                _bSelected = baseElem.Selected;
                _bFirstSelected = baseElem.FirstSelected;
                _nModifyPoint = baseElem._veVisualElem.TheModifyPoint;
                // The hashtables are captured by reference, not copied, so the new element shares
                // the same table instances.
                _htPropertyViewItem2TypeNodeId = baseElem.m_htPropertyViewItem2TypeNodeId;
                _htObject2PropertyViewNode = baseElem.m_htObject2PropertyViewNode;
                _bDelayedAfterSerialize = baseElem._bDelayedAfterSerialize;

                foreach (ComplexInput complIn in baseElem._htConfiguredComplexInputs.Values)
                {
                    _dictComplexInputName2HashtablePropertyToNode[complIn.Name] = complIn.PropertyItem2TypeNodeIdTable;
                    _dictComplexInputName2HashtableObjectToProperty[complIn.Name] = complIn.Object2PropertyNodeTable;
                }

                foreach (DictionaryEntry entry in baseElem._subElements)
                {
                    _dictSubElementEditState.Add((string)entry.Key, new ElementEditState((GenericVisualElem)entry.Value));
                }
            }

            /// <summary>
            /// Assigns to newElem three sub element states:
            /// 1) Its own state (this._bSelected, this._bFirstSelected etc
            /// 2) The states of its complex inputs
            /// 3) The states of all sub elements
            /// This might throw an exception if the element structure of newElem does not match the element structure 
            /// that is saved in the lists _dictSubElementEditState, _dictComplexInputName2HashtablePropertyToNode and
            /// _dictComplexInputName2HashtableObjectToProperty.
            /// This is the case if those element structures are changed between the instantiation of the object constructor
            /// of this object an the call of the method AssignToElem.
            /// The only way this can happen is by a change of the _property view_ object that is associated with this
            /// visual element. Doing changes there should not be allowed while the visual element is currently being moved, so
            /// this condition should be prevented by this rule. Since it is no real error, we do not throw here an error.
            /// </summary>
            public void AssignToElem(GenericVisualElem newElem)
            {
                newElem.Selected = _bSelected;
                newElem.FirstSelected = _bFirstSelected;
                newElem._veVisualElem.TheModifyPoint = _nModifyPoint;
                newElem.m_htObject2PropertyViewNode = _htObject2PropertyViewNode;
                newElem.m_htPropertyViewItem2TypeNodeId = _htPropertyViewItem2TypeNodeId;
                newElem._bDelayedAfterSerialize = _bDelayedAfterSerialize;

                // Complex inputs must exist on the new element before their tables can be
                // restored. Inputs with no saved entry for their name keep their own tables.
                newElem.CreateComplexInputsIfNeeded();
                foreach (ComplexInput complIn in newElem._htConfiguredComplexInputs.Values)
                {
                    Hashtable ht;
                    if (_dictComplexInputName2HashtablePropertyToNode.TryGetValue(complIn.Name, out ht))
                    {
                        complIn.PropertyItem2TypeNodeIdTable = ht;
                    }
                    if (_dictComplexInputName2HashtableObjectToProperty.TryGetValue(complIn.Name, out ht))
                    {
                        complIn.Object2PropertyNodeTable = ht;
                    }
                }

                // Saved sub states whose key no longer exists on the new element are skipped.
                foreach (KeyValuePair<string, ElementEditState> kvp in _dictSubElementEditState)
                {
                    if (newElem._subElements.ContainsKey(kvp.Key))
                    {
                        kvp.Value.AssignToElem((GenericVisualElem)newElem._subElements[kvp.Key]);
                    }
                }
            }

            private bool _bSelected;
            private bool _bFirstSelected;
            private Dictionary<string, Hashtable> _dictComplexInputName2HashtablePropertyToNode
                = new Dictionary<string, Hashtable>();
            private Dictionary<string, Hashtable> _dictComplexInputName2HashtableObjectToProperty
                = new Dictionary<string, Hashtable>();
            private Dictionary<string, ElementEditState> _dictSubElementEditState
                = new Dictionary<string, ElementEditState>();
            private Hashtable _htPropertyViewItem2TypeNodeId;
            private Hashtable _htObject2PropertyViewNode;
            private bool _bDelayedAfterSerialize;
            private int _nModifyPoint;
        };
    }

    [TypeGuid("{7646CA5C-E744-4E11-A9F1-F5A1FCC66897}")]
    internal class LocalTargetSettings : ITargetSettingsUser
    {
        /// <summary>
        /// Registry paths of the trend-recording target settings, each looked up anew through the
        /// target settings provider on every access.
        /// </summary>
        public const String HIDENOLIMIT = "trendrecording\\HideNoLimit";
        public const String MAXVALUE_NUMBEROFRECORDS = "trendrecording\\MaxValueNumberOfRecords";
        public const String MAXVALUE_STORAGESIZE = "trendrecording\\MaxValueStorageSize";
        public const String MAXUNIT_STORAGESIZE = "trendrecording\\MaxUnitStorageSize";

        static internal PELTELOR.ElreVia.Core.TargetSettings.IRegisteredTargetSetting TraceManager
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("trace\\tracemanager"); }
        }

        static internal PELTELOR.ElreVia.Core.TargetSettings.IRegisteredTargetSetting TargetvisualizationAntialiasingPerSingleElement
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\targetvisualization_antialiasing_per_single_element"); }
        }

        static internal PELTELOR.ElreVia.Core.TargetSettings.IRegisteredTargetSetting HideNoLimit
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting(HIDENOLIMIT); }
        }

        static internal PELTELOR.ElreVia.Core.TargetSettings.IRegisteredTargetSetting MaxValueNumberOfRecords
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting(MAXVALUE_NUMBEROFRECORDS); }
        }

        static internal PELTELOR.ElreVia.Core.TargetSettings.IRegisteredTargetSetting MaxValueStorageSize
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting(MAXVALUE_STORAGESIZE); }
        }

        static internal PELTELOR.ElreVia.Core.TargetSettings.IRegisteredTargetSetting MaxUnitStorageSize
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting(MAXUNIT_STORAGESIZE); }
        }

        static internal PELTELOR.ElreVia.Core.TargetSettings.IRegisteredTargetSetting DialogSettings_UseVisuDialogs
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\dialogsettings_UseVisuDialogs"); }
        }
    }

    /// <summary>
    /// Hands out the lowest type node id not yet marked as used, counting up from 0.
    /// </summary>
    public sealed class TypeNodeIDManager
    {
        internal static string ATTRIBTE_USE_INVALID_TYPE_NODE_ID = "UseInvalidTypeNodeIDrecursively";
        private Hashtable _htAlreadyUsedIDs = new Hashtable();

        /// <summary>
        /// Walks up the parent chain. The result is true if any ancestor, or the node itself,
        /// carries the attribute.
        /// </summary>
        private bool HasToUseInvalidTypeNodeID(ITypeNode parent)
        {
            if (parent == null)
            {
                return false;
            }

            ITypeAttribute attrib = parent.Attributes;

            if (attrib.HasAttribute(ATTRIBTE_USE_INVALID_TYPE_NODE_ID))
            {
                return true;
            }

            return HasToUseInvalidTypeNodeID(parent.Parent);
        }

        /// <summary>
        /// Under a node marked to use an invalid id, 0 is returned and nothing is reserved, so many
        /// nodes can share 0. Otherwise the first free id is reserved and returned. For example,
        /// with 0, 1 and 3 used, the result is 2.
        /// </summary>
        internal short GetNextFreeID(TypeNode parent)
        {
            short sR = 0;

            if (false == HasToUseInvalidTypeNodeID(parent))
            {
                while (_htAlreadyUsedIDs.ContainsKey(sR))
                {
                    sR++;
                }

                SetIDAlreadyUsed(sR);
            }

            return sR;
        }

        internal void SetIDAlreadyUsed(short sId)
        {
            // Keys are boxed shorts, so an id is found only if ContainsKey is also given a short.
            _htAlreadyUsedIDs[sId] = sId;
        }
    }

    [TypeGuid("{A5C89243-982C-48A0-A732-871B6E664B87}")]
    public sealed class ApplicationConfigurationEvaluator
        : IApplicationConfigurationEvaluator
    {
        /// <summary>
        /// Checks and returns the applications name the given visu
        /// is configured to exclusively work correctly with.
        /// </summary>
        /// <param name="visuElem">The visu to check.</param>
        /// <returns>A string with the name of the configured application or
        /// string.Empty if no such configuration has been saved.</returns>
        public string GetDataContainingApplication(IVisualElem visuElem)
        {
            string stR = string.Empty;

            IVisualElemMember vExternalAppl = visuElem.GetVisualElemMember("m_sApplication");

            if (vExternalAppl != null
                && vExternalAppl.Value != null
                && vExternalAppl.Value is NameGuidObject)
            {
                stR = ((NameGuidObject)vExternalAppl.Value).Name;
            }

            // The name of a NameGuidObject may be null. It is normalised so callers always get
            // string.Empty for "not configured".
            if (stR == null)
            {
                stR = string.Empty;
            }

            return stR;
        }

        /// <summary>
        /// Checks and returns the application object the given visu
        /// is configured to exclusively work correctly with.
        /// </summary>
        /// <param name="moVisu">The visu meta object to check.</param>
        /// <param name="visuElem">The (opened) visual element to check.</param>
        /// <returns>A meta object stub that represents the app
        /// or null if no such configuration has been saved.</returns>
        public IMetaObjectStub GetDataContainingApplication(
            IMetaObject moVisu,
            IVisualElem visuElem)
        {
            IMetaObjectStub coResult = null;

            string stAppName = this.GetDataContainingApplication(visuElem);

            // With no configured application, the application that owns the visualization in the
            // object tree is used. Otherwise the application is looked up by name in the project.
            if (string.IsNullOrEmpty(stAppName) == true)
            {
                coResult = APEnvironment.ObjectMgrUtilities.FindOwningObject(
                    moVisu.ProjectHandle,
                    moVisu.ObjectGuid,
                    typeof(IApplicationObject));
            }
            else
            {
                List<Type> listIgnoreAppObjectBothOK = new List<Type>();
                listIgnoreAppObjectBothOK.Add(typeof(IDeviceObject));
                listIgnoreAppObjectBothOK.Add(typeof(IApplicationObject));

                coResult = APEnvironment.ObjectMgrUtilities.FindObject(
                    moVisu.ProjectHandle,
                    typeof(IApplicationObject),
                    stAppName,
                    listIgnoreAppObjectBothOK);
            }

            return coResult;
        }
    }
}
