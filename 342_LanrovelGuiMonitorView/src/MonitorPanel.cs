/*
 * Builds up to eight value slots from the monitor parameters a device has, lays them side by side
 * across the panel, and keeps them subscribed to the parameter manager while communication runs.
 * Initialize supplies the slots and the manager that StartCommunication and StopCommunication use.
 * Each slot keeps its parameter in Tag, and Notify matches incoming results against Tag by
 * reference. Disposing the panel ends a running subscription.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.MonitorWindowManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.MonitorView
{
	/// <summary>
	/// The monitor slots of one fixed device, as the global monitor view shows them for each of
	/// several selected devices: the device's monitor parameters, with the values the parameter
	/// manager sends while communication runs.
	/// </summary>
	public class MonitorPanel : UserControl, IParameterSubscriber
	{
		private const int MaxMonitorWindows = 8;
		private readonly List<ParameterTextView> parameterViews = new List<ParameterTextView>();
		private IParameterManager parameterManager;
		private bool communicating;

		public void Initialize(IDevice device)
		{
			parameterManager = SystemManager.GetService<IParameterManager>();
			// Null entries are dropped before the limit applies, so eight non-null parameters
			// still fill every slot; any further parameters get no slot.
			foreach (IParameter parameter in SystemManager.GetService<IMonitorWindowManager>().GetMonitorParameters(device).Where(parameter => parameter != null).Take(MaxMonitorWindows))
			{
				ParameterTextView view = new ParameterTextView
				{
					Headline = parameter.DisplayName,
					ToolTipText = parameter.FullName,
					Unit = parameter.Unit,
					Text = "",
					BackColor = Color.White,
					Tag = parameter
				};
				parameterViews.Add(view);
				Controls.Add(view);
			}

			LayoutView();
		}

		public void StartCommunication()
		{
			// A second start, or a panel with no slots, subscribes nothing.
			if (communicating || parameterViews.Count == 0) return;
			communicating = true;
			// Distinct passes each parameter to the manager once even if two slots show it; Notify
			// still updates every slot that matches.
			parameterManager.Subscribe(this, parameterViews.Select(view => (IParameter)view.Tag).Distinct().ToList());
		}

		public void StopCommunication()
		{
			if (!communicating) return;
			communicating = false;
			parameterManager.Unsubscribe(this);
		}

		public void Notify(IParameterResult parameterResult)
		{
			foreach (ParameterTextView view in parameterViews.Where(view => view.Tag == parameterResult.Parameter))
			{
				// Error takes precedence over the data source; otherwise only an Online source
				// shows as Online, and every other source shows as Offline.
				view.DisplayMode = parameterResult.HasError ? DisplayMode.Error : parameterResult.DataSource == ParameterValueDataSource.Online ? DisplayMode.Online : DisplayMode.Offline;
				// On error the last shown text stays and only its color turns red.
				if (!parameterResult.HasError)
				{
					// A result without a value shows a null placeholder text rather than leaving
					// the slot empty.
					view.TextChanged(parameterResult.ParameterValue != null ? parameterResult.ParameterValue.ValueText : "<null>");
				}
			}
		}

		protected override void OnSizeChanged(System.EventArgs e)
		{
			base.OnSizeChanged(e);
			LayoutView();
		}

		private void LayoutView()
		{
			// The slots share the width; the first one takes the remainder.
			if (parameterViews.Count == 0) return;
			// Example: a width of 100 with 3 slots gives width 33; the first slot gets 100 - 66 =
			// 34, then 33 and 33, so the slots cover exactly 100 pixels.
			int width = Width / parameterViews.Count;
			int left = 0;
			for (int i = 0; i < parameterViews.Count; i++)
			{
				int slotWidth = i == 0 ? Width - (width * (parameterViews.Count - 1)) : width;
				parameterViews[i].SetBounds(left, 0, slotWidth, Height);
				left += slotWidth;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Unsubscribing here stops the manager from calling Notify on a disposed panel.
				StopCommunication();
			}

			base.Dispose(disposing);
		}
	}
}
