/*
 * Turns a package description XML stream into a PackageManifest. Create hands the stream to the
 * nested parser, whose Parse fills one new manifest in a fixed order: string table, identity,
 * references, then the General fields. Only the icon's relative path is read during parsing. The
 * icon itself is loaded later, on request, either from a folder on disk or from an entry in the
 * package zip.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities.SignedZipArchive;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal class PackageManifest : IPackageManifest
	{
		#region ctor

		/// <summary>
		/// Private so that only the nested parser creates instances and sets their private setters.
		/// </summary>
		private PackageManifest()
		{
		}

		/// <summary>
		/// Any XML load error from the parser's constructor propagates to the caller.
		/// </summary>
		internal static PackageManifest Create(Stream manifestFileStream)
		{
			var parser = new PackageManifestParser(manifestFileStream);
			return parser.Parse();
		}

		#endregion

		#region public instance methods

		/// <summary>
		/// Returns null when basePath is empty, when no icon path was parsed, or when extracting
		/// the icon throws.
		/// </summary>
		internal Icon GetIconFromFile(string basePath)
		{
			if (string.IsNullOrEmpty(basePath))
			{
				return null;
			}

			if (!string.IsNullOrEmpty(this.IconPath))
			{
				try
				{
					return Icon.ExtractAssociatedIcon(System.IO.Path.Combine(basePath, this.IconPath));
				}
				catch
				{
				}
			}

			return null;
		}

		/// <summary>
		/// Matches the zip entry whose FullName is exactly equal to IconPath; if no entry matches,
		/// null is returned.
		/// </summary>
		internal Icon GetIcon(ZipArchive packageZip)
		{
			if (!string.IsNullOrEmpty(this.IconPath))
			{
				var iconEntry = packageZip.Entries.FirstOrDefault(p => p.FullName == IconPath);
				if (iconEntry != null)
				{
					using (Stream entryStream = iconEntry.Open())
					{
						// The entry's uncompressed Length is used as the initial buffer capacity.
						using (var memoryStream = new MemoryStream((int)iconEntry.Length))
						{
							entryStream.CopyTo(memoryStream);
							// Rewinds the buffer so that the Icon constructor reads from the first
							// byte.
							memoryStream.Position = 0;
							return new Icon(memoryStream);
						}
					}
				}
			}

			return null;
		}

		#endregion

		#region public instance properties

		public Guid Id { get; private set; }
		public Version Version { get; private set; }
		public string Id2 { get; private set; }
		public Version RequiredInstallerVersion { get; private set; }
		public Icon Icon { get; internal set; }
		public ILocalizedString Name { get; private set; }
		public ILocalizedString Vendor { get; private set; }
		public ILocalizedString Copyright { get; private set; }
		public ILocalizedString Description { get; private set; }
		public ICollection<IReferenceInformation> References { get; private set; }
		public bool ProhibitUninstallation { get; internal set; }
		public bool Is64BitCompatible { get; internal set; }

		/// <summary>
		/// The path of the icon
		/// </summary>
		private string IconPath { get; set; }

		#endregion public instance properties

		/// <summary>
		/// Parses packagedescription.xml files
		/// </summary>
		private class PackageManifestParser
		{
			/// <summary>
			/// _result is the single manifest instance that Parse fills and returns; _stringTable
			/// is filled by ParseStringTable.
			/// </summary>
			private readonly XmlDocument _document;
			private readonly PackageManifest _result = new PackageManifest();
			private readonly StringTable _stringTable = new StringTable();

			#region ctor

			public PackageManifestParser(Stream stream)
			{
				_document = new XmlDocument();
				// With no resolver set, external resources referenced by the XML are not fetched
				// while loading.
				_document.XmlResolver = null;
				_document.Load(stream);
			}

			#endregion

			/// <summary>
			/// Parses the PackageManifest data written in the xml stream
			/// </summary>
			/// <returns>Returns a PackageManifest instance for further usage</returns>
			public PackageManifest Parse()
			{
				// The string table is parsed first because GetLocalizedString passes it to every
				// localized string it creates.
				this.ParseStringTable();
				this.ParseId();
				this.ParseReferences();
				this._result.RequiredInstallerVersion = this.GetVersion("//General/RequiredInstallerVersion");
				this._result.Name = this.GetLocalizedString("//General/Name");
				this._result.Vendor = this.GetLocalizedString("//General/Vendor");
				this._result.Copyright = this.GetLocalizedString("//General/Copyright");
				this._result.Description = this.GetLocalizedString("//General/Description");
				// IconPath stays null when there is no General/Icon element.
				this._result.IconPath = this._document.SelectSingleNode("//General/Icon")?.InnerText;

				return this._result;
			}

			/// <summary>
			/// Returns a version set in the xml document
			/// </summary>
			private Version GetVersion(string xpath)
			{
				var node = this._document.SelectSingleNode(xpath);
				return this.GetVersion(node);
			}

			/// <summary>
			/// Returns a version set in a xml element
			/// </summary>
			private Version GetVersion(XmlNode node)
			{
				// A missing node or unparsable text both give null. For example, "1.2.3" gives
				// version 1.2.3, while "abc" gives null.
				string stVersion = node != null ? node.InnerText : null;

				Version version;
				if (stVersion != null && Version.TryParse(stVersion, out version))
				{
					return version;
				}

				return null;
			}

			/// <summary>
			/// Returns a string set in the xml document
			/// </summary>
			private ILocalizedString GetLocalizedString(string xpath)
			{
				var stText = this._document.SelectSingleNode(xpath)?.InnerText;
				// A missing element yields null, not an empty localized string.
				if (stText == null) return null;

				return AbstractLocalizedString.Create(stText, this._stringTable);
			}

			/// <summary> Parses localized strings contained in the descriptor </summary>
			private void ParseStringTable()
			{
				// The Strings node is parsed only if it is an XmlElement; otherwise the table
				// stays empty.
				if (this._document.SelectSingleNode("//Strings") is XmlElement)
					this._stringTable.Parse((this._document.SelectSingleNode("//Strings") as XmlElement));
			}

			/// <summary>Parses guid and version contained in the descriptor</summary>
			private void ParseId()
			{
				// Set the Identification
				var stId = this._document.SelectSingleNode("//General/Id")?.InnerText;
				Guid id = Guid.Empty;
				if (stId != null)
				{
					// A failed TryParse sets id to Guid.Empty, so a missing Id and an invalid Id
					// give the same result.
					Guid.TryParse(stId, out id);
				}

				var stId2 = this._document.SelectSingleNode("//General/Id2")?.InnerText;
				var version = this.GetVersion("//General/Version");

				this._result.Id = id;
				this._result.Id2 = stId2;
				this._result.Version = version;
			}

			/// <summary>
			/// Parses references list contained in the descriptor
			/// </summary>
			private void ParseReferences()
			{
				// Each ReferencedPackage element becomes one ReferenceInformation. ToArray runs
				// the query here, so any reference exception is raised during Parse.
				this._result.References = this._document.SelectNodes("//PackageReferences/ReferencedPackage").OfType<XmlElement>()
					.Select(element =>
					{
						var id = element.SelectSingleNode("ReferencedPackageId")?.InnerText;
						//ReferencedPackageVersionConstraint from package descriptor
						var version_constraint = element.SelectSingleNode("ReferencedPackageVersionConstraint")?.FirstChild;
						VersionConstraint constraint;
						try
						{
							switch (version_constraint?.Name)
							{
								case "Exact":
									var exact = version_constraint.SelectSingleNode("Version");
									constraint = new ExactVersionConstraint(this.GetVersion(exact));
									break;

								case "NewestBefore":
									var newest_before = version_constraint.SelectSingleNode("Version");
									constraint = new NewestBeforeVersionConstraint(this.GetVersion(newest_before));
									break;

								case "NewestBetween":
									var from_version = version_constraint.SelectSingleNode("FromVersion");
									var from = this.GetVersion(from_version);
									var to_version = version_constraint.SelectSingleNode("ToVersion");
									var to = this.GetVersion(to_version);
									constraint = new NewestBetweenVersionConstraint(from, to);
									break;
								case "Newest":
									constraint = new NewestVersionConstraint();
									break;

								// An unknown or missing constraint element produces a null
								// constraint instead of an error.
								default:
									constraint = null;
									break;
							}
						}
						catch (Exception ex)
						{
							// An exception from a constraint constructor is rethrown together with
							// the referenced package id, which may be null.
							throw new PackageReferenceException(id, ex.Message);
						}


						// A reference is optional only when its text is "true", compared
						// case-insensitively; a missing element means the reference is required.
						var optional = element.SelectSingleNode("ReferenceOptional")?.InnerText?.ToLowerInvariant() == "true";
						return new ReferenceInformation(id, constraint, optional);
					}).ToArray();
			}
		}
	}
}
