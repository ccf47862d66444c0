/*
 * Runs a long action on the calling thread while a modeless progress window is shown over a
 * disabled owner form. The window's progress control is wrapped as the IProgressCallback given to
 * the action. If the user aborted, the action's result is passed through onAbort. The owner is
 * re-enabled and refocused even when the action throws.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DataSourcesObject
{
	public class LengthyOperationWindow : Form
	{
		private ProgressControl localProgressControl;

		private LengthyOperationWindow()
		{
			InitializeComponent();
		}

		public static T ShowDialog<T>(Form owner, Func<IProgressCallback, T> lengthyAction, Func<T, T> onAbort)
		{
			using (var window = new LengthyOperationWindow())
			{
				var wrapper = new ProgressWrapper(window.localProgressControl);

				// The owner's earlier Enabled state is restored, not forced to true.
				var origEnabled = owner.Enabled;
				owner.Enabled = false;
				try
				{
					window.Show(owner);
					
					var result = lengthyAction(wrapper);
					window.Close();

					// Aborting is read after Close, so an abort requested at any point during the
					// action is honoured.
					if (wrapper.Aborting)
						return onAbort(result);
					else
						return result;
				}
				finally
				{
					owner.Enabled = origEnabled;
					owner.Focus();
				}
			}
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LengthyOperationWindow));
			this.localProgressControl = new ProgressControl();
			this.SuspendLayout();
			// 
			// localProgressControl
			// 
			this.localProgressControl.Abortable = true;
			resources.ApplyResources(this.localProgressControl, "localProgressControl");
			this.localProgressControl.Name = "localProgressControl";
			this.localProgressControl.Style = ProgressBarStyle.Continuous;
			// 
			// LengthyOperationWindow
			// 
			resources.ApplyResources(this, "$this");
			this.ControlBox = false;
			this.Controls.Add(this.localProgressControl);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LengthyOperationWindow";
			this.ShowIcon = false;
			this.ResumeLayout(false);
		}

		private sealed class ProgressWrapper : IProgressCallback
		{
			private readonly ProgressControl Control;
			private ProgressBarStyle _originalStyle = ProgressBarStyle.Continuous;

			public ProgressWrapper(ProgressControl control)
			{
				Control = control ?? throw new ArgumentNullException(nameof(control));
			}

			public Boolean Abortable
			{
				get { return Control.Abortable; }
				set { Control.Abortable = value; }
			}

			public Boolean Aborting
			{
				get { return Control.Aborting; }
			}

			public void Finish()
			{
				Control.Finish();
			}

			/// <summary>
			/// A total of zero switches the bar to Marquee and saves the previous style. The next
			/// task with a non-zero total restores the saved style.
			/// </summary>
			public void NextTask(String stTask, Int32 nItemsTotal, String stItemsUnit)
			{
				if (nItemsTotal == 0)
				{
					_originalStyle = Control.Style;
					Control.Style = ProgressBarStyle.Marquee;
				}
				else
				{
					Control.Style = _originalStyle;
				}

				Control.NextTask(stTask, nItemsTotal, stItemsUnit);
			}

			public void TaskProgress(String stItem)
			{
				Control.TaskProgress(stItem);
			}

			public void TaskProgress(String stItem, Int32 nItemsCompletedIncrement)
			{
				Control.TaskProgress(stItem, nItemsCompletedIncrement);
			}
		}
	}
}
