// Host stand-in pieces for the safety application cluster of the safety NWL implementation (639): the compile
// attribute names and host calls its objects make, as they call them.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public static partial class CompileAttributes
   {
      /// <summary>The attribute that hides a POU's local variables from the user's views.</summary>
      public const string ATTRIBUTE_HIDE_ALL_LOCALS = "hide_all_locals";
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>A language model builder that reads an initialisation ("[1,2,3]") as the declaration of a variable
   /// takes it; the safety NVL objects (639) use it where the builder offers it, else they parse an expression.</summary>
   public interface ILanguageModelBuilder2
   {
      IExpression ParseInitialisation(string stInitialisation);
   }

   /// <summary>The builder calls of the safety NVL objects (639) in the form they make them.</summary>
   public static class LanguageModelBuilderSafetyMembers
   {
      /// <summary>An unsigned literal (a parameter id, a length): the builder's literal of the same bits.</summary>
      public static ILiteralExpression CreateLiteralExpression(this ILanguageModelBuilder builder, ISourcePosition position, ulong ulValue, TypeClass type)
      {
         return builder.CreateLiteralExpression(position, unchecked((long)ulValue), type);
      }

      /// <summary>An attribute of the list's next declaration ({attribute 'hide'}).</summary>
      public static void AddAttribute(this PELTELOR.ElreVia.LanguageModelUtilities.IGVLBuilder builder, IExprementPosition position, VarFlag flag, string stAttribute)
      {
         builder.AddAttribute(stAttribute);
      }
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>The serialized values of a host object, as the safety mapping object (639) reads them through the
   /// object's base type.</summary>
   public static class GenericObjectSerializableValues
   {
      public static object GetSerializableValue(this GenericObject genericObject, string stValueName)
      {
         return ((GenericObject2)genericObject).GetSerializableValue(stValueName);
      }

      public static void SetSerializableValue(this GenericObject genericObject, string stValueName, object value)
      {
         ((GenericObject2)genericObject).SetSerializableValue(stValueName, value);
      }
   }
}

namespace PELTELOR.ElreVia.Controls.Common
{
   /// <summary>The colours of the host's tool strip and context menus: the professional renderer's own.</summary>
   public class SandBarColorTable : System.Windows.Forms.ProfessionalColorTable
   {
   }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
   public partial class TreeTableView
   {
      /// <summary>Raised when the focused cell moves to another column (the safety mapping page follows it).</summary>
      public event System.EventHandler FocusedColumnChanged;

      /// <summary>Whether the cells of the column may be edited, as the model's column says.</summary>
      public bool IsColumnEditable(int nColumnIndex)
      {
         return Model is AbstractTreeTableModel && ((AbstractTreeTableModel)Model).IsColumnEditable(nColumnIndex);
      }
   }

   public partial class LabelTreeTableViewRenderer
   {
      /// <summary>Right-aligned, vertically centred text (the line numbers of the safety tables).</summary>
      protected static readonly System.Drawing.StringFormat _rightFormat =
         new System.Drawing.StringFormat { Alignment = System.Drawing.StringAlignment.Far, LineAlignment = System.Drawing.StringAlignment.Center };
   }

   /// <summary>The tree table calls of the safety editors (639) in the form they make them.</summary>
   public static class TreeTableSafetyMembers
   {
      /// <summary>All columns the same share of the width.</summary>
      public static void DistributeColumnWidths(this TreeTableView view)
      {
         int nCount = view.Model != null ? view.Model.ColumnCount : 0;
         int[] weights = new int[nCount];
         for (int i = 0; i < nCount; i++)
            weights[i] = 1;
         view.DistributeColumnWidths(weights);
      }

      /// <summary>Starts editing the cell with the key that was typed.</summary>
      public static void BeginEdit(this TreeTableViewNode node, int nColumnIndex, char cImmediate)
      {
         node.BeginEdit(nColumnIndex);
      }
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>The language model manager calls of the safety application object (639) on the manager version its
   /// host access holds.</summary>
   public static class LanguageModelManagerSafetyMembers
   {
      /// <summary>Whether the application's compiled code is up to date; bUpToDate tells the same.</summary>
      public static bool IsUpToDate(this ILanguageModelManager19 manager, System.Guid guidApplication, out bool bUpToDate)
      {
         bUpToDate = manager is ILanguageModelManager30 manager30 && manager30.IsUpToDate(guidApplication);
         return bUpToDate;
      }
   }
}
