using System.Text;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Category for LibManObject messages</summary>
    [TypeGuid("{56A60174-4139-411b-86C7-DF0DA1CFC088}")]
    public class LibManObjectMessageCategory : IMessageCategory
    {
        /// <summary>
        /// The IMessageCategory instance
        /// </summary>
        public static readonly IMessageCategory Singleton = new LibManObjectMessageCategory();

        /// <summary>
        /// Icon of a messagecategory for display
        /// </summary>
        public Icon Icon
        {
            get
            {
                // Loaded from an embedded resource of this type's assembly on every call; the
                // instance is not cached here.
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.LibManObject.Resources.LibManObjectSmall.ico");
            }
        }

        /// <summary>
        /// Text of a messagecategory for display
        /// </summary>
        public string Text
        {
            get
            {
                // Looked up on every call, so the text follows the current resource culture.
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LibManObjectMessageCategory");
            }
        }
    }
}
