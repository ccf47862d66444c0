/*
 * Finds the communication editor page in the editor view that is currently in front, and renames a
 * device node through an online service. GetComPage and GetSimpleComPage follow Engine.Frame,
 * EditorViewInFront, the editor frame and its active page, and accept the page only if its
 * identifier is "CommunicationPage". GetSimpleComPage also falls back to a view whose control
 * holds a single SimpleComPage. Both swallow exceptions and return null when nothing matches.
 * ChangeNodeName checks the target's runtime version, writes the new name as UTF-16 in the
 * target's byte order and reads a status code back.
 */
namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    using System;
    using System.Text;
    using System.Windows.Forms;
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Core.TargetSettings;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.DeviceEditor;
    using PELTELOR.ElreVia.Core.Views;

    internal static class CommPageHelper
    {
        /// <summary>
        /// Targets whose runtime version is below this make ChangeNodeName return false without
        /// sending a request.
        /// </summary>
        internal static readonly Version CHANGE_NODENAME_MINIMUM_REQUIRED_VERSION = new Version(3, 5, 12, 0);

        internal const ushort PORT_TCP_GATEWAY = 11743;

        internal static CommunicationPage GetComPage()
        {
            CommunicationPage retVal = null;
            try
            {
                if (APEnvironment.Engine.Frame != null)
                {
                    IEditorView activeEditorView = APEnvironment.Engine.Frame.EditorViewInFront;
                    if (activeEditorView != null)
                    {
                        if (activeEditorView.Editor is IEditorFrameBase editorFrame)
                        {

                            IEditorPage editorPage = editorFrame.GetActiveEditorPage();
                            // The identifier is checked before the as-cast, so a page with this
                            // identifier but another type yields null.
                            if (editorPage is IEditorPageAppearance2 appearance &&
                                appearance.PageIdentifier == "CommunicationPage")
                            {
                                retVal = editorPage as CommunicationPage;
                            }
                        }
                    }
                }
            }
            catch { }

            return retVal;
        }
        internal static SimpleComPage GetSimpleComPage()
        {
            SimpleComPage retVal = null;
            IEditorView activeEditorView = null;
            try
            {
                if (APEnvironment.Engine.Frame != null)
                {
                    activeEditorView = APEnvironment.Engine.Frame.EditorViewInFront;
                    if (activeEditorView != null)
                    {
                        if (activeEditorView.Editor is IEditorFrameBase editorFrame)
                        {

                            IEditorPage editorPage = editorFrame.GetActiveEditorPage();
                            if (editorPage is IEditorPageAppearance2 appearance &&
                                appearance.PageIdentifier == "CommunicationPage")
                            {
                                retVal = editorPage as SimpleComPage;
                            }
                            else
                            {
                                // Reached when the active page is not the communication page, so
                                // the view's control tree is searched instead.
                                retVal = GetSimpleComPageFromEditor(editorView: activeEditorView);
                            }
                        }
                    }
                }
            }
            catch
            {
                // If the exception came before activeEditorView was assigned, it is still null and
                // the helper returns null.
                retVal = GetSimpleComPageFromEditor(editorView: activeEditorView);
            }

            return retVal;
        }
        private static SimpleComPage GetSimpleComPageFromEditor(IEditorView editorView)
        {
            // A page is accepted only when the view's control has exactly one child and that child
            // is a SimpleComPage.
            if (editorView != null && editorView.Control != null && editorView.Control.Controls != null && editorView.Control.Controls.Count == 1 && editorView.Control.Controls[0] is SimpleComPage)
            {
                return editorView.Control.Controls[0] as SimpleComPage;
            }
            return null;
        }
		internal static bool ChangeNodeName(IOnlineDevice onlineDev, IDeviceObject devObj, string newName, out ushort result)
		{
			// result starts at 1, so any exit before a status tag is read reports a nonzero code.
			result = 1;
			bool blResult = false;
			try
			{
				if (devObj == null)
					return false;
				ITargetSettings tset = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devObj.DeviceIdentification);
				if (tset == null)
					return false;
				// A malformed version string makes the Version constructor throw; the catch below
				// turns that into false.
				if (new Version(LocalTargetSettings.RuntimeVersion.GetStringValue(tset)) < CHANGE_NODENAME_MINIMUM_REQUIRED_VERSION)
					return false;
				ITaggedServiceWriter writer = onlineDev.CreateService(1L, 9);
				IComplexNodeWriter2 iCnW = writer as IComplexNodeWriter2;
				if (iCnW != null)
				{
					IDataNodeWriter iDnW = iCnW.AddDataTag(88, ContentAlignment.Align40);
					// The name is encoded in the target's byte order: UTF-16 little-endian for
					// LSB-first and big-endian for MSB-first. Any other order returns false
					// without executing the service.
					switch (iCnW.ByteOrder)
					{
						case TargetByteOrder.LeastSignificantByteFirst:
							iDnW.Write(newName, Encoding.Unicode);
							break;
						case TargetByteOrder.MostSignificantByteFirst:
							iDnW.Write(newName, Encoding.BigEndianUnicode);
							break;
						default:
							return false;
					}
					// Pads the tag with zero bytes up to its alignment.
					iDnW.AlignWithFillByte(0);
					// Status comes from reply tags with id 1; if several arrive, the last one
					// wins.
					foreach (IServiceTagReader reader2 in onlineDev.ExecuteService(writer))
					{
						if (reader2.TagId == 1)
						{
							result = reader2.ReadUShort();
						}
					}
					// Success means a status of exactly 0. If the writer is not an
					// IComplexNodeWriter2, blResult stays false.
					blResult = result == 0;
				}
			}
			catch
			{
			}
			return blResult;
		}
	}
}
