/*
 * Packages one element's raw paint output with its location and selection data.
 * BrowserContentCreator writes these parts into the binary stream, while GetParams flattens them
 * into a single int array for DataProvider.GetElementData, in the same order.
 */
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisuGenerated;
using System.Linq;

namespace PELTELOR.ElreVia.VisualEditor.WebBased
{
    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual)]
    public class PaintCommandsResult
    {
        private readonly int _commands;
        private readonly byte[] _data;
        private readonly LocationInfo _location;
        private readonly SelectionInfo _selectionInfo;


        public PaintCommandsResult(IGeneratedPaintResult2 paintData, IVisualElem elem)
        {
            Guard.NotNull(paintData, nameof(paintData));
            // Only the used part of PaintInformation is copied: when AvailableUsedBufferSize is
            // 120, Data holds exactly 120 bytes, whatever the buffer's capacity.
            _commands = paintData.AvailableCommandCount;
            // .NET Interop: Avoid sending IntPtr to C# as it really just works with 64-bit, as we have not enough usage
            // of unsafe operations in our codebase (which seems to be on purpose for security reasons)
            _data = paintData.PaintInformation.Take(paintData.AvailableUsedBufferSize).ToArray();
            _location = new LocationInfo(elem);
            // The cast requires elem to implement IVisualElem25 and throws InvalidCastException
            // otherwise.
            _selectionInfo = new SelectionInfo((IVisualElem25)elem);
        }

        public int CommandCount { get => _commands; }

        public byte[] Data { get => _data; }

        public LocationInfo Location { get => _location; }

        public SelectionInfo SelectionInfo { get => _selectionInfo; }

        public int[] GetParams()
        {
            // Starts at -1 so each ++i pre-increment fills the next slot, beginning at index 0.
            int i = -1;
            // Nine fixed slots: X, Y, W, H, angle, center flag, point count, command count and
            // data length. Example: a Line with two points, no center and 10 data bytes needs 9 +
            // 4 + 10 = 23 ints.
            int[] apara = new int[9 + GetOptionalParamCount()];

            apara[++i] = _location.X;
            apara[++i] = _location.Y;
            apara[++i] = _location.W;
            apara[++i] = _location.H;
            apara[++i] = _location.Angle;
            apara[++i] = (_selectionInfo.HasCenter ? 1 : 0);
            if(_selectionInfo.HasCenter)
            {
                apara[++i] = (_selectionInfo.CenterData[0]);
                apara[++i] = (_selectionInfo.CenterData[1]);
            }
            apara[++i] = (_selectionInfo.PointCount);
            if(_selectionInfo.PointData != null)
            {
                foreach(var point in _selectionInfo.PointData)
                {
                    apara[++i] = (point);
                }
            }
            apara[++i] = (_commands);
            apara[++i] = (_data.Length); foreach(var d in _data)
            {
                // Each byte is widened to an int, one slot per byte.
                apara[++i] = (d);
            }
            return apara;
        }

        /// <summary>
        /// Counts the slots whose number depends on the element: two for a center, one per point
        /// coordinate, and one per data byte.
        /// </summary>
        private int GetOptionalParamCount()
        {
            int count = 0;
            if(_selectionInfo.PointData != null)
            {
                count += _selectionInfo.PointData.Length;
            }
            if(_selectionInfo.HasCenter)
            {
                count += 2;
            }
            count += _data.Length;

            return count;
        }
    }
}
