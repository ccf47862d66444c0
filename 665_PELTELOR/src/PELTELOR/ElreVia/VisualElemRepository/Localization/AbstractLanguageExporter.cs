using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;


namespace PELTELOR.ElreVia.VisualElemRepository.Localization
{
	/// <summary>
	/// A base implementation for exporting visu pool files for translation purpose.
	/// The derived classes must provide a suiteable implementation for the following functions:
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
	/// <seealso cref="VisuElementTextListSinglelanguageExporter"/>
	/// <seealso cref="AccumulatingTextlistExporter"/>
    abstract internal class AbstractLanguageExporter : ILanguageExporter
	{


		#region internal/protected methods etc.

		/// <summary>
		/// Display name of the library, which is split into vendor, name and version parts for file
		/// names and text ID prefixes.
		/// </summary>
		protected readonly string _stLibraryID;

		internal AbstractLanguageExporter()
		{
		}
		
		internal AbstractLanguageExporter(string stLibraryID, ICollection<FullyQualifiedTextlistRow> allTexts)
		{
			_stLibraryID = stLibraryID;
            _allTexts = allTexts;
		}


		/// <summary>
		/// Converts the character <paramref name="c"/> to a representation that is suitable in file names.
		/// Basically only Latin 1 letters and numbers are retained "as is". For all other characters
		/// the return value is computed as "#nnn", where nnn is the unicode number of the character.
		/// </summary>
		/// <param name="c">The character to convert.</param>
		/// <returns>
		/// A string representing the character in a valid file name context. For 
		/// instance, the character "ä" (Latin 1 lower case A with umlaut) will be
		/// mapped to the string "#228" (228 is the unicode scalar value for that character).
		/// </returns>
		private string ToString(char c)
		{
			string stResult = null;

			if (c >= 'a' && c <= 'z' ||
				c >= 'A' && c <= 'Z' ||
				c >= '0' && c <= '9')
			{
				stResult = c.ToString();
			}
			else if (c == ' ')
			{
				stResult = String.Empty;
			}
			else
			{
				stResult = String.Format( "#{0}", (int)c);
			}

			return stResult;
		}

		/// <summary>
		/// Converts the <see cref="_stLibraryID"/> to a file name suitable string - which is
		/// defined by the vendor and the name of the library (concatenated by '_'.
		/// </summary>
		/// <returns>
		/// The string that represents the prefix of the file name for current language.
		/// </returns>
		protected string GetExportFileNamePrefix()
		{
			string stResult = string.Empty;
			string stVendor;
			string stNamePart;
			string stVersionPart;
			
			// Yields an empty prefix when the display name cannot be parsed.
			if (APEnvironment.LibraryLoader.ParseDisplayName(
				_stLibraryID, 
				out stVendor, 
				out stNamePart, 
				out stVersionPart))
			{
				StringBuilder stbResult = new StringBuilder();
										
				char[] vendors= stVendor.ToCharArray();
				for (int i = 0; i < vendors.Length; i++)
				{
					stbResult.Append(this.ToString(vendors[i]));
				}

				stbResult.Append("_");
				
				// Uses the version part of the parsed name, not the name part, after the vendor
				// and '_'.
				char[] libNames = stVersionPart.ToCharArray();
				for (int i = 0; i < libNames.Length; i++)
				{
					stbResult.Append(ToString(libNames[i]));
				}

				stResult = stbResult.ToString();
			}

			return stResult;
		}

		/// <summary>
		/// Computes the prefix to be prepended to text id values. The return value must 
		/// be treated as constant and must not be modified by the receiver.
		/// </summary>
		protected string GetTextIDPrefix()
		{
			string stResult = string.Empty;
			string stVendor;
			string stNamePart;
			string stVersionPart;

			if (APEnvironment.LibraryLoader.ParseDisplayName(
				_stLibraryID, 
				out stVendor, 
				out stNamePart, 
				out stVersionPart))
			{
				// Example: vendor "V" and version part "X" give "V.X.".
				stResult = String.Format( "{0}.{1}.", stVendor, stVersionPart);
			}

			return stResult;
		}

		protected string GetStringFromResource(string stFilename)
		{
			var assy = Assembly.GetAssembly(GetType());
            var stream = assy.GetManifestResourceStream(stFilename);
			// Throws when no resource has this name, because the stream is then null.
			var reader = new StreamReader( stream );
			string stResult = reader.ReadToEnd();
			return stResult;
		}
        #endregion


        #region member variables

		protected ICollection<FullyQualifiedTextlistRow> _allTexts;

		#endregion


        #region public API

        /// <summary>
        /// Derived classes should respect this parameter
        /// <see cref="ILanguageExporter.GetExportFileName()"/>
        /// </summary>
        /// <returns>The file name</returns>
        public virtual string GetExportFileName()
        {
            return null;
        }

        public bool Export(string stPath)
        {
            // Path.Combine throws on a null file name; this happens outside the try block, so the
            // base GetExportFileName makes Export throw instead of returning false.
            string stFileName = Path.Combine(stPath, GetExportFileName());
            try
            {
                string stFileContent = GetFileContent( _allTexts );
                if( stFileContent != null )
                {
                    AuthFile.WriteAllText(stFileName, stFileContent, Encoding.UTF8);
                }
                else
                {
                    return false;
                }
            }
            catch //for instance: PathTooLongException, UnauthorizedAccessException
            {
                return false;
            }

            return true;
        }

        #endregion


        #region Language exporter interface

        /// <summary>
		/// Provides a derived implementation the ability to accumulate text list rows
		/// in a rich client environment (there could be multiple exporters for a single
		/// language in a project).
		/// </summary>
		public virtual bool AppendTextlistRows(XmlTextWriter xmlwriter)
		{
			return true;
		}


        #endregion

        #region helper functions

		/// <summary>
		/// Provides a way for the derived class to return the final file content to be
		/// written in the <see cref="Export"/> member.
		/// </summary>
		protected virtual string GetFileContent(ICollection<FullyQualifiedTextlistRow> allTexts)
		{
			return null;
		}

		protected bool IsValidTextId(string stTextId)
		{
            // Slashes are rejected because text IDs must not contain path separators; empty or
            // blank IDs are also invalid.
            bool isInvalid = stTextId.Contains("/") || stTextId.Contains("\\");
			bool isEmpty = string.IsNullOrWhiteSpace(stTextId);
            return !isInvalid && !isEmpty;
		}

        #endregion

        #region error handling

        private class TextlistErrorInformation
        {
            internal TextlistErrorInformation(string stLibraryId, string stTextlistId, string stTextId)
            {
                LibraryId = stLibraryId;
                TextlistId = stTextlistId;
                TextId = stTextId;
            }

            public string LibraryId { get; }

            public string TextlistId { get; }

            public string TextId { get; }
        }

        /// <summary>
        /// Holds the most recent recorded error; every SetErrorInformation call overwrites it.
        /// </summary>
        TextlistErrorInformation _errorInformation;

        protected void SetErrorInformation(string stLibraryId, string stTextlistId, string stTextId)
        {
            _errorInformation = new TextlistErrorInformation(stLibraryId, stTextlistId, stTextId);
        }

        public void GetErrorText(out string stLibraryId, out string stTextlistId, out string stTextId)
        {
            if (null != _errorInformation)
            {
                stLibraryId = _errorInformation.LibraryId;
                stTextlistId = _errorInformation.TextlistId;
                stTextId = _errorInformation.TextId;
            }
            else
            {
                // With no error recorded, all three outputs are empty strings, never null.
                stLibraryId = "";
                stTextlistId = "";
                stTextId = "";
            }
        }

        #endregion
	}
}
