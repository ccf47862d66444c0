/*
 * Edits an EL6224 connector through one settings page. Reload creates the page, hands it this
 * editor, the frame and the connector id, and then loads it. Pages and Save both use that page, so
 * both rely on Reload having run first.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;


using PELTELOR.ElreVia.DeviceObject;

using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.DeviceEditor;

using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.Ethercat.EL6224
{
	internal class EL6224ConnectorEditor : EthercatBaseEditor
    {
        private EL6224SettingsPage _page;

		public override IEditorPage[] Pages
        {
            get { return new IEditorPage[] { _page }; }
        }

        public override void Reload()
        {
			try
			{
				_page = new EL6224SettingsPage
					{
						Editor = this,
						ConnectorEditorFrame = ConnectorEditorFrame,
						ConnectorId = ConnectorId
					};
				_page.Reload();
			}
			catch (Exception e)
			{
				// A failure is shown as an error message instead of being thrown to the caller.
				APEnvironment.MessageService.Error( e.ToString(), "EL6224ReloadException" );
			}

		}

		public override void Save(bool bCommit)
        {
			_page.Save(bCommit);
        }
	}
}
