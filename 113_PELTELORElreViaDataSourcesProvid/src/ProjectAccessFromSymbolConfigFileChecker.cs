/*
 * Turns a symbol file path into SettingsMessage errors or warnings for the settings UI. A missing
 * path or file gives exactly one error. Otherwise, only when alarm and trend checks are requested
 * does it open the project briefly and report each access problem as a warning.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic
{
	/// <summary>
	/// Checks if the project file could be opened from the Symbol Config File.
	/// </summary>
	internal class ProjectAccessFromSymbolConfigFileChecker
	{
		private List<SettingsMessage> _problems = new List<SettingsMessage>();

		internal ProjectAccessFromSymbolConfigFileChecker(string symbolFilePath, bool separateLineAfterPrefix, bool includeAlarmTrendChecks)
		{
			if (string.IsNullOrEmpty(symbolFilePath))
			{
				// Symbol path is not configured
				_problems.Add(new SettingsMessage(Strings.ErrorSymbolFileNotConfigured));
				return;
			}

			if (!AuthFile.Exists(symbolFilePath))
			{
				// Symbol path has an error
				_problems.Add(new SettingsMessage(Strings.ErrorSymbolFileNotFound));
				return;
			}

			if (includeAlarmTrendChecks)
			{
				// Decides whether each problem starts on its own line after the warning prefix.
				var separator = separateLineAfterPrefix ? Environment.NewLine : string.Empty;

				// The using block closes the opened project once the messages have been copied
				// into the list.
				using (ProjectAccessFromSymbolConfigFile fromSymbolConfigFile = new ProjectAccessFromSymbolConfigFile(symbolFilePath))
				{
					_problems.AddRange(fromSymbolConfigFile.Problems.Select(problem => new SettingsMessage(Strings.AlarmTrend_Access_Warning + separator + problem, true)));
				}
			}
		}

		internal IEnumerable<SettingsMessage> Problems => _problems;
	}
}
