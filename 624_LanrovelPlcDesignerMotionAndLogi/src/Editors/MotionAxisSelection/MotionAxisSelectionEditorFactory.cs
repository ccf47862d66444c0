using System;
using System.Diagnostics.CodeAnalysis;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.MotionNode;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Properties;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.CompilerInterface;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Editors.MotionAxisSelection
{
	/// <summary>
	/// Represents the factory used to create device connector editors for the motion axis selection
	/// </summary>
	[TypeGuid("{B4E1E9BA-5366-47B9-AC29-261B3676E91C}")]
	public class MotionAxisSelectionEditorFactory : IConnectorEditorFactory
	{
		/// <summary>
		/// Module type of the axis connector
		/// </summary>
		private const int AXIS_CONNECTOR_MODULE_TYPE = 33110;

		/// <summary>
		/// A score of 100 claims the connector; -1 leaves it to other factories.
		/// </summary>
		public int GetMatch(IDeviceObject deviceObject, IConnector connector)
		{
			// Both the connector module type and device type 4096 must match, so the same module
			// type on another device gets no editor.
			if (connector.ModuleType == AXIS_CONNECTOR_MODULE_TYPE && deviceObject.DeviceIdentification.Type == 4096)
			{
				return 100;
			}
			return -1;
		}

		/// <summary>
		/// Creates the connector editor for the motion axis selection
		/// </summary>
		/// <param name="deviceObject">Device object</param>
		/// <param name="connector">Connector object</param>
		/// <param name="paramFilter">Parameter filter</param>
		/// <returns>The connector editor</returns>
		public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
		{
			// A new editor, with its own page, is made for every connector.
			return new MotionAxisSelectionOverviewEditorTabPageConnectorEditor(deviceObject, connector, paramFilter);
		}

		/// <summary>
		/// Represents the connector editor for the motion axis selection
		/// </summary>
		public class MotionAxisSelectionOverviewEditorTabPageConnectorEditor : IConnectorEditor
		{
			/// <summary>
			/// The connector editor frame
			/// </summary>
			IConnectorEditorFrame _edFrame;

			/// <summary>
			/// Connector id
			/// </summary>
			int _iConnId;

			/// <summary>
			/// Parameter filter
			/// </summary>
			HideParameterDelegate _paramFilter;

			/// <summary>
			/// Collection of editor pages. 
			/// </summary>
			IEditorPage[] _pages;

			/// <summary>
			/// Initializes a new instance of the 'MotionAxisSelectionOverviewEditorTabPageConnectorEditor' class.
			/// </summary>
			/// <param name="deviceObject">Device object</param>
			/// <param name="connector">Connector object</param>
			/// <param name="paramFilter">Parameter filter</param>
			public MotionAxisSelectionOverviewEditorTabPageConnectorEditor(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
			{
				_paramFilter = paramFilter;
				// The page is built before any frame exists; it is told about the frame later
				// through ConnectorEditorFrameAssigned.
				var cEditor = new MotionAxisSelectionOverviewEditor(this, connector);
				// The frame setter assumes exactly one page of type
				// MotionAxisSelectionOverviewEditor at index 0.
				_pages = new IEditorPage[] { cEditor };
			}

			#region IConnectorEditor Interface

			/// <summary>
			/// Returns the related 'IConnectorEditorFrame'.
			/// </summary>
			/// <returns></returns>
			public IConnectorEditorFrame ConnectorEditorFrame
			{
				get
				{
					return _edFrame;
				}
				set
				{
					// Stored before the page is told, so the page can already read this frame when
					// handling the call.
					_edFrame = value;

					if (_edFrame != null)
					{
						MotionAxisSelectionOverviewEditor ctrl = (MotionAxisSelectionOverviewEditor)_pages[0];
						ctrl.ConnectorEditorFrameAssigned();
					}
					else
					{
						MotionAxisSelectionOverviewEditor ctrl = (MotionAxisSelectionOverviewEditor)_pages[0];
						// Setting null tells the page its frame is gone, so the page can release
						// what it holds.
						ctrl.ConnectorEditorFrameReleased();
					}
				}
			}

			/// <summary>
			/// Gets or sets related connector_id.
			/// </summary>
			public int ConnectorId
			{
				get { return _iConnId; }
				set { _iConnId = value; }
			}

			/// <summary>
			/// Gets paramenter filter.
			/// </summary>
			/// <returns></returns>
			public HideParameterDelegate GetParameterFilter()
			{
				return _paramFilter;
			}

			/// <summary>
			/// Gets attribute indicates whether the custom UI should be vising with generic UI or not.
			/// </summary>
			public bool HideGenericEditor
			{
				// False, so the generic parameter editor stays visible next to this page.
				get { return false; }
			}

			/// <summary>
			/// Returns the list of 'IEditorPage'
			/// </summary>
			public IEditorPage[] Pages
			{
				get { return _pages; }
			}

			#endregion IConnectorEditor Interface

			#region IBaseDeviceEditor Interface

			/// <summary>
			/// Reloads the connector editor. 
			/// </summary>
			public void Reload()
			{

			}

			/// <summary>
			/// Saves the connector editor.
			/// </summary>
			/// <param name="bCommit"></param>
			public void Save(bool bCommit)
			{

			}

			#endregion
		}
	}

}
