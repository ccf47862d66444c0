using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using System;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// Commands of the LibraryManager
    /// </summary>
    [TypeGuid("{AD0B4C59-2BDC-4c59-AF24-0347972CC4E8}")]
    public class LibraryManagerCommandCategory : ICommandCategory
    {
        #region ICommandCategory Members

        /// <summary>
        /// Description of the command category
        /// </summary>
        public string Description
        {
            get
            {
                // The string is looked up by resource name, so the key must exist in Strings.
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LibraryManagerCommandCategory_Description");
            }
        }

        /// <summary>
        /// Text of the command category
        /// </summary>
        public string Text
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LibraryManagerCommandCategory_Name");
            }
        }
        
        /// <summary> Get the type guid of this command category. </summary>
        public static Guid TypeGuid
        {
            get
            {
                // Reads the GUID from this class's own TypeGuid attribute, so the two cannot drift
                // apart. Indexing [0] relies on the attribute being present.
                return ((TypeGuidAttribute)typeof(LibraryManagerCommandCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
            }
        }

        #endregion
    }
}
