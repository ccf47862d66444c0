/*
 * Wraps one HTML5 control definition file: a data model created through the component manager, an
 * editor control bound to it, and the path the model was last loaded from or saved to.
 * LoadFromFile and CreateNew both run the private constructor, adjust the model, then hand it to
 * the control with SetModel. Saving goes through DoSaveAs. It refuses repository paths and writes
 * the model. For Save As it also copies the image and additional files from the old folder. It
 * then writes a starter ElementWrapper.js and TestControl.html beside the saved file when they are
 * absent. Model change notifications are re-raised to the host.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using _3S.Html5ControlEditor.Properties;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;
using PELTELOR.ElreVia.VisualToolsUtilities;
using PELTELOR.Html5ControlEditor.Commands;
using PELTELOR.Html5ControlEditor.Editor;

namespace PELTELOR.Html5ControlEditor
{
   internal class Html5ControlAndModel : IControlAndModel
   {
      /// <summary>
      /// Editor UI; it receives the model through SetModel and is detached from it again in Close.
      /// </summary>
      private readonly IHtml5ControlContentControl _control;
      private readonly IHtml5ControlDataModel2 _model;
      /// <summary>
      /// Not readonly: DoSaveAs replaces it after each save, so it points at the file last loaded
      /// or saved.
      /// </summary>
      private string _path;

      public static Html5ControlAndModel LoadFromFile(string path, bool openReadonly, bool focusGeneral)
      {
         var result = new Html5ControlAndModel(path);

         // The constructor already initialised the model as writable; for read-only opening it is
         // initialised again with true before Load, so the file is loaded into a read-only model.
         if(openReadonly)
         {
            result._model.Initialize(openReadonly);
         }

         result._model.Load(path);

         // The initial page is set before SetModel so it is in place when the control first
         // receives the model.
         if(focusGeneral)
         {
            result._control.SetInitiallyFocusedPage(Html5ControlContentPage.General);
         }
         // Bound only after Load, so the control starts from the loaded content rather than an
         // empty model.
         result._control.SetModel(result._model);

         return result;
      }

      private static void CreateElementWrapper(string name, string path)
      {
         const string _elementWrapperContent =
            @"var {0}ElementWrapper;

(function ()
{
	
	{0}ElementWrapper = function()
	{
		// your code here
	};

	{0}ElementWrapper.prototype =
	{
		// your code here
	};
})();";

         // Every {0} placeholder becomes the control name, e.g. name Gauge gives
         // GaugeElementWrapper as the JavaScript constructor and its prototype.
         var wrapperContent = _elementWrapperContent.Replace("{0}", name);

         // An existing wrapper is never overwritten, so code added to it survives every later
         // save.
         if(!AuthFile.Exists(path))
         {
            AuthFile.WriteAllText(path, wrapperContent);
         }
      }

      private void CreateHtml5Testpage(string name, string path)
      {
         const string _html5TestpageContent =
@"<!DOCTYPE html>
<html>
  <head>
    <title>{0} Test Page</title>
    <meta http-equiv='Content-Type' content='text/html; charset=utf-8' />
    <meta http-equiv='X-UA-Compatible' content='IE=edge,chrome=1' />
    <meta name='HandheldFriendly' content='True' />
    <meta name='MobileOptimized' content='480' />
    <meta name='viewport' content='width=device-width, initial-scale=1, maximum-scale=1, user-scalable=no' />
    <meta name='apple-mobile-web-app-capable' content='yes' />
    <meta name='theme-color' content='#2f434e' />
    <meta http-equiv='cleartype' content='on' />
	<script type='text/javascript' src='ElementWrapper.js'> </script>
  </head>
  <body>
    <script>
      var wrapper = new {0}ElementWrapper();
    </script>
  </body>
</html>";

         // The page loads ElementWrapper.js, the file name DoSaveAs gives the wrapper, and creates
         // an instance of the {0}ElementWrapper constructor written there.
         var html5TestPage = _html5TestpageContent.Replace("{0}", name);

         // Same rule as the wrapper: an existing test page is left untouched.
         if(!AuthFile.Exists(path))
         {
            AuthFile.WriteAllText(path, html5TestPage);
         }
      }

      public static Html5ControlAndModel CreateNew(string path, string displayname, string name, string wrapperpath)
      {
         var result = new Html5ControlAndModel(path);
         result._model.DisplayName = displayname;

         // Only the file name of wrapperpath is kept and its directory is dropped, matching how
         // CopyReferencedHtml5ControlFilesIntoFolder combines entries with the control's folder;
         // e.g. a wrapper path ending in Gauge.js adds just Gauge.js.
         var additionalFiles = new List<string>(result._model.AdditionalFiles);
         additionalFiles.Add(System.IO.Path.GetFileName(wrapperpath));

         result._model.AdditionalFiles = additionalFiles;
         result._model.Name = name;

         // Nothing is written to disk here; the new control exists only in memory until Save or
         // SaveAs.
         result._control.SetModel(result._model);

         return result;
      }

      private Html5ControlAndModel(string path)
      {
         // Null and empty paths are rejected with distinct exceptions before any component is
         // created.
         if(path == null)
         {
            throw new ArgumentNullException("path");
         }
         if(path == string.Empty)
         {
            throw new ArgumentException("Filepath must not be empty", "path");
         }
         _control = new Html5ControlEditorContent();
         _model = Common.CreateHtml5ControlDataModel();
         (_model).Initialize(false);
         // Subscribed for the life of this object; OnModifiedChanged forwards the event with this
         // wrapper as sender.
         _model.ModifiedChanged += OnModifiedChanged;
         _path = path;
      }

      public string Path
      {
         get { return _path; }
      }

      public Control Control
      {
         get { return _control.Control; }
      }

      public bool CanExecuteStandardCommand(Guid gdCommand)
      {
         return _control.CanExecuteStandardCommand(gdCommand);
      }

      public void ExecuteStandardCommand(Guid gdCommand)
      {
         _control.ExecuteStandardCommand(gdCommand);
      }

      /// <summary>
      /// Writes back to the current path without copying referenced files or checking that the
      /// folder is empty.
      /// </summary>
      public bool Save()
      {
         return DoSaveAs(_path, false);
      }

      /// <summary>
      /// Writes to a new path; DoSaveAs requires its folder to be empty and copies the referenced
      /// files there.
      /// </summary>
      public bool SaveAs(string stPath)
      {
         return DoSaveAs(stPath, true);
      }

      /// <summary>
      /// Order matters: referenced files are copied only after a successful save, and the starter
      /// files are written after them, so a copied wrapper or test page is kept.
      /// </summary>
      private bool DoSaveAs(string stPath, bool bCopyReferencedFilesIntoFolder)
      {
         if (stPath == null)
         {
            throw new ArgumentNullException("stPath");
         }

         if (stPath == string.Empty)
         {
            throw new ArgumentException("Filepath must not be empty", "stPath");
         }

         // Checked for both Save and SaveAs, before anything is written.
         if (FileCommandHelper.IsPathInRepository(stPath))
         {
            throw new Html5ControlEditorException(Resources.SaveInRepository_Exception);
         }

         // Path where to save the additional files (wrapper/testdocument)
         var directory = System.IO.Path.GetDirectoryName(stPath);

         // For Saveas, the target directory must be empty
         if(bCopyReferencedFilesIntoFolder)
         {
            // A path with no directory part is rejected with the same message as a non-empty
            // folder. EnumerateFileSystemEntries throws if the folder does not exist, so the
            // folder must already exist and hold neither files nor subfolders.
            if (string.IsNullOrEmpty(directory) || Directory.EnumerateFileSystemEntries(directory).Any())
            {
               throw new Html5ControlEditorException(Resources.DirectoryNotEmpty);
            }
         }

         // Save the XML control library
         bool success = _model.Save(stPath);

         // For Saveas, we also copy the referenced files (image, additional files)
         if(success & bCopyReferencedFilesIntoFolder)
         {
            CopyReferencedHtml5ControlFilesIntoFolder(stPath);
         }

         // These run for plain Save too, so a control saved into a folder without the starter
         // files gets them then, while existing files stay as they are.
         CreateElementWrapper(_model.Name, System.IO.Path.Combine(directory, "ElementWrapper.js"));
         CreateHtml5Testpage(_model.Name, System.IO.Path.Combine(directory, "TestControl.html"));

         // Must come after the copy step, which reads the old folder from _path. E.g. _path
         // C:\A\x.xml and stPath D:\B\y.xml copy C:\A\img.png to D:\B\img.png, then _path becomes
         // D:\B\y.xml.
         _path = stPath;
         return success;
      }

      private void CopyReferencedHtml5ControlFilesIntoFolder(string stPath)
      {
         // Update the additional files
         string sourceDirectory = System.IO.Path.GetDirectoryName(_path);
         string destDirectory = System.IO.Path.GetDirectoryName(stPath);
         var additionalFiles = DetermineFilesToCopy();

         if (string.IsNullOrEmpty(sourceDirectory) || string.IsNullOrEmpty(destDirectory))
         {
            return;
         }

         // Each file is copied on its own; a failing copy is skipped and the remaining files are
         // still tried.
         foreach(var file in additionalFiles)
         {
            try
            {
               AuthFile.Copy(
                  System.IO.Path.Combine(sourceDirectory, file), 
                  System.IO.Path.Combine(destDirectory, file));
            }
            catch
            {
               // Ignored
            }
         }
      }

      private List<string> DetermineFilesToCopy()
      {
         // The image comes first, then the additional files; an entry present in both is listed
         // twice.
         var additionalFiles = new List<string>();

         // Standard image, specified on the "General" tab of the editor
         if(!string.IsNullOrEmpty(_model.Image))
         {
            additionalFiles.Add(_model.Image);
         }

         // We copy all the specified additional files (wrapper)
         if (_model.AdditionalFiles != null && _model.AdditionalFiles.Any())
         {
            additionalFiles.AddRange(_model.AdditionalFiles);
         }

         return additionalFiles;
      }

      public void Close()
      {
         // Unbinds the model from the control; the model and its event subscription stay as they
         // are.
         _control.SetModel(null);
      }

      public bool Modified
      {
         get { return _model.Modified; }
      }

      public bool Readonly
      {
         get { return _model.ReadOnly; }
      }

      public event EventHandler ModifiedChanged;

      /// <summary>
      /// Re-raises the model's event with this object as sender, and only when a handler is
      /// subscribed.
      /// </summary>
      private void OnModifiedChanged(object sender, EventArgs e)
      {
         if(ModifiedChanged != null)
            ModifiedChanged(this, e);
      }
   }
}
