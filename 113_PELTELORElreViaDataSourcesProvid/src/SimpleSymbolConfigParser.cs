/*
 * Reads the ProjectInfo element under Header in a symbol XML file to get the project path, device
 * name and application name. Every failure, including exceptions from opening or parsing the file,
 * becomes a message in Problems instead of being thrown. Any value that could not be read stays
 * null.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic
{
	internal class SimpleSymbolConfigParser
	{
		private readonly string _projectPath;
		private readonly string _deviceName;
		private readonly string _appName;
		private readonly List<string> _problems = new List<string>();

		internal SimpleSymbolConfigParser(string path)
		{
			try
			{
				XmlReaderSettings settings = new XmlReaderSettings();
				settings.ValidationType = ValidationType.None;

				using (AuthFileStream stream = AuthFile.OpenRead(path))
				using (XmlReader reader = XmlReader.Create(stream, settings))
				{
					// ReadToDescendant also requires ProjectInfo to be nested inside Header, not
					// just present somewhere in the file.
					if (reader.ReadToDescendant("Header"))
					{
						if (reader.ReadToDescendant("ProjectInfo"))
						{
							// derive project info
							string projectFile = null;
							CheckedReadAttribute(reader, ref projectFile, "name");

							// At this point the list can only hold the missing-name message.
							// Example: name="Plant" next to the symbol file gives Plant.project in
							// the same folder, and any other extension is replaced.
							if (!_problems.Any())
							{
								_projectPath = Path.ChangeExtension(Path.Combine(Path.GetDirectoryName(path), projectFile), ".project");
							}
							CheckedReadAttribute(reader, ref _deviceName, "devicename");
							CheckedReadAttribute(reader, ref _appName, "appname");
						}
						else
						{
							_problems.Add(string.Format(Strings.SymbolFile_SectionNotFound, "ProjectInfo"));
						}
					}
					else
					{
						_problems.Add(string.Format(Strings.SymbolFile_SectionNotFound, "Header"));
					}
				}
			}
			catch (Exception error)
			{
				_problems.Add(error.Message);
			}
		}

		/// <summary>
		/// Null and empty attributes both count as missing; dest receives the value either way.
		/// </summary>
		private void CheckedReadAttribute(XmlReader reader, ref string dest, string attrName)
		{
			dest = reader.GetAttribute(attrName);
			if (string.IsNullOrEmpty(dest))
			{
				_problems.Add(string.Format(Strings.SymbolFile_ProjectInfoAttrNotFound, attrName));
			}
		}

		internal IEnumerable<string> Problems => _problems;

		internal string ProjectFilePath => _projectPath;
		internal string DeviceName => _deviceName;
		internal string ApplicationName => _appName;
	}
}
