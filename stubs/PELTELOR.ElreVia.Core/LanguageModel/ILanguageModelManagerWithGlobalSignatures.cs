// Stand-ins for the IDE platform: the language model's scope of the global signatures, handed on to a language
// model manager that offers it, and a tree-table model's column editor; only what the visual element model's input
// actions call.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>A language model manager that gives the scope of the global signatures.</summary>
   public interface ILanguageModelManagerWithGlobalSignatures
   {
      IScope GlobalSignatures(bool bWithLibraries);
   }

   public static class LanguageModelManagerGlobalSignatures
   {
      extension(ILanguageModelManager22 manager)
      {
         /// <summary>The scope in which the global signatures are found (a literal's value is read in it), or null
         /// where the manager gives none.</summary>
         public IScope GlobalSignatures(bool bWithLibraries) => (manager as ILanguageModelManagerWithGlobalSignatures)?.GlobalSignatures(bWithLibraries);
      }
   }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
   public static class TreeTableModelColumnEditor
   {
      extension(ITreeTableModel model)
      {
         /// <summary>The editor of the model's column (the open-dialog action's value column), or null where the model
         /// keeps no columns of its own.</summary>
         public ITreeTableViewEditor GetColumnEditor(int nColumnIndex) => (model as AbstractTreeTableModel)?.UnderlyingModel.GetColumn(nColumnIndex).Editor;
      }
   }
}
