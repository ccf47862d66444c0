using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Wraps a IEnumerable&lt;Group>, provides also access by id or gives access to owner or everyone group
    /// </summary>
    [ReleasedInterface]
    public interface IScriptGroupList : IEnumerable<IScriptGroup>
    {
        /// <summary>
        /// Management object that owns this list of groups.
        /// </summary>
        IScriptUserManagement user_management
        {
            get;
        }

        /// <summary>
        /// Project whose user management holds these groups.
        /// </summary>
        IExtendedObject<IScriptProject> project 
        {
            get;
        }

        /// <summary>
        /// Adds a new group under the given name; with a name already taken, the string indexer may
        /// no longer be able to tell groups apart.
        /// </summary>
        IScriptGroup create(string name);

        /// <summary>
        /// Indexer to access groups by id
        /// </summary>
        /// <param name="id">Id of the group to search for</param>
        /// <returns>Group, if available. if not, them Null</returns>
        IScriptGroup this[Guid id]
        {
            // Returns null for an unknown id.
            get;
        }

        /// <summary>
        /// Indexer to access groups by name
        /// </summary>
        /// <param name="name">name of the group to search for</param>
        /// <returns>Group, if available. if not, them Null</returns>
        IScriptGroup this[string name]
        {
            // Returns null for an unknown name.
            get;
        }

        /// <summary>
        /// Gives access to the owner group of the project
        /// </summary>
        IScriptGroup owner_group
        {
            get;
        }

        /// <summary>
        /// Gives access to the everyone group of the project
        /// </summary>
        IScriptGroup everyone_group
        {
            get;
        }
    }
}
