using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TaskConfig
{
    /// <summary>
    /// IPouObject is the interface which wraps the access to the DUTObject as used in PLC Programming
    /// </summary>
    /// 
    [ReleasedInterface]
    public interface IPouObject : IGenericObject, IArchivable
    {
        /// <summary>
        /// Same name, comment and id as the wrapped programming object, exposed for the profiler.
        /// </summary>
        string Name
        {
            get;
            set;
        }

        string Comment
        {
            get;
            set;
        }

        long Id
        {
            get;
            set;
        }
    }
}
