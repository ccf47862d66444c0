// Stand-in for more of the IDE platform's members that the library manager editor (573) calls and no part holds: the
// embedded browser's navigation, message-service calls without a message key, option roots, tree-table helpers, the
// language model's internal builder and copy interfaces, and the project import with a project attribute. Called
// members only; nothing implements the internal interfaces here.
using System;
using System.Linq;
using System.Threading.Tasks;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace ELREVIA.WebView2Wrapper
{
   public partial interface IWebView2Wrapper
   {
      WebView2WrapperSettings Settings { get; set; }

      bool CanGoBack { get; }

      bool CanGoForward { get; }

      event EventHandler<EventArgs> HistoryChanged;

      Task LoadBrowserAsync();

      void LoadHtml(string htmlContent);

      void ResetBrowser();

      void Back();

      void Forward();
   }
}

namespace PELTELOR.ElreVia.Core
{
   public static class LibManEditorHostExtensions
   {
      extension(IMessageServiceWithKeys messageService)
      {
         /// <summary>An error without a message key.</summary>
         public void Error(string stMessage) => messageService.Error(stMessage, null);

         /// <summary>A warning without a message key.</summary>
         public void Warning(string stMessage) => messageService.Warning(stMessage, null);

         /// <summary>A prompt without a message key.</summary>
         public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult)
            => messageService.Prompt(stMessage, choice, defaultResult, (string)null);
      }

      extension(IProjectManager projects)
      {
         /// <summary>Imports with a language-model guid and a project kind (the kind as its guid).</summary>
         public IProject ImportProject(string stPath, string stNewPath, Guid converterGuid, Guid attribute, ProjectAttributes kind)
            => projects.ImportProject(stPath, stNewPath, converterGuid, attribute, kind.Guid);
      }

      extension(ILanguageModelManager22 languageModelManager)
      {
         /// <summary>Puts the provider's language model; the third flag (delayed) has no meaning in this host.</summary>
         public void PutLanguageModel(ILanguageModelProvider provider, bool bUpdate, bool bDelayed)
            => ((ILanguageModelManager21)languageModelManager).PutLanguageModel(provider, bUpdate);
      }

      extension(IPreCompileContext pcc)
      {
         /// <summary>Whether the context holds no signature.</summary>
         public bool IsEmpty() => (pcc.AllSignatures?.Length ?? 0) == 0;
      }
   }

}

namespace PELTELOR.ElreVia.Core.External
{
   public partial interface IFileReference
   {
      /// <summary>The handle of the project the file is open as; -1 where it is not open.</summary>
      int ProjectHandle { get; }
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>The internal face of an expression or statement: it can copy itself.</summary>
   public interface _IExprement : IExprement
   {
      IExprement Duplicate();
   }

   /// <summary>The internal face of the language model builder.</summary>
   public interface _ILanguageModelBuilder
   {
      _IVariableLengthArrayType CreateVariableLengthArrayType();
   }

   /// <summary>An array whose length is given at run time, shown with a fixed length where it has one.</summary>
   public interface _IVariableLengthArrayType : ICompiledType
   {
      ICompiledType _Base { get; set; }

      int Dimensions { get; set; }
   }

   public partial interface _IArrayType
   {
      IArrayDimension[] _Dimensions { get; }
   }

   public partial interface IArrayDimension2
   {
      /// <summary>The number of elements; bFixed tells whether it is a constant.</summary>
      int Range(out bool bFixed, IPrecompileScope scope);
   }
}

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   public partial interface IPreCompileUtilities11
   {
      /// <summary>The POU type of the signature as text (PROGRAM, FUNCTION_BLOCK, ...).</summary>
      string GetPOUTypeString(ISignature signature);
   }
}

namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
   /// <summary>Loads the parts of the language model that were loaded lazily.</summary>
   public interface ILanguageModelDelayedLoader
   {
      void CompleteLanguageModel(object progress);
   }

   public partial interface _ILanguageModelManagerConsolidated
   {
      ILanguageModelDelayedLoader DelayedLoader { get; }
   }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
   public partial class AttributedString
   {
      protected AttributedString(string stText, bool bDrawAsLinkLabel, bool bAvailable) : this(stText, bDrawAsLinkLabel)
      {
         Available = bAvailable;
      }

      /// <summary>Whether what the text names can be found (a link to nothing is drawn as unavailable).</summary>
      public bool Available { get; } = true;
   }

   public partial class DefaultTreeTableModel
   {
      public ITreeTableViewRenderer GetColumnRenderer(int nColumnIndex) => GetRenderer(nColumnIndex);
   }

   public partial class TreeTableViewNode
   {
      public void EndEdit(int nColumnIndex) => EndEdit(nColumnIndex, false);
   }

   /// <summary>Draws a cell's text as a link label.</summary>
   public class LinkLabelRenderer : LabelTreeTableViewRenderer
   {
      public static readonly LinkLabelRenderer Renderer = new LinkLabelRenderer();

      public LinkLabelRenderer() : base(false) { }
   }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
   using System.Windows.Forms;

   /// <summary>Edits a cell holding a file path: a file dialog (with the given filter and title) picks the file.</summary>
   public class FileTreeTableViewEditor : ITreeTableViewEditor
   {
      private readonly string _stFilter;
      private readonly string _stTitle;

      public FileTreeTableViewEditor(string stFilter, string stTitle)
      {
         _stFilter = stFilter;
         _stTitle = stTitle;
      }

      /// <summary>The style editor's (668) form: the guid keys the last folder, which the stand-in does not keep.</summary>
      public FileTreeTableViewEditor(string stFilter, string stTitle, Guid gdLastFolderKey) : this(stFilter, stTitle)
      {
      }

      public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
      {
         using (OpenFileDialog dialog = new OpenFileDialog { Filter = _stFilter ?? string.Empty, Title = _stTitle ?? string.Empty })
         {
            if (dialog.ShowDialog() != DialogResult.OK)
               return null;
            bEditComplete = true;
            return new TextBox { Text = dialog.FileName };
         }
      }

      public object AcceptEdit(TreeTableViewNode node, Control control) => ((TextBox)control).Text;

      public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex) => false;
   }
}
