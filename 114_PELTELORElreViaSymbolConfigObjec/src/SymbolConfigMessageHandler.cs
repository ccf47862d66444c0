/*
 * Collects compile messages for a symbol configuration object and keeps an error count. Every
 * AddMessage overload ends in the one taking a SymbolConfigurationMessage. That overload counts
 * Error and FatalError entries, hands the message to Common.AddSymbolConfigurationMessage, and
 * throws SymbolConfigFatalCompilationErrorException for FatalError. The other overloads differ
 * only in which object guid, project handle and source position they mark: this object, a
 * signature, or a variable found in one of the subclass's signatures. The constructor captures the
 * object's identity and rejects objects whose parent is not an application object.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>
    /// Symbol configuration object base class for messages.
    /// </summary>
    abstract class SymbolConfigMessageHandler
    {
        /// <summary>
        /// Stub of the parent object; once the constructor completes, its ObjectType implements
        /// IApplicationObject.
        /// </summary>
        internal readonly IMetaObjectStub ApplicationMos;

        internal IMetaObject MetaObject
        {
            get;
        }

        protected SymbolConfigMessageHandler(SymbolConfigObject instance)
        {
            // Identity fields are set before the parent check because AddMessage reads ObjectGuid
            // and ProjectHandle to mark the error.
            this.ObjectGuid = instance.MetaObject.ObjectGuid;
            this.ProjectHandle = instance.MetaObject.ProjectHandle;
            this.Instance = instance;
            this.MetaObject = instance.MetaObject;
            
            this.ApplicationMos = APEnvironment.ObjectMgr.GetMetaObjectStub(this.ProjectHandle, instance.MetaObject.ParentObjectGuid);
            // Check that parent is IApplicationObject and stop if this is not the case.
            if (typeof(IApplicationObject).IsAssignableFrom(this.ApplicationMos.ObjectType) == false)
            {
                string stMsgText = "Parent object is not IApplicationObject: " + this.ApplicationMos.ObjectType.AssemblyQualifiedName;
                this.AddMessage(stMsgText, Severity.FatalError);
                throw new SymbolConfigFatalCompilationErrorException(stMsgText, Severity.FatalError);
            }
        }



        /// <summary>
        /// Signatures that the variable-based AddMessage searches to find the signature holding a
        /// variable.
        /// </summary>
        protected abstract IList<PELTELOR.ElreVia.Core.LanguageModel.ISignature> GetAllSignatures();

        /// <summary>
        /// Counts only messages of severity Error or FatalError; other severities are reported but
        /// not counted, so AnyErrors stays false for them.
        /// </summary>
        public int ErrorCount
        {
            get;
            private set;
        }


        public Guid ObjectGuid
        {
            get;
        }

        public int ProjectHandle
        {
            get;
        }

        public bool AnyErrors
        {
            get
            {
                return ErrorCount > 0;
            }
        }

        public SymbolConfigObject Instance
        {
            get;
        }

        public void AddMessage(string stMessage, Severity severity = Severity.Error)
        {
            // Marks this object itself with position 0, offset 0 and length 1.
            this.AddMessage(stMessage, this.ObjectGuid, this.ProjectHandle, 0, 0, 1, severity);
        }

        public void AddMessage(string stMessage, Guid objectGuid, int projectHandle, long position = 0, short positionOffset = 0, short positionLength = 1, Severity severity = Severity.Error)
        {
            var msg = new SymbolConfigurationMessageWithPosition(
                stMessage, 
                objectGuid, 
                projectHandle, 
                position,
                positionOffset,
                positionLength,
                severity);

            AddMessage(msg);
        }

        public void AddMessage(SymbolConfigurationMessage message)
        {
            if (message.Severity == Severity.Error || message.Severity == Severity.FatalError)
            {
                ErrorCount++;
            }

            Common.AddSymbolConfigurationMessage(message);

            // The message is recorded before throwing, so a fatal message reaches the output even
            // though the caller unwinds.
            if (message.Severity == Severity.FatalError)
            {
                throw new SymbolConfigFatalCompilationErrorException(message.Text, Severity.FatalError);
            }
        }

        public void AddMessage(string stMessage, PELTELOR.ElreVia.Core.LanguageModel.ISignature signature, Severity severity = Severity.Error)
        {
            // The project handle is looked up for the signature rather than taken from this
            // object.
            int projectHandle = Common.GetProjectHandleFor(signature);
            // Uses the signature's MessageGuid and falls back to its ObjectGuid when MessageGuid
            // is Guid.Empty.
            Guid guidToMark = signature.MessageGuid;
            if (guidToMark == Guid.Empty)
            {
                guidToMark = signature.ObjectGuid;
            }

            this.AddMessage(stMessage, guidToMark, projectHandle, 0, 0, 1, severity);
        }

        public void AddMessage(string stMessage, PELTELOR.ElreVia.Core.LanguageModel.ISignature signature, PELTELOR.ElreVia.Core.LanguageModel.IVariable variable, Severity severity = Severity.Error)
        {
            // Without a variable there is no source position, so the signature-only overload
            // reports the message.
            if (variable == null)
            {
                this.AddMessage(stMessage, signature, severity);
                return;
            }

            int projectHandle = Common.GetProjectHandleFor(signature);
            Guid guidToMark = signature.MessageGuid;
            if (guidToMark == Guid.Empty)
            {
                guidToMark = signature.ObjectGuid;
            }
            // Position, offset and length come from the variable's source position instead of the
            // 0/0/1 defaults.
            var sourcePosition = variable.SourcePosition;
            this.AddMessage(stMessage, guidToMark, projectHandle, sourcePosition.Position, sourcePosition.PositionOffset, sourcePosition.Length, severity);
        }

        public Exception Fatal(string stMessage)
        {
            this.AddMessage(stMessage, Severity.FatalError);
            return new SymbolConfigFatalCompilationErrorException(stMessage, Severity.FatalError);
        }

        /// <summary>
        /// Compares each variable of every signature from GetAllSignatures with the given instance
        /// by reference, since == on interface types is reference equality. The message is reported
        /// at the first match, with that signature's guid and the variable's position. If no
        /// signature holds the variable, the message falls back to this object with the default
        /// position.
        /// </summary>
        public void AddMessage(string stMessage, IVariable variable, Severity severity = Severity.Error)
        {
            foreach (var sign in GetAllSignatures())
            {
                foreach (var var in sign.All)
                {
                    if (var == variable)
                    {
                        this.AddMessage(stMessage, sign, variable, severity);
                        return;
                    }
                }
            }
            this.AddMessage(stMessage, severity);
        }
    }
}
