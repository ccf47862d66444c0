using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Engine;

namespace PELTELOR.ElreVia.UserManagementUI
{
    /// <summary>
    /// Category for commands which call the user management.
    /// </summary>
    [TypeGuid("{EC6D0A8D-67EC-4fe5-BF8A-2E1D83BE1847}")]
    public class UserManagementCommandCategory : ICommandCategory
    {
        /// <summary>
        /// Returns the command category's description.
        /// </summary>
        public string Description
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "UserManagementCommandCategoryDescription");
            }
        }

        /// <summary>
        /// Returns the command category's name.
        /// </summary>
        public string Text
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "UserManagementCommandCategoryName");
            }
        }

        /// <summary>
        /// Contains the GUID by which the category is identified.
        /// </summary>
        public static Guid TypeGuid
        {
            get
            {
                // Read from this class's own TypeGuid attribute, so every command's Category stays
                // equal to it. Removing the attribute makes the [0] index throw.
                return ((TypeGuidAttribute)typeof(UserManagementCommandCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
            }
        }
    }
}
