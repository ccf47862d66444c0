using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.Settings.Contracts;
using Lanrovel.Engineering.Settings.Contracts.Service;

namespace Lanrovel.Engineering.Settings.Implementations
{
	/// <summary>
	/// Settings are loaded lazily on first use and kept for the life of this instance, so later
	/// edits to the file are not seen.
	/// </summary>
	[Component]
	internal class CustomSettings : ICustomSettings, IComponent
	{
		#region Fields

		/// <summary>
		/// User custom settings as dictionary.
		/// </summary>
		private Dictionary<string, XmlElement> customSettings;

		/// <summary>
		/// XML document which represents user settings
		/// </summary>
		private XmlDocument customSettingsDocument;

		/// <summary>
		/// Custom settings file name.
		/// </summary>
		private const string CustomSettingsFileName = "CustomSettings.xml";

		/// <summary>
		/// Name of attribute which represents setting tag
		/// </summary>
		private const string TagAttributeName = "Tag";

		/// <summary>
		/// Trace.
		/// </summary>
		private readonly ITracing tracing;

		#endregion

		#region Construction

		/// <summary>
		/// Constructor.
		/// </summary>
		public CustomSettings()
		{
			this.tracing = SystemManager.GetTracing(this);
		}

		#endregion

		#region ICustomSettings Implementation

		/// <summary>
		/// OPTIONAL.  The custom settings file to use.  
		/// If value is specified it will be used instead of new default.
		/// </summary>
		/// <value>The custom settings file.</value>
		public FileInfo CustomSettingsFile { get; set; }

		/// <summary>
		/// Gets a value indicating whether this instance of ICustomSettings has 
		/// a setting with the specified key.
		/// </summary>
		/// <returns>
		/// true, if this setting of ICustomSettings exists; otherwise, false.
		/// </returns>
		/// <param name="key">Key.</param>
		public bool HasSetting(string key)
		{
			this.tracing.EnterService(key);

			// The dictionary stays null until the first Read, which is also what triggers loading.
			if (this.customSettings == null)
			{
				this.Read();
			}

			var exists = this.customSettings.ContainsKey(key);

			this.tracing.LeaveService(exists);
			return exists;
		}

		/// <summary>
		/// Gets the value of this instance of ICustomSettings with the specified key.
		/// </summary>
		/// <returns>The value.</returns>
		/// <param name="key">Key.</param>
		public string GetValue(string key)
		{
			this.tracing.EnterService(key);

			if (this.customSettings == null)
			{
				this.Read();
			}

			string value = null;

			if (this.customSettings.ContainsKey(key))
			{
				// Leading and trailing whitespace is removed. An element with no text gives an
				// empty string, and an unknown key gives null.
				value = this.customSettings[key].InnerText?.Trim();
			}

			this.tracing.LeaveService(value);
			return value;
		}

		/// <summary>
		/// Gets the tag.
		/// </summary>
		/// <returns>The tag.</returns>
		public string GetTag(string key)
		{
			this.tracing.EnterService(key);

			if (this.customSettings == null)
			{
				this.Read();
			}

			string value = null;
			if (this.customSettings.ContainsKey(key))
			{
				// Checked first because GetAttribute returns an empty string for a missing
				// attribute. This way callers get null when no tag is set.
				if (this.customSettings[key].HasAttribute(CustomSettings.TagAttributeName))
				{
					value = this.customSettings[key].GetAttribute(CustomSettings.TagAttributeName);
				}
			}

			this.tracing.LeaveService(value);
			return value;
		}

		/// <summary>
		/// Sets the tag.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="tag">Tag.</param>
		public void SetTag(string key, string tag)
		{
			this.tracing.EnterService(key);

			if (this.customSettings == null)
			{
				this.Read();
			}

			if (this.customSettings.ContainsKey(key))
			{
				this.customSettings[key].SetAttribute(CustomSettings.TagAttributeName, tag);
				// The whole document is written back, so every setting and its tag is saved along
				// with this one change.
				this.customSettingsDocument.Save(this.CustomSettingsFile.FullName);
			}
			else
			{
				// Tags can only be set on settings already present in the file. This never adds a
				// new setting.
				throw new CustomSettingsException("Custom setting '" + key + "' does not exist");
			}

			this.tracing.LeaveService();
		}
		#endregion

		#region Methods
		private void Read()
		{
			this.tracing.EnterMethod();

			// An explicitly set file wins. Otherwise the default is, for example,
			// C:\ProgramData\<company>\<program>\CustomSettings.xml.
			if (this.CustomSettingsFile == null)
			{
				var customization = SystemManager.GetService<ICustomization>();
				string companyName = customization.CompanyName;
				string programName = customization.PackageManager.Title;

				string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
				this.CustomSettingsFile = new FileInfo(path + @"\" + companyName + @"\" + programName + @"\" + CustomSettings.CustomSettingsFileName);
			}

			// Created before the existence check, so a missing file yields an empty set and
			// HasSetting returns false.
			this.customSettings = new Dictionary<string, XmlElement>();

			if (this.CustomSettingsFile.Exists)
			{
				try
				{
					this.customSettingsDocument = new XmlDocument();
					// Without a resolver, the document's external entities and DTD references are
					// not fetched.
					this.customSettingsDocument.XmlResolver = null;
					this.customSettingsDocument.Load(this.CustomSettingsFile.FullName);

					// The root must be named exactly CustomSettings. Any other root leaves the set
					// empty without an error.
					if (this.customSettingsDocument.SelectSingleNode("CustomSettings") is XmlElement root)
					{
						foreach (XmlNode node in root.ChildNodes)
						{
							// Comments, text and whitespace nodes between settings are ignored.
							if (node is XmlElement element)
							{
								// The element name is the key. A repeated name makes Add throw
								// ArgumentException, which the catch below does not wrap.
								string key = element.Name;
								this.customSettings.Add(key, element);
							}
						}
					}
				}
				catch (XmlException exception)
				{
					this.tracing.Exception(exception);
					throw new CustomSettingsException(this.CustomSettingsFile, "Custom settings file cannot be read.", exception);
				}
			}
			else
			{
				this.tracing.Info("Custom settings file does not exist");
			}

			this.tracing.LeaveMethod();
		}

		#endregion

		/// <summary>
		/// Starts up the service.
		/// </summary>
		public void StartUp()
		{
		}
	}
}
