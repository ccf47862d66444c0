using PELTELOR.ElreVia.Core.Components;
using System;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// interface for <see cref="IScriptProject5"/> with more recent functionality
    /// </summary>
    [ReleasedInterface]
    public interface IScriptProject6 : IScriptProject5, IScriptProject4, IScriptProject3, IScriptProject2, IScriptProject, IScriptTreeObject, IBaseObject<IScriptProject>, IEquatable<IScriptProject>, IEquatable<IExtendedObject<IScriptProject>>
    {
        /// <summary>
        /// Create a folder in the project. This works within device trees as well.
        /// </summary>
        /// <param name="foldername">The name of the folderstructure to create, delimited by '/' (e.g. createFolder("test1/test2/test3")</param>
        /// <param name="structured_view">The guid of the structured view in which the folder should be created. To use SV2 use the guid 0E9947C3-6F75-48b2-83E2-68ED5A839BBD </param>
        void create_folder(string foldername, Guid structured_view);

        /// <summary>
        /// Create a folder in the project.
        /// </summary>
        /// <param name="foldername">The name of the folderstructure to create, delimited by '/'</param>
        void create_folder(string foldername);
    }
}
