namespace PELTELOR.ElreVia.OnlineHelp
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.Messages;
  using PELTELOR.ElreVia.Utilities;
  using Newtonsoft.Json;

  /// <summary>
  /// Merges the content of help extensions into the installed offline help.
  /// </summary>
  [TypeGuid("{850D6C02-C1F9-4216-88F4-4EAC0335B1E4}")]
  [SystemInterface("PELTELOR.ElreVia.OnlineHelp.OfflineHelpContentMerger")]
  public class OfflineHelpContentMerger : ISystemInstanceRequiresInitialization
  {
    /// <summary>
    /// Constructor that is used by the ElreVia component creation mechanism.
    /// </summary>
    public OfflineHelpContentMerger()
    {
    }

    /// <summary>
    /// Constructor that is used for unit tests only.
    /// </summary>
    /// <param name="storage">Provides a means to store messages of category <see cref="OfflineHelpMessage.Category"/></param>
    /// <param name="repositoryLocation">The location where to find the external help folder.</param>
    public OfflineHelpContentMerger(IMessageStorage storage, string repositoryLocation)
    {
      // Only the constructor for tests sets these two fields; InitializeOfflineHelpContentMerger
      // fills them later when the storage is still null.
      this._messageStorage = storage;
      this._repositoryLocation = repositoryLocation;
    }

    /// <summary>
    /// Each entry is the name of a language subfolder under the repository location. A language
    /// whose folder is missing is skipped.
    /// </summary>
    private static readonly string[] s_knownLanguages = new string[] { "de", "en", "es", "fr", "it", "ja", "ru", "zh-CHS" };
    private IMessageStorage _messageStorage;
    private string _repositoryLocation;

    /// <summary>
    /// Repository location and storage are set together, and only while the storage is null. This
    /// keeps the values passed to the test constructor.
    /// </summary>
    private void InitializeOfflineHelpContentMerger()
    {
      if (this._messageStorage == null)
      {
        this._messageStorage = APEnvironment.MessageStorage;
        this._repositoryLocation = OfflineHelpClient.GetRepositoryLocation();
      }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Way better to read with cmplxty 16 in one method than with cmplxty 15 in two..")]
    public void OnAllSystemInstancesAvailable()
    {
      InitializeOfflineHelpContentMerger();

      // An empty or null location does not stop the run here; Path.Combine then builds relative
      // paths from the language names.
      if (!string.IsNullOrEmpty(this._repositoryLocation) && !Directory.Exists(this._repositoryLocation))
      {
        _messageStorage?.AddMessage(OfflineHelpMessage.Category, new OfflineHelpMessage(string.Format(Strings.OfflineHelp_OfflineHelpNotInstalled), Core.Messages.Severity.Information));
        return;
      }
      // Any exception in any language or product ends the whole run and logs its message. Languages
      // and products after the failing one are left unmerged, and files already rewritten stay
      // rewritten.
      try
      {
        //for each language
        foreach (string language in s_knownLanguages)
        {
          //get all relevant directories and file names of the folder with all .json files to merge
          string folderRoot = Path.Combine(this._repositoryLocation, language);
          string folderData = Path.Combine(folderRoot, "js");
          string folderBackup = Path.Combine(folderData, "backup");
          string fileFuzzydata = Path.Combine(folderData, "fuzzydata.js");
          string fileTOC = Path.Combine(folderData, "toc.js");
          string fileProductsinfo = Path.Combine(folderData, "productsinfo.js");

          //no extension found for the ElreVia help
          if (!Directory.Exists(folderRoot))
          {
            // A language without its own folder is not an error. The loop goes on to the next
            // language.
            continue;
          }

          //look for all files with extension -toc.json because all our products have this data
          List<string> allProducts = GetNewProductNames(folderData);
          //continue if no new file for merging could be found
          //we do not think a log/error message is necessary because it is a regular situation
          if (allProducts.Count == 0)
          {
            // EnumerateFiles throws when the js folder is missing. The outer catch then ends the
            // merge for this language and for every language after it.
            continue;
          }

          //backup JS files
          bool result = BackupJsFiles(folderBackup, folderData, language);

          //dont merge if backing up the js files did not succeed
          if (!result)
          {
            // A false result means at least one of the three JS files is missing, so this language
            // is never merged.
            continue;
          }

          //create folder for our backups if not exist 
          if(!Directory.Exists(folderBackup))
          {
            // BackupJsFiles has already created this folder, so this call only has an effect if
            // the folder was removed in between.
            Directory.CreateDirectory(folderBackup);
          }

          _messageStorage.AddMessage(OfflineHelpMessage.Category, new OfflineHelpMessage(string.Format(Strings.OfflineHelp_NewFilesMerging, language), Core.Messages.Severity.Text));

          //iterate over all found products
          foreach (string product in allProducts)
          {
            // The search file is optional. The toc and productinfo files are required, as checked
            // below.
            string fileAddFuzzydata = Path.Combine(folderData, product + "-search.json");
            string fileAddTOC = Path.Combine(folderData, product + "-toc.json");
            string fileAddProductsinfo = Path.Combine(folderData, product + "-productinfo.json");

            //check if addional files are complete
            if (!AuthFile.Exists(fileAddTOC) || !AuthFile.Exists(fileAddProductsinfo))
            {
              // An incomplete product is skipped without a backup, so its files remain in the data
              // folder and are found again on the next run.
              _messageStorage.AddMessage(OfflineHelpMessage.Category, new OfflineHelpMessage(string.Format(Strings.OfflineHelp_ExtensionIncomplete, product), Core.Messages.Severity.Warning));
              continue;
            }

            //operation merge
            string[] TOCdata = MergeToc(fileTOC, fileAddTOC);
            // Both merges run before anything is written, so a JSON error in either one stops the
            // product before toc.js is touched. The fuzzydata merge below writes its own file
            // before the other two.
            string[] PIdata = MergeProductsinfo(fileProductsinfo, fileAddProductsinfo);
      
            //fuzzydata.js does not always need the product data, merge only if present
            CheckForFuzzydataMerge(fileFuzzydata, fileAddFuzzydata, folderData, folderBackup, product);
            //writing to file
            WriteMergedDataIntoJsFile(fileTOC, TOCdata[0], TOCdata[1], TOCdata[2]);
            //backup
            BackupFile(folderData, folderBackup, product + "-toc.json");

            //writing to file
            WriteMergedDataIntoJsFile(fileProductsinfo, PIdata[0], PIdata[1], PIdata[2]);
            //backup
            BackupFile(folderData, folderBackup, product + "-productinfo.json");
          }
        }
      }
      catch (Exception ex)
      {
        //log the error so that the aborted merge is visible
        _messageStorage?.AddMessage(OfflineHelpMessage.Category, new OfflineHelpMessage(ex.Message, Severity.Error));
      }
    }

    /// <summary>
    /// The base file is a JS wrapper around a JSON array. Lines that start with "$" are taken as
    /// the wrapper, and only the first and last lines are written back.
    /// </summary>
    private string[] MergeFuzzydata(string baseFile, string extensionFile)
    {
      //get all lines from orginal file
      var OriginalLines = AuthFile.ReadLines(baseFile);

      //first and last line
      var firstLineOfJsFile = OriginalLines.First();
      var lastLineOfJsFile = OriginalLines.Last();

      //actual json string of orginal file
      string TotalText = string.Empty;
      foreach (string line in AuthFile.ReadAllLines(baseFile))
      {
        //don't copy first and last line of the file (since they cause a generic array and we need to get JSON object)
        if (!line.StartsWith("$"))
        {
          // Concatenating strings in a loop costs quadratic time in the line count, so this gets
          // slow for large index files.
          TotalText += line + Environment.NewLine;
        }
      }

      //read json string of extension file
      string ObjectText = AuthFile.ReadAllText(extensionFile);

      FuzzydataObject[] ToDoList;
      FuzzydataObject[] ToDoListPartial;

      //turn into json object
      ToDoList = JsonConvert.DeserializeObject<FuzzydataObject[]>(TotalText);

      try
      {
        ToDoListPartial = JsonConvert.DeserializeObject<FuzzydataObject[]>(ObjectText);
      }
      catch
      {
        _messageStorage.AddMessage(OfflineHelpMessage.Category, new OfflineHelpMessage(string.Format(Strings.OfflineHelp_InvalidJsonFormat, extensionFile), Severity.Error));
        // The exception is rethrown after logging, so the caller stops; the outer catch in
        // OnAllSystemInstancesAvailable ends the run.
        throw;
      }

      //Concat
      ToDoList = ToDoList.Concat(ToDoListPartial).ToArray();

      //serialize
      string TotalMergedString = JsonConvert.SerializeObject(ToDoList, Formatting.Indented);

      // The three parts become the first line, the JSON body and the last line of the rewritten
      // file.
      return new string[] { firstLineOfJsFile, TotalMergedString, lastLineOfJsFile };
    }

    /// <summary>
    /// The base toc.js keeps its JSON between a line starting with "var" and a line starting with
    /// ";". Every line with either prefix is dropped before deserializing.
    /// </summary>
    private string[] MergeToc(string baseFile, string extensionFile)
    {
      //get all lines from orginal file
      var OriginalLines = AuthFile.ReadLines(baseFile);

      //first and last line
      var firstLineOfJsFile = OriginalLines.First();
      var lastLineOfJsFile = OriginalLines.Last();

      //actual json string of orginal file
      var TotalText = string.Empty;
      foreach (var line in AuthFile.ReadAllLines(baseFile))
      {
        //don't copy first and last line of the file (since they cause a generic array and we need to get JSON object) 
        //and var contents lines since they are not deserializeable
        if (!line.StartsWith("var") && !line.StartsWith(";"))
        {
          TotalText += line + Environment.NewLine;
        }
      }

      //read json string of extension file
      var ObjectText = AuthFile.ReadAllText(extensionFile);

      List<TocObject> ToDoList;
      List<TocObjectTopLevelInput> ToDoListPartial;

      //turn into json object
      ToDoList = JsonConvert.DeserializeObject<List<TocObject>>(TotalText);

      try
      {
        ToDoListPartial = JsonConvert.DeserializeObject<List<TocObjectTopLevelInput>>(ObjectText);
      }
      catch
      {
        _messageStorage.AddMessage(OfflineHelpMessage.Category, new OfflineHelpMessage(string.Format(Strings.OfflineHelp_InvalidJsonFormat, extensionFile), Severity.Error));
        throw;
      }

      //Concat
      foreach (TocObjectTopLevelInput item in ToDoListPartial)
      {
        TocObject toInsert = new TocObject(item);
        if (item.append_below != null)
        {
          //append to top level category
          if (item.append_below == "/")
          {
            // An append_below value of "/" adds the item at the end of the top-level list.
            ToDoList.Add(toInsert);
          }
          else
          {
            //append object below append_below
            TocObject foundObject = FindObjectAndAppendBelow(ToDoList, toInsert, item.append_below, true);
            if (foundObject == null)
            {
              _messageStorage.AddMessage(OfflineHelpMessage.Category, new OfflineHelpMessage(string.Format(Strings.OfflineHelp_KeyObjectMissing, item.append_below), Severity.Warning));
            }
          }
        }
        else if (item.insert_after != null)
        {
          //insert in order after insert_after
          TocObject foundObject = FindObjectAndInsertAfter(ToDoList, toInsert, item.insert_after, true);

          // An item whose anchor is not found is dropped. Only a warning records it.
          if (foundObject == null)
          {
            _messageStorage.AddMessage(OfflineHelpMessage.Category, new OfflineHelpMessage(string.Format(Strings.OfflineHelp_KeyObjectMissing, item.insert_after), Severity.Warning));
          }
        }
        else
        {
          // append_below takes precedence, so an item that sets both uses only append_below.
          _messageStorage.AddMessage(OfflineHelpMessage.Category, new OfflineHelpMessage(string.Format(Strings.OfflineHelp_InsertInstructionMissing), Severity.Warning));
        }
      }

       //serialize
      string TotalMergedString = JsonConvert.SerializeObject(ToDoList, Formatting.Indented);

      return new string[] { firstLineOfJsFile, TotalMergedString, lastLineOfJsFile };
    }

    private string[] MergeProductsinfo(string baseFile, string extensionFile)
    {
      //read first line (we need it to add js context again)
      var firstLineOfJsFile = AuthFile.ReadLines(baseFile).First();
      // The JSON body runs from the second line up to, but not including, the first line
      // containing "// end of data". Everything from that marker onward is kept as the trailer.
      string[] jsonContent = AuthFile.ReadAllLines(baseFile).Skip(1).TakeWhile(line => !line.Contains("// end of data")).ToArray();

      //line 2 - until json content is finished (line with ".. // end of data")
      string TotalText = string.Join(Environment.NewLine, jsonContent);
      //last two lines (need these to recreate js entry)
      var lastLinesOfJsFile = string.Join(Environment.NewLine, AuthFile.ReadAllLines(baseFile).Skip(jsonContent.Length + 1));
      //read json string of extension file
      var ObjectText = AuthFile.ReadAllText(extensionFile);

      ProductsinfoMainObject ToDoList;
      List<ProductsinfoObjectInput> ToDoListPartial;

      //turn into json object
      ToDoList = JsonConvert.DeserializeObject<ProductsinfoMainObject>(TotalText);

      try
      {
        ToDoListPartial = JsonConvert.DeserializeObject<List<ProductsinfoObjectInput>>(ObjectText);
      }
      catch
      {
        _messageStorage.AddMessage(OfflineHelpMessage.Category, new OfflineHelpMessage(string.Format(Strings.OfflineHelp_InvalidJsonFormat, extensionFile), Severity.Error));
        throw;
      }

      //actual operation, merge ToDoListPartial into ToDoList
      //write to mainMenu top level
      foreach (ProductsinfoObject toplevel in ToDoList.mainMenu)
      {
        foreach (ProductsinfoObjectInput item in ToDoListPartial)
        {
          ProductsinfoObject toInsert = new ProductsinfoObject(item);
          //append to this layer
          toplevel.children.Add(toInsert);
        }
      }

      //serialize
      string TotalMergedString = JsonConvert.SerializeObject(ToDoList, Formatting.Indented);

      //later needed to write to file
      return new string[] { firstLineOfJsFile, TotalMergedString, lastLinesOfJsFile };
    }

    /// <summary>
    /// isTopLevelObject is always passed as true, so an exact url match counts at every depth. The
    /// first match in depth-first order gets the new child.
    /// </summary>
    private static TocObject FindObjectAndAppendBelow(List<TocObject> items, TocObject newObj, string key, bool isTopLevelObject)
    {
      foreach (var item in items)
      {
        // An item whose url is null never matches a key that starts with "*".
        if ((item.url == key && isTopLevelObject) || (key.StartsWith("*") && item.url != null && item.url.EndsWith(key.Substring(1))))
        {
          if (item.children == null)
          {
            item.children = new List<TocObject>();
          }
          item.children.Add(newObj);
          return item;
        }
        else if (item.children != null)
        {
          var foundAndAppended = FindObjectAndAppendBelow(item.children, newObj, key, isTopLevelObject);
          if (foundAndAppended != null)
          {
            return foundAndAppended;
          }
        }
      }
      return null;
    }

    private static TocObject FindObjectAndInsertAfter(List<TocObject> items, TocObject newObj, string key, bool isTopLevelObject)
    {
      foreach (var item in items)
      {
        // IndexOf finds the first item with the same reference, which is this item, so the new
        // object goes directly after it in the same list.
        if ((item.url == key && isTopLevelObject) || (key.StartsWith("*") && item.url != null && item.url.EndsWith(key.Substring(1))))
        {
          int index = items.IndexOf(item);
          // The list is changed during the foreach, which is allowed only because the method
          // returns right after.
          items.Insert(index + 1, newObj);
          return item;
        }
        else if (item.children != null)
        {
          var foundAndAppended = FindObjectAndInsertAfter(item.children, newObj, key, isTopLevelObject);
          if (foundAndAppended != null)
          {
            return foundAndAppended;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Search all files in a directory according to a filter and return all found words before "-toc.json".
    /// </summary>
    /// <param name="directoryToSearch">Path to directory in which to search</param>
    /// <returns>A list of all words before "-toc.json" (<paramref name="directoryToSearch"/>).</returns>
    public List<string> GetNewProductNames(string directoryToSearch)
    {
      var jsonFileNames = Directory.EnumerateFiles(directoryToSearch, "*-toc.json", System.IO.SearchOption.TopDirectoryOnly);
      List<string> productList = new List<string>();
      foreach (var jsonFileName in jsonFileNames)
      {
        //from appname-toc.json get appname - split at "-" to avoid all child documents
        string productName = Path.GetFileNameWithoutExtension(jsonFileName).Split('-')[0];
        productList.Add(productName);
      }
      return productList;
    }

    private bool BackupJsFiles(string folderBackup, string folderData, string language)
    {
      //when all of the files are present in the folder folderBackup, it indicates that the JS files were backed up already
      //therefore we do not want to back them up again (this would override our currently used JS files in the backup folder)
      string[] FilesToBackup = { "fuzzydata.js", "toc.js", "productsinfo.js" }; //we will actually only backup these three files, since we actually modify and all other files are unmodified, thus backing them up is redundant and just stresses the file system
      // first makes sure the "checking" header message is logged at most once per language.
      bool fail = false;
      bool first = false;

      foreach (string file in FilesToBackup)
      {
        string fileOriginalPath = Path.Combine(folderData, file); //.json name
        string fileBackupPath = Path.Combine(folderBackup, file); //.json name
        string directoryBackup = Path.GetDirectoryName(fileBackupPath);

        //if JS File can not be found anywhere, remember to dont merge files
        if (!AuthFile.Exists(fileOriginalPath))
        {
          if (!first)
          {
            _messageStorage.AddMessage(OfflineHelpMessage.Category, new OfflineHelpMessage(string.Format(Strings.OfflineHelp_JSFilesChecking, language), Severity.Text));
          }
          _messageStorage.AddMessage(OfflineHelpMessage.Category, new OfflineHelpMessage(string.Format(Strings.OfflineHelp_JsFileMissing, fileOriginalPath), Severity.Warning));
          fail = true;
          first = true;
        }

        if (!Directory.Exists(directoryBackup))
        {
          Directory.CreateDirectory(directoryBackup);
        }

        //create backup of our unmerged data
        if (AuthFile.Exists(fileOriginalPath) && !AuthFile.Exists(fileBackupPath))
        {
          AuthFile.Copy(fileOriginalPath, fileBackupPath);
          if (!first)
          {
            _messageStorage.AddMessage(OfflineHelpMessage.Category, new OfflineHelpMessage(string.Format(Strings.OfflineHelp_JSFilesChecking, language), Severity.Text));
          }
          _messageStorage.AddMessage(OfflineHelpMessage.Category, new OfflineHelpMessage(string.Format(Strings.OfflineHelp_BackupMade, file), Severity.Information));
          first = true;
        }
      }

      if (fail)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// The extension file is moved out of the data folder. This keeps it from being merged again on
    /// the next run.
    /// </summary>
    public void BackupFile(string folderData, string folderBackup, string fileToMove)
    {
      //move json file to backup
      string fileOriginalPath = Path.Combine(folderData, fileToMove); //.json name
      string fileBackupPath = Path.Combine(folderBackup, Path.GetFileName(fileToMove)); //.json name

      //In case a backup for the same product already exist, then override it
      if (AuthFile.Exists(fileBackupPath))
      {
        // Move would fail if the target exists, so the older backup of the same product is deleted
        // first.
        AuthFile.Delete(fileBackupPath);
      }
      AuthFile.Move(fileOriginalPath, fileBackupPath);
      _messageStorage.AddMessage(OfflineHelpMessage.Category, new OfflineHelpMessage(string.Format(Strings.OfflineHelp_BackupMade, fileToMove), Severity.Information));
    }

    private void WriteMergedDataIntoJsFile(string baseFile, string firstLine, string jsonString, string lastLines)
    {
      // The result is first line, JSON, then trailer, each joined by Environment.NewLine. This
      // gives the file the same JS wrapper it had before.
      AuthFile.WriteAllText(baseFile, firstLine + Environment.NewLine + jsonString + Environment.NewLine + lastLines);
    }

    private void CheckForFuzzydataMerge(string fileFuzzydata, string fileAddFuzzydata, string folderData, string folderBackup, string product)
    {
      //fuzzydata.js does not always need the product data, merge only if present
      if (AuthFile.Exists(fileAddFuzzydata))
      {
        //operation merge
        string[] FuzzydataData = MergeFuzzydata(fileFuzzydata, fileAddFuzzydata);
        //writing to file
        WriteMergedDataIntoJsFile(fileFuzzydata, FuzzydataData[0], FuzzydataData[1], FuzzydataData[2]);
        //backup
        BackupFile(folderData, folderBackup, product + "-search.json");
      }
    }
  }
}
