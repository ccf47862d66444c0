using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

using System;
using System.Resources;

namespace PELTELOR.ElreVia.TextList
{
    /// <summary>
    /// Command category used in ElreVia core.
    /// </summary>
    [TypeGuid("C9D546B1-4E1F-47ac-91A8-DA252AE3927A")]
    public class TextListCommandCategory : ICommandCategory
	{
        private ResourceManager _resourceMgr = new ResourceManager(typeof(Strings));

        /// <summary>
        /// Gets the GUID.
        /// </summary>
        /// <value>The GUID.</value>
        public static Guid Guid
		{
			get
			{
				// The GUID is read from this class's own TypeGuid attribute, so command categories
				// always match the registered type.
				TypeGuidAttribute att = (TypeGuidAttribute) typeof(TextListCommandCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false) [0];
				return att.Guid;
			}
		}

        /// <summary>
        /// Gets the description.
        /// </summary>
        public string Description
        {
            get { return _resourceMgr.GetString("TextListCommandCategory_Description"); }
        }

        /// <summary>
        /// Gets the text.
        /// </summary>
        public string Text
        {
            get { return _resourceMgr.GetString("TextListCommandCategory_Name"); }
        }
    }
}
