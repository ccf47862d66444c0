/*
 * Declares the released contracts through which other components work with a CFC editor: a
 * parameter presenter and view pair with a factory for views, the editor and its view model of
 * editing commands, a tree of graphical cells, watch boxes and a routing table. The factory's
 * Create yields an ICFCParameterView, and the view's Initialize receives the
 * ICFCParameterPresenter, which gives the view a reference to the presenter. ICFCEditor exposes
 * its ICFCViewModel, whose Cells and GetCellForItem lead into the IGfxCell tree, where cells link
 * upward through Parent and downward through Cells. View model commands name items by long ids,
 * and the editor's events also report items as long ids.
 */
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace _3S.ElreVia.CFCEditor
{
    [ReleasedInterface]
    public interface ICFCParameterPresenter : IDisposable
    {
        void InitializeView();

        Guid ObjectGuid { get; }

        int ProjectHandle { get; }

        IEnumerable<ICFCParameter2> GetParameters(ParameterOrigin orgin);

        /// <summary>
        /// Keys are long ids and values are untyped Object, so consumers must cast each value to
        /// the type they expect.
        /// </summary>
        IDictionary<long, Object> PreparedParameters { get; }

        void ClearPreparedParameters();

        bool CanSavePreparedParameters { get; }

        void SavePreparedParameters();
    }

    [ReleasedInterface]
    public interface ICFCParameterView : IDisposable
    {
        void Initialize(ICFCParameterPresenter presenter);

        /// <summary>
        /// The dictionary pairs each ICFCParameter2 with an ICFCWatchBox, so a parameter can appear
        /// at most once per call.
        /// </summary>
        void SetParameters(IDictionary<ICFCParameter2, ICFCWatchBox> parameters);

        void Refresh();

        /// <summary>
        /// Keyed by long like the presenter's PreparedParameters, but the values here are strings
        /// rather than Object.
        /// </summary>
        IDictionary<long, string> ChangedParameters { get; }

        event EventHandler<EventArgs> ViewClosing;

        void Execute();

        /// <summary>
        /// Uses the Windows Forms DialogResult type to report the view's outcome.
        /// </summary>
        DialogResult DialogResult { get; }

        void Close();
    }

    [ReleasedInterface]
    public interface ICFCParamaterViewFactory
    {
        /// <summary>
        /// Takes a Type, so a caller can test several factories against one editor type before
        /// calling Create on the matching one.
        /// </summary>
        bool AccecptsObject(Type editorType);

        ICFCParameterView Create();
    }

    [ReleasedInterface]
    public interface ICFCEditor
    {
        ICFCViewModel ViewModel { get; }

        event EventHandler<CFCSelectionChangedEventArgs> SelectionChanged;

        event EventHandler<CFCItemEventArgs> ItemAdded;

        event EventHandler<CFCItemEventArgs> ItemRemoved;
    }

    public enum ItemType
    {
        [ReleasedEnumMember]
        None,
        [ReleasedEnumMember]
        Pointer,
        [ReleasedEnumMember]
        Page,
        [ReleasedEnumMember]
        Input,
        [ReleasedEnumMember]
        Output,
        [ReleasedEnumMember]
        Box,
        [ReleasedEnumMember]
        Jump,
        [ReleasedEnumMember]
        Label,
        [ReleasedEnumMember]
        Return,
        [ReleasedEnumMember]
        Composer,
        [ReleasedEnumMember]
        Selector,
        [ReleasedEnumMember]
        Comment,
        [ReleasedEnumMember]
        InputPin,
        [ReleasedEnumMember]
        OutputPin,
        [ReleasedEnumMember]
        SourceConnectionMark,
        [ReleasedEnumMember]
        SinkConnectionMark,
        [ReleasedEnumMember]
        ControlpointPointer,
        [ReleasedEnumMember]
        Custom,
        [ReleasedEnumMember]
        RoutedSourceConnectionMark,
        [ReleasedEnumMember]
        RoutedSinkConnectionMark,
        [ReleasedEnumMember]
        BoxWithEnEno
    }

    public enum NeighborDirection
    {
        [ReleasedEnumMember]
        Left,
        [ReleasedEnumMember]
        Up,
        [ReleasedEnumMember]
        Right,
        [ReleasedEnumMember]
        Down
    }

    [ReleasedInterface]
    public interface ICFCViewModel
    {
        IEnumerable<IGfxCell> Cells { get; }

        /// <summary>
        /// Maps a long item id to its cell in the same IGfxCell tree that Cells exposes.
        /// </summary>
        IGfxCell GetCellForItem(long itemId);

        bool IsInputAssistantEnabled { get; }

        IEnumerable<PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory> InputAssistantCategories { get; }

        void InputAssistantCompleted(string text);

        ICFCConnectionPathTable ConnectionPathTable { get; }

        int GridSize { get; }

        /// <summary>
        /// The nullable result allows for no new id, so callers must check HasValue; primaryText is
        /// an out parameter and is always assigned by any implementation that returns normally.
        /// </summary>
        long? Create(ItemType type, Point pointCanvas, out ICFCText primaryText);

        /// <summary>
        /// Unlike TopologicalInsert, this overload takes an explicit index; both carry the
        /// alwaysAssignNewIds flag.
        /// </summary>
        void Insert(ICFCItem item, int index, bool alwaysAssignNewIds);

        void TopologicalInsert(ICFCItem item, bool alwaysAssignNewIds);

        /// <summary>
        /// Batch commands take arrays of item ids, so one call can act on a whole selection.
        /// </summary>
        void Move(long[] itemIds, Point offset);

        void MoveUp(long[] itemIds);

        void MoveDown(long[] itemIds);

        void SendToFront(long[] itemIds);

        void SendToBack(long[] itemIds);

        void SetExecutionOrder(long itemId, int newOrder);

        /// <summary>
        /// The three ChangeText overloads address a text by item id alone, by element id with an
        /// instance flag, or by element id with a pin index and input flag.
        /// </summary>
        void ChangeText(long itemId, string newText, bool newModifiable);

        void ChangeText(long elementId, bool instance, string newText, bool newModifiable);

        void ChangeText(long elementId, int index, bool input, string newText, bool newModifiable);

        void Remove(long[] itemIds, bool autoRemoveConnectedItems);

        /// <summary>
        /// Adding takes a PinDirection, while removing takes a bool input flag, so the two calls
        /// describe the pin side differently.
        /// </summary>
        void AddPinToComplexElement(long elementId, int index, PinDirection direction);

        void RemovePinFromComplexElement(long elementId, int index, bool input);

        void Negate(long[] itemIds);

        void EnEno(long[] itemIds);

        void SetResetRef(long itemId, SetResetRef setResetRef);

        void ChangeParameter(long parameterId, string newValue);

        void ExplicitRouting();

        /// <summary>
        /// Control points are located by canvas coordinates, whereas IRoutingTable.GetPointFlags
        /// takes grid points; GridSize is exposed alongside them.
        /// </summary>
        void CreateControlPoint(Point pointCanvas);

        void RemoveControlPoint(Point pointCanvas);

        void ClearControlPoints();

        void UnlockConnections(long[] connectionIds);

        void MoveConnectionLine(Point pointCanvasFrom, Point pointCanvasTo);

        void Group(long[] itemIds);

        void Ungroup(Guid groupId);

        void Connect(long sourcePinId, long destinationPinId);

        /// <summary>
        /// CFCRoutingEventArgs carries ProjectHandle and ObjectGuid, the same pair of values the
        /// parameter presenter exposes.
        /// </summary>
        event EventHandler<CFCRoutingEventArgs> RoutingDone;
    }

    [ReleasedInterface]
    public interface IGfxCell
    {
        Rectangle Bounds { get; }

        IGfxCell Parent { get; }

        IEnumerable<IGfxCell> Cells { get; }

        string Text { get; }

        bool Enabled { get; }

        bool Visible { get; }

        bool UserCanMove { get; }
        
        bool UserCanSelect { get; }

        bool UserCanSelectByKeyboard { get; }

        /// <summary>
        /// The recursive flag chooses between the direct Cells and the whole subtree below this
        /// cell.
        /// </summary>
        bool Contains(IGfxCell cell, bool recursive);

        IGfxCell GetChildAt(Point point);

        void Focus();
    }

    [ReleasedInterface]
    public interface ICFCCell : IGfxCell
    {
        long ItemId { get; }

        /// <summary>
        /// Beyond the NeighborDirection, the alternative flag lets callers request a second kind of
        /// neighbour for the same direction.
        /// </summary>
        IGfxCell GetNeighborCell(NeighborDirection direction, bool alternative);
    }

    [ReleasedInterface]
    public interface ICFCBasicElementCell : ICFCCell, IGfxCell
    {
        ICFCTextCell GetTextCellForPinCell(ICFCPinCell pinCell);

        /// <summary>
        /// Takes a text cell, so navigation can leave a pin's text and move to an adjacent cell.
        /// </summary>
        IGfxCell GetNeighborCellOfTextCell(ICFCTextCell textCell, NeighborDirection direction);

        ICFCTextCell NameTextCell { get; }

        int MinInputPinCount { get; }

        int MaxInputPinCount { get; }

        int MinOutputPinCount { get; }

        int MaxOutputPinCount { get; }
    }

    [ReleasedInterface]
    public interface ICFCBoxElementCell : ICFCBasicElementCell, ICFCCell, IGfxCell
    {
        Image Image { get; }

        Rectangle ImageLocation { get; }
    }

    [ReleasedInterface]
    public interface ICFCTextCell : ICFCCell, IGfxCell
    {
        int SelectionStart { get; }

        int SelectionLength { get; }
    }

    [ReleasedInterface]
    public interface ICFCSynEdTextCell : ICFCTextCell, ICFCCell, IGfxCell
    {
        bool IsInstanceText { get; }
    }

    [ReleasedInterface]
    public interface ICFCPinCell : ICFCCell, IGfxCell
    {
        bool IsCollisionDetected { get; }

        bool PretendsToBeConnected { get; }

        bool Negated { get; }

        PELTELOR.ElreVia.CFCObject.SetReset SetReset { get; }

        PELTELOR.ElreVia.CFCObject.SetResetRef SetResetRef { get; }
    }

    [ReleasedInterface]
    public interface ICFCProxyCell : IGfxCell
    {
        /// <summary>
        /// A proxy is an IGfxCell but not an ICFCCell, so it has no ItemId of its own; the id must
        /// be read through Cell.
        /// </summary>
        ICFCCell Cell { get; }
    }

    [ReleasedInterface]
    public interface ICFCWatchBox
    {
        /// <summary>
        /// Bounds, Size and Location overlap; only Location can be set, so moving a watch box goes
        /// through it.
        /// </summary>
        Rectangle Bounds { get; }

        Size Size { get; }

        Point Location { get; set; }

        ICFCItem Item { get; }

        IOnlineVarRef OnlineVarRef { get; }

        void Release();

        /// <summary>
        /// Painting takes the target Graphics, a height and a background color, so the caller
        /// decides where and against what colour the box is drawn.
        /// </summary>
        void Paint(Graphics gfx, int nHeight, Color backgroundColor);

        void PrepareValue();
    }

    [ReleasedInterface]
    public interface IUnroutableConnection
    {
        Point StartPoint { get; }

        Point EndPoint { get; }

        long ConnectionId { get; }
    }

    [ReleasedInterface]
    public interface IRoutingTable
    {
        /// <summary>
        /// Takes a point in grid coordinates, while the connection id queries take separate x and y
        /// integers.
        /// </summary>
        PointFlags GetPointFlags(Point pointGrid);

        /// <summary>
        /// Connections that could not be routed are listed here with their start and end points and
        /// connection id.
        /// </summary>
        IEnumerable<IUnroutableConnection> UnroutableConnections { get; }

        IEnumerable<long> GetConnectionIds(int x, int y);

        IEnumerable<long> GetLeftConnectionIds(int x, int y);

        IEnumerable<long> GetTopConnectionIds(int x, int y);

        IEnumerable<long> GetRightConnectionIds(int x, int y);

        IEnumerable<long> GetBottomConnectionIds(int x, int y);
    }
}
