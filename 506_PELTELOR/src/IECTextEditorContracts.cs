// The IEC text editor's contracts (namespace PELTELOR.ElreVia.IECTextEditor), declared by no part: the members
// that the text-list enumeration editor (653) calls. The editor itself (the rest of this part) is not
// built yet.
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.IECTextEditor
{
   /// <summary>Whether and how the editor shows online values.</summary>
   public enum MonitoringMode
   {
      Undecided
   }

   /// <summary>Hands the editor the text document of the object it edits.</summary>
   [ReleasedInterface]
   public interface ITextDocumentProvider
   {
      ITextDocument GetTextDocument(IObject obj);
   }

   /// <summary>An IEC text editor that an object's editor view embeds for a textual part of its object.</summary>
   [ReleasedInterface]
   public interface IIECTextEditor : IEditorView
   {
      void Initialize(IEditor editor, Icon smallIcon, Icon largeIcon, ITextDocumentProvider textDocumentProvider, MonitoringMode monitoringMode, bool bAutoDeclare);

      void SetObject(int nProjectHandle, System.Guid objectGuid);

      void Reload();

      void Save(bool bCommit);
   }

   [ReleasedInterface]
   public interface IIECTextEditor2 : IIECTextEditor
   {
      bool ReadOnly { get; set; }
   }

   /// <summary>The IEC text editor's diff viewer, embedded by the diff views of textual objects.</summary>
   [ReleasedInterface]
   public interface IIECEmbeddedDiffViewer
   {
   }

   /// <summary>The items the input assistant offers after an access path: icons, texts and descriptions.</summary>
   public delegate void IntelliSenseItemsCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate);

   /// <summary>The items with display texts and the scopes they are offered in.</summary>
   public delegate void IntelliSenseItemsCallback3(string stAccessPath, out Icon[] icons, out string[] texts, out string[] displayTexts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate, out PELTELOR.ElreVia.InputAssistant.IntellisenseScopeInfoFlags[] scopeFilters);

   /// <summary>A one-line IEC text editor that a dialog embeds in place of a text box (the data sources provider's settings, 113).</summary>
   [ReleasedInterface]
   public interface ISingleLineIECTextEditor
   {
      System.Windows.Forms.Control Control { get; }

      Rectangle Bounds { get; set; }

      string Text { get; set; }

      Font Font { get; set; }

      Color ForeColor { get; set; }

      Color BackColor { get; set; }

      string ToolTip { get; set; }

      bool AcceptsTab { get; set; }

      event System.EventHandler TextChanged;
   }

   [ReleasedInterface]
   public interface ISingleLineIECTextEditor12 : ISingleLineIECTextEditor
   {
      ISuppressStandardControlHandling SupppressStandardControlHandling { get; set; }

      PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[] InputAssistantCategories { get; set; }

      void SetIntelliSenseItemsCallback(IntelliSenseItemsCallback callback);

      void SetIntelliSenseItemsCallback(IntelliSenseItemsCallback3 callback);
   }
}
