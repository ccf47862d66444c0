/*
 * Keeps a list of ticket ids in an XML file whose Tickets root holds Ticket elements. The
 * constructor finds the file path in an INI file under Settings, and creates a file with an empty
 * root when none exists there. Initialize can then replace the path with any non-empty value.
 * Adding, removing and listing each reload the file from disk, and adding and removing save it
 * back. LicenseRepositoryService opens the repository dialog in select mode and returns what the
 * user picked.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LicenseManagement;
using PELTELOR.ElreVia.IniFiles;
using System.Windows.Forms;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using System.IO;
using Utilities = PELTELOR.ElreVia.Utilities;

namespace LicenseManager
{
	[TypeGuid("{8E9708A1-9E3E-4AF4-AA0F-C123090391AA}")]
	public class LicenseRepository : ILicenseRepository
	{
		/// <summary>
		/// An empty value means the repository has no path yet, and every operation then throws.
		/// </summary>
		private string _stRepositoryPath = string.Empty;
		public LicenseRepository()
		{
			// Stays empty when the INI file, its section or its Licenses entry is missing, or when
			// any error is swallowed below.
			_stRepositoryPath = RepositoryPath;

			if (!Utilities.AuthFile.Exists(_stRepositoryPath))
			{
				using (Utilities.AuthFileStream fs = Utilities.AuthFile.Create(_stRepositoryPath))
				{
					// AddTicket needs this root element to append under.
					XmlWriter xw = XmlWriter.Create(fs);
					xw.WriteStartDocument();
					xw.WriteStartElement("Tickets");
					xw.WriteEndElement();
					xw.Flush();
					xw.Close();
				}
			}
		}

		private string RepositoryPath
		{
			get
			{
				string stRepositoryPath = string.Empty;

				// Any failure here yields an empty path, not an exception.
				try
				{

					string stRootPath = System.IO.Path.Combine(ComponentManager.Singleton.RootFolder, "Settings");
					string stIniPath = System.IO.Path.Combine(stRootPath, "RepositoryLocations.ini");
					if (Utilities.AuthFile.Exists(stIniPath))
					{
						IniFile ini = new IniFile();
						ini.Load(stIniPath);
						// The section named after the current profile wins, and Default is used
						// only when that section is absent.
						var section = ini.ReadSection(APEnvironment.ProfileName);
						if (section == null)
						{
							section = ini.ReadSection("Default");
						}

						if (section != null)
						{
							IniSectionEntry entry = section.GetSectionEntry("Licenses");
							if (entry != null)
							{
								stRepositoryPath = entry.GetValue();
								// Relative entries are resolved against the Settings folder, and
								// the file name is always appended.
								stRepositoryPath = Utilities.LongPath.Combine(EnsureAbsolutePath(stRootPath, stRepositoryPath), "LicenseRepository.xml");
							}
						}
					}
				}
				catch { }

				return stRepositoryPath;
			}
		}

		/// <summary>
		/// With root C:\App\Settings, "Repo" becomes C:\App\Settings\Repo. "\Repo" is rooted but
		/// has no drive, so its leading separator is trimmed and it is combined the same way.
		/// "D:\Repo" is kept as it is. GetFullPath then collapses segments such as "..".
		/// </summary>
		private static string EnsureAbsolutePath(string stRootPath, string stRepoPath)
		{
			string stAbsolutePath;
			if (Path.IsPathRooted(stRepoPath) && !Path.GetPathRoot(stRepoPath).Equals(@"\"))
				stAbsolutePath = stRepoPath;
			else
			{
				if (stRepoPath.StartsWith(Path.DirectorySeparatorChar.ToString()))
					stRepoPath = stRepoPath.TrimStart(Path.DirectorySeparatorChar);

				stAbsolutePath = Path.Combine(stRootPath, stRepoPath);
			}

			return Path.GetFullPath(stAbsolutePath);
		}

		/// <summary>
		/// A null or empty argument is ignored, so the path chosen by the constructor stays.
		/// </summary>
		public void Initialize(string stRepositoryPath)
		{
			if (!string.IsNullOrEmpty(stRepositoryPath))
			{
				_stRepositoryPath = stRepositoryPath;
			}
		}

		public bool AddTicket(string stTicketId)
		{
			if (string.IsNullOrEmpty(_stRepositoryPath))
				throw new Exception("Repository not initialized, yet.");

			if (!IsValidTicketId(stTicketId))
				throw new Exception("Invalid TicketId.");

			bool bResult = true;
			try
			{
				XDocument doc = XDocument.Load(_stRepositoryPath);
				// A missing root makes xRoot null, and the resulting exception is caught and
				// returns false.
				var xRoot = doc.XPathSelectElement("Tickets");
				// The match ignores case, and an existing id returns true without writing, so
				// adding twice does no harm.
				if (xRoot.Descendants("Ticket").Any(p => p.Value.Equals(stTicketId, StringComparison.OrdinalIgnoreCase)))
				{
					return true;
				}

				XElement xTicketId = new XElement("Ticket", stTicketId);
				xRoot.Add(xTicketId);
				doc.Save(_stRepositoryPath);
			}
			catch (Exception)
			{
				bResult = false;
			}

			return bResult;
		}

		public bool RemoveTicket(string stTicketId)
		{
			if (string.IsNullOrEmpty(_stRepositoryPath))
				throw new Exception("Repository not initialized, yet.");

			if (!IsValidTicketId(stTicketId))
				throw new Exception("Invalid TicketId.");

			bool bResult = true;

			try
			{
				XDocument doc = XDocument.Load(_stRepositoryPath);
				// Removes every case-insensitive match, and an absent id still saves and returns
				// true.
				doc.XPathSelectElement("Tickets").Descendants("Ticket").Where(p => p.Value.Equals(stTicketId, StringComparison.OrdinalIgnoreCase)).Remove();
				doc.Save(_stRepositoryPath);
			}
			catch (Exception)
			{
				bResult = false;
			}

			return bResult;
		}

		public IEnumerable<string> Tickets
		{
			get
			{
				return ReadTickets();
			}
		}

		private IEnumerable<string> ReadTickets()
		{
			if (string.IsNullOrEmpty(_stRepositoryPath))
				throw new Exception("Repository not initialized, yet.");

			try
			{
				XDocument doc = XDocument.Load(_stRepositoryPath);
				// The document is already loaded, so deferred enumeration later does not touch the
				// file, and a load or lookup failure gives an empty list.
				return doc.XPathSelectElement("Tickets").Descendants("Ticket").Select(p => p.Value);
			}
			catch (Exception)
			{
				return Enumerable.Empty<string>();
			}

		}

		/// <summary>
		/// Requires 29 characters: five groups of five letters or digits joined by hyphens, such as
		/// ABCDE-12345-FGHIJ-67890-KLMNO. IsLetterOrDigit also accepts non-ASCII letters.
		/// </summary>
		private bool IsValidTicketId(string stTicketId)
		{
			if (string.IsNullOrEmpty(stTicketId))
			{
				return false;
			}

			return (
				stTicketId.Length == 29 &&
				char.IsLetterOrDigit(stTicketId[0]) && char.IsLetterOrDigit(stTicketId[1]) && char.IsLetterOrDigit(stTicketId[2]) && char.IsLetterOrDigit(stTicketId[3]) && char.IsLetterOrDigit(stTicketId[4]) &&
				(stTicketId[5] == '-') &&
				char.IsLetterOrDigit(stTicketId[6]) && char.IsLetterOrDigit(stTicketId[7]) && char.IsLetterOrDigit(stTicketId[8]) && char.IsLetterOrDigit(stTicketId[9]) && char.IsLetterOrDigit(stTicketId[10]) &&
				(stTicketId[11] == '-') &&
				char.IsLetterOrDigit(stTicketId[12]) && char.IsLetterOrDigit(stTicketId[13]) && char.IsLetterOrDigit(stTicketId[14]) && char.IsLetterOrDigit(stTicketId[15]) && char.IsLetterOrDigit(stTicketId[16]) &&
				(stTicketId[17] == '-') &&
				char.IsLetterOrDigit(stTicketId[18]) && char.IsLetterOrDigit(stTicketId[19]) && char.IsLetterOrDigit(stTicketId[20]) && char.IsLetterOrDigit(stTicketId[21]) && char.IsLetterOrDigit(stTicketId[22]) &&
				(stTicketId[23] == '-') &&
				char.IsLetterOrDigit(stTicketId[24]) && char.IsLetterOrDigit(stTicketId[25]) && char.IsLetterOrDigit(stTicketId[26]) && char.IsLetterOrDigit(stTicketId[27]) && char.IsLetterOrDigit(stTicketId[28])
			);
		}
	}

	[TypeGuid("{D08F44F0-2832-4D92-A074-C03FF4893BCA}")]
	public class LicenseRepositoryService : ILicenseRepositoryService
	{
		public LicenseRepositoryService()
		{
		}

		/// <summary>
		/// Returns null for any dialog result other than OK, so callers must check for it.
		/// </summary>
		public ILicenseRepositoryResult Invoke()
		{
			LicenseRepositoryDialog dialog = new LicenseRepositoryDialog(LicenseRepositoryMode.Select);
			dialog.Initialize();
			if (dialog.ShowDialog() == DialogResult.OK)
			{
				return dialog.SelectedLicenses;
			}

			return null;
		}

	}
}
