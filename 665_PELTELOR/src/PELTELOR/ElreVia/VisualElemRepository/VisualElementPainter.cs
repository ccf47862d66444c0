/*
 * Implements IVisualElementPainter under a fixed type GUID but paints nothing. It is marked
 * obsolete, and its single method throws on every call.
 */
using System;

using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Engine;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    [TypeGuid("{5C073473-4FDE-41E6-95C9-4B37A75CF494}")]
    [Obsolete("This class is obsolete and only included for compatibility reasons. The implementation will simply thrown an exception.")]
    public class VisualElementPainter: IVisualElementPainter
	{
        #region IVisualElementPainter Members

        /// <summary>
        /// Callers receive NotImplementedException instead of a paint command stream, and neither
        /// argument is examined.
        /// </summary>
        public IOfflinePaintCommandStream DrawElement(string stElementType, ITypeNodeTree elemDesc)
		{
            throw new NotImplementedException("The method DrawElement is not implemented because the feature of drawing visualizations for the editor now uses a different mechanism");
        }

        #endregion
    }
}
