// Stand-in for the IDE platform's controls and contracts that the OPC UA data model (479) and symbol
// publishing (487) parts use: link-label cells of the tree-table view, popup menu commands, the
// position an undoable action selects, and the language model and archive contracts they name.
// Called members only.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Controls.Controls
{
   /// <summary>A piece of a cell's text, drawn as a link label or as plain text.</summary>
   public partial class AttributedString
   {
      protected AttributedString(string stText, bool bDrawAsLinkLabel)
      {
         Text = stText;
         DrawAsLinkLabel = bDrawAsLinkLabel;
      }

      public string Text { get; }

      public bool DrawAsLinkLabel { get; }

      public static AttributedString CreateLinkLabelString(string stText) => new AttributedString(stText, true);

      public static AttributedString CreateNormalString(string stText) => new AttributedString(stText, false);

      public override string ToString() => Text;
   }

   /// <summary>A cell value made of link-label and plain pieces; a click on a link is handed back to it.</summary>
   public interface ILinkLabelControlContentProvider
   {
      IEnumerable<AttributedString> GetStringTokens();

      void LinkLabelClicked(AttributedString attributedString);
   }

   public partial class LabelTreeTableViewRenderer
   {
      /// <summary>The text of a cell, as copy and search see it.</summary>
      public virtual string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex) => ConvertToString(node.CellValues[nColumnIndex]);
   }

   /// <summary>Draws cells whose value is an ILinkLabelControlContentProvider; edits them in a text box.</summary>
   public class MultiLinkLabelTreeTableViewRendererEditor : LabelTreeTableViewRenderer, ITreeTableViewEditor
   {
      public MultiLinkLabelTreeTableViewRendererEditor() : base(false) { }

      public virtual Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
      {
         return new TextBox { Text = cImmediate != '\0' ? cImmediate.ToString() : GetStringRepresentation(node, nColumnIndex) };
      }

      public virtual object AcceptEdit(TreeTableViewNode node, Control control) => control.Text;

      public virtual bool OneClickEdit(TreeTableViewNode node, int nColumnIndex) => false;
   }
}

namespace PELTELOR.ElreVia.ControlsContrib.Menus
{
   /// <summary>A command of a popup menu: text, check mark, enabled state and its click.</summary>
   public class MenuCommand
   {
      public MenuCommand(string stText) { Text = stText; }

      public MenuCommand(string stText, EventHandler click) : this(stText) { Click += click; }

      public string Text { get; set; }

      public bool Checked { get; set; }

      public bool Enabled { get; set; } = true;

      /// <summary>What the caller keeps with the command (the task-configuration editor, 652).</summary>
      public object Tag { get; set; }

      public event EventHandler Click;

      public void PerformClick() => Click?.Invoke(this, EventArgs.Empty);
   }

   /// <summary>A popup menu of commands, shown at a screen point.</summary>
   public class PopupMenu
   {
      public List<MenuCommand> MenuCommands { get; } = new List<MenuCommand>();

      /// <summary>
      /// Shows the commands as a context menu until it closes; the command clicked runs and is returned
      /// (null where the menu closed without a choice).
      /// </summary>
      public MenuCommand TrackPopup(Point screenPos)
      {
         MenuCommand chosen = null;
         var menu = new ContextMenuStrip();
         foreach (MenuCommand command in MenuCommands)
         {
            MenuCommand current = command;
            var item = new ToolStripMenuItem(command.Text) { Checked = command.Checked, Enabled = command.Enabled };
            item.Click += (sender, e) => { chosen = current; current.PerformClick(); };
            menu.Items.Add(item);
         }
         menu.Show(screenPos);
         while (menu.Visible)
            Application.DoEvents();
         return chosen;
      }
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{

   /// <summary>The statements and expressions the OPC UA parts build their generated code from.</summary>
   public partial interface ILanguageModelBuilder
   {
      IExpression CreateLiteralExpression(ISourcePosition position, object value);

      IExpression CreateStructureInitialisation(ISourcePosition position, List<IAssignmentExpression> assignments);

      IArrayInitialization CreateArrayInitialisation(ISourcePosition position, List<IExpression> values);

      IVariableExpression2 CreateVariableExpression(ISourcePosition position, string stName);

      IAssignmentExpression CreateAssignmentExpression(ISourcePosition position, IExpression left, IExpression right);

      IExpression CreateCompoAccessExpression(ISourcePosition position, IExpression left, IExpression right);

      IExpression CreateConversionExpression(ISourcePosition position, TypeClass from, TypeClass to, IExpression expression);

      IExpression CreateOperatorExpression(ISourcePosition position, Operator op, IExpression operand);

      IPOUDeclarationStatement CreatePOUDeclarationStatement(ISourcePosition position, Operator pouType, string stName);

      IStatement CreateVariableDeclarationListStatement(ISourcePosition position, VarFlag flags, ISequenceStatement declarations);

      IVariableDeclarationStatement CreateVariableDeclarationStatement(ISourcePosition position, string stName, ICompiledType type, IExpression initialValue, IExpression address = null);

      IStatement CreateMessageGuidPragmaStatement(Guid messageGuid);

      ICompiledType ParseType(string stType);

   }

   /// <summary>The operator constants of the compiler, by the names of its other version.</summary>
   public static class ElreviaOperator
   {
      public static class OperatorConstants
      {
         public const Operator CML_OP_ADDR = Operator.ADR;
         public const Operator CML_OP_PROGRAM = Operator.Program;
      }
   }

   public static partial class CompileAttributes
   {
      public const string ATTRIBUTE_BLOBINIT = "blobinit";
      public const string ATTRIBUTE_LINK_ALWAYS = "linkalways";
      public const string ATTRIBUTE_QUALIFIED_ONLY = "qualified_only";
   }

   public partial interface ILMPOU
   {
   }

   /// <summary>The compiler's type information with the IEC name of each type class.</summary>
   public interface ITypeInfo4 : ITypeInfo
   {
      string GetIecName(TypeClass typeClass);
   }

   public partial interface ILanguageModel
   {
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>The result of an undoable action that knows which node of a view to select afterwards.</summary>
   public interface ITreeTableViewPositionDescription
   {
      void Select(PELTELOR.ElreVia.Controls.Controls.TreeTableView treeTableView);
   }

   public interface IArchivable3 : IArchivable2
   {
      void SetSerializableValue(string stValueName, object value, IArchiveReporter reporter);
   }
}

namespace PELTELOR.ElreVia.Controls.Functions
{
   // Named in a using line of the OPC UA data model's editor view (479); no type of it is used.
   internal static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.OnlineCommand
{
   // Named in a using line of the OPC UA data model's editor view (479); no type of it is used.
   internal static class NamespaceDoc { }
}
