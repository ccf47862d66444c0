/*
 * Wraps a message and a warning flag as a provider setting error or warning, with no control or
 * source position attached.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic
{
	internal class SettingsMessage : IProviderSettingErrorOrWarning, IProviderSettingError
	{
		private readonly string _msg;
		private readonly bool _warning;

		/// <summary>
		/// Leaving warning at false makes the message an error.
		/// </summary>
		internal SettingsMessage(string msg, bool warning = false)
		{
			_msg = msg;
			_warning = warning;
		}

		public bool DisplayAsWarning => _warning;

		public string Message => _msg;

		public Control PositionControl => null;

		public ISourcePosition SourcePosition => null;
	}
}
