using System;
using System.IO;

namespace Lanrovel.Safety.Integration.Adapters
{
    /// <summary>
    /// An adapter through which the safety parts reach the host; registered at the adapter controller.
    /// </summary>
    public interface ISafetyAdapter
    {
    }
}
