/*
 * A data element built from an ordered list of sub-elements, which can also be looked up by
 * identifier string.
 */
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DeviceObject;

    [ReleasedInterface]
    public interface IScriptCompoundDataElement : IList<IScriptDataElement>
    {
        IScriptDataElement this[string identifier] { get; }

        /// <summary>
        /// contains is overloaded to test either by identifier or by element reference.
        /// </summary>
        bool contains(string stIdentifier);

        bool contains(IScriptDataElement sub_element);

    }
}
