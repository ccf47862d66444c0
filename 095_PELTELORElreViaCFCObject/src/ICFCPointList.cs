/*
 * A list of points that is archivable, cloneable and comparable, with an extra index lookup by x
 * and y coordinates.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
    [Core.Components.ReleasedInterface]
    public interface ICFCPointList : IList<ICFCPoint>, IGenericObject, IArchivable, ICloneable, IComparable
    {
        int IndexOf(int x, int y);
    }
}
