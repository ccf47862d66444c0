/*
 * Status-bar text field that tells whether monitoring of the active application runs in cycle or
 * out of cycle. Visible reads an OEM customization value once, then on each call looks up the
 * primary project's active application and stores it in _onlapp. Text reads that stored
 * application and latches the result in _bCycleIndependent, which DoubleClickCommand also reads.
 * Until Visible has found an application, Text reports in-cycle. The out-of-cycle state is set as
 * soon as monitoring is seen in progress and is cleared only after it has been absent for over one
 * second.
 */
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.OnlineManager
{
	[TypeGuid("{CD9E6164-5D1F-4F74-8195-0FDC59F8818A}")]
	public class CycleIndependentMonitoringStatusFields : ITextStatusField
	{
		/// <summary>
		/// Ticks of the last time monitoring was seen in progress or the state was cleared; starts
		/// at construction time.
		/// </summary>
		private long _lDelay = DateTime.Now.Ticks;

		private bool _bOemCheckDone;

		private bool _bVisible;

		private bool _bCycleIndependent;

		private OnlineApplication _onlapp;

		public string Text
		{
			get
			{
				if (_onlapp != null)
				{
					if (_onlapp.IsCycleIndependentMonitoringInProgress)
					{
						_bCycleIndependent = true;
						_lDelay = DateTime.Now.Ticks;
					}
					else if (DateTime.Now.Ticks - _lDelay > 10000000L)
					{
						// 10,000,000 ticks of 100 ns make one second, e.g. if monitoring was last
						// seen in progress at tick T, the flag clears on the first read after T +
						// 10,000,000.
						_lDelay = DateTime.Now.Ticks;
						_bCycleIndependent = false;
					}
				}
				if (!_bCycleIndependent)
				{
					return Strings.Monitoring_InCycle;
				}
				return Strings.Monitoring_OutOfCycle;
			}
		}

		public Color ForeColor => Color.Black;

		public Color BackColor => Color.Transparent;

		public int Width => 120;

		public bool Visible
		{
			get
			{
				// A missing key or a non-bool value leaves _bVisible false, which hides the field
				// for the life of this object.
				if (!_bOemCheckDone)
				{
					_bOemCheckDone = true;
					if (APEnvironment.Engine.OEMCustomization.HasValue("OnlineManager", "ShowOutOfCycleMonitoringStatusField"))
					{
						object value = APEnvironment.Engine.OEMCustomization.GetValue("OnlineManager", "ShowOutOfCycleMonitoringStatusField");
						if (value is bool)
						{
							bool b = (bool)value;
							_bVisible = b;
						}
					}
				}
				if (_bVisible && APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication != Guid.Empty)
				{
					_onlapp = APEnvironment.OnlineMgr.GetApplication(APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication) as OnlineApplication;
					if (_onlapp != null && _onlapp.IsCycleIndependentMonitoringSupported && _onlapp.IsLoggedIn)
					{
						return true;
					}
				}
				return false;
			}
		}

		public ICommand DoubleClickCommand
		{
			get
			{
				if (APEnvironment.Engine.Frame != null)
				{
					if (_bCycleIndependent)
					{
						APEnvironment.MessageService.Information(Strings.Monitoring_OutOfCycle_Descr, "InfoMonitoringOutOfCycle");
					}
					else
					{
						APEnvironment.MessageService.Information(Strings.Monitoring_InCycle_Descr, "InfoMonitoringInCycle");
					}
				}
				// The message is shown while this getter runs, and only when a frame exists;
				// returning null means no command follows.
				return null;
			}
		}
	}
}
