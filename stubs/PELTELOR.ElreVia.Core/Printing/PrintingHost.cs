// Stand-in for the IDE platform's printing contracts (namespace PELTELOR.ElreVia.Core.Printing) and the
// two platform controls the print engine (451) uses; the host that loads the plug-in parts is not rebuilt.
// The print engine part implements these contracts; editors hand in their painters. Called members only.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Printing
{
   /// <summary>What a print run is for.</summary>
   [Flags]
   public enum PrintType
   {
      Printer = 1,
      Document = 2,
      PreviewPrint = 4,
      All = Printer | Document | PreviewPrint
   }

   /// <summary>The page a painter draws into.</summary>
   [ReleasedInterface]
   public interface IPrintContext
   {
      Graphics Graphics { get; }
      // Set by a painter that shrinks the page for what it prints next (201); the print engine (451) implements it.
      Rectangle ThisPageRect { get; set; }
      Rectangle FullPageRect { get; }
      int CurrentPage { get; }
      bool AddCaption(string stCaption, int nRelativeCaptionLevel, int nStartPosition, out int nConsumedHeight);
      void AddToGlossary(string[] glossaryEntry);
   }

   /// <summary>A print context that tells what the print is for.</summary>
   [ReleasedInterface]
   public interface IPrintContext2 : IPrintContext
   {
      PrintType TypeOfPrint { get; }
   }

   /// <summary>Paints a printout page by page into a print context.</summary>
   [ReleasedInterface]
   public interface IPrintPainterEx
   {
      /// <summary>Paints the next page; true while more pages follow.</summary>
      bool PrintPage(IPrintContext ctx, out int nConsumedHeight);
   }

   /// <summary>A view that can be printed through a print context.</summary>
   [ReleasedInterface]
   public interface IPrintableEx
   {
      IPrintPainterEx CreatePrintPainter(long nPosition, int nLength);
   }

   /// <summary>An object (not an editor) that prints itself through the print engine.</summary>
   [ReleasedInterface]
   public interface IPrintableObject
   {
      string Caption { get; }
      IPrintPainter CreatePrintPainter(bool bSelectionOnly);
      bool AllowSelection();
   }

   /// <summary>The width of a header or footer column.</summary>
   [ReleasedInterface]
   public interface IColumnWidth { }

   [ReleasedInterface]
   public interface IAbsoluteColumnWidth : IColumnWidth { int Width { get; } }

   [ReleasedInterface]
   public interface IRelativeColumnWidth : IColumnWidth { int Width { get; } }

   [ReleasedInterface]
   public interface IGreedyColumnWidth : IColumnWidth { }

   /// <summary>A border line of a header or footer cell.</summary>
   [ReleasedInterface]
   public interface ICellBorder
   {
      bool Draw { get; }
      float Thickness { get; }
      Color Color { get; }
   }

   /// <summary>The fill of a header or footer cell.</summary>
   [ReleasedInterface]
   public interface ICellInterior
   {
      bool Draw { get; }
      Color Color { get; }
   }

   /// <summary>The content of a header or footer cell.</summary>
   [ReleasedInterface]
   public interface ICellContent { }

   [ReleasedInterface]
   public interface ITextCellContent : ICellContent { string Text { get; } }

   [ReleasedInterface]
   public interface IPictureCellContent : ICellContent
   {
      byte[] ImageData { get; }
      void ReadImageData(System.IO.Stream stream);
   }

   /// <summary>A header, footer or title page: a table of cells.</summary>
   [ReleasedInterface]
   public interface IHeaderFooter
   {
      int Rows { get; set; }
      int Columns { get; set; }
      IColumnWidth GetColumnWidth(int nColumn);
      void SetColumnWidth(int nColumn, IColumnWidth width);
      ICellBorder GetLeftBorder(int nRow, int nColumn);
      ICellBorder GetTopBorder(int nRow, int nColumn);
      ICellBorder GetRightBorder(int nRow, int nColumn);
      ICellBorder GetBottomBorder(int nRow, int nColumn);
      ICellInterior GetInterior(int nRow, int nColumn);
      ICellContent GetContent(int nRow, int nColumn);
      void SetContent(int nRow, int nColumn, ICellContent content);
      ITextCellContent CreateTextContent(string text);
   }

   /// <summary>The fonts and contents settings of a printed document.</summary>
   [ReleasedInterface]
   public interface IDocumentSettings
   {
      int HeadingCount { get; }
      Font GetHeadingFont(int nLevel);
      Font TocFont { get; set; }
      int TocLevels { get; set; }
   }

   /// <summary>The printer settings stored in the project.</summary>
   [ReleasedInterface]
   public interface IProjectSpecificPrinterSettings
   {
      object BeginModification();
      void EndModification(object modificationHandle);
      IHeaderFooter CreateHeaderFooter();
      IDocumentSettings CreateDocumentSettings();
      IHeaderFooter ReadHeaderSettings();
      void WriteHeaderSettings(IHeaderFooter hf, object modificationHandle);
      IHeaderFooter ReadFooterSettings();
      void WriteFooterSettings(IHeaderFooter hf, object modificationHandle);
      IHeaderFooter ReadTitlePageSettings();
      void WriteTitlePageSettings(IHeaderFooter hf, object modificationHandle);
      void GetPageAndPrinterSettings(out PageSettings pageSettings, out PrinterSettings printerSettings);
      void SetPageAndPrinterSettings(PageSettings pageSettings, PrinterSettings printerSettings, object modificationHandle);
      IDocumentSettings ReadDocumentSettings();
      void WriteDocumentSettings(IDocumentSettings ds, object modificationHandle);
   }

   /// <summary>The document settings each user keeps for a project.</summary>
   [ReleasedInterface]
   public interface IUserSpecificPrinterSettings
   {
      IEnumerable<Guid> DocumentProjectSelectedObjects { get; set; }
      bool DocumentProjectTitlePage { get; set; }
      bool DocumentProjectTableOfContents { get; set; }
   }

   /// <summary>Prints printable objects.</summary>
   [ReleasedInterface]
   public interface IPrintEngine
   {
      void Print(IPrintableObject printableObject);
   }

   [ReleasedInterface]
   public interface IPrintEngine2 : IPrintEngine
   {
      IProjectSpecificPrinterSettings ProjectSpecificPrinterSettings { get; }
      IUserSpecificPrinterSettings UserSpecificPrinterSettings { get; }
   }

   /// <summary>Documents project objects (for scripts and commands).</summary>
   [ReleasedInterface]
   public interface IDocumentService
   {
      void Document(Guid[] guidObjectsToDocument, bool bTitlePage, bool bTableOfContents);
   }

   [ReleasedInterface]
   public interface IDocumentService2 : IDocumentService
   {
      void PreviewDocument(IWin32Window parentWindow, Guid[] guidObjectsToDocument, bool bTitlePage, bool bTableOfContents);
   }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
   /// <summary>Which way the mouse wheel zooms.</summary>
   public enum ZoomDirection
   {
      Zero,
      Minus,
      Plus,
      None = Zero,
      Down = Minus,
      Up = Plus
   }

   /// <summary>A button that shows its colour and lets the user pick another one.</summary>
   public partial class ColorPicker : Button
   {
      private Color _color = Color.Black;

      public event EventHandler SelectedColorChanged;

      public Color Color
      {
         get { return _color; }
         set
         {
            if (_color == value)
               return;
            _color = value;
            BackColor = value;
            SelectedColorChanged?.Invoke(this, EventArgs.Empty);
         }
      }

      protected override void OnClick(EventArgs e)
      {
         base.OnClick(e);
         using (ColorDialog dlg = new ColorDialog { Color = _color })
         {
            if (dlg.ShowDialog(this) == DialogResult.OK)
               Color = dlg.Color;
         }
      }
   }
}

namespace PELTELOR.ElreVia.Core
{
   public partial interface ITemporaryFileService
   {
      /// <summary>Creates an empty temporary file with that extension, its name starting with stName, and returns its path.</summary>
      string GetTempFile(string stName, string stExtension);
   }

   public sealed partial class HostTemporaryFileService
   {
      public string GetTempFile(string stName, string stExtension)
      {
         string stPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), stName + "_" + Guid.NewGuid().ToString("N") + "." + stExtension);
         System.IO.File.Create(stPath).Dispose();
         return stPath;
      }
   }

   /// <summary>The editors the editor manager keeps: registered, saved and closed by their users.</summary>
   [ReleasedInterface]
   public interface IEditorRegistry
   {
      void AddEditor(Objects.IEditor editor);
      void SaveEditor(Objects.IEditor editor, bool bCommit);
      void CloseEditor(Objects.IEditor editor);
   }

   public static class EditorManagerRegistry
   {
      extension(IEditorManager manager)
      {
         public void AddEditor(Objects.IEditor editor) => ((IEditorRegistry)manager).AddEditor(editor);

         public void SaveEditor(Objects.IEditor editor, bool bCommit) => ((IEditorRegistry)manager).SaveEditor(editor, bCommit);

         public void CloseEditor(Objects.IEditor editor) => ((IEditorRegistry)manager).CloseEditor(editor);
      }
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   public partial interface IEditor
   {
      /// <summary>Sets the object the editor edits.</summary>
      void SetObject(int nProjectHandle, Guid objectGuid);
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   public partial interface IHiddenObjectAdorner
   {
      /// <summary>Whether the object is hidden from the user (navigators, selections).</summary>
      bool ShouldBeHidden(IMetaObjectStub mos);

      bool ShouldBeHidden(IObject obj);

      /// <summary>Whether the object of the project is hidden (the object commands' export asks it by guid).</summary>
      bool ShouldBeHidden(int nProjectHandle, Guid objectGuid);
   }
}
