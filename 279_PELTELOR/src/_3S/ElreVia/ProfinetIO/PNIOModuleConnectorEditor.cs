using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Config;
using _3S.ElreVia.ProfinetIO.ConfigControls;

namespace _3S.ElreVia.ProfinetIO
{
	/// <summary>
	/// Editor for an IO device module; it has a single parameters page.
	/// </summary>
	class PNIOModuleConnectorEditor : PNIOMasterConfigConnectorEditorBase, IConnectorEditor, IDisposable
	{
		private readonly PNIOModuleParametersPage _configPage;

		private readonly IEditorPage[] _pages;
		public IEditorPage[] Pages { get { return _pages; } }

		private bool _bInit = false;

		public PNIOModuleConnectorEditor(IConnector moduleCon)
		{
			Init(moduleCon); // get mandatory data for derived *msExtended classes

			// Create pages
			_configPage = new PNIOModuleParametersPage();
			_pages = new IEditorPage[] 
				 {_configPage};

			GsdmlBuffer.AddEditor(this);
		}

		public void Dispose()
		{
			GsdmlBuffer.RemoveEditor(this);
		}

		#region IConnectorEditor Members

		/// <summary>
		/// Inform the editor that it has to reload the visible data.
		/// </summary>
		public void Reload()
		{
			// This editor never sets _reload, so SaveData calls made during this reload do go
			// through.
			try
			{
				if (!_bInit)
				{
					_configPage.register(this);
					_configPage.Disposed += (a, b) =>
											{ _configPage.unregister(this); };
					_bInit = true;
				}

				//Device Visibility
				GetHiddenParams();

				_configPage.Reload();
			}
			catch (Exception e)
			{
				APEnvironment.MessageService.Error(e.ToString(), "Exception");
			}
		}

		/// <summary>
		/// Save the visible data to the meta object.
		/// </summary>
		/// <param name="bCommit">If true the data will be committed.</param>
		public void Save(bool bCommit)
		{
			//save to metaobj
			if (bCommit)
			{
				try
				{
					_configPage.Save(bCommit);
				}
				catch (Exception e)
				{
					APEnvironment.MessageService.Error(e.ToString(), "Exception");
				}
			}
		}
		#endregion
	}
}
