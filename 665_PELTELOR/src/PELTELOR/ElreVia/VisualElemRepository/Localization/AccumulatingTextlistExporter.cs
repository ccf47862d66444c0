/*
 * Builds one TMX translation-memory file for a language by collecting rows from other language
 * exporters. Exporters are registered with AddLanguageExporter, and then the inherited Export
 * writes "<language>.tmx" into the given folder. The content comes from GetFileContent, which
 * wraps a TMX header and the rows of each registered exporter, in order, in a single document.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Xml;

namespace PELTELOR.ElreVia.VisualElemRepository.Localization
{
    /// <summary>
	/// Handler for visu language implementation. The following procedure has to be followed to generate
	/// the visu language files for a visualization library:
	/// <list type="bullet">
	///     <item>
	///         <term>
	///             <see cref="GetExportFileName"/>
	///         </term>
	///     </item>
	///     <item>
	///         <term>
	///             <see cref="GetFileContent"/>
	///         </term>
	///     </item>
	///     <item>
	///         <term>
	///             <see cref="AppendTextlistRows"/>
	///         </term>
	///     </item>
	/// </list>
	/// </summary>
	/// <seealso cref="VisuElementTextListExporter"/>
    sealed internal class AccumulatingTextlistExporter : AbstractLanguageExporter, ILanguageExporter
	{
        # region Constructor

		/// <summary>
		/// Uses the parameterless base constructor, so the library ID and the inherited text
		/// collection stay unset. GetFileContent ignores the collection passed to it and takes its
		/// rows only from the registered exporters.
		/// </summary>
		internal AccumulatingTextlistExporter(string stLanguage, string stDefaultLanguage)
		{
			_stLanguage = stLanguage;
			_stDefaultLanguage = stDefaultLanguage;
			_lstLanguageExporters = new List<ILanguageExporter>();
		}
        #endregion

        /// <summary>
        /// Must be called before Export. Rows are written in the order the exporters were added.
        /// </summary>
        internal void AddLanguageExporter(ILanguageExporter languageExporter)
		{
			_lstLanguageExporters.Add(languageExporter);
		}
    
        #region member variables
        private readonly string _stLanguage;
		private readonly string _stDefaultLanguage;
		private readonly List<ILanguageExporter> _lstLanguageExporters;
        #endregion

        #region Internal properties

        internal string Language
		{
			get { return _stLanguage; }
		}

		#endregion


		#region Overrides of VisuElementLanguage

		public override string GetExportFileName()
		{
			// For example, language "de" yields "de.tmx", which Export joins with the target
			// folder.
			return $"{_stLanguage}.tmx";
		}
    
		protected override string GetFileContent(ICollection<FullyQualifiedTextlistRow> allTexts)
		{
			StringWriter stringWriter = new StringWriter();

			XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter);			

			xmlWriter.WriteStartElement("tmx");
			xmlWriter.WriteAttributeString("version", "1.4");

  			FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetAssembly(GetType()).Location);
			string stFileVersion = fileVersionInfo.FileVersion;

  			//Add header information. 
			xmlWriter.WriteStartElement("header");
			xmlWriter.WriteAttributeString("creationtool", "ELREVIA " + stFileVersion);
			xmlWriter.WriteAttributeString("segtype", "sentence");
			// The source language of every unit is the default language passed to the constructor,
			// not the exported language.
			xmlWriter.WriteAttributeString("srclang", _stDefaultLanguage);				
			xmlWriter.WriteAttributeString("adminlang", "en-us");
			xmlWriter.WriteAttributeString("o-tmf", "xliff");
			xmlWriter.WriteAttributeString("datatype", "plaintext");	
			xmlWriter.WriteEndElement();

			//Add the rows of all exporters. 
			xmlWriter.WriteStartElement("body");

			foreach (ILanguageExporter exporter in _lstLanguageExporters)
			{
				// If any exporter reports failure, null is returned, and Export then returns false
				// without writing a file.
				if ( !exporter.AppendTextlistRows(xmlWriter) )
				{
					return null;
				}
			}

			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
			xmlWriter.Close();

			// The writer never emits an XML declaration, so one naming UTF-8 is prepended by hand;
			// Export saves the text as UTF-8, so the two agree.
			return "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + stringWriter.ToString();
		}
		#endregion
    }
}
