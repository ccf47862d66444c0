/*
 * One allowed choice of an enumeration element, with its identifier, names, value string and
 * index; parent links back to the element that owns it.
 */
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DeviceObject;

    [ReleasedInterface]
    public interface IScriptEnumerationValue
    {
        IScriptEnumerationDataElement parent { get; }

        string identifier { get; }

        string visible_name { get; }

        string description { get; }

        /// <summary>
        /// 	divided by a comma for union type
        /// </summary>
        string value { get; }

        int index { get; }

    }
}
