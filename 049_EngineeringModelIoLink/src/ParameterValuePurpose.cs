/*
 * Why a parameter value is created; Undefined is the default value.
 */
namespace Engineering.Model.IoLink
{
    public enum ParameterValuePurpose
    {
        Undefined,
        Reset,
        New,
    }
}
