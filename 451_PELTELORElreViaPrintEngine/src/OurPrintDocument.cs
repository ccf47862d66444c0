/*
 * Renders pre-generated metafile pages onto printer pages and wraps each page that is not a title
 * page with a configured header and footer. The constructor fixes the settings, computes the body
 * rectangle in tenths of a millimetre and captures file facts about the primary project for
 * placeholder text. OnBeginPrint resets the page list and chapter maps, then calls the derived
 * class's CreateEmfFiles. OnPrintPage draws one metafile per call in list order, with
 * _nCurrentPage as the shared page cursor. OnEndPrint releases everything through CleanUp, and
 * IsTitlePage decides for each page whether the header and footer are drawn.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.IO;
using System.Text;
using System.Threading;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.PInvoke;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.WorkspaceObject;

namespace PELTELOR.ElreVia.PrintEngine
{
  internal abstract class OurPrintDocument : PrintDocument
  {
    /// <summary>
    /// Object type identifier used to look up the project information object in the primary
    /// project; when no such object exists, the project info placeholders stay unreplaced.
    /// </summary>
    private static readonly Guid GUID_PROJECTINFOOBJECT = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");

    // to be set by concrete derived class
    protected PageSettings _pageSettings;                  // never null
    protected Margins _pageSettingsMargins;                // local copy of _pageSettings.Margins
    protected Rectangle _pageSettingsBounds;               // local copy of _pageSettings.Bounds
    protected PrinterSettings _printerSettings;            // never null
    protected HeaderFooter _header;
    protected HeaderFooter _footer;
    protected HeaderFooter _titlePage;
    protected DocumentSettings _documentSettings;
    protected Rectangle _contentRect;   // content area in 0.1mm

    // internal members
    protected LList<string> _metafilePaths;
    /// <summary>
    /// Supplies the {Chapter} text for a page, looked up by that page's metafile path; pages
    /// without an entry get an empty chapter.
    /// </summary>
    protected LDictionary<string, string> _metafilePathToFirstChapter;
    protected LDictionary<string, LList<string>> _metafilePathToChapters;
    /// <summary>
    /// Created from the printer settings at print start and disposed in CleanUp.
    /// </summary>
    protected Graphics _measurementGraphics;
    /// <summary>
    /// Zero-based index of the page being drawn; it is advanced only after a page is finished, so
    /// {Page} shows this value plus one while that page's header and footer are drawn.
    /// </summary>
    protected int _nCurrentPage;
    /// <summary>
    /// Preformatted file facts for placeholders; every one becomes "?" if gathering them throws in
    /// the constructor.
    /// </summary>
    private string _stSize;
    private string _stMsdosName;
    private string _stCreated;
    private string _stChanged;
    private string _stLastAccess;
    private string _stAttributes;
    private string _stProfile;
    private IProjectInfoObject _projectInfo;

    public OurPrintDocument(bool bAllowFallbackToDefaultPrinter, PageSettings pageSettings, PrinterSettings printerSettings)
    {
      _pageSettings = pageSettings;

      _printerSettings = printerSettings;
      // With fallback allowed, invalid printer settings are replaced by a new PrinterSettings for
      // the default printer; otherwise the given settings are kept even if invalid.
      if (bAllowFallbackToDefaultPrinter && !_printerSettings.IsValid)
      {
        _printerSettings = new PrinterSettings();  // use default printer settings
      }

      // local copies are desirable so that accessing _pageSettings.Bounds doesn't require accessing NativeMethods.dll
      _pageSettingsMargins = _pageSettings.Margins;
      _pageSettingsBounds = _pageSettings.Bounds;

      _header = OptionsHelper.GetHeader();
      _footer = OptionsHelper.GetFooter();
      _titlePage = OptionsHelper.GetTitlePage();
      _documentSettings = OptionsHelper.DocumentSettings;

      // derived classes can use this abstraction
      DefaultPageSettings = _pageSettings;
      // The job name in the print queue is the project file name without its directory.
      DocumentName = Path.GetFileName(APEnvironment.Engine.Projects.PrimaryProject.Path);
      PrinterSettings = _printerSettings;

      PrintController = new StandardPrintController();  // to display "Document being printed." in print queue

      // PageSettings margins and bounds are in hundredths of an inch, and multiplying by 2.54
      // yields tenths of a millimetre. With 1-inch margins on a page 1100 high, X = Y = 254 and
      // Height = (1100 - 200) * 2.54 = 2286.
      _contentRect = new Rectangle(
        (int)(_pageSettingsMargins.Left * 2.54f),
        (int)(_pageSettingsMargins.Top * 2.54f),
        (int)((_pageSettingsBounds.Width - _pageSettingsMargins.Left - _pageSettingsMargins.Right) * 2.54f),
        (int)((_pageSettingsBounds.Height - _pageSettingsMargins.Top - _pageSettingsMargins.Bottom) * 2.54f));
      // The body starts below the header plus a 10 mm gap, and it loses both header and footer
      // heights and two 10 mm gaps. With a header and a footer of 150 each, Y becomes 254 + 150 +
      // 100 = 504 and Height becomes 2286 - 500 = 1786.
      _contentRect.Y += _header.CalculateTotalHeight() + 100;  // top y of body
      _contentRect.Height -= _header.CalculateTotalHeight() + _footer.CalculateTotalHeight() + 200;  // height of body

      try
      {
        FileInfo fileInfo = new FileInfo(APEnvironment.Engine.Projects.PrimaryProject.Path);
        _stSize = GetFileSizeText((int)fileInfo.Length);
        StringBuilder stringBuilder = new StringBuilder(261);
        // Fills the 261-character buffer with the short path form of the project file, which is
        // printed for {MSDOSName}.
        Kernel32.GetShortPathName(fileInfo.FullName, stringBuilder, (uint)stringBuilder.Capacity);
        _stMsdosName = stringBuilder.ToString();
        // Dates and times use the current culture's short formats, joined by a space.
        _stCreated = fileInfo.CreationTime.ToShortDateString() + " " + fileInfo.CreationTime.ToShortTimeString();
        _stChanged = fileInfo.LastWriteTime.ToShortDateString() + " " + fileInfo.LastWriteTime.ToShortTimeString();
        _stLastAccess = fileInfo.LastAccessTime.ToShortDateString() + " " + fileInfo.LastAccessTime.ToShortTimeString();
        _stAttributes = GetFileAttributesString(fileInfo);
        _stProfile = GetProfileString();

        if (APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, GUID_PROJECTINFOOBJECT)) // implies APEnvironment.ObjectMgr is available
        {
          // The object is only read; the "as" cast leaves _projectInfo null if the stored object
          // is not an IProjectInfoObject.
          IMetaObject pi = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, GUID_PROJECTINFOOBJECT);
          System.Diagnostics.Debug.Assert(pi != null);
          _projectInfo = pi.Object as IProjectInfoObject;
        }
      }
      catch
      { // just in case...
        // Any failure in the block, including in the file queries or the object manager,
        // overwrites every text with "?" and drops project info, so values set before the failure
        // are discarded too.
        _stSize = "?";
        _stMsdosName = "?";
        _stCreated = "?";
        _stChanged = "?";
        _stLastAccess = "?";
        _stAttributes = "?";
        _stProfile = "?";
        _projectInfo = null;
      }
    }

    /// <summary>
    /// Picks the largest unit below its threshold and passes both the scaled value and the raw byte
    /// count to the pattern. For example, 1536 bytes is below 1048576, so the KB pattern gets 1.5
    /// and 1536.
    /// </summary>
    private static string GetFileSizeText(int nFileSize)
    {
      if (nFileSize < 1024)
        return string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "B_Pattern"), nFileSize);
      if (nFileSize < 1048576)
        return string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "KB_Pattern"), nFileSize / 1024.0f, nFileSize);
      if (nFileSize < 1073741824)
        return string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "MB_Pattern"), nFileSize / 1048576.0f, nFileSize);
      return string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GB_Pattern"), nFileSize / 1073741824.0f, nFileSize);
    }

    /// <summary>
    /// Letters are appended in the fixed order R, H, A, S; a read-only archived file gives "RA",
    /// and a file with none of these flags gives an empty string.
    /// </summary>
    private static string GetFileAttributesString(FileInfo fileInfo)
    {
      System.Diagnostics.Debug.Assert(fileInfo != null);
      string stFileAttributes = string.Empty;
      if ((fileInfo.Attributes & FileAttributes.ReadOnly) != (FileAttributes)0)
        stFileAttributes += "R";
      if ((fileInfo.Attributes & FileAttributes.Hidden) != (FileAttributes)0)
        stFileAttributes += "H";
      if ((fileInfo.Attributes & FileAttributes.Archive) != (FileAttributes)0)
        stFileAttributes += "A";
      if ((fileInfo.Attributes & FileAttributes.System) != (FileAttributes)0)
        stFileAttributes += "S";
      return stFileAttributes;
    }

    /// <summary>
    /// Returns "?" when there is no primary project, when GetProfile fails, or when it yields a
    /// null name.
    /// </summary>
    private static string GetProfileString()
    {
      IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
      Profile profile;
      string stProfileName;
      if (primaryProject != null && primaryProject.GetProfile(out profile, out stProfileName) && stProfileName != null)
        return stProfileName;
      return "?";
    }

    protected void CleanUp()
    {
      // Deletion runs on a new thread, so CleanUp returns without waiting; each file's errors are
      // swallowed, so one failed delete does not stop the rest.
      new Thread(new ParameterizedThreadStart(obj =>
      {
        foreach (string stFilePath in obj as LList<string>)
        {
          try
          { AuthFile.Delete(stFilePath); }
          catch { }  // ignore errors
        }
      })).Start(_metafilePaths);
      // The thread got the list as its Start argument and keeps its own reference, so clearing the
      // field here does not affect the deletions.
      _metafilePaths = null;
      _metafilePathToFirstChapter = null;
      _metafilePathToChapters = null;
      if (_measurementGraphics != null)
      {
        _measurementGraphics.Dispose();
        _measurementGraphics = null;
      }
    }

    /// <summary>
    /// Returning false cancels the whole print job in OnBeginPrint.
    /// </summary>
    protected abstract bool CreateEmfFiles();
    /// <summary>
    /// Called with the zero-based page index; true skips the header and footer for that page.
    /// </summary>
    protected abstract bool IsTitlePage(int nCurrentPage);

    protected override void OnBeginPrint(PrintEventArgs e)
    {
      base.OnBeginPrint(e);

      // New collections on every print run, so reprinting the same document starts empty; they
      // exist before CreateEmfFiles is called.
      _metafilePaths = new LList<string>();
      _metafilePathToFirstChapter = new LDictionary<string, string>();
      _metafilePathToChapters = new LDictionary<string, LList<string>>();
      _measurementGraphics = _printerSettings.CreateMeasurementGraphics();
      _nCurrentPage = 0;
      e.Cancel = !CreateEmfFiles();
    }

    protected override void OnEndPrint(PrintEventArgs e)
    {
      base.OnEndPrint(e);

      CleanUp();
    }

    protected override void OnPrintPage(PrintPageEventArgs e)
    {
      base.OnPrintPage(e);

      // Millimetre units at scale 0.1 make one drawing unit a tenth of a millimetre, matching
      // _contentRect and the header and footer measures.
      e.Graphics.PageUnit = GraphicsUnit.Millimeter;
      e.Graphics.PageScale = 0.1f;

      if (!IsTitlePage(_nCurrentPage))
      {
        string stChapter;
        // The chapter is looked up by the current page's metafile path; a missing entry leaves
        // null, which becomes an empty string below.
        _metafilePathToFirstChapter.TryGetValue(_metafilePaths[_nCurrentPage], out stChapter);
        if (stChapter == null)
        {
          stChapter = string.Empty;
        }
        // The header sits at the top margin with the body's width; its height is the header's own
        // total height, so it ends 100 units above the body.
        Rectangle headerRect = new Rectangle(
          (int)(_pageSettingsMargins.Left * 2.54f),
          (int)(_pageSettingsMargins.Top * 2.54f),
          _contentRect.Width,
          _header.CalculateTotalHeight());
        // The footer's bottom edge sits on the bottom margin: with page height 1100, bottom margin
        // 100 and footer height 150, Y = 1000 * 2.54 - 150 = 2390.
        Rectangle footerRect = new Rectangle(
          (int)(_pageSettingsMargins.Left * 2.54f),
          (int)((_pageSettingsBounds.Height - _pageSettingsMargins.Bottom) * 2.54f) - _footer.CalculateTotalHeight(),
          _contentRect.Width,
          _footer.CalculateTotalHeight());
        DrawHeaderFooter(_header, e.Graphics, headerRect, stChapter);
        DrawHeaderFooter(_footer, e.Graphics, footerRect, stChapter);
      }

      // draw content (content.Width and content.Height are implicitly drawn since for them we don't move the regular coordinate system)
      e.Graphics.Clip = new Region(_contentRect);
      // Each page's metafile is opened from its path, drawn at the body origin at natural size,
      // and disposed right after.
      using (Metafile metafile = new Metafile(_metafilePaths[_nCurrentPage]))
      {
        e.Graphics.DrawImage(metafile, _contentRect.X, _contentRect.Y);
      }

      _nCurrentPage++;
      // Printing stops after the last path, so the number of pages equals the number of metafile
      // paths, title pages included.
      e.HasMorePages = _nCurrentPage < _metafilePaths.Count;
    }

    /// <summary>
    /// Produces "Kind: Name", where the kind is the first factory's name for the object type; with
    /// no factory it is ": Name".
    /// </summary>
    protected static string GetChapterNameForObject(int nProjectHandle, Guid objectGuid)
    {
      IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
      System.Diagnostics.Debug.Assert(metaObjectStub != null);

      string stKind = string.Empty;
      IObjectFactory[] factories = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactories(metaObjectStub.ObjectType);
      System.Diagnostics.Debug.Assert(factories != null);
      if (factories.Length > 0)
      {
        stKind = factories[0].Name;
      }

      return string.Format("{0}: {1}", stKind, metaObjectStub.Name);
    }

    /// <summary>
    /// Draws a header or footer table into rectangle: for each visible cell it fills the interior,
    /// draws borders, and then draws text with placeholders resolved or a picture.
    /// </summary>
    public void DrawHeaderFooter(HeaderFooter headerFooter, Graphics g, Rectangle rectangle, string stChapter)
    {
      System.Diagnostics.Debug.Assert(headerFooter != null);
      System.Diagnostics.Debug.Assert(g != null);

      // Column widths are computed once from the full rectangle width and reused for every cell.
      int[] anColumnWidths = headerFooter.CalculateColumnWidths(rectangle.Width);
      System.Diagnostics.Debug.Assert(anColumnWidths != null);
      for (int nRow = 0; nRow < headerFooter.Rows; nRow++)
      {
        for (int nColumn = 0; nColumn < headerFooter.Columns; nColumn++)
        {
          Rectangle cellBounds = headerFooter.CalculateBounds(nRow, nColumn, anColumnWidths);
          // Cells whose bounds come back empty are skipped entirely, borders included.
          if (cellBounds == Rectangle.Empty)
          {  // not visible?
            continue;
          }

          // translate to real position
          cellBounds.X += rectangle.X;
          // Cell bounds are relative to the table origin and are shifted here into page
          // coordinates.
          cellBounds.Y += rectangle.Y;

          // interiors
          using (Brush brushLeft = CreateBrushForCellInterior(headerFooter.GetInterior(nRow, nColumn)))
          {
            g.FillRectangle(brushLeft, cellBounds);
          }

          // borders
          using (Pen penLeft = CreatePenForCellBorder(headerFooter.GetLeftBorder(nRow, nColumn)))
          {
            // Every cell draws its left and top edges, and only the last row draws bottom edges
            // and only the last column draws right edges, so each shared edge is drawn once, by
            // the cell right of it or below it.
            g.DrawLine(penLeft, cellBounds.Left, cellBounds.Top, cellBounds.Left, cellBounds.Bottom);
          }
          using (Pen penTop = CreatePenForCellBorder(headerFooter.GetTopBorder(nRow, nColumn)))
          {
            g.DrawLine(penTop, cellBounds.Left, cellBounds.Top, cellBounds.Right, cellBounds.Top);
          }
          if (nRow == headerFooter.Rows - 1)
          {
            using (Pen penBottom = CreatePenForCellBorder(headerFooter.GetBottomBorder(nRow, nColumn)))
            {
              g.DrawLine(penBottom, cellBounds.Left, cellBounds.Bottom, cellBounds.Right, cellBounds.Bottom);
            }
          }
          if (nColumn == headerFooter.Columns - 1)
          {
            using (Pen penRight = CreatePenForCellBorder(headerFooter.GetRightBorder(nRow, nColumn)))
            {
              g.DrawLine(penRight, cellBounds.Right, cellBounds.Top, cellBounds.Right, cellBounds.Bottom);
            }
          }

          // content
          ICellContent cellcontent = headerFooter.GetContent(nRow, nColumn);
          System.Diagnostics.Debug.Assert(cellcontent != null);
          if (cellcontent is TextCellContent)
          {
            string stText = ((TextCellContent)cellcontent).Text;
            // Placeholders are replaced per cell with the chapter of the current page.
            stText = ResolvePlaceholders(stText, stChapter);
            Common.DrawText(
              g,
              headerFooter.GetHorizontalAlignment(nRow, nColumn),
              headerFooter.GetVerticalAlignment(nRow, nColumn),
              headerFooter.GetWrapLines(nRow, nColumn),
              headerFooter.GetClipText(nRow, nColumn),
              headerFooter.GetOrientation(nRow, nColumn),
              headerFooter.GetFont(nRow, nColumn),
              headerFooter.GetForeColor(nRow, nColumn),
              stText,
              cellBounds);
          }
          else if (cellcontent is PictureCellContent)
          {
            // A picture cell with no image draws nothing beyond its interior and borders.
            if (((PictureCellContent)cellcontent).Image != null)
            {
              Common.DrawImage(
                g,
                headerFooter.GetHorizontalAlignment(nRow, nColumn),
                headerFooter.GetVerticalAlignment(nRow, nColumn),
                headerFooter.GetOrientation(nRow, nColumn),
                ((PictureCellContent)cellcontent).Image,
                cellBounds);
            }
          }
        }
      }
    }

    private static Pen CreatePenForCellBorder(ICellBorder border)
    {
      System.Diagnostics.Debug.Assert(border != null);
      Color color = border.Color;
      // A border with Draw false still gets a pen, but a transparent one, so the line is drawn
      // invisibly.
      if (!border.Draw)
      {
        color = Color.Transparent;
      }
      // A 1 pt border becomes 254 / 72, about 3.53 units, i.e. 0.353 mm.
      float fWidth = border.Thickness * 254f / 72f;  // 1 pt = 1/72 in = (254/72)*0.1 mm
      return new Pen(color, fWidth);
    }

    private static Brush CreateBrushForCellInterior(ICellInterior interior)
    {
      System.Diagnostics.Debug.Assert(interior != null);
      Color color = interior.Color;
      if (!interior.Draw)
      {
        color = Color.Transparent;
      }
      return new SolidBrush(color);
    }

    private static StringFormat CreateStringFormatForCell(StringAlignment horizontalAlignment, StringAlignment verticalAlignment, bool bWrapLines, bool bClipText)
    {
      // Starts from a copy of the typographic format and then sets alignment, wrapping, clipping
      // and trimming for one cell.
      StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
      stringFormat.Alignment = horizontalAlignment;
      // Both flags are cleared first so that only bWrapLines and bClipText decide them, whatever
      // the copied format held.
      stringFormat.FormatFlags &= ~(StringFormatFlags.NoWrap | StringFormatFlags.NoClip);  // unset
      if (!bWrapLines)
      {
        stringFormat.FormatFlags |= StringFormatFlags.NoWrap;
      }
      if (!bClipText)
      {
        stringFormat.FormatFlags |= StringFormatFlags.NoClip;
      }
      stringFormat.HotkeyPrefix = HotkeyPrefix.None;
      stringFormat.LineAlignment = verticalAlignment;
      stringFormat.Trimming = StringTrimming.Character;
      return stringFormat;
    }

    private string ResolvePlaceholders(string stText, string stChapter)
    {
      System.Diagnostics.Debug.Assert(stText != null);
      System.Diagnostics.Debug.Assert(stChapter != null);

      // {Page} is one-based; {Pages} counts every metafile page, title pages included.
      stText = stText.Replace("{Page}", (_nCurrentPage + 1).ToString());
      stText = stText.Replace("{Pages}", _metafilePaths.Count.ToString());
      // Date and time are read at each call, so they can differ between pages.
      stText = stText.Replace("{Date}", DateTime.Now.ToShortDateString());
      stText = stText.Replace("{Time}", DateTime.Now.ToShortTimeString());
      stText = stText.Replace("{Path}", Path.GetDirectoryName(APEnvironment.Engine.Projects.PrimaryProject.Path));
      stText = stText.Replace("{File}", Path.GetFileName(APEnvironment.Engine.Projects.PrimaryProject.Path));
      stText = stText.Replace("{Chapter}", stChapter);
      stText = stText.Replace("{Size}", _stSize);
      stText = stText.Replace("{MSDOSName}", _stMsdosName);
      stText = stText.Replace("{Created}", _stCreated);
      stText = stText.Replace("{Changed}", _stChanged);
      stText = stText.Replace("{LastAccess}", _stLastAccess);
      stText = stText.Replace("{Attributes}", _stAttributes);
      stText = stText.Replace("{Profile}", _stProfile);
      // Without project info, the project placeholders such as {Company} or {Version} remain in
      // the text as written.
      if (_projectInfo != null)
      {
        IVersion version = (IVersion)_projectInfo.GetValue("Version");
        stText = stText.Replace("{Company}", (string)_projectInfo.GetValue("Company"));
        stText = stText.Replace("{Title}", (string)_projectInfo.GetValue("Title"));
        // A missing version yields an empty string instead of a null replacement.
        stText = stText.Replace("{Version}", version != null ? version.ToString() : string.Empty);
        stText = stText.Replace("{DefaultNamespace}", (string)_projectInfo.GetValue("DefaultNamespace"));
        stText = stText.Replace("{Author}", (string)_projectInfo.GetValue("Author"));
        stText = stText.Replace("{Description}", (string)_projectInfo.GetValue("Description"));
      }

      return stText;
    }
  }
}
