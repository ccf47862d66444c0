/*
 * Carries the reset choices that a panel collects, as plain flags plus the online state they apply
 * to. Through IResetOptions a host reads that selection and receives ResetOptionChanged events,
 * which tell it whether to enable its start and close buttons.
 */
using System;
using Lanrovel.Engineering.FactorySettings.Contracts.FunctionExtensions;

namespace Lanrovel.AddIn.Devicei500.FunctionExtensions.FactorySettings
{
	public class ResetOptionSelectioni500
	{
		/// <summary>
		/// Online for selections from the online panel, Offline for the offline one.
		/// </summary>
		public OnlineState AppliedOnlineState { get; set; }

		public bool RemoveProtection { get; set; }

		public bool LoadSavedParameterSet { get; set; }

		public bool LoadOemParameterSet { get; set; }

		public bool LoadFactorySetting { get; set; }
		public bool LoadFactorySettingWithoutCommunication { get; set; }

		public bool SaveParameterSetAfterLoading { get; set; }

		public bool DeleteLogbook { get; set; }

		public bool DeletePLCApplication { get; set; }

		public bool Enable { get; set; }
	}

	public interface IResetOptions
	{
		ResetOptionSelectioni500 ResetOptionSelection { get; }

		event EventHandler<ResetOptionsEventArgs> ResetOptionChanged;
	}
}
