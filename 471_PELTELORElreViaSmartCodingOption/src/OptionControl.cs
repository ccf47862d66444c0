/*
 * Shows the smart coding settings as check boxes plus a parallelism spinner. OnLoad fills the
 * controls from OptionsHelper, and Save writes them back. OptionEditor creates this control and
 * forwards its Save call here. Two handlers keep dependent boxes in step: the legacy auto-declare
 * box follows auto-declare, and the extended IntelliSense box follows IntelliSense.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.SmartCodingOptions
{
	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_dlg_options_smart_code.htm")]
	[AssociatedOnlineHelpTopicAttribute("core.Frame.Preferences.Options.chm::/Options_SmartCoding.htm")]
	public partial class OptionControl : System.Windows.Forms.UserControl
	{
		#region ctor...
		
		public OptionControl()
		{
			InitializeComponent();
		}
		
		#endregion
		
		#region Methods...
		
		/// <summary>
		/// Every control's state goes straight to the option storage. Nothing is validated, so the
		/// method always returns true and never sets stMessage or failedControl.
		/// </summary>
		public bool Save(ref string stMessage, ref Control failedControl)
		{
			OptionsHelper.EnableAutoDeclare = _enableAutoDeclareCheckBox.Checked;
			OptionsHelper.EnableLegacyAutoDeclare = _enableLegacyAutoDeclareCheckBox.Checked;
			OptionsHelper.ShowAllInstanceVars = _cbAllInstanceVariables.Checked;
			OptionsHelper.EnableIntelliSense = _enableIntelliSenseCheckBox.Checked;
			OptionsHelper.EnableCoolIntelliSense = _enableCoolIntelliSenseCheckBox.Checked;
			OptionsHelper.EnableIntelliSenseWithNamespace = _enableIntellisenseWithNamespace.Checked;
			OptionsHelper.EnableAutoFormat = _enableAutoFormatCheckBox.Checked;
			OptionsHelper.EnableAutoCrossRef = _enableAutoCrossRefCheckBox.Checked;
			OptionsHelper.EnablePreCompileCheck = _cbShowPrecompileMessages.Checked;
			OptionsHelper.HighlightSymbols = _cbSymbolHighlighting.Checked;
			OptionsHelper.ShowSystemSymbols = _checkBoxShowSystemSymbols.Checked;
			// Decimal.ToInt32 truncates any fraction. The spinner's Minimum of 1 keeps the stored
			// value at 1 or more.
			OptionsHelper.MaxDegreeOfParallelism = Decimal.ToInt32(_upDownDegrOfParallel.Value);
			return true;
		}
		
		#endregion
		
		#region Event Handlers...
		
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			_enableAutoDeclareCheckBox.Checked = OptionsHelper.EnableAutoDeclare;
			_enableLegacyAutoDeclareCheckBox.Checked = OptionsHelper.EnableLegacyAutoDeclare;
			// This is set explicitly because CheckedChanged fires only when the value actually
			// changes. Loading an unchanged state would otherwise leave the enabled state unset.
			_enableLegacyAutoDeclareCheckBox.Enabled = _enableAutoDeclareCheckBox.Checked;
			_cbAllInstanceVariables.Checked = OptionsHelper.ShowAllInstanceVars;
			_enableIntelliSenseCheckBox.Checked = OptionsHelper.EnableIntelliSense;
			_enableCoolIntelliSenseCheckBox.Checked = OptionsHelper.EnableCoolIntelliSense;
			_enableIntellisenseWithNamespace.Checked = OptionsHelper.EnableIntelliSenseWithNamespace;
			_enableAutoFormatCheckBox.Checked = OptionsHelper.EnableAutoFormat;
			_enableAutoCrossRefCheckBox.Checked = OptionsHelper.EnableAutoCrossRef;
			_cbShowPrecompileMessages.Checked = OptionsHelper.EnablePreCompileCheck;
			_cbSymbolHighlighting.Checked = OptionsHelper.HighlightSymbols;
			_checkBoxShowSystemSymbols.Checked = OptionsHelper.ShowSystemSymbols;
			// The value is assigned before the maximum is narrowed. Lowering Maximum below Value
			// pulls Value down, so a stored 6 on a 4-processor machine shows as 4.
			_upDownDegrOfParallel.Value = OptionsHelper.MaxDegreeOfParallelism;
			_upDownDegrOfParallel.Maximum = Environment.ProcessorCount;
		}
		
		/// <summary>
		/// Greys out the extended IntelliSense option while IntelliSense itself is unchecked.
		/// </summary>
		private void OnEnableIntelliSenseCheckBoxCheckedChanged(object sender, EventArgs e)
		{
			_enableCoolIntelliSenseCheckBox.Enabled = _enableIntelliSenseCheckBox.Checked;
		}

		/// <summary>
		/// Greys out the legacy auto-declare option while auto-declare is unchecked.
		/// </summary>
		private void _enableAutoDeclareCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			_enableLegacyAutoDeclareCheckBox.Enabled = _enableAutoDeclareCheckBox.Checked;
		}
		
		#endregion
	}
}
