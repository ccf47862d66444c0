/*
 * Connector editor for a free encoder connector that owns a single FreeEncoderEditor page and
 * keeps the generic editor visible. Setting the frame tells each page that implements
 * IMyEditorPage whether it was assigned or released, and Reload and Save are passed on to those
 * pages; pages of other types receive none of these calls.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;



namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules
{
	public class SliceFreeEncoderEditor : IConnectorEditor
	{
		private IConnectorEditorFrame _edFrame;
		private int _iConnId;
		private HideParameterDelegate _paramFilter;
		private IEditorPage[] _pages;


		// Begin - constructor
		public SliceFreeEncoderEditor(IDeviceObject deviceObject, IConnector connector,
			HideParameterDelegate paramFilter)
		{
			_paramFilter = paramFilter;
			// The page is built with a reference to this editor; the deviceObject and connector
			// arguments are not stored.
			_pages = new IEditorPage[] { new FreeEncoderEditor(this) };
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

		/// <summary>
		/// Returns the filter given at construction unchanged, which is null if the caller passed
		/// null.
		/// </summary>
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
