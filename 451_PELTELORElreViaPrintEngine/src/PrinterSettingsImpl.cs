/*
 * Exposes printer options through two settings classes. ProjectSpecificPrinterSettings reads
 * header, footer, title page, page and printer, and document settings through OptionsHelper. It
 * writes them only inside a BeginModification and EndModification pair that shares one workspace
 * object, and the outermost EndModification serializes all options into that object and stores it.
 * UserSpecificPrinterSettings forwards its properties to UserProjectOptionsHelper.
 */
using System;
using System.Drawing.Printing;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.WorkspaceObject;

namespace PELTELOR.ElreVia.PrintEngine
{
  internal class ProjectSpecificPrinterSettings : IProjectSpecificPrinterSettings
  {
    private static readonly Guid GUID_WORKSPACEOBJECT = new Guid("{6470A90F-B7CB-43ac-9AE5-94B2338B4573}");
    private IMetaObject _workspaceMetaObject;   // set during a modification sequence, else null
    private int _modificationDepth;             // >= 0

    #region IProjectSpecificPrinterSettings Members
    // set the workspace object to modify (there can be only one modify process active so reentrant calls are allowed - the modify process will end when the EndModification for the original BeginModification call arrives)
    public object BeginModification()
    {
      // Nesting is counted: Begin, Begin, End, End moves the depth 1, 2, 1, 0, and only the last
      // End saves.
      _modificationDepth++;
      if (_modificationDepth == 1)
      {
        // Only the outermost call fetches the workspace object, and nested calls get back the same
        // handle.
        _workspaceMetaObject = APEnvironment.ObjectMgr.GetObjectToModify(APEnvironment.Engine.Projects.PrimaryProject.Handle, GUID_WORKSPACEOBJECT);
      }

      return _workspaceMetaObject;
    }

    // save the workspace object to source file (end modification)
    public void EndModification(object modificationHandle)
    {
      // A handle other than the current workspace object is ignored and does not change the depth.
      if (modificationHandle != _workspaceMetaObject)
      {
        return;
      }

      _modificationDepth--;
      if (_modificationDepth == 0 && _workspaceMetaObject != null)
      { // the workspace object has been created, and it is modified on exit, save it
        // The options are written back only when the object is still open for modification.
        if (_workspaceMetaObject.IsToModify)
        {
          // All options are serialized into the workspace object; ToArray stays readable after
          // Close and returns only the written bytes.
          MemoryStream memStream = new MemoryStream();
          // All option roots are serialized, not just the printer options.
          APEnvironment.OptionStorage.Save(OptionRoot.All, memStream);
          memStream.Close();
          ((IWorkspaceObject)_workspaceMetaObject.Object).OptionData = memStream.ToArray();
          // Stores the changed workspace object back into the project.
          APEnvironment.ObjectMgr.SetObject(_workspaceMetaObject, true, null);
        }

        // Clearing the handle makes later Write calls with the old handle fail until
        // BeginModification runs again.
        _workspaceMetaObject = null;
      }
    }

    // header

    public IHeaderFooter CreateHeaderFooter()
    {
      return new HeaderFooter();
    }

    public IDocumentSettings CreateDocumentSettings()
    {
      return new DocumentSettings();
    }

    public IHeaderFooter ReadHeaderSettings()
    {
      return OptionsHelper.GetHeader();
    }

    public void WriteHeaderSettings(IHeaderFooter hf, object modificationHandle)
    {
      // Write calls need a non-null handle that matches the open workspace object, so they work
      // only between BeginModification and its final EndModification.
      if (modificationHandle == null)
      {
        throw new ArgumentNullException("modificationHandle");
      }

      if (modificationHandle != _workspaceMetaObject)
      {
        throw new InvalidOperationException("Missing preceding call to BeginModification.");
      }

      HeaderFooter header = hf as HeaderFooter;
      // Only the concrete HeaderFooter type is accepted, since OptionsHelper stores that type;
      // other implementations are rejected.
      if (!(hf is HeaderFooter))
      {
        throw new ArgumentException("Use CreateHeaderFooter() or the corresponding ReadXXX() method in order to create an IHeaderFooter object.");
      }

      OptionsHelper.SetHeader(header);
    }

    // footer

    public IHeaderFooter ReadFooterSettings()
    {
      return OptionsHelper.GetFooter();
    }

    public void WriteFooterSettings(IHeaderFooter hf, object modificationHandle)
    {
      if (modificationHandle == null)
      {
        throw new ArgumentNullException("modificationHandle");
      }

      if (modificationHandle != _workspaceMetaObject)
      {
        throw new InvalidOperationException("Missing preceding call to BeginModification.");
      }

      HeaderFooter header = hf as HeaderFooter;
      if (!(hf is HeaderFooter))
      {
        throw new ArgumentException("Use CreateHeaderFooter() or the corresponding ReadXXX() method in order to create an IHeaderFooter object.");
      }

      OptionsHelper.SetFooter(header);
    }

    // title page

    public IHeaderFooter ReadTitlePageSettings()
    {
      return OptionsHelper.GetTitlePage();
    }

    public void WriteTitlePageSettings(IHeaderFooter hf, object modificationHandle)
    {
      if (modificationHandle == null)
      {
        throw new ArgumentNullException("modificationHandle");
      }

      if (modificationHandle != _workspaceMetaObject)
      {
        throw new InvalidOperationException("Missing preceding call to BeginModification.");
      }

      HeaderFooter header = hf as HeaderFooter;
      if (!(hf is HeaderFooter))
      {
        throw new ArgumentException("Use CreateHeaderFooter() or the corresponding ReadXXX() method in order to create an IHeaderFooter object.");
      }

      OptionsHelper.SetTitlePage(header);
    }

    // page & printer settings

    public void GetPageAndPrinterSettings(out PageSettings pageSettings, out PrinterSettings printerSettings)
    {
      OptionsHelper.GetPageAndPrinterSettings(out pageSettings, out printerSettings);
    }

    public void SetPageAndPrinterSettings(PageSettings pageSettings, PrinterSettings printerSettings, object modificationHandle)
    {
      if (modificationHandle == null)
      {
        throw new ArgumentNullException("modificationHandle");
      }

      if (modificationHandle != _workspaceMetaObject)
      {
        throw new InvalidOperationException("Missing preceding call to BeginModification.");
      }

      OptionsHelper.SetPageAndPrinterSettings(pageSettings, printerSettings);
    }

    // document settings

    public IDocumentSettings ReadDocumentSettings()
    {
      return OptionsHelper.DocumentSettings;
    }

    public void WriteDocumentSettings(IDocumentSettings ds, object modificationHandle)
    {
      if (modificationHandle == null)
      {
        throw new ArgumentNullException("modificationHandle");
      }

      if (modificationHandle != _workspaceMetaObject)
      {
        throw new InvalidOperationException("Missing preceding call to BeginModification.");
      }

      DocumentSettings documentSettings = ds as DocumentSettings;
      // Only the concrete DocumentSettings type, as returned by CreateDocumentSettings or
      // ReadDocumentSettings, is accepted.
      if (!(ds is DocumentSettings))
      {
        throw new ArgumentException("Use CreateDocumentSettings() or ReadDocumentSettings() method in order to create an IHeaderFooter object.");
      }

      OptionsHelper.DocumentSettings = documentSettings;
    }
    #endregion
  }

  internal class UserSpecificPrinterSettings : IUserSpecificPrinterSettings
  {
    #region IUserSpecificPrinterSettings Members
    public Guid[] DocumentProjectSelectedObjects
    {
      get
      {
        return UserProjectOptionsHelper.DocumentProjectSelectedObjects;
      }
      set
      {
        UserProjectOptionsHelper.DocumentProjectSelectedObjects = value;
      }
    }

    #region Explicit interface implementation for IUserSpecificPrinterSettings Members
    System.Collections.Generic.IEnumerable<Guid> IUserSpecificPrinterSettings.DocumentProjectSelectedObjects
    {
      get
      {
        return this.DocumentProjectSelectedObjects;
      }
      set
      {
        // The interface setter copies the sequence into an array before storing it; a null
        // sequence makes ToArray throw ArgumentNullException.
        this.DocumentProjectSelectedObjects = System.Linq.Enumerable.ToArray(value);
      }
    }
    #endregion

    public bool DocumentProjectTitlePage
    {
      get
      {
        return UserProjectOptionsHelper.DocumentProjectTitlePage;
      }
      set
      {
        UserProjectOptionsHelper.DocumentProjectTitlePage = value;
      }
    }

    public bool DocumentProjectTableOfContents
    {
      get
      {
        return UserProjectOptionsHelper.DocumentProjectTableOfContents;
      }
      set
      {
        UserProjectOptionsHelper.DocumentProjectTableOfContents = value;
      }
    }

    #endregion
  }
}
