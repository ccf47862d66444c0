// Stand-in for the platform members that the parameter editor (628) uses: the tree-table controls
// (the virtual model its input-assistant lists derive from, a read-only renderer, the structure
// event on any model), attribute names and language-model members. Called members only.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Controls.Controls
{
   /// <summary>A tree-table model whose root nodes are replaced as a whole.</summary>
   public class VirtualTreeTableModel : DefaultTreeTableModel
   {
      /// <summary>Replaces all root nodes (none for null) and sends one structure changed event.</summary>
      public void SetRootNodes(ITreeTableNode[] nodes)
      {
         Sentinel.Children.Clear();
         if (nodes != null)
            Sentinel.Children.AddRange(nodes);
         RaiseStructureChanged(new TreeTableModelEventArgs(null, -1, null));
      }
   }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
   public partial class LabelTreeTableViewRenderer
   {
      /// <summary>Renders a cell's value as text; the cells that use it are not edited in place.</summary>
      public static readonly LabelTreeTableViewRenderer NormalStringWithReadOnly = new LabelTreeTableViewRenderer(false);
   }

   public static class TreeTableModelEvents
   {
      extension(ITreeTableModel model)
      {
         /// <summary>Tells the views of the model (a default or an abstract model) that its structure changed.</summary>
         public void RaiseStructureChanged(TreeTableModelEventArgs e)
         {
            if (model is AbstractTreeTableModel abstractModel)
               abstractModel.RaiseStructureChanged(e);
            else if (model is DefaultTreeTableModel defaultModel)
               defaultModel.RaiseStructureChanged(e);
         }
      }
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public static partial class CompileAttributes
   {
      /// <summary>The attribute that shows a hidden signature in the input assistant (628).</summary>
      public const string ATTRIBUTE_SHOW = "show";
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>A library's context: its namespace, and whether its names are reached only qualified by it (628's input assistant).</summary>
   [ReleasedInterface]
   public interface IPreCompileContext7 : IPreCompileContext
   {
      string Namespace { get; }

      bool QualifiedAccessOnly { get; }
   }

   public static class PreCompileContextNamespace
   {
      extension(IPreCompileContext context)
      {
         /// <summary>The namespace of the library the context compiles; empty for an application's context.</summary>
         public string Namespace => (context as IPreCompileContext7)?.Namespace ?? string.Empty;
      }
   }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
   public partial class TreeTableView
   {
      /// <summary>A right click on a column header (628's input-assistant dialog offers its column menu there).</summary>
      public event System.Windows.Forms.MouseEventHandler ColumnRClick;
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public static class ParameterEditorLanguageModel
   {
      extension(IScanner scanner)
      {
         /// <summary>The operator's text, in lower case where asked for (the input assistant offers both spellings).</summary>
         public string GetOperatorText(Operator op, bool bLowerCase)
         {
            string text = scanner.GetOperatorText(op);
            return bLowerCase ? text?.ToLowerInvariant() : text;
         }
      }

      extension(ILanguageModelManager21 manager)
      {
         /// <summary>The variables of the signature, those it inherits included, that carry the later variable members.</summary>
         public IVariable2[] GetAllVariables(ISignature2 signature, System.Guid guidApplication)
            => System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OfType<IVariable2>(manager.GetAllVariables(signature) ?? new IVariable[0]));
      }
   }
}
