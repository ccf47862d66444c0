/*
 * Turns problems reported while saving objects into messages in the message storage under
 * ArchiveReporterMessageCategory. The caller sets the project handle and object GUID with
 * SetCurrentObject before each object, since every message is tagged with them. Warnings and
 * skipped data are reported at most once per object GUID, tracked in a dictionary the caller
 * supplies and may share across reporters, while each Cancel posts an error. The caller reads
 * CancellationRequested and Warning afterwards and clears them with the Reset methods.
 */
using System;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ObjectManager
{
    internal class SaveArchiveReporter : IArchiveReporter2, IArchiveReporter3
    {
        /// <summary>
        /// Only the keys matter; values are stored as null. The caller owns it, so entries outlive
        /// this reporter.
        /// </summary>
        private readonly LDictionary<Guid, object> _lossOfDataAlreadyReported;
        private int _nCurrentProjectHandle;
        private Guid _currentObjectGuid;
        private bool _bCancellationRequested;
        private bool _bWarning;

        internal SaveArchiveReporter(LDictionary<Guid, object> lossOfDataAlreadyReported)
        {
            _lossOfDataAlreadyReported = lossOfDataAlreadyReported ?? throw new ArgumentNullException("lossOfDataAlreadyReported");
        }

        public void Warn(string stMessage)
        {
            // Once an object's GUID is in the dictionary, later warnings for it post no message
            // but still set the warning flag.
            if (!_lossOfDataAlreadyReported.ContainsKey(_currentObjectGuid))
            {
                var archiveReporterMessage = new ArchiveReporterMessage(_nCurrentProjectHandle, _currentObjectGuid, stMessage, Severity.Warning);
                APEnvironment.MessageStorage.AddMessage(ArchiveReporterMessageCategory.Singleton, archiveReporterMessage);
                _lossOfDataAlreadyReported[_currentObjectGuid] = null;
            }
            _bWarning = true;
        }

        public void Cancel(string stMessage)
        {
            // Unlike Warn there is no deduplication: every call posts an error message and marks
            // cancellation.
            var archiveReporterMessage = new ArchiveReporterMessage(_nCurrentProjectHandle, _currentObjectGuid, stMessage, Severity.Error);
            APEnvironment.MessageStorage.AddMessage(ArchiveReporterMessageCategory.Singleton, archiveReporterMessage);
            _bCancellationRequested = true;
        }

        internal void SetCurrentObject(int nProjectHandle, Guid objectGuid)
        {
            _nCurrentProjectHandle = nProjectHandle;
            _currentObjectGuid = objectGuid;
        }

        internal bool CancellationRequested
        {
            get { return _bCancellationRequested; }
        }

        internal void ResetCancellationRequested()
        {
            _bCancellationRequested = false;
        }

        internal bool Warning
        {
            get { return _bWarning; }
        }

        internal void ResetWarning(bool bRemoveArchiveReporterMessages)
        {
            _bWarning = false;
            // Passing true removes every message in this category from the message storage, not
            // only those this reporter added.
            if (bRemoveArchiveReporterMessages)
            {
                APEnvironment.MessageStorage.ClearMessages(ArchiveReporterMessageCategory.Singleton);
            }
        }

        public void ReportDataSkipped(Type type, string stSerializableValueName)
        {
            if (!_lossOfDataAlreadyReported.ContainsKey(_currentObjectGuid))
            {
                string stMessage;
                // An OEM customization value, when present, takes precedence over the built-in
                // resource text.
                if (APEnvironment.Engine.OEMCustomization.HasValue("ObjectManager", "DataHasBeenSkippedMessage"))
                {
                    stMessage = APEnvironment.Engine.OEMCustomization.GetStringValue("ObjectManager", "DataHasBeenSkippedMessage");
                }
                else
                {
                    stMessage = APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "DataHasBeenSkipped");
                }
                // With no text available no message is posted, yet the object is still recorded as
                // reported below.
                if (stMessage != null)
                {
                    bool addMessage = true;
                    // Suppression is checked only when both type and member name are known;
                    // otherwise the message is always posted. Example: a field marked
                    // DefaultSerialization("Foo") and StorageIgnoreDataSkipped makes
                    // ReportDataSkipped(type, "Foo") post nothing while still recording the GUID
                    // and setting the warning flag.
                    if (type != null && !string.IsNullOrEmpty(stSerializableValueName))
                    {
                        addMessage = !HasStorageIgnoreDataSkipped(type, stSerializableValueName);
                    }
                    if (addMessage)
                    {
                        var archiveReporterMessage = new ArchiveReporterMessage(_nCurrentProjectHandle, _currentObjectGuid, stMessage, Severity.Warning);
                        APEnvironment.MessageStorage.AddMessage(ArchiveReporterMessageCategory.Singleton, archiveReporterMessage);
                    }
                }
                _lossOfDataAlreadyReported[_currentObjectGuid] = null;
            }
            _bWarning = true;
        }

        /// <summary>
        /// Searches instance fields first, public and non-public; if a field matches, its answer is
        /// final and properties are not searched.
        /// </summary>
        private static bool HasStorageIgnoreDataSkipped(Type type, string stSerializableValueName)
        {
            MemberInfo memberInfo = null;
            MemberInfo[] members = type.GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            memberInfo = GetMemberWithMatchingSerializableValueName(members, stSerializableValueName);
            if (memberInfo != null)
            {
                return HasStorageIgnoreDataSkippedAttribute(memberInfo);
            }
            members = type.GetProperties(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            memberInfo = GetMemberWithMatchingSerializableValueName(members, stSerializableValueName);
            return memberInfo != null && HasStorageIgnoreDataSkippedAttribute(memberInfo);
        }

        /// <summary>
        /// Returns the first member, in array order, whose DefaultSerializationAttribute has a
        /// first constructor argument equal to the given name by ordinal comparison; a null or
        /// empty array yields null.
        /// </summary>
        private static MemberInfo GetMemberWithMatchingSerializableValueName(MemberInfo[] memberInfos, string stSerializableValueName)
        {
            if (memberInfos == null || memberInfos.Length == 0)
            {
                return null;
            }
            foreach (MemberInfo memberInfo in memberInfos)
            {
                // Reads attribute metadata through CustomAttributes instead of creating attribute
                // instances.
                var defaultSerializationAttributeData = memberInfo.CustomAttributes?.FirstOrDefault(cad => cad.AttributeType == typeof (DefaultSerializationAttribute));
                if (defaultSerializationAttributeData != null)
                {
                    string stSerializableValueNameTmp = defaultSerializationAttributeData.ConstructorArguments[0].Value as string;
                    if (stSerializableValueNameTmp != null && stSerializableValueNameTmp == stSerializableValueName)
                    {
                        return memberInfo;
                    }
                }
            }
            return null;
        }

        private static bool HasStorageIgnoreDataSkippedAttribute(MemberInfo memberInfo)
        {
            var customAttributes = memberInfo.CustomAttributes;
            if (customAttributes == null)
            {
                return false;
            }
            // Only the attribute type's presence counts; any arguments it carries are ignored.
            return customAttributes.Any(cad => cad.AttributeType == typeof (ELREVIA.Objects.Attributes.StorageIgnoreDataSkippedAttribute));
        }
    }
}
