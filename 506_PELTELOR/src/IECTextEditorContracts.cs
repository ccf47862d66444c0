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
}
