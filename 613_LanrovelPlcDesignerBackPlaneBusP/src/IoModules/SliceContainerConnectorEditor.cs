/*
 * Connector editor for a slice container, built like the single-slice editor but with one
 * IoSliceContainerEditor page and with the generic editor hidden. Assigning or clearing the frame
 * notifies each IMyEditorPage page, and Reload and Save reach those pages in array order.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;


namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules
{
	public class SliceContainerConnectorEditor : IConnectorEditor
	{
		private IConnectorEditorFrame _edFrame;
		private int _iConnId;
		private HideParameterDelegate _paramFilter;
		private IEditorPage[] _pages;


		// Begin - constructor
		public SliceContainerConnectorEditor(IDeviceObject deviceObject, IConnector connector,
			HideParameterDelegate paramFilter)
		{
			_paramFilter = paramFilter;
			_pages = new IEditorPage[] { new IoSliceContainerEditor(this) };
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
				// A null frame means release: the pages get ConnectorEditorFrameReleased instead
				// of ConnectorEditorFrameAssigned.
				if (_edFrame != null)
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
				// Unlike the slice and free encoder editors, this one reports true, which asks the
				// host to hide its generic editor.
				return true;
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

		/// <summary>
		/// bCommit is passed unchanged to every page that implements IMyEditorPage.
		/// </summary>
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
