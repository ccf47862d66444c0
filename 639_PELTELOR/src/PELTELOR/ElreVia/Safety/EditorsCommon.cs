// Written from its callers: what the safety editors (application, GVL, POU, NVL, logical I/O) share: the edit
// command guids they answer, the pin label's colour, the internal-error exit, the table diff and the clipboard.
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using _3S.ElreVia.ProjectCompare;
using _3S.ElreVia.SafetyEditor;

namespace PELTELOR.ElreVia.Safety
{
    internal static class EditorsCommon
    {
        internal static readonly Guid GUID_EDITUNDO = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
        internal static readonly Guid GUID_EDITREDO = new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");
        internal static readonly Guid GUID_EDITCUT = new Guid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}");
        internal static readonly Guid GUID_EDITCOPY = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
        internal static readonly Guid GUID_EDITPASTE = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");
        internal static readonly Guid GUID_EDITDELETE = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
        internal static readonly Guid GUID_EDITSELECTALL = new Guid("{1C36CA5E-E26D-4edc-9AB7-C7D87690C328}");

        /// <summary>Commits the safety application above the object again, so that the project tree redraws its
        /// node (its pin state follows the object's change).</summary>
        internal static void TriggerParentApplicationProjectTreeUpdate(IObject obj)
        {
            SafetyApplicationObject appObj = obj as SafetyApplicationObject ?? ObjectsCommon.FindParentSafetyAppObject(obj);
            if (appObj == null || appObj.MetaObject == null)
                return;
            IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToModify(appObj.MetaObject.ProjectHandle, appObj.MetaObject.ObjectGuid);
            APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
        }

        /// <summary>The pin label reads "in work" in the warning colour, a pinned state in the okay colour.</summary>
        internal static void AdaptPinInfoColor(Label labelPinInfo)
        {
            SafetyColors colors = APEnvironment.SafetyColors.Colors;
            labelPinInfo.ForeColor = labelPinInfo.Text == StringsSafety.InWork ? colors.SafetyColorWarning : colors.SafetyColorOkay;
        }

        /// <summary>An object whose pin information cannot be read: the error is shown, and where the editor is
        /// loading, thrown so that it closes.</summary>
        internal static void ShowInternalErrorAndCloseEditor(string stObjectName, bool bThrowException)
        {
            string stMessage = StringsSafety.InternalErrorInPinningCode + " (" + stObjectName + ")";
            if (bThrowException)
                throw new SafetyException(stMessage);
            APEnvironment.Engine.MessageService.Error(stMessage);
        }

        /// <summary>Aligns the two table contents row by row, as the host's diff engine does.</summary>
        internal static IDiffItem[] DetermineDiff(object[] leftEntries, object[] rightEntries, IDiffComparer comparer)
        {
            return APEnvironment.CreateDiffEngine().Compare(leftEntries, rightEntries, comparer, false, false, false, false);
        }

        /// <summary>Reads back an object that an editor's copy put on the clipboard as an archive under the format.</summary>
        internal static object GetObjectFromClipboard(string stFormat)
        {
            byte[] abContent = Clipboard.GetData(stFormat) as byte[];
            if (abContent == null)
                return null;
            IArchiveReader reader = APEnvironment.CreateArchiveReaderObject();
            using (MemoryStream stream = new MemoryStream(abContent))
            {
                reader.Initialize(stream);
                return reader.Load();
            }
        }
    }
}
