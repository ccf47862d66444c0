using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Extension of the script interface which holders an container of IEC language objects.
    /// </summary>
    [ReleasedInterface]
    [Extends("Script objects and projects which can contain IEC language objects", "3.5.12.10", typeof(IScriptObject), typeof(IScriptTreeObject))]
    public interface IScriptIecLanguageObjectContainer2 : IScriptIecLanguageObjectContainer
    {
        /// <summary>
        /// Creates a new IEC language object as <see cref="SpecialPouType"/><br/>
        /// If there is already a special IEC language object with the specified <see cref="SpecialPouType"/>, a <c>RWException</c> is thrown.
        /// </summary>
        /// <param name="type">The <see cref="SpecialPouType"/> of the IEC language object</param>
        /// <returns>The wrapped IEC language object</returns>
        IExtendedObject<IScriptObject> create_pou(SpecialPouType type);
    }
}
