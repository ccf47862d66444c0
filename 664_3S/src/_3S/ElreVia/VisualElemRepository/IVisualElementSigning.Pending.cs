// IVisualElementSigning moved here unchanged from IVisualElementSigning.cs: it names the element identification
// (IVisualElementIdentification, out for now: it names 663's type node tree) and the host's ISignatureInfo; out for now.
#region Using directives
using PELTELOR.ElreVia.Core.Components;
#endregion

namespace PELTELOR.ElreVia.VisualElemRepository
{
    #region Interface IVisualElementSigning
    /// <summary>
    /// Signs and verifies installed HTML5 controls. SignHtml5Control returns nothing, so success is
    /// not reported through a return value. VerifyHtml5Control returns one VerificationResult and
    /// also assigns signingInfo through an out parameter on every normal return. Ok is only one of
    /// the eleven values. The rest separate an unsigned control, an invalid signature, certificate
    /// problems (invalid, expired, untrusted) and time-stamp problems (TSA certificate invalid,
    /// expired, untrusted), so callers should not treat every non-Ok value the same way. A project
    /// reference stores this result in IHtml5ControlReference2.AcceptedVerificationResult, and only
    /// a control whose result matches the stored one can be loaded into a visualization. This means
    /// changing how a result is computed can stop controls from loading in existing projects.
    /// </summary>
    [ReleasedInterface]
    public interface IVisualElementSigning
    {
        #region Method SignHtml5Control
        /// <summary>Sign the given html5 control with the given certificate</summary>

        /// <param name="stThumbprint"> your thumbprint of the certificate to sign the control</param>

        /// <param name="stTimestampingServerURL"> the timestapingserver url</param>
        void SignHtml5Control(IVisualElementIdentification elementId, string stThumbprint, string stTimestampingServerURL);
        #endregion

        #region Method VerifyHtml5Control
        /// <summary>Validate the given html5 control</summary>
        VerificationResult VerifyHtml5Control(IVisualElementIdentification elementId, out ISignatureInfo signingInfo);
        #endregion
    }
    #endregion
}
