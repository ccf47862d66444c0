using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Config;

namespace _3S.ElreVia.ProfinetIO
{
	/// <summary>
	/// Editor for the controller connector; the pages it shows depend on whether redundancy is
	/// active and whether the connector allows the topology page.
	/// </summary>
	class PNIOMasterConnectorEditor : PNIOMasterConfigConnectorEditorBase
	, IConnectorEditor, IBaseDeviceEditor2
	{
		private readonly ControllerConfigControl identificationPage;
		private readonly ConfigControls.TopologyConfigControl topoConfigPage;
		private readonly RedundancyConfigControl redundancyPage;
		private readonly OverviewControl overviewPage;
		private readonly MRPConfigControl mrpConfigPage;

		private readonly IEditorPage[] _pages;
		private bool _bInit = false;
		private readonly bool _showTopologyEditor = false;

		public PNIOMasterConnectorEditor(IConnector masterCon)
		{
			// Must run first, because the redundancy lookup below needs the project handle and
			// object GUID that Init sets.
			Init(masterCon); // get mandatory data for derived *msExtended classes

			// Create pages
			identificationPage = new ControllerConfigControl();
			overviewPage = new OverviewControl();
			mrpConfigPage = new MRPConfigControl();

			Guid target = ConfigManager.GetPLCGuid(projectHandle, objectGuid);
			Guid pAppGuid = ConfigManager.GetAppGuid(projectHandle, target);
			bool bRedundChecked = ConfigManager.CheckRedundancyConfig(projectHandle, pAppGuid);

			PNIOConfig config = GetPNConfig();
			// Brings the stored redundancy flag in line with what the application's redundancy
			// configuration says, and writes it only when the two differ.
			if (config.IsPlcRedundancyActive != bRedundChecked)
			{
				config.IsPlcRedundancyActive = bRedundChecked;
			}
			if (bRedundChecked)
			{
				redundancyPage = new RedundancyConfigControl();
			}

			// check if topology editor page should be generated in client connector implementation
			IConnector6 connector = masterCon as IConnector6;
			// A connector that is not an IConnector6, or that lists no allowed pages, never gets
			// the topology page.
			if (connector != null && connector.AllowedPages != null && connector.AllowedPages.Length > 0)
			{
				List<string> list = new List<string>(connector.AllowedPages);
				_showTopologyEditor = list.Contains("PNIOTopologyConfig");
			}
			if (_showTopologyEditor)
			{
				topoConfigPage = new ConfigControls.TopologyConfigControl();
				// The MRP page is already created above, so this creates a second instance and the
				// first one is dropped.
				mrpConfigPage = new MRPConfigControl();
				if (bRedundChecked)
				{
					_pages = new IEditorPage[] { identificationPage, redundancyPage, overviewPage, mrpConfigPage, topoConfigPage };
				}
				else
				{
					_pages = new IEditorPage[] { identificationPage, overviewPage, mrpConfigPage, topoConfigPage };
				}
			}
			else
			{
				if (bRedundChecked)
				{
					_pages = new IEditorPage[] { identificationPage, redundancyPage, overviewPage };
				}
				else
				{
					_pages = new IEditorPage[] { identificationPage, overviewPage };
				}
			}
		}

		// Add an optional implementation for INotifyParameterChange
		public override HideParameterDelegate GetParameterFilter() { return null; }

		#region IConnectorEditor Members

		/// <summary>
		/// Returns the available configuration pages for this device/module.
		/// </summary>
		public IEditorPage[] Pages { get { return _pages; } }

		/// <summary>
		/// Inform the editor that it has to reload the visible data.
		/// </summary>
		public void Reload()
		{
			// While this flag is set, SaveData does nothing, so changes the pages make while
			// loading are not written back.
			_reload = true;
			try
			{
				// Pages are registered only once; the Disposed handlers unregister the editor when
				// a page goes away, so a later Reload does not register again.
				if (!_bInit)
				{
					identificationPage.register(this);
					identificationPage.Disposed += (a, b) =>
					{ identificationPage.unregister(this); };
					overviewPage.register(this);
					overviewPage.Disposed += (a, b) =>
					{ overviewPage.unregister(this); };
					if (topoConfigPage != null)
					{
						topoConfigPage.register(this);
						topoConfigPage.Disposed += (a, b) =>
						{ topoConfigPage.unregister(this); };
					}
					if (mrpConfigPage != null)
					{
						mrpConfigPage.register(this);
						mrpConfigPage.Disposed += (a, b) =>
						{ mrpConfigPage.unregister(this); };
					}
					if (redundancyPage != null)
					{
						redundancyPage.register(this);
						redundancyPage.Disposed += (a, b) =>
						{ redundancyPage.unregister(this); };
					}
					_bInit = true;
				}

				// Windows Forms GUI logic for the edit of parameter

				identificationPage.Reload();
				overviewPage.Reload();
				if (topoConfigPage != null)
				{
					topoConfigPage.Reload();
				}
				if (mrpConfigPage != null)
				{
					mrpConfigPage.Reload();
				}
				if (redundancyPage != null)
				{
					redundancyPage.Reload();
				}
			}
			catch (Exception e)
			{
				APEnvironment.MessageService.Error(e.ToString(), "Exception");
			}
			finally
			{
				_reload = false;
			}
		}

		/// <summary>
		/// Save the visible data to the meta object.
		/// </summary>
		/// <param name="bCommit">If true the data will be committed.</param>
		public void Save(bool bCommit)
		{
			//save to metaobj
			if(bCommit)
			{
				try
				{
					// The overview page is never saved; only the pages listed here write data.
					identificationPage.Save(bCommit);
					if (topoConfigPage != null)
					{
						topoConfigPage.Save(bCommit);
					}
					if (mrpConfigPage != null)
					{
						mrpConfigPage.Save(bCommit);
					}
					if (redundancyPage != null)
					{
						redundancyPage.Save(bCommit);
					}
				}
				catch(Exception e)
				{
					APEnvironment.MessageService.Error(e.ToString(), "Exception");
				}
			}
		}

		/// <summary>
		/// Select the appropriate configuration page for the position.
		/// </summary>
		/// <param name="lPosition">registered platform object for navigation</param>
		/// <param name="nOffset">Offset</param>
		/// <param name="nLength">Length</param>
		/// <returns></returns>
		public IEditorPage Select(long lPosition, int nOffset, int nLength)
		{
			// Position 0 always goes to the identification page; the topology and overview pages
			// are never returned from here.
			if(lPosition == 0 // editable obj
				|| identificationPage.TrySelect(lPosition, nLength))
			{
				return identificationPage;
			}

			if (mrpConfigPage != null && mrpConfigPage.TrySelect(lPosition, nLength))
			{
				return mrpConfigPage;
			}

			if (redundancyPage != null && redundancyPage.TrySelect(lPosition, nLength))
			{
				return redundancyPage;
			}
			return null;
		}

		/// <summary>
		/// Orders two positions to handle the order in the resulting structured view.
		/// </summary>
		/// <param name="nPosition1">Position 1</param>
		/// <param name="nOffset1">Optional offset in position 1</param>
		/// <param name="nPosition2">Position 2</param>
		/// <param name="nOffset2">Optional offset in position 2</param>
		/// <returns>Positive value if position 1 comes before position 2, otherwise 0 or a negative value.</returns>
		public int ComparePositions(long nPosition1
			, int nOffset1
			, long nPosition2
			, int nOffset2)
		{
			return 0;
		}

		#endregion
	}
}
