/*
 * Signature for building a ConfigurationSetParameterValue from a parameter, its engineering and
 * device values, and a purpose.
 */
using Device = Lanrovel.Model.Device;
using Parameter = Lanrovel.Model.Parameter;

namespace Engineering.Model.IoLink
{
    public delegate ConfigurationSetParameterValue CreateParameterValueDelegate(Parameter.IParameter parameter, object engineeringValue, object deviceValue, ParameterValuePurpose purpose);
}
