/*
 * Defines the file command category: the category's Guid is read at runtime from the class's own
 * TypeGuid attribute, and its text and description come from localized resources.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.FileCommands.Properties;

namespace PELTELOR.ElreVia.FileCommands
{
    /// <summary>
    /// The static Guid property reads this attribute, so changing the value here changes the
    /// category's identity.
    /// </summary>
    [TypeGuid("{933FD0D8-81EA-4955-B480-24146F7DDD40}")]
    public class FileCommandCategory : ICommandCategory
    {
        /// <summary>
        /// unique identifier of the category
        /// </summary>
        public static Guid Guid => ((TypeGuidAttribute)typeof(FileCommandCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;

        #region ICommandCategory Members

        public string Description => Resources.FileCategoryDescription;

        public string Text => Resources.FileCategoryText;

        #endregion
    }
}
