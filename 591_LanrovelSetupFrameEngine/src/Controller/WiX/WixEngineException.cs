/*
 * An exception built from a WiX engine error event that copies the event's message, code, error
 * type, package id, UI hint and extra data. The error type is stored as the enum's name, and
 * Message is overridden to append the package, type and code to the engine's text.
 */
using System;
using System.Collections.Generic;
using WixToolset.BootstrapperApplicationApi;

namespace Lanrovel.Setup.Frame.Engine.Controller.WiX
{
    public class WixEngineException : ApplicationException
    {
        public WixEngineException(ErrorEventArgs e)
            : base(e.ErrorMessage)
        {
            this.ErrorType = e.ErrorType.ToString();
            this.PackageId = e.PackageId;
            this.ErrorCode = e.ErrorCode;
            this.ErrorMessage = e.ErrorMessage;
            this.UiHint = e.UIHint;
            this.Info = e.Data;
        }

        public int ErrorCode { get; }

        public string ErrorMessage { get; }

        public string ErrorType { get; }

        public IList<string> Info { get; }
        /// <summary>
        /// For example, message X with package P, type T and code 5 gives "X =&gt; Package:'P',
        /// Type:'T' ErrorCode:'5'".
        /// </summary>
        public override string Message => $"{this.ErrorMessage} => Package:'{this.PackageId}', Type:'{this.ErrorType}' ErrorCode:'{this.ErrorCode}'";

        public string PackageId { get; }
        public int UiHint { get; }
    }
}
