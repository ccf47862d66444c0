/*
 * Turns a WiX engine error event into an exception, copying the event's code, message, type name,
 * package id, UI hint and extra data into read-only properties. Message is overridden to join the
 * error text with the package, type and code, so logs that print Message show all of them.
 */
using System;
using System.Collections.Generic;
using WixBootstrapper = Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace Lanrovel.Setup.Frame.Engine.Controller.WiX
{
    public class WixEngineException : ApplicationException
    {
        public WixEngineException(WixBootstrapper.ErrorEventArgs e)
            : base(e.ErrorMessage)
        {
            ErrorType = e.ErrorType.ToString();
            PackageId = e.PackageId;
            ErrorCode = e.ErrorCode;
            ErrorMessage = e.ErrorMessage;
            UiHint = e.UIHint;
            Info = e.Data;
        }

        public int ErrorCode { get; }

        public string ErrorMessage { get; }

        public string ErrorType { get; }

        public IList<string> Info { get; }

        public override string Message => $"{ErrorMessage} => Package:'{PackageId}', Type:'{ErrorType}' ErrorCode:'{ErrorCode}'";

        public string PackageId { get; }

        public int UiHint { get; }
    }
}
