/*
 * Signature for looking up a device's parameter by its index id.
 */
using Device = Lanrovel.Model.Device;
using Parameter = Lanrovel.Model.Parameter;

namespace Engineering.Model.IoLink
{
    public delegate Parameter.IParameter GetParameterDelegate(Device.IDevice device, Parameter.IndexId indexId);
}
