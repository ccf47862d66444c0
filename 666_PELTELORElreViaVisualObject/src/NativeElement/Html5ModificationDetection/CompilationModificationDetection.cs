/*
 * Runs the HTML5 control checks for one build and turns their findings into build messages.
 * NotifyCompilation stores the visualization manager's project handle, its own guid and its parent
 * guid in a CompilationContext. CheckModifications acts only while such a context is set. It asks
 * the controls provider for the HTML5 controls used under that manager, resolves each to its
 * installed element, runs a signature check and then a hash check, and clears the context.
 * Findings return through CompilationMsgHandler as build messages. Activating one of those
 * messages can prompt the user to accept or delete a stored hash, save the reference, and clear
 * the application's download context.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;

namespace PELTELOR.ElreVia.VisualObject.NativeElement.Html5ModificationDetection
{
    /// <summary>
    /// Helper class that handles all html5 modification detection actions within 
    /// a compilation process
    /// </summary>
    public class CompilationModificationDetection
    {
        // Context of currently running compilation, non-<c>null</c> only during compilation.
        private CompilationContext _compilationContext;
        /// <summary>
        /// Supplies the HTML5 controls used by a visualization manager; the constructor asserts it
        /// is not null.
        /// </summary>
        private readonly IHtml5ControlsProvider _usedControlsProvider;

        internal CompilationModificationDetection(IHtml5ControlsProvider usedControlsProvider)
        {
            System.Diagnostics.Debug.Assert(usedControlsProvider != null, "usedControlsProvider != null");
            _usedControlsProvider = usedControlsProvider;
        }

        /// <summary>
        /// Does nothing unless NotifyCompilation was called since the last check. The context is
        /// reset after verification, so a second call without a new notification is a no-op.
        /// </summary>
        internal void CheckModifications()
        {
            if (_compilationContext != null)
            {
                ExecuteVerifications();
                _compilationContext = null;
            }
        }

        /// <summary>
        /// Replaces any context that has not been checked yet, so only the most recently notified
        /// visualization manager is verified by the next CheckModifications.
        /// </summary>
        internal void NotifyCompilation(IMetaObject moVisuMgr)
        {
            System.Diagnostics.Debug.Assert(moVisuMgr != null, "moVisuMgr != null");
            _compilationContext = new CompilationContext(moVisuMgr);
        }

        /// <summary>
        /// Requires the context to refer to the primary project, as the assertions state. One
        /// references helper is created per run and shared by the message handler and the verifier,
        /// so both read the same stored accepted values.
        /// </summary>
        private void ExecuteVerifications()
        {
            System.Diagnostics.Debug.Assert(_compilationContext != null, "_compilationContext != null");
            System.Diagnostics.Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null, "APEnvironment.Engine.Projects.PrimaryProject != null");
            System.Diagnostics.Debug.Assert(_compilationContext.ProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle,
                "_compilationContext.ProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle");

            var referencesHelper = new Html5ElementReferencesHelper(_compilationContext.ProjectHandle);
            var messageHandler = new CompilationMsgHandler(referencesHelper, _compilationContext.ApplicationGuid);
            var verifier = new Html5ElementVerifier(referencesHelper, messageHandler);
            // Only controls used by the visualization manager from the context are checked, not
            // every installed element.
            var usedHtml5Controls = _usedControlsProvider.GetUsedHtml5Controls(_compilationContext.ProjectHandle, _compilationContext.VisuManagerGuid);

            foreach (var element in usedHtml5Controls)
            {
                // The lookup is by type name and may yield null for a control that is not
                // installed; DoExecuteElementVerification skips that case.
                var installedElement = Html5Utilities.GetInstalledElement(_compilationContext.ProjectHandle, element.TypeName);
                DoExecuteElementVerification(installedElement, verifier);
            }
        }

        /// <summary>
        /// Checks the signature first. The hash check runs when the signature is not accepted, or
        /// when it is accepted with any result other than Valid or IsDesktopOnlyElement.
        /// </summary>
        private void DoExecuteElementVerification(Html5InstalledElem installedElem, Html5ElementVerifier verifier)
        {
            if (installedElem != null)
            {
                VerificationResult result;
                if (verifier.VerifySignatureAccepted(installedElem, out result))
                {
                    // An accepted valid signature or an accepted desktop-only element needs no further hash check
                    if (result == VerificationResult.Valid || result == VerificationResult.IsDesktopOnlyElement)
                        return;
                }
                verifier.VerifyElementUnmodified(installedElem);
            }
        }

        // Message handler for the verification done during build
        private sealed class CompilationMsgHandler : IHtml5ElementVerificationMessageHandler
        {
            /// <summary>
            /// Every message receives the references helper and application guid. Accepting from
            /// the message view therefore writes into the same references and clears that
            /// application's download context.
            /// </summary>
            private readonly Html5ElementReferencesHelper _referencesHelper;
            private readonly Guid _appGuid;
            internal CompilationMsgHandler(Html5ElementReferencesHelper referencesHelper, Guid appGuid)
            {
                System.Diagnostics.Debug.Assert(referencesHelper != null, "referencesHelper != null");
                _referencesHelper = referencesHelper;
                _appGuid = appGuid;
            }

            /// <summary>
            /// Posted as an error. ModificationMessage picks its prompt from severity, so
            /// activating this message shows the "modified" prompt.
            /// </summary>
            public void ErrorChangedHash(Html5InstalledElem installedElem, IHtml5ControlHashValue hash)
            {
                AddMessage(String.Format(Strings.Html5ControlModified_Error, installedElem.DisplayName), Severity.Error, installedElem, hash);
            }

            /// <summary>
            /// Posted as a warning, which makes ModificationMessage show the "unknown" prompt when
            /// the message is activated.
            /// </summary>
            public void WarnMissingHash(Html5InstalledElem installedElem, IHtml5ControlHashValue hash)
            {
                AddMessage(String.Format(Strings.Html5ControlUnknown_Warning, installedElem.DisplayName), Severity.Warning, installedElem, hash);
            }

            /// <summary>
            /// NoSignature produces a plain SignatureErrorMessage, which cannot be activated. Every
            /// other result produces a message that prompts when activated, with its severity taken
            /// from GetSignatureMessageSeverity.
            /// </summary>
            public void MissingSignatureHash(Html5InstalledElem installedElem, VerificationResult result, string hash, IHtml5ControlHashValue elemHash)
            {
                if (result != VerificationResult.NoSignature)
                {
                    Severity severity = GetSignatureMessageSeverity(result);
                    AddSignatureVerificationMessage(String.Format(Strings.Html5ControlSignatureCheckHashMissing, installedElem.DisplayName, result.ToString()), severity, installedElem, hash, elemHash, result);
                }
                else
                {
                    AddSignatureErrorMessage(installedElem);
                }
            }

            /// <summary>
            /// Always an error, whatever the result. The result is still stored in the message,
            /// because it chooses the prompt key and is saved if the user accepts.
            /// </summary>
            public void ChangedSignatureHash(Html5InstalledElem installedElem, VerificationResult result, string hash, IHtml5ControlHashValue elemHash)
            {
                AddSignatureVerificationMessage(String.Format(Strings.Html5ControlSignatureCheckHashChanged, installedElem.DisplayName, result.ToString()), Severity.Error, installedElem, hash, elemHash, result);
            }

            /// <summary>
            /// ModificationMessage stores the element, hash, helper and application guid, so the
            /// message can act on them later when activated.
            /// </summary>
            public void AddMessage(string msgText, Severity sev, Html5InstalledElem elem, IHtml5ControlHashValue hash)
            {
                // Message packages the hash value so that it can be accepted from the message view
                ModificationMessage msg = new ModificationMessage(msgText, sev, elem, hash, _referencesHelper, _appGuid);
                APEnvironment.MessageStorage.AddMessage(APEnvironment.BuildMessageCategory, msg);
            }

            private void AddSignatureVerificationMessage(string msgText, Severity sev, Html5InstalledElem elem, string hash, IHtml5ControlHashValue elemHash, VerificationResult result)
            {
                SignatureVerificationMessage msg = new SignatureVerificationMessage(msgText, sev, elem, hash, elemHash, result, _referencesHelper, _appGuid);
                APEnvironment.MessageStorage.AddMessage(APEnvironment.BuildMessageCategory, msg);
            }

            private void AddSignatureErrorMessage(Html5InstalledElem elem)
            {
                // Implements only IMessage, so this message has no details handler and no custom
                // activation; it only reports.
                SignatureErrorMessage msg = new SignatureErrorMessage(elem);
                APEnvironment.MessageStorage.AddMessage(APEnvironment.BuildMessageCategory, msg);
            }

            /// <summary>
            /// Five results yield a warning; everything else yields an error. For example,
            /// TSACertificateUntrusted gives Warning and CertificateInvalid gives Error.
            /// </summary>
            private Severity GetSignatureMessageSeverity(VerificationResult result)
            {
                switch (result)
                {
                    case VerificationResult.IsDesktopOnlyElement:
                    case VerificationResult.CertificateExpired:
                    case VerificationResult.CertificateUntrusted:
                    case VerificationResult.TSACertificateExpired:
                    case VerificationResult.TSACertificateUntrusted:
                        return Severity.Warning;
                    default:
                        return Severity.Error;
                }
            }
        }

        /// <summary>Message for signatures which aren't accepted</summary>
        private sealed class SignatureErrorMessage : IMessage
        {
            private readonly Html5InstalledElem _elem;

            public SignatureErrorMessage(Html5InstalledElem elem)
            {
                _elem = elem;
            }

            /// <summary>
            /// Project handle -1, the irrelevant-object guid and zero position and length keep the
            /// message unbound to any project object or source location.
            /// </summary>
            public int ProjectHandle { get { return -1; } }
            public Guid ObjectGuid { get { return VisuUtilities.MessageConstants.IrrelevantObjectGuid; } }
            public long Position { get { return 0; } }
            /// <summary>
            /// Built from the element's display name on every read.
            /// </summary>
            public string Text { get { return String.Format(Strings.Html5ControlSignatureError, _elem.DisplayName); } }
            public Severity Severity { get { return Severity.Error; } }
            public short Length { get { return 0; } }
            public short PositionOffset { get { return 0; } }
        }

        /// <summary>
        /// Base class for build messages that prompt the user when they are activated.
        /// </summary>
        private class CompilationMessageWithPrompt : IMessage3, IMessage2, IMessage, IMessageWithCustomActivationMethod
        {
            /// <summary>
            /// Text and severity are fixed at construction and exposed unchanged through the
            /// IMessage properties.
            /// </summary>
            private readonly string _message;
            private readonly Severity _severity;

            public CompilationMessageWithPrompt(string message, Severity severity)
            {
                System.Diagnostics.Debug.Assert(!String.IsNullOrEmpty(message), "!string.IsNullOrEmpty(message)");
                _message = message;
                _severity = severity;
            }

            /// <summary>
            /// Clicking the message details runs the same Activate path as activating the message
            /// directly.
            /// </summary>
            private void OnMessageDetailsClicked(IMessage message, object data)
            {
                Activate();
            }

            /// <summary>
            /// True only when both Shift and Control are held. Other modifiers are ignored, so
            /// Ctrl+Shift+Alt also counts.
            /// </summary>
            private bool AreDeleteInfoHotkeysPressed()
            {
                Keys modifierKeys = Keys.Shift | Keys.Control;
                return (Control.ModifierKeys & modifierKeys) == modifierKeys;
            }

            #region IMessage3

            /// <summary>
            /// Returns a new delegate to OnMessageDetailsClicked on each read.
            /// </summary>
            public MessageDetailsHandler DetailsHandler
            {
                get { return OnMessageDetailsClicked; }
            }

            #endregion

            #region IMessage2
            public object DetailsHandlerData { get { return null; } }
            public System.Drawing.Color FontColor { get { return System.Drawing.Color.Empty; } }
            #endregion

            #region IMessage

            /// <summary>
            /// Same unbound location values as SignatureErrorMessage: no project, irrelevant
            /// object, zero position.
            /// </summary>
            public int ProjectHandle { get { return -1; } }
            public Guid ObjectGuid { get { return VisuUtilities.MessageConstants.IrrelevantObjectGuid; } }
            public long Position { get { return 0; } }
            public short PositionOffset { get { return 0; } }
            public short Length { get { return 0; } }
            public string Text { get { return _message; } }
            public Severity Severity { get { return _severity; } }

            #endregion

            #region IMessageWithCustomActivationMethod

            /// <summary>
            /// With Shift+Control held, the stored value is deleted; otherwise it is accepted. Any
            /// exception from prompting or saving is shown in an error dialog instead of
            /// propagating to the caller.
            /// </summary>
            public void Activate()
            {
                try
                {
                    if (AreDeleteInfoHotkeysPressed())
                        PromptAndDeleteStoredHash();
                    else
                        PromptAndAcceptHash();
                }
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Error(ex.Message, "Html5ControlAcceptError");
                }
            }
            #endregion

            /// <summary>
            /// The base versions do nothing; the two message subclasses override both.
            /// </summary>
            protected virtual void PromptAndDeleteStoredHash() { }
            protected virtual void PromptAndAcceptHash() { }
        }

        /// <summary>Message for modified html5 controls</summary>
        private sealed class ModificationMessage : CompilationMessageWithPrompt
        {
            private readonly Html5InstalledElem _elem;
            private readonly IHtml5ControlHashValue _hash;
            private readonly Html5ElementReferencesHelper _referencesHelper;
            private readonly Guid _appGuid;

            /// <summary>
            /// The asserts require element, hash and helper; the hash's string form is used by both
            /// the prompt and the accept path.
            /// </summary>
            public ModificationMessage(string message, Severity severity, Html5InstalledElem element, IHtml5ControlHashValue hash, Html5ElementReferencesHelper referencesHelper, Guid appGuid)
               : base(message, severity)
            {
                System.Diagnostics.Debug.Assert(element != null, "element != null");
                System.Diagnostics.Debug.Assert(hash != null, "hash != null");
                System.Diagnostics.Debug.Assert(referencesHelper != null, "referencesHelper != null");
                _elem = element;
                _hash = hash;
                _referencesHelper = referencesHelper;
                _appGuid = appGuid;

            }

            /// <summary>
            /// Answering Yes stores null as the accepted hash, which removes the acceptance; the
            /// default answer is No.
            /// </summary>
            protected override void PromptAndDeleteStoredHash()
            {
                string stPrompt = String.Format(Strings.Html5ControlDeleteHashPrompt, _elem.DisplayName);
                PromptResult result = APEnvironment.MessageService.Prompt(stPrompt, PromptChoice.YesNo, PromptResult.No, "Html5ControlDeleteHashPrompt");
                if (result == PromptResult.Yes)
                    DeleteHash();
            }

            /// <summary>
            /// A Warning uses the "unknown" prompt and anything else the "modified" prompt. The
            /// resource key is also passed to the prompt as its identifier, and the text shows the
            /// display name and hash string.
            /// </summary>
            protected override void PromptAndAcceptHash()
            {
                string stResourceName;
                if (Severity == Severity.Warning)
                    stResourceName = "Html5ControlUnknownPrompt";
                else
                    stResourceName = "Html5ControlModifiedPrompt";
                string stPrompt = String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), stResourceName),
                                                          _elem.DisplayName, _hash.StringRepresentation);
                PromptResult result = APEnvironment.MessageService.Prompt(stPrompt, PromptChoice.YesNo, PromptResult.No, stResourceName);

                if (result == PromptResult.Yes)
                    AcceptHash();

            }

            /// <summary>
            /// AssureExistsReference gives a reference for the element, creating one if needed. The
            /// value is set and saved, then the download context of the manager's parent
            /// application is cleared.
            /// </summary>
            private void SaveHashValue(string optHashValue)
            {
                var reference = _referencesHelper.AssureExistsReference(_elem);
                System.Diagnostics.Debug.Assert(reference != null, "reference != null");
                reference.AcceptedHashValue = optHashValue;
                _referencesHelper.Save();

                APEnvironment.LanguageModelMgr.ClearDownloadContext(_appGuid);
            }

            private void AcceptHash()
            {
                SaveHashValue(_hash.StringRepresentation);
            }

            private void DeleteHash()
            {
                SaveHashValue(null);
            }
        }

        // Message for invalid, untrusted or unsigned html5 controls
        private sealed class SignatureVerificationMessage : CompilationMessageWithPrompt
        {
            /// <summary>
            /// The stored result chooses the prompt key, and the signature hash and element hash
            /// are saved together on acceptance.
            /// </summary>
            private readonly Html5InstalledElem _elem;
            private readonly VerificationResult _result;
            private readonly string _hash;
            private readonly IHtml5ControlHashValue _elemHash;
            private readonly Html5ElementReferencesHelper _referencesHelper;
            private readonly Guid _appGuid;

            public SignatureVerificationMessage(string message, Severity severity, Html5InstalledElem element, string hash, IHtml5ControlHashValue elemHash, VerificationResult result,
                Html5ElementReferencesHelper referencesHelper, Guid appGuid) : base(message, severity)
            {
                System.Diagnostics.Debug.Assert(element != null, "element != null");
                System.Diagnostics.Debug.Assert(referencesHelper != null, "referencesHelper != null");

                _elem = element;
                _hash = hash;
                _elemHash = elemHash;
                _result = result;
                _referencesHelper = referencesHelper;
                _appGuid = appGuid;
            }

            /// <summary>
            /// Answering Yes resets the stored signature data through DeleteStoredValue; the
            /// default answer is No.
            /// </summary>
            protected override void PromptAndDeleteStoredHash()
            {
                string prompt = String.Format(Strings.Html5ControlDeleteSignatureHashPrompt, _elem.DisplayName);
                PromptResult result = APEnvironment.MessageService.Prompt(prompt, PromptChoice.YesNo, PromptResult.No, "Html5ControlDeleteSignatureHashPrompt");

                if (result == PromptResult.Yes)
                {
                    DeleteStoredValue();
                }
            }

            /// <summary>
            /// The prompt text is formatted with the display name only; the key also serves as the
            /// prompt identifier.
            /// </summary>
            protected override void PromptAndAcceptHash()
            {
                string resourceKey = GetPromptKey();
                string prompt = String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), resourceKey), _elem.DisplayName);

                PromptResult result = APEnvironment.MessageService.Prompt(prompt, PromptChoice.YesNo, PromptResult.No, resourceKey);
                if (result == PromptResult.Yes)
                {
                    AcceptStoredValue();
                }
            }

            /// <summary>
            /// Nine results map to prompt keys. Any other result, for example Valid or NoSignature,
            /// returns the initial value unchanged.
            /// </summary>
            private string GetPromptKey()
            {
                string resourceKey = "";
                switch (_result)
                {
                    case VerificationResult.SignatureInvalid:
                        resourceKey = "Html5ControlSignatureInvalidPrompt";
                        break;
                    case VerificationResult.CertificateInvalid:
                        resourceKey = "Html5ControlInvalidCertPrompt";
                        break;
                    case VerificationResult.TimeStampInvalid:
                        resourceKey = "Html5ControlTimeStampInvalidPrompt";
                        break;
                    case VerificationResult.TSACertificateInvalid:
                        resourceKey = "Html5ControlInvalidTSACertPrompt";
                        break;
                    case VerificationResult.IsDesktopOnlyElement:
                        resourceKey = "Html5ControlUnsignedPrompt";
                        break;
                    case VerificationResult.CertificateUntrusted:
                        resourceKey = "Html5ControlUntrustedCertPrompt";
                        break;
                    case VerificationResult.CertificateExpired:
                        resourceKey = "Html5ControlExpiredCertPrompt";
                        break;
                    case VerificationResult.TSACertificateUntrusted:
                        resourceKey = "Html5ControlUntrustedTSACertPrompt";
                        break;
                    case VerificationResult.TSACertificateExpired:
                        resourceKey = "Html5ControlExpiredTSACertPrompt";
                        break;
                }
                return resourceKey;
            }

            /// <summary>
            /// Needs the IHtml5ControlReference2 form to store signature data. The content hash is
            /// also stored, but only for IsDesktopOnlyElement, because an accepted desktop-only
            /// result makes DoExecuteElementVerification skip VerifyElementUnmodified.
            /// </summary>
            private void SaveHashValue(string stSignHash, VerificationResult result, string stElemHash)
            {
                var reference2 = _referencesHelper.AssureExistsReference(_elem) as IHtml5ControlReference2;
                System.Diagnostics.Debug.Assert(reference2 != null, "reference2 != null");
                reference2.AcceptedSignatureHashValue = stSignHash;
                reference2.AcceptedVerificationResult = result;

                if (result == VerificationResult.IsDesktopOnlyElement)
                    reference2.AcceptedHashValue = stElemHash;

                _referencesHelper.Save();

                APEnvironment.LanguageModelMgr.ClearDownloadContext(_appGuid);
            }

            private void AcceptStoredValue()
            {
                // Saves the signature hash and result from verification together with the
                // element's current content hash text.
                SaveHashValue(_hash, _result, _elemHash.StringRepresentation);
            }

            private void DeleteStoredValue()
            {
                // NoSignature is not IsDesktopOnlyElement, so deleting clears the signature hash
                // and result but leaves AcceptedHashValue untouched.
                SaveHashValue(null, VerificationResult.NoSignature, null);
            }
        }

        /// <summary>
        /// A context in which a compilation is done 
        /// </summary>
        private sealed class CompilationContext
        {
            /// <summary>
            /// Copies the manager's project handle and guids. The parent object guid serves as the
            /// application guid for messages and for clearing the download context.
            /// </summary>
            internal CompilationContext(IMetaObject moVisuMgr)
            {
                System.Diagnostics.Debug.Assert(moVisuMgr != null, "moVisuMgr != null");

                ProjectHandle = moVisuMgr.ProjectHandle;
                VisuManagerGuid = moVisuMgr.ObjectGuid;
                ApplicationGuid = moVisuMgr.ParentObjectGuid;
            }

            internal int ProjectHandle { get; }

            internal Guid VisuManagerGuid { get; }

            internal Guid ApplicationGuid { get; }
        }
    }
}
