/*
 * Saves an HTML5 control's data model as an indented XML document with root Html5Control, writing
 * a General section and then a ControlProperties section. Saving to a path writes the XML through
 * the stream overload first. It then copies the model's localization table into the project text
 * list named by ControlTextlist and exports that list into the same directory. The properties are
 * first archived into memory and then copied node by node into the output.
 */
using PELTELOR.ElreVia.Core.Objects;
using _3S.ElreVia.TextList;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualObject;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace PELTELOR.ElreVia.VisualElemRepository.Html5Controls
{
	internal class Html5ControlSerializer
	{
		private readonly Html5ControlDataModel _model;

		private readonly System.Text.Encoding _encoding;

		/// <summary>
		/// The model is required; a null encoding is allowed and leaves the XmlWriterSettings
		/// default, UTF-8.
		/// </summary>
		public Html5ControlSerializer(Html5ControlDataModel model, System.Text.Encoding encoding)
		{
			if (model == null)
			{
				throw new System.ArgumentNullException("model");
			}
			this._model = model;
			this._encoding = encoding;
		}

		public Html5ControlSerializer(Html5ControlDataModel model) : this(model, null)
		{
		}

		/// <summary>
		/// FileMode.Create replaces any existing file. The file stream is closed before the text
		/// list export, which targets the file's directory.
		/// </summary>
		public void Save(string stPath)
		{
			using (AuthFileStream authFileStream = new AuthFileStream(stPath, FileMode.Create, FileAccess.Write))
			{
				this.Save(authFileStream);
			}
			this.ExportTextList(System.IO.Path.GetDirectoryName(stPath));
		}

		/// <summary>
		/// CloseOutput stays false, so closing the XmlWriter flushes it but leaves the stream open
		/// for the caller.
		/// </summary>
		public void Save(System.IO.Stream stream)
		{
			if (stream == null)
			{
				throw new System.ArgumentNullException("stream");
			}
			System.Xml.XmlWriterSettings xmlWriterSettings = new System.Xml.XmlWriterSettings();
			xmlWriterSettings.Indent = true;
			xmlWriterSettings.IndentChars = "\t";
			if (this._encoding != null)
			{
				xmlWriterSettings.Encoding = this._encoding;
			}
			System.Xml.XmlWriter xmlWriter = System.Xml.XmlWriter.Create(stream, xmlWriterSettings);
			xmlWriter.WriteStartDocument();
			xmlWriter.WriteStartElement("Html5Control");
			this.WriteGeneralInformation(xmlWriter);
			this.WriteControlProperties(xmlWriter);
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndDocument();
			xmlWriter.Close();
		}

		/// <summary>
		/// Replaces the text list's content: all languages and rows are removed, the table's
		/// languages are added in order, and each new text key gets a row whose ID and default are
		/// the key. Example: with languages de and en and the key OK, the de pass adds row 0 and
		/// sets column 0; the en pass finds that row and sets column 1.
		/// </summary>
		private void SaveLocalizationTableToTextList(PELTELOR.ElreVia.VisualToolsUtilities.Localization.LocalizationTable localizationTable, PELTELOR.ElreVia.TextList.ITextListObject textListObject)
		{
			System.Collections.ArrayList languages = textListObject.Languages;
			// The loop relies on the list in languages shrinking as each language is removed, and
			// removes the first entry until none remain.
			while (languages.Count > 0)
			{
				textListObject.RemoveLanguage(languages[0].ToString());
			}
			while (textListObject.Count > 0)
			{
				textListObject.RemoveRow(0);
			}
			foreach (PELTELOR.ElreVia.VisualToolsUtilities.Localization.LocalizationLanguage localizationLanguage in localizationTable.GetAllLanguages())
			{
				textListObject.AddLanguage(localizationLanguage.Language);
			}
			int num = 0;
			foreach (PELTELOR.ElreVia.VisualToolsUtilities.Localization.LocalizationLanguage localizationLanguage2 in localizationTable.GetAllLanguages())
			{
				foreach (KeyValuePair<string, PELTELOR.ElreVia.VisualToolsUtilities.Localization.LocalizationTextEntry> keyValuePair in localizationLanguage2.GetAllTextEntries())
				{
					int index;
					if (textListObject.ContainsText(keyValuePair.Key, 0, out index))
					{
						textListObject.GetTextListRowAt(index).LanguageTexts[num] = keyValuePair.Value.Text;
					}
					else
					{
						// The new row is appended, so its index equals the count read before
						// AddEmptyRow.
						int count = textListObject.Count;
						textListObject.AddEmptyRow();
						PELTELOR.ElreVia.TextList.ITextListRow textListRowAt = textListObject.GetTextListRowAt(count);
						System.Collections.ArrayList languageTexts = textListRowAt.LanguageTexts;
						textListRowAt.ID = keyValuePair.Key;
						textListRowAt.Default = keyValuePair.Key;
						languageTexts[num] = keyValuePair.Value.Text;
					}
				}
				// num is the column index and advances once per language, in the same order the
				// languages were added above.
				num++;
			}
		}

		/// <summary>
		/// Does nothing when no text list with the ControlTextlist name yields a GUID. Otherwise it
		/// fetches the object for modification and fills it, and the finally block hands the object
		/// back even if filling throws. The list is then exported as ControlTextlistFile in
		/// stLocation.
		/// </summary>
		private void ExportTextList(string stLocation)
		{
			string controlTextlist = this._model.ControlTextlist;
			PELTELOR.ElreVia.Core.IProject project = PELTELOR.ElreVia.VisualElemRepository.ObjectHelper.CreateProjectIfNecessary();
			System.Guid textListGuid = PELTELOR.ElreVia.VisualElemRepository.ObjectHelper.GetTextListGuid(project, controlTextlist, false);
			if (textListGuid != System.Guid.Empty)
			{
				PELTELOR.ElreVia.Core.Objects.IMetaObject metaObject = null;
				try
				{
					metaObject = APEnvironment.ObjectMgr.GetObjectToModify(project.Handle, textListGuid);
					PELTELOR.ElreVia.TextList.ITextListObject textListObject = metaObject.Object as PELTELOR.ElreVia.TextList.ITextListObject;
					this.SaveLocalizationTableToTextList(this._model.Localization, textListObject);
				}
				finally
				{
					if (metaObject != null)
					{
						APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
					}
				}
				System.String stTextListFile = System.IO.Path.Combine(stLocation, this._model.ControlTextlistFile);
				PELTELOR.ElreVia.VisualElemRepository.ObjectHelper.ExportTextList(stTextListFile, project.Handle, textListGuid);
			}
		}

		/// <summary>
		/// Warnings for property nodes with no assigned variable do not stop the save.
		/// </summary>
		private void WriteControlProperties(System.Xml.XmlWriter writer)
		{
			writer.WriteStartElement("ControlProperties");
			PELTELOR.ElreVia.VisualObject.IHierarchicalProperties hierarchicalProperties = this._model.HierarchicalProperties;
			// The archive goes into memory first, so its XML can be copied into this writer.
			ChunkedMemoryStream chunkedMemoryStream = new ChunkedMemoryStream();
			PELTELOR.ElreVia.Core.Objects.IArchiveWriter archiveWriter = APEnvironment.CreateXmlArchiveWriter();
			System.Diagnostics.Debug.Assert(writer != null);
			archiveWriter.Initialize(chunkedMemoryStream, System.Text.Encoding.Unicode);
			if (hierarchicalProperties != null)
			{
				foreach (IHierarchicalPropertiesNodeBase hierarchicalPropertiesNodeBase in hierarchicalProperties.EntriesFlat)
				{
					if (hierarchicalPropertiesNodeBase is IHierarchicalPropertyNode && string.IsNullOrEmpty(hierarchicalPropertiesNodeBase.DataEntry.Variable))
					{
						APEnvironment.MessageService.Warning(string.Format(VisualElemRepository.Strings.Html5ControlEditorUnassignedCallMethod, hierarchicalPropertiesNodeBase.DataEntry.Name), "Html5ControlSerializer");
					}
				}
			}
			archiveWriter.Save(hierarchicalProperties as PELTELOR.ElreVia.Core.Objects.IArchivable);
			// Rewinds the stream so the reader starts at the archive's beginning, not its end.
			chunkedMemoryStream.Position = 0L;
			System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(chunkedMemoryStream);
			// Skips the archive's XML declaration so only its root element is copied under
			// ControlProperties. Passing false to WriteNode leaves out default attributes.
			xmlReader.MoveToContent();
			writer.WriteNode(xmlReader, false);
			chunkedMemoryStream.Close();
			writer.WriteEndElement();
		}

		/// <summary>
		/// The element order is fixed: Name, DisplayName, Company, Description, Version, Image,
		/// Category, ControlText, then Files. Version comes from VersionString and Category from
		/// its SelectedItem; a null value is written as an empty element.
		/// </summary>
		private void WriteGeneralInformation(System.Xml.XmlWriter writer)
		{
			writer.WriteStartElement("General");
			writer.WriteElementString("Name", this._model.Name);
			writer.WriteElementString("DisplayName", this._model.DisplayName);
			writer.WriteElementString("Company", this._model.Company);
			writer.WriteElementString("Description", this._model.Description);
			writer.WriteElementString("Version", this._model.VersionString);
			writer.WriteElementString("Image", this._model.Image);
			writer.WriteElementString("Category", this._model.Category.SelectedItem);
			writer.WriteElementString("ControlText", this._model.ControlTextlist);
			// Writes one File element per additional file; an empty list yields an empty Files
			// element.
			writer.WriteStartElement("Files");
			foreach (string current in this._model.AdditionalFiles)
			{
				writer.WriteElementString("File", current);
			}
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
	}
}
