/*
 * Supplies the oscilloscope adapters: the frame environment adapter comes from
 * FrameEnvironmentAdapter.GetInstance rather than being constructed here, while device adapters
 * are built per call.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;

namespace Lanrovel.Oscilloscope2.Adapters
{
    public sealed class AdapterFactory : IAdapterFactory
    {

        public IFrameEnvironmentAdapter CreateFrameEnvironmentAdapter()
        {
            return FrameEnvironmentAdapter.GetInstance();
        }

        public IDeviceAdapter CreateDeviceAdapter(IToolBase toolBase, object deviceObject)
        {
            // Each call creates a distinct DeviceAdapter, even for the same device object.
            return new DeviceAdapter(toolBase, deviceObject);
        }
    }
}
