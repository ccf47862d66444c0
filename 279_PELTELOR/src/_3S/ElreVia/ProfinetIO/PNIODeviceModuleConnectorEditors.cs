using System;

using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor.Util;

namespace _3S.ElreVia.ProfinetIO
{
	/// <summary>
	/// Editor for the module connector (module type 87) of a controller that is itself an IO device: one page with the
	/// module's ident and slot numbers, read from the connector (PNIOModuleInfoControl). Written from
	/// DevicePNIOEditorFactory, which creates it without a connector: the page reads it through the editor frame.
	/// </summary>
	class PNIODeviceModuleConnectorEditor : AbstractDeviceEditor
	{
		private readonly PNIOModuleInfoControl _infoPage = new PNIOModuleInfoControl();
		private readonly IEditorPage[] _pages;
		private bool _bInit;

		public PNIODeviceModuleConnectorEditor()
		{
			_pages = new IEditorPage[] { _infoPage };
		}

		public override IEditorPage[] Pages { get { return _pages; } }

		public override void Reload()
		{
			if (!_bInit)
			{
				_infoPage.register(this);
				_bInit = true;
			}
			_infoPage.Reload();
		}

		/// <summary>The page only shows the module's numbers: there is nothing to write back.</summary>
		public override void Save(bool bCommit)
		{
		}
	}

	/// <summary>
	/// Editor for the submodule connector (module type 86) of a controller that is itself an IO device: the submodule
	/// has no page of its own (its IO channels are on the device editor's generic pages).
	/// </summary>
	class PNIODeviceSubmoduleConnectorEditor : AbstractDeviceEditor
	{
		private static readonly IEditorPage[] NoPages = new IEditorPage[0];

		public override IEditorPage[] Pages { get { return NoPages; } }

		public override void Reload()
		{
		}

		public override void Save(bool bCommit)
		{
		}
	}
}
