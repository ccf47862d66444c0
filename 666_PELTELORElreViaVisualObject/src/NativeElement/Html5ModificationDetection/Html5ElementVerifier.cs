// Written from its callers (in no part): checks an installed HTML5 control against what the project accepted for it
// (Html5ElementReferencesHelper): its signature's verification result and hash, and its content hash; a control the
// project has no accepted value for, or whose value changed, is reported to the message handler.
using System.Diagnostics;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;

namespace PELTELOR.ElreVia.VisualObject.NativeElement.Html5ModificationDetection
{
    internal class Html5ElementVerifier
    {
        private readonly Html5ElementReferencesHelper _referencesHelper;
        private readonly IHtml5ElementVerificationMessageHandler _messageHandler;

        internal Html5ElementVerifier(Html5ElementReferencesHelper referencesHelper, IHtml5ElementVerificationMessageHandler messageHandler)
        {
            Debug.Assert(referencesHelper != null, "referencesHelper != null");
            Debug.Assert(messageHandler != null, "messageHandler != null");
            _referencesHelper = referencesHelper;
            _messageHandler = messageHandler;
        }

        /// <summary>
        /// True where the control's signature verifies to the result and signature hash the project accepted. An
        /// unsigned control is left to the content hash (false, no message).
        /// </summary>
        internal bool VerifySignatureAccepted(Html5InstalledElem installedElem, out VerificationResult result)
        {
            ISignatureInfo signatureInfo;
            result = APEnvironment.CreateVisualElementSigning().VerifyHtml5Control(installedElem.ElementIdentification, out signatureInfo);
            if (result == VerificationResult.Unsigned)
                return false;

            string stSignatureHash = signatureInfo != null ? signatureInfo.SignatureHash : null;
            IHtml5ControlReference2 reference2 = _referencesHelper.FindReference(installedElem) as IHtml5ControlReference2;
            if (reference2 == null || string.IsNullOrEmpty(reference2.AcceptedSignatureHashValue))
            {
                _messageHandler.MissingSignatureHash(installedElem, result, stSignatureHash, CalculateHash(installedElem));
                return false;
            }
            if (reference2.AcceptedSignatureHashValue != stSignatureHash || reference2.AcceptedVerificationResult != result)
            {
                _messageHandler.ChangedSignatureHash(installedElem, result, stSignatureHash, CalculateHash(installedElem));
                return false;
            }
            return true;
        }

        /// <summary>True where the control's content hash is the one the project accepted.</summary>
        internal bool VerifyElementUnmodified(Html5InstalledElem installedElem)
        {
            IHtml5ControlHashValue hash = CalculateHash(installedElem);
            IHtml5ControlReference reference = _referencesHelper.FindReference(installedElem);
            if (reference == null || string.IsNullOrEmpty(reference.AcceptedHashValue))
            {
                _messageHandler.WarnMissingHash(installedElem, hash);
                return false;
            }
            if (reference.AcceptedHashValue != hash.StringRepresentation)
            {
                _messageHandler.ErrorChangedHash(installedElem, hash);
                return false;
            }
            return true;
        }

        private static IHtml5ControlHashValue CalculateHash(Html5InstalledElem installedElem)
        {
            return APEnvironment.CreateHtml5ControlHashService().CalculateHash(installedElem.Html5VisualElementIdentification);
        }
    }
}
