/*
 * Message category for error-list messages, exposed as one shared static instance. It supplies no
 * icon and shows the object base name resource as its text.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace Lanrovel.PlcDesigner.Fast.Plugin.LanrovelErrorList
{
    [TypeGuid("{AE453925-7605-4E00-BB01-19FAE4427681}")]
    public class LanrovelErrorListMessageCategory :
        IMessageCategory
    {
        #region ICategory Members

        // ********************************************************************

        public static readonly IMessageCategory Singleton = new LanrovelErrorListMessageCategory();

        public Icon Icon => null;

        public string Text => ResourceLanrovelErrorList.ObjectBaseName;

        #endregion ICategory Members
    }
}
