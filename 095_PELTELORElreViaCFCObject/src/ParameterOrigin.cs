/*
 * Tells where a parameter comes from, the project or the PLC; GetAllParameters takes it as an
 * argument.
 */
namespace PELTELOR.ElreVia.CFCObject
{
    [Core.Components.TypeGuid("{00F7522C-F616-4F07-A530-7175F7CBA90B}")]
    public enum ParameterOrigin
    {
        [Core.Components.ReleasedEnumMember]
        Project = 0,
        [Core.Components.ReleasedEnumMember]
        PLC = 1
    }
}
