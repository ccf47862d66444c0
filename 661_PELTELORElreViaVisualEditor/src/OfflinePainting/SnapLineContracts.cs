using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.OfflinePainting
{
    /// <summary>indicates the reason the snap lines are computed</summary>
    public enum SnapActivityType
    {
        /// <summary>base line upon which lines are added in order to ignore variables</summary>
        None,
        /// <summary>init the helper tool</summary>
        SnapReset,
        /// <summary>start a snap move with linesused both for element border and middle points</summary>        
        SnapStart,
        /// <summary>
        /// Each SnapStartAs or SnapReStartAs value begins snapping with the element treated as a
        /// point of the matching SnapElemAsPoint kind.
        /// </summary>
        SnapStartAsEdge,
        /// <summary>start a snap line with DragDrop start and end points</summary>
        SnapStartAsDragDrop,
        /// <summary>start a snap line with DragResize start and end points</summary>
        SnapStartAsDragResize,
        SnapReStartAsPoint,
        /// <summary>do a SnapMove in response to a move/drag/resize of an element</summary>
        SnapMove,
        /// <summary>
        /// SnapCheck, SnapCheck2 and LineElab are further phases of the same computation and can be
        /// passed as the activity reason.
        /// </summary>
        SnapCheck,
        SnapCheck2,
        LineElab
    }


    /// <summary>indicates the reason the snap lines are computed</summary>
    internal enum SnapElemAsPoint
    {
        /// <summary>
        /// Records how an element was reduced to a point for snapping. None means the full element
        /// rectangle is used.
        /// </summary>
        None,
        Edge,
        DragDrop,
        DragResize
    }

    /// <summary>tells whether the corresponding Line of the snapline has its edges on the boundary of the rect or inside
    /// and is not considered an anchor for the comparison </summary>
    [Flags()]
    public enum SnapLineRectEdges
    {
        /// <summary>
        /// Single bits, so one line may lie on several edges at once. For example Right | Top
        /// equals 0x05.
        /// </summary>
        None = 0x00,
        Right = 0x01,
        Left = 0x02,
        Top = 0x04,
        Bottom = 0x08
    }


    /// <summary>
    /// Combination Flags telling on what side with respect to the element the comparison for the snap line was positioned.
    /// It is mainly used in an attempt to reduce unnecessary snap lines, only the closest once are retained.
    /// </summary>
    [Flags()]
    public enum SnapLineApproachDirections
    {
        /// <summary>
        /// Zero means no direction has been recorded. The remaining bits can be ORed together when
        /// an element is approached from more than one side.
        /// </summary>
        None = 0x00,
        /// <summary>Corresponding SnapLine was input for an element collected from the right hand side</summary>
        Right = 0x01,
        /// <summary>Corresponding SnapLine was input for an element collected from the left hand side</summary>
        Left = 0x02,
        /// <summary>
        /// Top and Bottom are the vertical counterparts of Left and Right.
        /// </summary>
        Top = 0x04,
        Bottom = 0x08

    }

    /// <summary>draw style for a snap line</summary>
    public enum SnapLineDrawType
    {
        /// <summary>
        /// Selects the pen style used to draw a snap line.
        /// </summary>
        Dash,
        Solid,
        /// <summary>
        /// The two-colour dashed line shown on the screen (the renderer's name of Dash).
        /// </summary>
        ToDisplay = Dash
    }

    /// <summary>
    /// Enumeration covering different possible alignments an element may have with respect
    /// to the target element. It inlcudes a top, bottom, left and right side comparison,
    /// but also the centers and the rotations center and element accumulations at a grid-centre.
    /// </summary>
    public enum SnapLineType
    {
        /// <summary> 0</summary>
        TopTop,
        /// <summary>1</summary>
        BottomBottom,
        /// <summary>2 </summary>
        RightRight,
        /// <summary>3</summary>
        LeftLeft,
        /// <summary>4</summary>
        TopBottom,
        /// <summary>5</summary>
        BottomTop,
        /// <summary>6</summary>
        LeftRight,
        /// <summary>7</summary>
        RightLeft,
        /// <summary>8</summary>
        CenterHor,
        /// <summary>9</summary>
        CenterVer,
        /// <summary>10</summary>
        RotCenterHor,
        /// <summary>11</summary>
        RotCenterVer,
        /// <summary>12</summary>
        GridCenterHor,
        /// <summary>13</summary>
        GridCenterVer,
        /// <summary>14</summary>
        GridTop,
        /// <summary>15</summary>
        GridBottom,
        /// <summary>16</summary>
        GridLeft,
        /// <summary>17</summary>
        GridRight,
        /// <summary>distance sectors calculation line from 18</summary> 
        /// <remarks>large distance calculation variant</remarks>
        DistToBorder,
        /// <summary>distance sectors calculation line</summary>
        /// <remarks>short distance calculation variant</remarks>
        DistToBorderShort
    }


    /// <summary>
    /// A single computed snap line between a reference element and a target element. Both
    /// rectangles are captured when the line is created and are not updated if the element later
    /// moves.
    /// </summary>
    public interface ISnapLine
    {
        /// <summary>.Net drawing system point that designates the first end of the line</summary>
        Point P1  { get; set; }
        /// <summary>.Net drawing system point that designates the second end of the line</summary>
        Point P2  { get; set; }

        /// <summary>designates which edges of the associated rects are aligned to be reused in a comparison</summary>
        SnapLineType LineType { get; set; }

        /// <summary>reference to the element whose snap line was traced</summary>
        IVisualElem ElementReference { get; set; }

        /// <summary>reference to the element up to which the snap line was calculated</summary>
        IVisualElem Element { get; set; }

        /// <summary>surrounding rectangle of the reference element at creation time</summary>
        Rectangle RectangleElementDefault { get; set; }

        /// <summary>surrounding rectangle of the target element at creation time</summary>
        Rectangle RectangleElement { get; set; }

        /// <summary>when set the line represents a distance in pixels between two parallel rectangles</summary>
        bool IsBorderDistLine { get; set; }

        /// <summary>meaningful only if IsBorderDistLine set; designates the distance of the line</summary>
        int BorderDist { get; set; }
    }


    /// <summary>
    /// Flags that indicate how the visualization of snap-lines should be manipulated (by setting or unset bits) .
    /// Two rendering variants are currently seeked: paired and not paired to counter the dynamic size of the paint-graphics buffer.
    /// </summary>
    [Flags()]
    public enum SnapLineViewOptions
    {
        /// <summary>Does the SnapLine-visualization use paired  .Snaplines?</summary>
        Pairs = 0x00000001,
        /// <summary>Does the snapline-visualization NOT use paired .Snaplines?</summary>
        NoPairs = 0x00000002,
        /// <summary>If the SnapLine visulization is centered around a reference Element?</summary>
        ElemCenter = 0x00000004,
        /// <summary>If the snapline visualization should center around an element?</summary>
        ElemRotCenter = 0x00000008,
        /// <summary>Are grid lines used for the visualization or not?</summary>
        GridLines = 0x00000010,
        /// <summary>Does the graphic combination of lines have a point at the content?</summary>
        GridLinesCenter = 0x00000020,
        /// <summary>
        /// This bit sits well above the layout flags, so adding more layout flags in the low range
        /// will not collide with it.
        /// </summary>
        HighlightRect = 0x00010000
    }


    public interface ISnapLinesHelper
    {
        /// <summary>
        /// When defaultIfEmpty is true, a default size is returned in place of an empty size.
        /// </summary>
        Size GetTargetDisplaySize(bool defaultIfEmpty);

        /// <summary>
        /// Retrieve the surrounding rectangle for a collection of elements instead of one single used in VisuElem. Does
        /// the same.
        /// Since Visualization elements can grow to both edges of their position even beyond, the surrounding rectangle
        /// has to be computed. Use seriously vectorized and gdiplus managed drawing routines to grasp it correctly. 
        /// </summary>
        /// <param name="lineWidthExcluded">true, if the rectangle is supposed to be collected without the border line, default is false</param>
        /// <returns>Delivers the surrounding rectangle of a Visual Element</returns>
        Rectangle GetCompleteSurroundingRect(object elem, bool lineWidthExcluded);
    }
}
