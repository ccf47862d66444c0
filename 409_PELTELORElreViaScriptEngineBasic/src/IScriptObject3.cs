using PELTELOR.ElreVia.Core.Components;
using System;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// as IScriptObject, with additional signatures. 
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.2.0")]
    public interface IScriptObject3 : IScriptObject2, IScriptObject, IScriptTreeObject, IBaseObject<IScriptObject>, IEquatable<IScriptObject>, IEquatable<IExtendedObject<IScriptObject>>
    {
        /// <summary>
        /// if this object is a folder, create a sub folder 
        /// </summary>
        /// <param name="foldername">the name of the new sub folder</param>
        void create_folder(string foldername);
    }
}
