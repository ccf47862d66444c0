using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Schema;
using DorsaVo;

namespace Lanrovel.Engineering.Ldp
{
    /// <summary>
    /// Represents the files/file structure of an LXD document.
	/// </summary>
    public class LXDFileStructure
    {
        /// <summary>
        /// Kept private and exposed only as IList, so callers add paths through DataFilePathList
        /// but cannot replace the list.
        /// </summary>
        private readonly List<string> dataFilePathList;

        /// <summary> 
        /// Constructor.
        /// </summary>
        /// <param name="mainDocumentPath">path of the LXD main document</param>
        public LXDFileStructure(string mainDocumentPath)
        {
            MainDocumentPath = mainDocumentPath;
            StringTablePathList = new Dictionary<CultureInfo, string>();
            SimpleTxtStringTablePathList = new Dictionary<CultureInfo, string>();
            ShortTxtStringTablePathList = new Dictionary<CultureInfo, string>();
            dataFilePathList = new List<string>();
        }

        
        /// <summary>
        /// Returns the main document name of this LXD file structure
        /// </summary>
        public string MainDocumentName
        {
            get { return Path.GetFileName(MainDocumentPath); }
        }


        /// <summary> 
        /// Returns the main document name of this LXD file structure without file extension
        /// </summary>
        public string MainDocumentNameWithoutExtension
        {
            get { return Path.GetFileNameWithoutExtension(MainDocumentPath); }
        }


        /// <summary>
        /// Reads and returns the document preview for the main document
        /// </summary>
        public LXD GetMainDocumentPreview()
        {
            var reader = new LXDReader();
            var docPreview = reader.ReadPreview(MainDocumentPath);
            return docPreview;
        }


        /// <summary>
        /// Returns the path of the main document
        /// </summary>
        public string MainDocumentPath { get; }


        /// <summary>
        /// Returns the path list for string tables
        /// </summary>
        public Dictionary<CultureInfo, string> StringTablePathList { get; }


        /// <summary>
        /// Returns the path list for SimpleTxt string tables
        /// </summary>
        public Dictionary<CultureInfo, string> SimpleTxtStringTablePathList { get; }


        /// <summary>
        /// Returns the path list for ShortTxt string tables
        /// </summary>
        public Dictionary<CultureInfo, string> ShortTxtStringTablePathList { get; }


        /// <summary>
        /// Returns the path list of data files
        /// </summary>
        public IList<string> DataFilePathList
        {
            get { return dataFilePathList; }
        }


        /// <summary>
        /// Deletes the the main document and all dependent files (string tables, data files).
        /// </summary>
        public void DeleteAllFiles()
        {
            // Only the main document is checked for existence; File.Delete on a listed path whose
            // directory is missing throws DirectoryNotFoundException.
            if (!string.IsNullOrEmpty(MainDocumentPath) && File.Exists(MainDocumentPath))
                File.Delete(MainDocumentPath);

            if(0 < StringTablePathList.Count)
                foreach (var kvp in StringTablePathList)
                    File.Delete(kvp.Value);
            
            if(0 < SimpleTxtStringTablePathList.Count)
                foreach (var kvp in SimpleTxtStringTablePathList)
                    File.Delete(kvp.Value);
            
            if(0 < ShortTxtStringTablePathList.Count)
                foreach (var kvp in ShortTxtStringTablePathList)
                    File.Delete(kvp.Value);
            
            if(0 < dataFilePathList.Count)
                foreach (string dataFilePath in dataFilePathList)
                    File.Delete(dataFilePath);
        }


        /// <summary>
        /// Identifies the LXD file structure, for the given LXD main document
        /// </summary>
        /// <param name="mainDocumentPath">path to the LXD main document</param>
        /// <returns>LXD file structure</returns>
        public static LXDFileStructure IdentifyLXDFileStructure(string mainDocumentPath)
        {
            // Searches every specific culture the system knows, which means a directory and file
            // probe per culture for each of the three table kinds.
            return IdentifyLXDFileStructure(mainDocumentPath, CultureInfo.GetCultures(CultureTypes.SpecificCultures));
        }

        /// <summary>
        /// Identifies the LXD file structure, for the given LXD main document
        /// </summary>
        /// <param name="mainDocumentPath">path to the LXD main document</param>
        /// <param name="cultureInformation">the cultures to search for</param>
        /// <returns>LXD file structure</returns>
        public static LXDFileStructure IdentifyLXDFileStructure(string mainDocumentPath, CultureInfo[] cultureInformation)
        {
            // Returns null for a missing file or a path with no directory or name part, instead of
            // throwing.
            if (string.IsNullOrEmpty(mainDocumentPath) || !File.Exists(mainDocumentPath))
                return null;

            string lxdDirectory = Path.GetDirectoryName(mainDocumentPath);
            if(string.IsNullOrEmpty(lxdDirectory))
                return null;

            string lxdName = Path.GetFileNameWithoutExtension(mainDocumentPath);
            if (string.IsNullOrEmpty(lxdName))
                return null;

            LXDFileStructure lxdFileStructure = new LXDFileStructure(mainDocumentPath);

            // With no cultures to search, only the main document is listed; data files are not
            // scanned either.
            if (cultureInformation == null || cultureInformation.Length == 0)
                return lxdFileStructure;

           LXDReader reader = new LXDReader();

            foreach (CultureInfo curCulture in cultureInformation)
            {
                // search for string table
                string stringTablePath = null;
                // The culture name is used as the subdirectory, for example "en-US".
                string localizationDir = Path.Combine(lxdDirectory, curCulture.ToString());

                if (Directory.Exists(localizationDir))
                {
                    // The culture subdirectory is tried first; the file next to the main document
                    // is the fallback when the subdirectory or the file is missing.
                    stringTablePath = Path.Combine(localizationDir, lxdName + '.' + curCulture + ".lxd");
                }
                if (string.IsNullOrEmpty(stringTablePath) || !File.Exists(stringTablePath))
                {
                    stringTablePath = Path.Combine(lxdDirectory, lxdName + '.' + curCulture + ".lxd");
                }

                if (!string.IsNullOrEmpty(stringTablePath) && File.Exists(stringTablePath))
                {
                    LXD stringTableDocFormat = reader.ReadPreview(stringTablePath);
                    // A file found by name is listed only if its preview says it is a string
                    // table; other files with matching names are ignored.
                    if (stringTableDocFormat.IsStringTable)
                        lxdFileStructure.StringTablePathList.Add(curCulture, stringTablePath);
                }

                // search for SimpleTxt string table
                string simpleTxtStringTablePath = null;
                if (Directory.Exists(localizationDir))
                {
                    simpleTxtStringTablePath = Path.Combine(localizationDir, lxdName + '.' + curCulture + ".SimpleTxt.lxd");
                }
                if (string.IsNullOrEmpty(simpleTxtStringTablePath) || !File.Exists(simpleTxtStringTablePath))
                {
                    simpleTxtStringTablePath = Path.Combine(lxdDirectory, lxdName + '.' + curCulture + ".SimpleTxt.lxd");
                }
                
                if (!string.IsNullOrEmpty(simpleTxtStringTablePath) && File.Exists(simpleTxtStringTablePath))
                {
                    LXD simpleTxtStringTableDocFormat = reader.ReadPreview(simpleTxtStringTablePath);
                    if (simpleTxtStringTableDocFormat.IsStringTable)
                        lxdFileStructure.SimpleTxtStringTablePathList.Add(curCulture, simpleTxtStringTablePath);
                }

                // search for ShortTxt string table
                string shortTxtStringTablePath = null;
                if (Directory.Exists(localizationDir))
                {
                    shortTxtStringTablePath = Path.Combine(localizationDir, lxdName + '.' + curCulture + ".ShortTxt.lxd");
                }
                if (string.IsNullOrEmpty(shortTxtStringTablePath) || !File.Exists(shortTxtStringTablePath))
                {
                    shortTxtStringTablePath = Path.Combine(lxdDirectory, lxdName + '.' + curCulture + ".ShortTxt.lxd");
                }

                if (!string.IsNullOrEmpty(shortTxtStringTablePath) && File.Exists(shortTxtStringTablePath))
                {
                    LXD shortTxtStringTableDocFormat = reader.ReadPreview(shortTxtStringTablePath);
                    if (shortTxtStringTableDocFormat.IsStringTable)
                        lxdFileStructure.ShortTxtStringTablePathList.Add(curCulture, shortTxtStringTablePath);
                }
            }

            string dataFileDir = Path.Combine(lxdDirectory, lxdName);
            if (Directory.Exists(dataFileDir))
            {
                // Only top-level files count; subdirectories of the data directory are not
                // searched.
                string[] dataFiles = Directory.GetFiles(dataFileDir, "*.*", SearchOption.TopDirectoryOnly);
                foreach (string dataFile in dataFiles)
                    lxdFileStructure.DataFilePathList.Add(dataFile);
            }

            return lxdFileStructure;
        }


        /// <summary>
        /// Writes the given lxd object to a LXD file structure
        /// </summary>
        /// <param name="lxd">LXD object to write</param>
        /// <param name="mainDocumentPath">the path of the LXD main document</param>
        /// <returns>the LXD file structure</returns>
        public static LXDFileStructure Write(LXD lxd, string mainDocumentPath, bool optimizeStringTables)
        {
            // Writes the document with all localizations, then rescans the disk so the result
            // lists what actually exists.
            var lxdWriter = new LXDWriter();
            lxdWriter.WriteWithAllLocalizations(lxd, mainDocumentPath, true, optimizeStringTables);
            return IdentifyLXDFileStructure(mainDocumentPath);
        }


        /// <summary> 
        /// Validates a LXD file structure against an LXD schema.
        /// </summary>
        /// <param name="lxdFileStructure">LXD file structure to be validated</param>
        /// <param name="lxdSchema">schema to validate against</param>
        /// <param name="fullValidation">true if schema and additional checks have to be performed</param>
        /// <returns>True if the LXD file structure conforms to the schema.</returns>
        public static bool Validate(LXDFileStructure lxdFileStructure, XmlSchema lxdSchema, bool fullValidation)
        {
            // Any exception from any file, not only a schema error, makes the result false; the
            // first failing file stops the rest from being checked.
            bool conformsToSchema = true;
            try
            {
                // Validate master and all localized main LXDs
                LXDValidator.Validate(new[] { lxdFileStructure.MainDocumentPath }, lxdSchema, fullValidation);
                foreach (string localeFilePath in lxdFileStructure.StringTablePathList.Values)
                {
                    LXDValidator.Validate(new[] { localeFilePath }, lxdSchema, fullValidation);
                }

                // Validate master and all localized SimpleTxt string tables
                foreach (string localeFilePath in lxdFileStructure.SimpleTxtStringTablePathList.Values)
                {
                    LXDValidator.Validate(new[] { localeFilePath }, lxdSchema, fullValidation);
                }

                // Validate master and all localized ShortTxt string tables
                foreach (string localeFilePath in lxdFileStructure.ShortTxtStringTablePathList.Values)
                {
                    LXDValidator.Validate(new[] { localeFilePath }, lxdSchema, fullValidation);
                }
            }
            catch
            {
                conformsToSchema = false;
            }
            return conformsToSchema;
        }
        /// <summary>
        /// Validates a LXD file structure against an LXD schema.
        /// </summary>
        /// <param name="lxdFileStructure">LXD file structure to be validated</param>
        /// <param name="lxdSchema">schema to validate against</param>
        /// <param name="lxdValidationOptions">validation options</param>
        /// <returns>True if the LXD file structure conforms to the schema.</returns>
        public static bool Validate(LXDFileStructure lxdFileStructure, XmlSchema lxdSchema, LxdValidationOptions lxdValidationOptions)
        {
            // Same as the overload above, with the checks chosen by the options object instead of
            // a flag.
            bool conformsToSchema = true;
            try
            {
                // Validate master and all localized main LXDs
                LXDValidator.Validate(new[] { lxdFileStructure.MainDocumentPath }, lxdSchema, lxdValidationOptions);
                foreach (string localeFilePath in lxdFileStructure.StringTablePathList.Values)
                {
                    LXDValidator.Validate(new[] { localeFilePath }, lxdSchema, lxdValidationOptions);
                }

                // Validate master and all localized SimpleTxt string tables
                foreach (string localeFilePath in lxdFileStructure.SimpleTxtStringTablePathList.Values)
                {
                    LXDValidator.Validate(new[] { localeFilePath }, lxdSchema, lxdValidationOptions);
                }

                // Validate master and all localized ShortTxt string tables
                foreach (string localeFilePath in lxdFileStructure.ShortTxtStringTablePathList.Values)
                {
                    LXDValidator.Validate(new[] { localeFilePath }, lxdSchema, lxdValidationOptions);
                }
            }
            catch
            {
                conformsToSchema = false;
            }
            return conformsToSchema;
        }




        /// <summary>
        /// Validates a LXD file structure against an LXD schema.
        /// </summary>
        /// <param name="lxdFileStructure">LXD file structure to be validated</param>
        /// <param name="lxdSchema">schema to validate against</param>
        /// <param name="fullValidation">true if schema and additional checks have to be performed</param>
        /// <returns>Null if the LXD file structure conforms to the schema. Returns the Exception otherwise</returns>
        public static Exception ValidateWithExceptionResult(LXDFileStructure lxdFileStructure, XmlSchema lxdSchema, bool fullValidation)
        {
            // Gives the first failure as an exception instead of a bool; later files are not
            // checked after it.
            Exception validationResult = null;
            try
            {
                // Validate master and all localized main LXDs
                LXDValidator.Validate(new[] { lxdFileStructure.MainDocumentPath }, lxdSchema, fullValidation);
                foreach (string localeFilePath in lxdFileStructure.StringTablePathList.Values)
                {
                    LXDValidator.Validate(new[] { localeFilePath }, lxdSchema, fullValidation);
                }

                // Validate master and all localized SimpleTxt string tables
                foreach (string localeFilePath in lxdFileStructure.SimpleTxtStringTablePathList.Values)
                {
                    LXDValidator.Validate(new[] { localeFilePath }, lxdSchema, fullValidation);
                }

                // Validate master and all localized ShortTxt string tables
                foreach (string localeFilePath in lxdFileStructure.ShortTxtStringTablePathList.Values)
                {
                    LXDValidator.Validate(new[] { localeFilePath }, lxdSchema, fullValidation);
                }
            }
            catch (Exception ex)
            {
                validationResult = ex;
            }

            return validationResult;
        }
        /// <summary>
        /// Validates a LXD file structure against an LXD schema.
        /// </summary>
        /// <param name="lxdFileStructure">LXD file structure to be validated</param>
        /// <param name="lxdSchema">schema to validate against</param>
        /// <param name="lxdValidationOptions">validation options</param>
        /// <returns>Null if the LXD file structure conforms to the schema. Returns the Exception otherwise</returns>
        public static Exception ValidateWithExceptionResult(LXDFileStructure lxdFileStructure, XmlSchema lxdSchema, LxdValidationOptions lxdValidationOptions)
        {
            // Same as the overload above, with the checks chosen by the options object.
            Exception validationResult = null;
            try
            {
                // Validate master and all localized main LXDs
                LXDValidator.Validate(new[] { lxdFileStructure.MainDocumentPath }, lxdSchema, lxdValidationOptions);
                foreach (string localeFilePath in lxdFileStructure.StringTablePathList.Values)
                {
                    LXDValidator.Validate(new[] { localeFilePath }, lxdSchema, lxdValidationOptions);
                }

                // Validate master and all localized SimpleTxt string tables
                foreach (string localeFilePath in lxdFileStructure.SimpleTxtStringTablePathList.Values)
                {
                    LXDValidator.Validate(new[] { localeFilePath }, lxdSchema, lxdValidationOptions);
                }

                // Validate master and all localized ShortTxt string tables
                foreach (string localeFilePath in lxdFileStructure.ShortTxtStringTablePathList.Values)
                {
                    LXDValidator.Validate(new[] { localeFilePath }, lxdSchema, lxdValidationOptions);
                }
            }
            catch (Exception ex)
            {
                validationResult = ex;
            }

            return validationResult;
        }
    }
}
