// The IEC text editor's contracts (namespace PELTELOR.ElreVia.IECTextEditor), declared by no part: written from
// the part's own classes that implement them and from the editors and dialogs that call them (201, 238, 331, 437,
// 653, 661, 663, 018, 022, 113, 628, 658 for the editors; 021 and 254 for the smart tags), each member in the
// lowest version through which a caller reaches it.
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.IECTextEditor
{
   /// <summary>Whether and how the editor shows online values.</summary>
   public enum MonitoringMode
   {
      Undecided,
      NoMonitoring,
      Inline,
      Hierarchical,
      Monitoring,
      NoLogin,
      Online,
      OneDimension,
      PropertyInterface,
      ShowStatic
   }

   /// <summary>Hands the editor the text document of the object it edits.</summary>
   [ReleasedInterface]
   public interface ITextDocumentProvider
   {
      ITextDocument GetTextDocument(IObject obj);
   }

   /// <summary>Tells that the caret of an editor moved to the position.</summary>
   public delegate void CaretUpdateCallback(object sender, int nCaretPosition);

   /// <summary>Lets the caller handle a typed character; true when it did.</summary>
   public delegate bool UserInputCallback(char ch);

   /// <summary>Gives the intellisense entries for an access path.</summary>
   public delegate void IntelliSenseItemsCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate);

   /// <summary>Gives the intellisense entries for an access path, with the texts they show.</summary>
   public delegate void IntelliSenseItemsCallback2(string stAccessPath, out Icon[] icons, out string[] texts, out string[] displayTexts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate);

   /// <summary>Gives the intellisense entries for an access path, with the texts they show and their scopes.</summary>
   public delegate void IntelliSenseItemsCallback3(string stAccessPath, out Icon[] icons, out string[] texts, out string[] displayTexts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate, out IntellisenseScopeInfoFlags[] scopeFilters);

   /// <summary>An IEC text editor that an object's editor view embeds for a textual part of its object.</summary>
   [ReleasedInterface]
   public interface IIECTextEditor : IEditorView
   {
      void Initialize(IEditor editor, Icon smallIcon, Icon largeIcon, ITextDocumentProvider textDocumentProvider, MonitoringMode monitoringMode, bool bAutoDeclare);

      void SetObject(int nProjectHandle, Guid objectGuid);

      void Reload();

      void Save(bool bCommit);
   }

   [ReleasedInterface]
   public interface IIECTextEditor2 : IIECTextEditor
   {
      bool ReadOnly { get; set; }
   }

   [ReleasedInterface]
   public interface IIECTextEditor3 : IIECTextEditor2
   {
   }

   [ReleasedInterface]
   public interface IIECTextEditor4 : IIECTextEditor3
   {
      /// <summary>Whether Ctrl+Return makes a new line (and Return is left to the editor's host); the IEC text editor holds it, the input actions' ST editor sets it.</summary>
      bool ControlReturnForNewline { get; set; }
   }

   [ReleasedInterface]
   public interface IIECTextEditor5 : IIECTextEditor4
   {
   }

   [ReleasedInterface]
   public interface IIECTextEditor6 : IIECTextEditor5
   {
      bool ShowPrecompileErrors { get; set; }
   }

   [ReleasedInterface]
   public interface IIECTextEditor7 : IIECTextEditor6
   {
      bool EnableInputAssistant { get; set; }

      /// <summary>Hides the implicit return marker, for an editor whose text is a snippet of another object (587).</summary>
      void DisableImplicitReturn();

      event EventHandler<EventArgs> TextChanged;

      event EventHandler<KeyEventArgs> KeyUp;

      event EventHandler<KeyEventArgs> KeyDown;
   }

   [ReleasedInterface]
   public interface IIECTextEditor8 : IIECTextEditor7
   {
      bool EnableThemes { get; set; }
   }

   [ReleasedInterface]
   public interface IIECTextEditor9 : IIECTextEditor8
   {
      event CaretUpdateCallback CaretUpdated;
   }

   /// <summary>An edit control for one line of IEC text (an expression or a declaration).</summary>
   [ReleasedInterface]
   public interface ISingleLineIECTextEditor
   {
      Control Control { get; }

      string Text { get; set; }

      Rectangle Bounds { set; }

      Color BackColor { get; set; }

      Color ForeColor { get; set; }

      Font Font { get; set; }

      IInputAssistantCategory[] InputAssistantCategories { get; set; }

      int SelectionStart { get; }

      int SelectionLength { get; }

      void Select(int nStart, int nLength);

      void SelectAll();

      void SetIntelliSenseItemsCallback(IntelliSenseItemsCallback callback);

      void SetUserInputCallback(UserInputCallback callback);

      event KeyPressEventHandler KeyPress;

      event CaretUpdateCallback CaretUpdated;
   }

   [ReleasedInterface]
   public interface ISingleLineIECTextEditor2 : ISingleLineIECTextEditor
   {
      void SetIntelliSenseItemsCallback(IntelliSenseItemsCallback2 callback);
   }

   [ReleasedInterface]
   public interface ISingleLineIECTextEditor3 : ISingleLineIECTextEditor2
   {
      bool ReadOnly { get; set; }

      event KeyEventHandler KeyDown;

      event KeyEventHandler KeyUp;

      event EventHandler TextChanged;
   }

   [ReleasedInterface]
   public interface ISingleLineIECTextEditor4 : ISingleLineIECTextEditor3
   {
      void SetIntelliSenseItemsCallback(IntelliSenseItemsCallback3 callback);
   }

   [ReleasedInterface]
   public interface ISingleLineIECTextEditor5 : ISingleLineIECTextEditor4
   {
   }

   [ReleasedInterface]
   public interface ISingleLineIECTextEditor6 : ISingleLineIECTextEditor5
   {
      bool AcceptsTab { get; set; }

      bool AcceptsEnter { get; set; }

      bool AcceptsEscape { get; set; }
   }

   [ReleasedInterface]
   public interface ISingleLineIECTextEditor7 : ISingleLineIECTextEditor6
   {
      string CueText { get; set; }

      bool CueEvenIfFocused { get; set; }

      ISuppressStandardControlHandling SupppressStandardControlHandling { get; set; }
   }

   [ReleasedInterface]
   public interface ISingleLineIECTextEditor8 : ISingleLineIECTextEditor7
   {
      bool ConsiderIntelliSenseOptions { get; set; }
   }

   [ReleasedInterface]
   public interface ISingleLineIECTextEditor9 : ISingleLineIECTextEditor8
   {
      event EventHandler GotFocus;

      event EventHandler LostFocus;
   }

   [ReleasedInterface]
   public interface ISingleLineIECTextEditor10 : ISingleLineIECTextEditor9
   {
      string ToolTip { get; set; }
   }

   [ReleasedInterface]
   public interface ISingleLineIECTextEditor11 : ISingleLineIECTextEditor10
   {
   }

   [ReleasedInterface]
   public interface ISingleLineIECTextEditor12 : ISingleLineIECTextEditor11
   {
   }

   /// <summary>What the IEC diff viewer compares: two objects by project and guid, how, and under which labels.</summary>
   public class IECEmbeddedDiffViewerConfiguration
   {
      public int LeftProjectHandle { get; set; }

      public Guid LeftObjectGuid { get; set; }

      public int RightProjectHandle { get; set; }

      public Guid RightObjectGuid { get; set; }

      public bool IgnoreWhitespace { get; set; }

      public bool IgnoreComments { get; set; }

      public bool IgnoreProperties { get; set; }

      public string LeftLabel { get; set; }

      public string RightLabel { get; set; }

      public ITextDocumentProvider TextDocumentProvider { get; set; }
   }

   /// <summary>The IEC text editor's diff viewer, embedded by the diff views of textual objects (331's factories hand it to them as
   /// the diff viewer of the body).</summary>
   [ReleasedInterface]
   public interface IIECEmbeddedDiffViewer : _3S.ElreVia.ProjectCompare.IEmbeddedDiffViewer
   {
      void Initialize(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel, ITextDocumentProvider textDocumentProvider);
   }

   [ReleasedInterface]
   public interface IIECEmbeddedDiffViewer2 : IIECEmbeddedDiffViewer
   {
      void Initialize(IECEmbeddedDiffViewerConfiguration configuration);
   }

   /// <summary>Where an editor was when a smart tag was asked for: its object, the line, caret and selection.</summary>
   [ReleasedInterface]
   public interface ISmartTagContext
   {
      int ProjectHandle { get; }

      Guid ObjectGuid { get; }

      ITextDocument TextDocument { get; }

      OnlineState OnlineState { get; }

      bool IsDeclaration { get; }

      int LineStart { get; }

      string Line { get; }

      int CaretPosition { get; }

      int SelectionStart { get; }

      int SelectionEnd { get; }
   }

   /// <summary>A smart tag offered at a place of the text: its icon and text in the menu, and its action.</summary>
   [ReleasedInterface]
   public interface ISmartTag
   {
      Icon Icon { get; }

      string Text { get; }

      int Offset { get; }

      void ExecuteAction();
   }

   /// <summary>Where a smart tag stands against the word it is for (the auto-declare smart tags of 021).</summary>
   public enum SmartTagPosition
   {
      OnWord,
      AfterWord,
      // After a keyword and the identifier that follows it (the refactoring's rename tag, 254).
      AfterKeywordAndIdentifier
   }

   /// <summary>Offers the smart tags for a place of an editor's text.</summary>
   [ReleasedInterface]
   public interface ISmartTagsProvider
   {
      ISmartTag[] GetSmartTags(ISmartTagContext context, Control control);
   }

   /// <summary>Hands out the intellisense items at a place of an editor's text.</summary>
   [ReleasedInterface]
   public interface IIntellisenseItemProvider
   {
      System.Collections.Generic.IEnumerable<IIntellisenseItem> GetIntellisenseItemsAtCaretPosition(int iCaretPosition);

      System.Collections.Generic.IEnumerable<IIntellisenseItem> GetIntellisenseItemsAtCurrentCaretPosition();

      System.Collections.Generic.IEnumerable<IIntellisenseItem> GetIntellisenseItemsAtPosition(long nPositionId, short nPositionOffset);
   }

   /// <summary>Names the scopes (local, global, keyword) of an input assistant item.</summary>
   [ReleasedInterface]
   public interface IIntellisenseScopeInfoProvider
   {
      IntellisenseScopeInfoFlags GetScopeInfoForItem(IInputAssistantItem inputItem);

      string[] GetScopeInfoNames(IntellisenseScopeInfoFlags itemScope);
   }
}
