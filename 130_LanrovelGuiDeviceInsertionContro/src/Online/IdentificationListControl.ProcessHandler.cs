using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Model.Device.Identification;

namespace Lanrovel.Gui.DeviceInsertionControls.Online
{
    public partial class IdentificationListControl
    {
        /// <summary>
        /// Hands the identification's questions on to the list (in no part, written from the list, which creates it
        /// for each identification): its abort state, the upload question and the login.
        /// </summary>
        private class IdentificationProcessHandler : IIdentificationProcessHandler
        {
            private readonly IdentificationListControl control;

            public IdentificationProcessHandler(IdentificationListControl control)
            {
                this.control = control;
            }

            public bool IsAborted => this.control.IsAborted;

            public bool AskUserForUpload(IConnection connection) => this.control.AskUserForUpload(connection);

            public bool Login(IConnection connection) => this.control.Login(connection);
        }
    }
}
