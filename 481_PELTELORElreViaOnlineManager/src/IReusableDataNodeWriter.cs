/*
 * A data node writer that Reuse can attach to another parent and byte order.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
    using PELTELOR.ElreVia.Core.Online;

    internal interface IReusableDataNodeWriter : IDataNodeWriter
    {
        void Reuse(IComplexNodeWriter parent, TargetByteOrder byteOrder);
    }
}
