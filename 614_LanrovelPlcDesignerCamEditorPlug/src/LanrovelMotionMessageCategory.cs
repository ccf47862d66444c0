using System.Drawing;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace Lanrovel.PlcDesigner.CamEditor.Plugin
{
    /// <summary>
    /// Defines the message category used for Messages relating to Lanrovel motion monitoring
    /// </summary>
    [TypeGuid("{2733CCC3-6CEE-40BC-8AED-22735D1C0CD9}")]
    internal class LanrovelMotionMessageCategory : IMessageCategory
    {
        /// <summary>
        /// Gets the message category description.
        /// </summary>
        public string Text
        {
            // The category text is read from resources on every access, so it follows the current
            // resource culture.
            get { return Resources.MessageCategory; }
        }

        /// <summary>
        /// Gets the image only if the message category is used to filter the messages.
        /// Could be null.
        /// </summary>
        public Icon Icon
        {
            // No icon is supplied, so the category offers no image for filtering.
            get { return null; }
        }
    }
}
