// Stand-in for the IDE platform's host members that part 652 (task-configuration editor) names: the tree-table
// view's double click, editable columns, column and link-label view, the column-width keeper, the popup menu
// command's tag, and the language model's members it reads (call tree with a task's maximum stack usage, compile
// checksums, unsuccessful code generation, variable visits, literal conversions; the compiler is not rebuilt).
// Called members only.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Controls.Controls
{
   /// <summary>A column of a tree-table view, with the caller's tag.</summary>
   public class TreeTableViewColumn
   {
      public object Tag { get; set; }
   }

   /// <summary>A mouse event on a node of a tree-table view.</summary>
   public class TreeTableViewMouseEventArgs : MouseEventArgs
   {
      public TreeTableViewMouseEventArgs(TreeTableViewNode node, System.Drawing.Point location)
         : base(MouseButtons.Left, 2, location.X, location.Y, 0)
      {
         Node = node;
      }

      public TreeTableViewNode Node { get; }
   }

   public delegate void TreeTableViewMouseEventHandler(object sender, TreeTableViewMouseEventArgs e);

   public partial class TreeTableView
   {
      /// <summary>A node was double clicked.</summary>
      public event TreeTableViewMouseEventHandler DoubleClicked;

      protected override void OnDoubleClick(EventArgs e)
      {
         base.OnDoubleClick(e);
         TreeTableViewNode node = GetFocusedNode(out int nColumnIndex);
         if (node != null)
            DoubleClicked?.Invoke(this, new TreeTableViewMouseEventArgs(node, PointToClient(MousePosition)));
      }

      /// <summary>Lets the cells of a column be edited, or not.</summary>
      public void SetColumnEditable(int nColumnIndex, bool bEditable)
      {
         if (Model is AbstractTreeTableModel model)
            model.UnderlyingModel.GetColumn(nColumnIndex).Editable = bEditable;
      }
   }

   /// <summary>A tree-table view whose cells may show links.</summary>
   public class LinkLabelRendererView : TreeTableView
   {
   }

   /// <summary>Keeps the column widths of a tree-table view over a refill of its model.</summary>
   public class ColumnWidthHandler
   {
      private readonly TreeTableView _view;
      private int[] _widths = new int[0];

      public ColumnWidthHandler(TreeTableView view)
      {
         _view = view;
      }

      public void SaveColumnWidths()
      {
         var widths = new List<int>();
         foreach (ColumnHeader column in _view.Columns)
            widths.Add(column.Width);
         _widths = widths.ToArray();
      }

      public void InitColumnWidths()
      {
      }

      public void RestoreColumnWidths()
      {
         for (int i = 0; i < _widths.Length && i < _view.Columns.Count; i++)
            _view.Columns[i].Width = _widths[i];
      }
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>One call on a task's deepest call path, with the stack it takes.</summary>
   public interface IStackUsageEntry
   {
      int StackSize { get; }

      bool IsHiddenSignature { get; }
      ISignature SignCalled { get; }
      ISignature SignImplemented { get; }
      ISourcePosition SourcePosition { get; }
   }

   /// <summary>The stack a task takes on its deepest call path.</summary>
   public interface IStackUsage
   {
      IEnumerable<IStackUsageEntry> Entries { get; }
      int MaxStackSize { get; }
      IScope Scope { get; }
   }

   /// <summary>The call trees of a compiled application.</summary>
   [ReleasedInterface]
   public interface ILMCallTreeService
   {
      /// <summary>The maximum stack usage of a task; null where the application holds no call tree of it.</summary>
      IStackUsage GetMaxStackUsage(Guid applicationGuid, bool bExtern, string stTaskName, uint uiMaxStackSize);
   }

   public static class CallTreeServiceAccess
   {
      extension(ILMServiceProvider4 provider)
      {
         /// <summary>The call tree service; none where the provider holds no compiled call trees.</summary>
         public ILMCallTreeService CallTreeService => provider as ILMCallTreeService;
      }
   }

   /// <summary>The checksums of a compiled application's code and data.</summary>
   public interface ICompileContextChecksums
   {
      uint CheckSumCode { get; }

      uint CheckSumData { get; }
   }

   public static class CompileContextChecksums
   {
      extension(ICompileContext10 context)
      {
         /// <summary>The checksum of the compiled code; 0 (unknown) where the context keeps none.</summary>
         public uint CheckSumCode => (context as ICompileContextChecksums)?.CheckSumCode ?? 0;

         /// <summary>The checksum of the compiled data; 0 (unknown) where the context keeps none.</summary>
         public uint CheckSumData => (context as ICompileContextChecksums)?.CheckSumData ?? 0;
      }
   }

   [ReleasedInterface]
   public interface ILMCompileService3 : ILMCompileService
   {
      /// <summary>Raised where code generation of an application failed.</summary>
      event CompileEventHandler AfterUnsuccessfullGenerateCode;
   }

   public static class LiteralConversions
   {
      /// <summary>The IEC text of an integer value of the type class.</summary>
      public static string GetInteger(this IConverterToIEC converter, object value, TypeClass typeClass) => converter.GetLiteralText(value, typeClass);

      /// <summary>The duration of an IEC TIME literal, in milliseconds.</summary>
      public static long GetDuration(this IConverterFromIEC converter, string stLiteral)
      {
         converter.GetLiteralValue(stLiteral, out object value, out TypeClass typeClass);
         return Convert.ToInt64(value);
      }

      /// <summary>The signatures of the name; null where the context cannot look them up.</summary>
      public static ISignature[] FindSignature(this IPreCompileContext context, string stName) => (context as IPreCompileContext13)?.FindSignature(stName);
   }
}

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   [ReleasedInterface]
   public interface ICompileUtilities6 : ICompileUtilities4
   {
      /// <summary>Visits each variable access of the compiled POU body.</summary>
      void VisitAllVariables(IVariableVisitor visitor, PELTELOR.ElreVia.Core.LanguageModel.IStatement parseTree);
   }
}
