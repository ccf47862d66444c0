/*
 * Connector editor for a single slice that owns one IoSliceParameterEditor page and passes the
 * frame's lifecycle on to it. Setting the editor frame tells each page that implements
 * IMyEditorPage whether the frame was assigned or released, and Reload and Save are passed on to
 * those same pages. The parameter filter is kept so GetParameterFilter can hand it back, and the
 * generic editor stays visible.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;


namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules
{
	public class SliceConnectorEditor : IConnectorEditor
	{
		private IConnectorEditorFrame _edFrame;
		private int _iConnId;
		private HideParameterDelegate _paramFilter;
		private IEditorPage[] _pages;

		// Begin - constructor
		public SliceConnectorEditor(IDeviceObject deviceObject, IConnector connector,
			HideParameterDelegate paramFilter)
		{
			_paramFilter = paramFilter;
			// The page is built with a reference to this editor; the page array is created once
			// here and never replaced.
			_pages = new IEditorPage[] { new IoSliceParameterEditor(this) };
		}
		// End - constructor

		#region IConnectorEditor Members

		public IConnectorEditorFrame ConnectorEditorFrame
		{
			get
			{
				return _edFrame;
			}
			set
			{
				_edFrame = value;
				if (value != null)
				{
					foreach (IEditorPage edPage in _pages)
					{
						if (edPage is IMyEditorPage)
						{
							((IMyEditorPage)edPage).ConnectorEditorFrameAssigned();
						}
					}
				}
				else
				{
					foreach (IEditorPage edPage in _pages)
					{
						if (edPage is IMyEditorPage)
						{
							((IMyEditorPage)edPage).ConnectorEditorFrameReleased();
						}
					}
				}

			}
		}

		public int ConnectorId
		{
			get
			{
				return _iConnId;
			}
			set
			{
				_iConnId = value;
			}
		}

		public HideParameterDelegate GetParameterFilter()
		{
			return _paramFilter;
		}

		public bool HideGenericEditor
		{
			get
			{
				return false;
			}
		}

		public IEditorPage[] Pages
		{
			get
			{
				return _pages;
			}
		}

		public void Reload()
		{
			foreach (IEditorPage edPage in _pages)
			{
				if (edPage is IMyEditorPage)
				{
					((IMyEditorPage)edPage).Reload();
				}
			}
		}

		public void Save(bool bCommit)
		{
			foreach (IEditorPage edPage in _pages)
			{
				if (edPage is IMyEditorPage)
				{
					((IMyEditorPage)edPage).Save(bCommit);
				}
			}
		}
		#endregion
	}
}
