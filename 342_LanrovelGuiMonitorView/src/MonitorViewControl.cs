/*
 * A WinForms panel that shows up to eight value slots for the one device selected in the
 * navigator, and fills the unused slots with drop placeholders. Selection changes, monitor-window
 * update events and drag-and-drop rebuild or retarget the slots. Each rebuild stores the slot
 * parameters per device through the monitor window manager and then reconciles the parameter
 * subscription, so that Notify callbacks can write values into every matching slot. Layout splits
 * the width between normal and minimized slots, or gives all of it to one maximized slot, and a
 * resize reruns layout through a 500 ms timer.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Unity;
using Lanrovel.Engineering.Navigator.Contracts.Services;
using Lanrovel.Engineering.MonitorWindowManager.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using System;
using System.Text.RegularExpressions;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering;
using System.Drawing;
using Lanrovel.Engineering.MonitorWindowManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;

namespace Lanrovel.Gui.MonitorView
{
	/// <summary>
	/// Implements a monitor view.
	/// </summary>
	/// <seealso cref="UserControl" />
	public sealed class MonitorViewControl : UserControl, IParameterSubscriber
	{
		/// <summary>
		/// Slots in left-to-right layout order; each Tag holds the shown IParameter, or null for a
		/// placeholder.
		/// </summary>
		private readonly List<ParameterTextView> parameterViews = new List<ParameterTextView>();
		private const int MaxMonitorWindows = 8;
		/// <summary>
		/// Re-entrancy guard: reading Navigator inside UpdateView can inject services, and the
		/// Navigator setter calls UpdateView again.
		/// </summary>
		private bool isUpdating;
		private INavigator navigator;
		private IMonitorWindowManager monitorWindowManager;
		private IParameterManager parameterManager;
		private IConnectionManager connectionManager;
		/// <summary>
		/// Starts true, so nothing is subscribed until ResumeCommunication is called.
		/// </summary>
		private bool communicationSuspended = true;
		/// <summary>
		/// Limits the forced unsubscribe/resubscribe in UpdateParameterSubscription to once per
		/// control instance.
		/// </summary>
		private bool reSubscribed = false;
		/// <summary>
		/// Local record of what is subscribed with ParameterManager, used to compute the difference
		/// against the slots on each update.
		/// </summary>
		private readonly List<IParameter> subscribedParameters = new List<IParameter>();
		private IContainer components;
		private Timer RefreshDelayTimer;

		/// <summary>
		/// The navigator service.
		/// </summary>
		[Dependency]
		public INavigator Navigator
		{
			// Lazily asks SystemManager to inject dependencies the first time the value is still
			// null after system start.
			get
			{
				if (navigator == null && SystemManager.IsInitialized)
				{
					// Inject services
					SystemManager.InjectServices(this);
				}
				return navigator;
			}
			set
			{
				// Detaching from the previous navigator first keeps the handler from being
				// attached twice or staying on an old instance.
				if (navigator != null)
				{
					navigator.SelectionChanged -= Navigator_SelectionChanged;
				}
				navigator = value;
				if (navigator != null)
				{
					navigator.SelectionChanged += Navigator_SelectionChanged;
				}
				UpdateView();
			}
		}

		[Dependency]
		public IMonitorWindowManager MonitorWindowManager
		{
			get
			{
				if (monitorWindowManager == null && SystemManager.IsInitialized)
				{
					// Inject services
					SystemManager.InjectServices(this);
				}
				return monitorWindowManager;
			}
			set
			{
				monitorWindowManager = value;
			}
		}

		[Dependency]
		public IParameterManager ParameterManager
		{
			get
			{
				if (parameterManager == null && SystemManager.IsInitialized)
				{
					// Inject services
					SystemManager.InjectServices(this);
				}
				return parameterManager;
			}
			set
			{
				parameterManager = value;
			}
		}

		/// <summary>
		/// Initializes an instance of the MonitorViewControl class.
		/// </summary>
		public MonitorViewControl()
		{
			// Must run first so the refresh timer and the resize and drag handlers exist before
			// any view update.
			InitializeComponent();

			if (SystemManager.IsInitialized)
			{
				connectionManager = SystemManager.GetService<IConnectionManager>();
				connectionManager.ConnectionStateChanged += ConnectionManager_ConnectionStateChanged;
			}

			DisplayMode = DisplayMode.Offline;

			// Reading these properties may itself trigger service injection.
			if (Navigator != null && MonitorWindowManager != null)
			{
				UpdateView();
            }
            if (MonitorWindowManager != null)
                MonitorWindowManager.UpdateMonitorWindow += MonitorWindowManager_UpdateMonitorWindow;
        }

        private void MonitorWindowManager_UpdateMonitorWindow(object sender, UpdateMonitorEventArgs e)
        {
			// Drops every subscription before rebuilding from the event's parameter list;
			// UpdateView(e) then subscribes the new set.
			subscribedParameters.Clear();
			ParameterManager.Unsubscribe(this);
            UpdateView(e);
        }

        private void ConnectionManager_ConnectionStateChanged(object sender, DeviceEventArgs e)
		{
			IDevice selectedDevice = null;
			// Only a single selected element counts as the current device, matching UpdateView.
			if (Navigator.SelectedElements.Count == 1)
			{
				selectedDevice = Navigator.SelectedElements[0] as IDevice;
			}
			if (e.Device != selectedDevice)
			{
				return; // Ignore
			}

			ConnectionState state = connectionManager.GetConnectionState(selectedDevice);
			foreach (ParameterTextView pv in parameterViews)
			{
				// Only placeholders follow the connection state here; slots with a parameter get
				// their mode from Notify.
				if (pv.Tag is null) // if slot contains no assigned parameter
				{
					if (state == ConnectionState.Error)
					{
						pv.DisplayMode = DisplayMode.Error;
					}
					else if (state == ConnectionState.Online)
					{
						pv.DisplayMode = DisplayMode.Online;
					}
					else
					{
						pv.DisplayMode = DisplayMode.Offline;
					}
				}
			}
		}

		public void SuspendCommunication()
		{
			communicationSuspended = true;
			UpdateParameterSubscription();
		}

		public void ResumeCommunication()
		{
			communicationSuspended = false;
			UpdateParameterSubscription();
		}

		private void UpdateParameterSubscription()
		{
			// While suspended, every subscription is dropped and the local record emptied.
			if (communicationSuspended)
			{
				subscribedParameters.Clear();
				ParameterManager.Unsubscribe(this);
				return; // don't subscribe to messages
			}

			List<IParameter> parametersInView = GetParametersInView();

			// unsubscribe unused parameters
			List<IParameter> unusedParameters = subscribedParameters.Where(parameter => !parametersInView.Contains(parameter)).ToList();
			foreach (IParameter parameter in unusedParameters)
			{
				subscribedParameters.Remove(parameter);
			}
			// Skips the manager call when nothing became unused.
			if (unusedParameters.Count > 0)
			{
				ParameterManager.Unsubscribe(this, unusedParameters);
            }

            // subscribe to new parameters
            List<IParameter> newParameters = new List<IParameter>();
            // The filter is evaluated lazily against the growing subscribedParameters, so a
            // parameter shown in two slots is subscribed once: slots [A, A, B] with nothing
            // subscribed give newParameters [A, B].
            foreach (IParameter parameter in parametersInView.Where(parameter => !subscribedParameters.Contains(parameter)))
            {
                newParameters.Add(parameter);
                subscribedParameters.Add(parameter);
            }
            if (newParameters.Count > 0)
            {
                ParameterManager.Subscribe(this, newParameters);
            }
			else if (newParameters.Count == 0 && parametersInView.Count > 0 && DisplayMode == DisplayMode.Offline && !reSubscribed)
			{
                ParameterManager.Unsubscribe(this, parametersInView);
			    ParameterManager.Subscribe(this, parametersInView);
			    reSubscribed = true;
            }
        }

		private List<IParameter> GetParametersInView()
		{
			// OfType drops placeholders with a null Tag; duplicates stay in the list.
			return parameterViews
				.Select(ptv => ptv.Tag)
				.OfType<IParameter>()
				.ToList();
		}

		private DisplayMode DisplayMode { get; set; }

		/// <summary>
		/// Without an argument the slots come from the device's stored configuration, otherwise
		/// from the event's parameter list.
		/// </summary>
		private void UpdateView(UpdateMonitorEventArgs par = null)
		{
			if (isUpdating) return;
			isUpdating = true;
			try
			{
				// Stores the current slot assignments under their device before the slots are
				// discarded.
				StoreMonitorConfiguration();
				Controls.Clear();
				foreach (ParameterTextView textView in parameterViews)
				{
					textView.ReduceButtonClicked -= ReduceButtonClicked;
					textView.EnlargeButtonClicked -= EnlargeButtonClicked;
					textView.Dispose();
				}
				parameterViews.Clear();

				// Without services the control stays empty after clearing.
				if (Navigator == null) return;
				if (MonitorWindowManager == null) return;


				IDevice device = null;
				// With zero or several selected elements, device stays null and no slots are
				// built.
				if (Navigator.SelectedElements.Count == 1)
				{
					device = Navigator.SelectedElements[0] as IDevice;
				}

				if (device != null)
				{
					DisplayMode = DisplayMode.Offline;
					if (connectionManager != null)
					{
						ConnectionState state = connectionManager.GetConnectionState(device);
						if (state == ConnectionState.Error)
						{
							DisplayMode = DisplayMode.Error;
						}
						else if (state == ConnectionState.Online)
						{
							DisplayMode = DisplayMode.Online;
						}
					}

					int viewCount = 0;
					if (par is null)
					{
						// Drops old subscriptions before the stored configuration is loaded.
						ParameterManager.Unsubscribe(this, subscribedParameters);
						subscribedParameters.Clear();
						foreach (IParameter parameter in GetMonitorConfiguration(device))
						{
							// Null entries are skipped without using a slot, and at most
							// MaxMonitorWindows parameters are shown.
							if (parameter is null) continue;
							if (viewCount >= MaxMonitorWindows) break;

							ParameterTextView ptv = CreateParameterTextView(parameter);
							Controls.Add(ptv);
							parameterViews.Add(ptv);
							viewCount++;
						}
					}
					else
					{
						// No unsubscribe here, because MonitorWindowManager_UpdateMonitorWindow
						// already did it before calling.
						foreach (IParameter parameter in par.Parameters)
						{
							if (parameter is null) continue;
							if (viewCount >= MaxMonitorWindows) break;

							ParameterTextView ptv = CreateParameterTextView(parameter);
							Controls.Add(ptv);
							parameterViews.Add(ptv);
							viewCount++;
						}
					}

					//Fill up with text box
					while (viewCount < MaxMonitorWindows)
					{
						// Placeholders have a null Tag and the control's DisplayMode; for example,
						// three configured parameters leave five placeholders.
						ParameterTextView ptv = new ParameterTextView
						{
							Headline = "",
							ToolTipText = "",
							Top = 0,
							Anchor = AnchorStyles.Top | AnchorStyles.Bottom,
							DisplayMode = DisplayMode,
							Text = "Drag&Drop Parameter",
							Unit = "",
							Height = Height,
							BackColor = SystemColors.AppWorkspace,
							Tag = null
						};
						ptv.ReduceButtonClicked += ReduceButtonClicked;
						ptv.EnlargeButtonClicked += EnlargeButtonClicked;
						Controls.Add(ptv);
						parameterViews.Add(ptv);
						viewCount++;
					}
				}
				// Stores the rebuilt set; the device is derived from the first parameter, so
				// nothing is written when every slot is a placeholder.
				StoreMonitorConfiguration();
				LayoutView();
				// Runs last so the subscription matches the slots just created.
				UpdateParameterSubscription();
			}
			finally
			{
				isUpdating = false;
			}
		}

		private ParameterTextView CreateParameterTextView(IParameter parameter)
		{
			// New slots start offline with empty text until a Notify arrives.
			ParameterTextView ptv = new ParameterTextView
			{
				Headline = parameter.DisplayName,
				ToolTipText = parameter.FullName,
				Top = 0,
				Anchor = AnchorStyles.Top | AnchorStyles.Bottom,
				DisplayMode = DisplayMode.Offline,
				Text = "", // copy text in any view for this parameter
				Unit = parameter.Unit,
				Height = Height,
				Tag = parameter
			};
            // without this routine, when deleting one of multiple slots in the views, all subsequent views would show the deleted parameter
            foreach (ParameterTextView existingView in parameterViews)
            {
				// During UpdateView, parameterViews was cleared first, so this only finds slots
				// built earlier in the same rebuild.
				if (existingView.Tag == (object)parameter && existingView != ptv)
				{
					ptv.Text = existingView.Text;
					break;
				}
			}
			ptv.ReduceButtonClicked += ReduceButtonClicked;
			ptv.EnlargeButtonClicked += EnlargeButtonClicked;
			return ptv;
		}

		private void EnlargeButtonClicked(object sender, EventArgs e)
		{
			// The button's grandparent is expected to be the ParameterTextView; any other sender
			// is ignored.
			if (!(sender is Control control)) return;
			if (control.Parent is null) return;
			if (!(control.Parent.Parent is ParameterTextView ptv)) return;
			// Enlarge on a minimized slot only restores it; otherwise it toggles maximized.
			if (ptv.IsMinimized)
			{
				ptv.IsMinimized = false;
			}
			else
			{
				ptv.IsMaximized = !ptv.IsMaximized;
			}
			LayoutView();
		}

		private void ReduceButtonClicked(object sender, EventArgs e)
		{
			if (!(sender is Control control)) return;
			if (control.Parent is null) return;
			if (!(control.Parent.Parent is ParameterTextView ptv)) return;
			ptv.IsMinimized = true;
			LayoutView();
		}

		private void Navigator_SelectionChanged(object sender, EventArgs e)
		{
			UpdateView();
		}
		private const int MinimizedControlWidth = 16;

		private void LayoutView()
		{
			int visibleMinimizedCount = parameterViews.Count(parameterView => parameterView.IsMinimized);
			int maximizedCount = parameterViews.Count(parameterView => parameterView.IsMaximized);
			// With any slot maximized, only the first maximized one is shown at full width; the
			// rest are hidden at width 1.
			if (maximizedCount > 0)
			{
				// Maximized control is visible
				ParameterTextView maximizedControl = parameterViews.FirstOrDefault(parameterView => parameterView.IsMaximized);
				if (maximizedControl != null)
				{
					maximizedControl.Left = 0;
					maximizedControl.Width = Width;
				}
				// Others are invisible
				foreach (ParameterTextView parameterView in parameterViews.Where(parameterView => parameterView != maximizedControl))
				{
					parameterView.Visible = false;
					parameterView.Left = 0;
					parameterView.Width = 1;
				}
			}
			else
			{
				// Example: Width 800, 8 slots, 2 minimized gives (800 - 32) / 6 = 128; when all
				// are minimized the fixed 40 avoids dividing by zero.
				int width = parameterViews.Count <= visibleMinimizedCount ? 40 : (Width - (visibleMinimizedCount * MinimizedControlWidth)) / (parameterViews.Count - visibleMinimizedCount);

				int left = 0;
				foreach (ParameterTextView parameterView in parameterViews)
				{
					int controlWidth = parameterView.IsMinimized ? MinimizedControlWidth : width;
					parameterView.CalculatedLeft = left;
					parameterView.CalculatedWidth = controlWidth;
					parameterView.Visible = true;
					left += controlWidth;
					// Hides the reduce button when only one slot is not minimized, so the last
					// open slot cannot be minimized; it reappears once more slots are open.
					if (parameterView.ReduceButtonVisible && parameterViews.Count - visibleMinimizedCount == 1 && !parameterView.IsMinimized)
					{
						parameterView.ReduceButtonVisible = false;
					}
					else if (parameterViews.Count - visibleMinimizedCount > 1 && !parameterView.IsMinimized)
					{
						parameterView.ReduceButtonVisible = true;
					}
				}

				// Adjust the width of the first visible control, so  that the parameter views use all the available space.

				bool controlsAdjusted = false;
				// Integer division leaves a remainder: with Width 805 the width is 773 / 6 = 128,
				// left ends at 800, and the offset of 5 goes to the first normal slot (133 wide),
				// while later slots shift right by 5.
				int offset = Width - left; // remaining space
				foreach (ParameterTextView parameterView in parameterViews)
				{
					if (controlsAdjusted)
					{
						// Space is used up - shift remaining controls to the right
						parameterView.Left = parameterView.CalculatedLeft + offset;
						parameterView.Width = parameterView.CalculatedWidth;
					}
					else if (!parameterView.IsMinimized && !parameterView.IsMaximized)
					{
						// Widen first control so that total width is used up.
						parameterView.Left = parameterView.CalculatedLeft;
						parameterView.Width = parameterView.CalculatedWidth + offset;
						controlsAdjusted = true;
					}
					else
					{
						parameterView.Left = parameterView.CalculatedLeft;
						parameterView.Width = parameterView.CalculatedWidth;
					}
				}
			}
		}

		private void TriggerRefresh()
		{
			// Start is skipped while the timer runs, so a burst of resizes lays out once, 500 ms
			// after the first one.
			if (!RefreshDelayTimer.Enabled)
			{
				RefreshDelayTimer.Start();
			}
		}

		private void MonitorViewControl_SizeChanged(object sender, EventArgs e)
		{
			TriggerRefresh();
		}

		private void RefreshDelayTimer_Tick(object sender, EventArgs e)
		{
			LayoutView();
			// Stopping makes the timer fire once per trigger.
			RefreshDelayTimer.Stop();
		}

		#region IParameterSubscriber Members
		public void Notify(IParameterResult parameterResult)
		{
			IParameter parameter = parameterResult.Parameter;
			// Every slot showing the same parameter is updated.
			foreach (ParameterTextView view in GetParameterTextViews(parameter))
			{
				if (parameterResult.HasError)
				{
					view.DisplayMode = DisplayMode.Error;
				}
				else if (parameterResult.DataSource == ParameterValueDataSource.Online)
				{
					view.DisplayMode = DisplayMode.Online;
				}
				else
				{
					view.DisplayMode = DisplayMode.Offline;
				}

				// On error only the mode changes and the last text stays.
				if (!parameterResult.HasError)
				{
					string text = "<null>";
					if (parameterResult.ParameterValue != null)
					{
						// Values marked IsCrooked are shown as decimal-formatted text, others as
						// ValueText; a null value shows "<null>".
						if (parameter != null && (parameter.Option as ILinearValue)?.IsCrooked == true)
						{
							text = parameterResult.ParameterValue.GetFormattedValueText(NumberFormat.Decimal);
						}
						else
						{
							text = parameterResult.ParameterValue.ValueText;
						}
					}
					view.Text = text;
					view.TextChanged(text);
				}
			}
		}

		private IEnumerable<ParameterTextView> GetParameterTextViews(IParameter parameter)
		{
			// Compares by reference, because Tag is typed object; ToList gives a snapshot.
			return parameterViews.Where(ptv => ptv.Tag == parameter).ToList();
		}
		#endregion

		#region Monitor Configuration

		private void MonitorViewControl_DragDrop(object sender, DragEventArgs e)
		{
			// Only text drag data is handled.
			String dataString = e.Data.GetData(DataFormats.Text) as String;
			if (dataString is null) return;

			IDevice device = null;
			// Unlike UpdateView, the first selected device is used even when several elements are
			// selected.
			foreach (IProjectElement so in Navigator.SelectedElements)
			{
				device = so as IDevice;
				if (device != null)
				{
					break;
				}
			}
			if (device is null) return;

			// Because "." does not match newlines, each line holding the markers yields at most
			// one match; every match retargets the same slot, so the last one that resolves wins.
			string regexString = @"\$Device\$.*\$Parameter\$.+";
			Regex regex = new Regex(regexString, RegexOptions.None);

			foreach (Match match in regex.Matches(dataString))
			{
				string fullNameWithIdQuery = match.Value;
				// The id string is everything after the marker, found case-insensitively.
				int parameterIdStart = fullNameWithIdQuery.IndexOf("$Parameter$", StringComparison.OrdinalIgnoreCase);
				if (parameterIdStart >= 0)
				{
					ParameterId parameterId = ParameterId.FromIdString(fullNameWithIdQuery.Substring(parameterIdStart + "$Parameter$".Length));
					if (parameterId != null)
					{
						IParameter newParameter = ParameterManager.GetParameter(device, parameterId);
						if (newParameter != null)
						{
							// The drop point arrives in screen coordinates; only a slot directly
							// under the cursor is taken.
							ParameterTextView target = GetChildAtPoint(PointToClient(new Point(e.X, e.Y))) as ParameterTextView;
							if (target != null)
							{
								string parameterValueText = "";
								// Reuses the value text from another slot already showing this
								// parameter, so the slot is not blank until the next Notify.
								foreach (ParameterTextView existingView in parameterViews)
								{
									if (existingView.Tag == (object)newParameter)
									{
										parameterValueText = existingView.Text;
										break;
									}
								}
								target.Headline = newParameter.DisplayName;
								target.ToolTipText = newParameter.FullName;
								target.Unit = newParameter.Unit;
								target.Tag = newParameter;
								target.Text = parameterValueText;
								// White marks a filled slot, against the placeholders'
								// AppWorkspace background.
								target.BackColor = Color.White;
								target.RefreshView();
								// Persists the new assignment and subscribes the dropped
								// parameter.
								StoreMonitorConfiguration();
								UpdateParameterSubscription();
							}
						}
					}
				}
			}
		}

		private void MonitorViewControl_DragEnter(object sender, DragEventArgs e)
		{
			// Accepts a copy only for text that contains the parameter marker.
			if (!(e.Data.GetData(DataFormats.Text) is String dataString))
			{
				e.Effect = DragDropEffects.None;
				return;
			}
			if (dataString.Contains("$Parameter$"))
			{
				e.Effect = DragDropEffects.Copy;
				return;
			}
			e.Effect = DragDropEffects.None;
		}

		private void StoreMonitorConfiguration()
		{
			List<IParameter> parameters = GetParametersInView();
			// Without any shown parameter, no device can be derived and nothing is stored.
			if (parameters.Count == 0) return;
			IDevice device = ParameterManager.GetDevice(parameters[0]);
			if (device is null) return;
			MonitorWindowManager.SetMonitorParameters(device, new ReadOnlyCollection<IParameter>(parameters));
		}

		private ReadOnlyCollection<IParameter> GetMonitorConfiguration(IDevice device)
		{
			// A null device yields null rather than a lookup.
			if (device is null) return null;
			return MonitorWindowManager.GetMonitorParameters(device);
		}

		#endregion

		#region IDisposable Member

		/// <summary>
		/// Detaches from the services' events whatever the value of disposing, so they stop calling
		/// into a disposed control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			if (connectionManager != null)
			{
				connectionManager.ConnectionStateChanged -= ConnectionManager_ConnectionStateChanged;
				connectionManager = null;
			}
			if (monitorWindowManager != null)
			{
				monitorWindowManager.UpdateMonitorWindow -= MonitorWindowManager_UpdateMonitorWindow;
			}
			if (navigator != null)
			{
				navigator.SelectionChanged -= Navigator_SelectionChanged;
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Creates the 500 ms refresh timer and hooks the resize and drag handlers.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(MonitorViewControl));
			RefreshDelayTimer = new Timer(components);
			SuspendLayout();
			// 
			// RefreshDelayTimer
			// 
			RefreshDelayTimer.Interval = 500;
			RefreshDelayTimer.Tick += RefreshDelayTimer_Tick;
			// 
			// MonitorViewControl
			// 
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = SystemColors.AppWorkspace;
			DoubleBuffered = true;
			Name = "MonitorViewControl";
			SizeChanged += MonitorViewControl_SizeChanged;
			DragDrop += MonitorViewControl_DragDrop;
			DragEnter += MonitorViewControl_DragEnter;
			ResumeLayout(false);
		}

		#endregion
	}
}
