/*
 * Singleton message category under which FDT/TCI communication log entries are filed. It supplies
 * the display text and no icon.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace TCISupport.FDT
{
    [TypeGuid("{FD7B542E-9ED0-474C-9E86-94B1899F2C3D}")]
    public class FdtCommMessageCategory : IMessageCategory
    {
        public static readonly FdtCommMessageCategory Singleton = new FdtCommMessageCategory();

        #region IMessageCategory Members

        public Icon Icon
        {
            get { return null; }
        }

        public string Text
        {
            get { return "FDT/TCI Communication"; }
        }

        #endregion
    }
}
