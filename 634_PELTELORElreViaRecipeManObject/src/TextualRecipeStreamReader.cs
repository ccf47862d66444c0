using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// Reads the textual data for recipe entries from a stream
	/// </summary>
	public class TextualRecipeStreamReader : IRecipeStreamReader
	{
		private StreamReader _sr;
		private StorageSettingsHelper _storageHelper;
		
		public TextualRecipeStreamReader(IRecipeManagerStorageSettings storageSettings)
		{
			_storageHelper = new StorageSettingsHelper(storageSettings);
		}
		
		#region Implementation of IRecipeStreamReader

		public void Initialize(Stream streamSource)
		{
			_sr = new StreamReader(streamSource, Encoding.UTF8);
		}

		public bool OrderIsRelevant
		{
			get {
				return false;
			}
		}
		
		/// <summary>
		/// Rejects lines containing NUL (likely binary), lines without the separator, and lines
		/// with fewer fields than configured columns. More fields are allowed.
		/// </summary>
		private bool CheckFileFormat(string stLine)
		{
			// first criteria, if there are zero characters, then it is most likely a binary file. 
			if(stLine.Contains("\0") )
				return false;
				
			// second criteria, it doesn't contain the recipe manager token separator, so it is unable to be loaded
			if(!stLine.Contains(_storageHelper.TokenSeparator))
				return false;

			// third criteria, if the columns returned from the storage helper is larger than what we got, 
			// it doesn't match, so unable to load it.
			if(stLine.Split(new string[]{_storageHelper.TokenSeparator}, StringSplitOptions.None).Length < _storageHelper.Columns.Length)
				return false;
			
			return true;
		}
			
		public ICollection<RecipeLoadedEntry> ReadEntries()
		{
			List<RecipeLoadedEntry> entries = new List<RecipeLoadedEntry>();
			while (true)
			{
				string stEntry = _sr.ReadLine();
				if (stEntry == null)
					break;

				// Blank lines are skipped, so trailing or separating empty lines do not fail the
				// load.
				if (stEntry == String.Empty)
					continue;
				
				if(!CheckFileFormat(stEntry))
					throw new RecipesFileException("");

				entries.Add(ReadEntry(stEntry));
			}
			return entries;
		}

		#endregion
		
		/// <summary>
		/// Fields are assigned by position to the configured columns; fields beyond them are
		/// ignored. Only the value is unmasked, and a type field is read but not stored.
		/// </summary>
		private RecipeLoadedEntry ReadEntry(string stLine)
		{
			Debug.Assert(!String.IsNullOrEmpty(stLine));
			
			RecipeLoadedEntry entry = new RecipeLoadedEntry();
			string[] tokens = stLine.Split(new string[]{_storageHelper.TokenSeparator}, StringSplitOptions.None);
			
			for(int i = 0 ; i < tokens.Length ; i++)
			{
				// columns in the file may not match ordering of columns in the storageSettings, so store it in the correct column and ignore any extras 
				StorageColumn column = (i < _storageHelper.Columns.Length ? _storageHelper.Columns[i] : StorageColumn.Invalid);				
				if(column == StorageColumn.Invalid)	// ignore unknown columns 
					continue;
				
				string stField = tokens[i];
                switch (column)
                {
                    case StorageColumn.VariableName:
                        entry.VariableName = stField;
                        break;
                    case StorageColumn.Value:
                        entry.Value = StringMaskHelper.UnmaskString(stField);
                        break;
                    case StorageColumn.Name:
                        entry.Name = stField;
                        break;
                    case StorageColumn.Comment:
                        entry.Comment = stField;
                        break;
                    case StorageColumn.Min:
                        entry.MinVal = stField;
                        break;
                    case StorageColumn.Max:
                        entry.MaxVal = stField;
                        break;
                }
			}
			return entry;
		}
	}
}
