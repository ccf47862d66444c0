// Stand-in for the host pieces the unit conversion object (659) and its editor (658) name: placeholders for host
// namespaces named only in using lines (the visualization profile manager's contracts are 664's, compiled in 164's project).
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Browsing { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.SourceCode { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.LanguageModel.ImplicitDeclarations { public static class NamespaceDoc { } }

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   [ReleasedInterface]
   public partial interface IVariableDeclarationStatement : IStatement
   {
      IExpression[] VariableNames { get; }

      // Read by the auto-declare service's init value dialog (021).
      IExpression InitializationExpression { get; }

      IType DeclaredType { get; }
   }

   /// <summary>The declaration of one variable of a given type.</summary>
   [ReleasedInterface]
   public interface ISimpleVariableDeclarationStatement : IVariableDeclarationStatement
   {
   }

   /// <summary>A global variable list of a structured language model.</summary>
   [ReleasedInterface]
   public interface ILMGlobVarlist
   {
      ISequenceStatement Interface { get; set; }

      bool InhibitOnlineChange { get; set; }

      Guid ObjectGuid { get; set; }
   }

   public partial interface ILanguageModel
   {
      void AddGlobalVariableList(ILMGlobVarlist globVarlist);
   }

   public partial interface ILMPOU
   {
      /// <summary>The object the compiler's messages on the POU are shown for.</summary>
      Guid MessageGuid { get; set; }

      bool InhibitOnlineChange { get; set; }
   }

   public partial interface IPOUDeclarationStatement
   {
      /// <summary>The interfaces the POU implements.</summary>
      System.Collections.Generic.List<IExpression> ImplementsList { get; set; }
   }

   /// <summary>
   /// The language-model nodes the unit conversion object (659) builds, stamped with the position of the item they
   /// stand for (the members the NWL object also calls came from ILanguageModelBuilder5).
   /// </summary>
   public partial interface ILanguageModelBuilder
   {
      IExprementPosition CreateExprementPosition(long lPosition);

      ISequenceStatement2 CreateSequenceStatement(IExprementPosition position);

      ISequenceStatement2 CreateSequenceStatement(IExprementPosition position, System.Collections.Generic.List<IStatement> statements);

      ISequenceStatement2 ParseSTSnippet(string stSnippet);

      IOperatorExpression CreateOperatorExpression(IExprementPosition position, Operator op, IExpression operand);

      IVariableExpression2 CreateVariableExpression(IExprementPosition position, string stName);

      ICompoAccessExpression2 CreateCompoAccessExpression(IExprementPosition position, IExpression expression, IVariableExpression2 member);

      IIfStatement CreateIfStatement(IExprementPosition position, IExpression condition, ISequenceStatement2 thenBlock, ISequenceStatement2 elseBlock);

      IVariableDeclarationListStatement CreateVariableDeclarationListStatement(IExprementPosition position, VarFlag flag, ISequenceStatement declarations);

      IVariableReference CreateVariableReference(IExprementPosition position, IExpression expression);

      ILMGlobVarlist CreateGlobVarlist(string stName, Guid guidObject);

      ISimpleVariableDeclarationStatement CreateSimpleVariableDeclarationStatement(IExprementPosition position, string stName, ICompiledType type);

      IPOUDeclarationStatement CreatePOUDeclarationStatement(IExprementPosition position, Operator pouKind, string stName);

      /// <summary>A copy of the node, so that a node is not shared by two places of the model.</summary>
      IExprement DuplicateExprement(IExprement exprement);

      /// <summary>The pragma condition defined(variable).</summary>
      IExpression CreateDefinedExpression(IExprementPosition position, IVariableReference reference);

      /// <summary>The pragma condition hasattribute(variable, 'attribute').</summary>
      IExpression CreateHasAttributeExpression(IExprementPosition position, IVariableReference reference, string stAttribute);

      /// <summary>An operator of pragma conditions ({IF a AND b}).</summary>
      IExpression CreatePragmaOperatorExpression(IExprementPosition position, Operator op, IExpression left, IExpression right);


      /// <summary>{IF condition} then {ELSE} else {END_IF}.</summary>
      IStatement CreatePragmaIfStatement(IExprementPosition position, IExpression condition, ISequenceStatement2 thenBlock, ISequenceStatement2 elseBlock);

      IExpressionStatement CreateAssignmentStatement(IExprementPosition position, IExpression lhs, IExpression rhs);

      IStatement CreateEmptyStatement(IExprementPosition position);

      /// <summary>Attaches a compiler message to the statement.</summary>
      void CreateCompilerMessage(IExprementPosition position, IStatement statement, string stText, PELTELOR.ElreVia.Core.Messages.Severity severity, ShowAttribute show);
   }

   public partial interface ILanguageModelBuilder3
   {
      IStatement CreateNonFormalCallStatement(IExprementPosition position, IExpression callee, IExpression instance, IExpression result, System.Collections.Generic.IList<IExpression> inputs, System.Collections.Generic.List<IAssignmentExpression> outputs);
   }

   public static class UnitConversionLanguageModelManager
   {
      extension(ILanguageModelManager manager)
      {
         /// <summary>Removes the language model an object put (ILanguageModelManager21).</summary>
         public void RemoveLanguageModelOfObject(int nProjectHandle, Guid guidObject) => ((ILanguageModelManager21)manager).RemoveLanguageModelOfObject(nProjectHandle, guidObject);
      }
   }
}

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   public partial interface ICrossReferenceNode
   {
      /// <summary>The signature (object) the reference stands in.</summary>
      ISignature Signature { get; }
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>
   /// Finds the variable accesses (variables, component, index and dereference accesses) an IEC expression, or the
   /// expressions of a statement list, reads or writes, parsed by the host's language model.
   /// </summary>
   public class ExpressionFinder
   {
      private readonly string _stCode;
      private readonly bool _bExpression;

      public ExpressionFinder(string stCode, bool bExpression)
      {
         _stCode = stCode ?? throw new ArgumentNullException(nameof(stCode));
         _bExpression = bExpression;
      }

      public System.Collections.Generic.IEnumerable<IExpression> FindVariableAccesses()
      {
         var found = new System.Collections.Generic.List<IExpression>();
         // A statement list is read as the expressions on either side of its assignments.
         string[] stExpressions = _bExpression ? new[] { _stCode } : _stCode.Split(new[] { ";", ":=" }, StringSplitOptions.RemoveEmptyEntries);
         foreach (string stExpression in stExpressions)
         {
            if (stExpression.Trim().Length > 0)
               Collect(Parse(stExpression), found);
         }
         return found;
      }

      private static IExpression Parse(string stExpression)
      {
         ILanguageModelManager manager = ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
         IParser parser = manager is ILanguageModelManager21 manager21
            ? manager21.CreateParser(manager21.CreateScanner(stExpression, false, false, false, false))
            : manager.CreateParser(manager.CreateScanner(stExpression, false, false, false, false));
         return ((IParser2)parser).ParseExpression();
      }

      private static void Collect(IExpression expression, System.Collections.Generic.List<IExpression> found)
      {
         switch (expression)
         {
            case IVariableExpression _:
            case ICompoAccessExpression _:
            case IDeRefAccessExpression _:
               found.Add(expression);
               break;
            case IIndexAccessExpression index:
               found.Add(index);
               foreach (IExpression access in index.Accesses)
                  Collect(access, found);
               break;
            case IOperatorExpression op:
               foreach (IExpression operand in op.Operands)
                  Collect(operand, found);
               break;
            case IConversionExpression conversion:
               Collect(conversion.Exp, found);
               break;
            case ICallExpression call:
               foreach (IAssignmentExpression input in call.InputAssigns)
                  Collect(input.RValue, found);
               break;
         }
      }
   }
}

namespace PELTELOR.ElreVia.Core.IECTypes { public static class NamespaceDoc { } }

namespace PELTELOR.ElreVia.Controls.Controls
{
   public partial class LabelTreeTableViewRenderer
   {
      /// <summary>The width the cell's text needs in the view's font.</summary>
      public virtual int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
      {
         return (int)Math.Ceiling(g.MeasureString(ConvertToString(node.CellValues[nColumnIndex]) ?? string.Empty, node.View.Font).Width);
      }
   }

   /// <summary>Edits an int cell value by choosing one of the items of the editor's list (the value is its index).</summary>
   public class FixedChoiceTreeTableViewEditor : ITreeTableViewEditor
   {
      private readonly System.Collections.ICollection _items;

      public FixedChoiceTreeTableViewEditor(System.Collections.ICollection items)
      {
         _items = items ?? throw new ArgumentNullException(nameof(items));
      }

      public System.Windows.Forms.Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
      {
         var comboBox = new System.Windows.Forms.ComboBox { DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList };
         foreach (object item in _items)
            comboBox.Items.Add(item);
         comboBox.SelectedIndex = node.CellValues[nColumnIndex] is int nIndex && nIndex < comboBox.Items.Count ? nIndex : -1;
         return comboBox;
      }

      public object AcceptEdit(TreeTableViewNode node, System.Windows.Forms.Control control) => ((System.Windows.Forms.ComboBox)control).SelectedIndex;

      public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex) => false;
   }

   /// <summary>Shows an int cell value as the item at that index of the renderer's list.</summary>
   public class FixedChoiceTreeTableViewRenderer : LabelTreeTableViewRenderer
   {
      private readonly System.Collections.Generic.List<object> _items = new System.Collections.Generic.List<object>();

      public FixedChoiceTreeTableViewRenderer(System.Collections.ICollection items) : base(false)
      {
         foreach (object item in items)
            _items.Add(item);
      }

      protected override string ConvertToString(object value)
      {
         return value is int nIndex && nIndex >= 0 && nIndex < _items.Count ? base.ConvertToString(_items[nIndex]) : null;
      }
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public partial interface ISignature
   {
      /// <summary>The variable of the signature with that pre-compile id; null if there is none.</summary>
      IVariable GetVariableForPrecompileId(int nPrecompileId);
   }

   public partial interface IVariable
   {
      int PrecompileId { get; }
   }

   /// <summary>The language model manager's members the unit conversion editor (658) calls, held by the host's services.</summary>
   public static class UnitConversionEditorLanguageModel
   {
      extension(ILanguageModelManager22 manager)
      {
         public bool IsHiddenVariable(ISignature6 signature, IVariable variable, GUIHidingFlags flags) =>
            ComponentManager.Singleton.GetSystemInstance<ILMServiceProvider>().PreCompileService.IsHiddenVariable(signature, variable, flags);

         /// <summary>The signature the signature extends; null where it extends none.</summary>
         public ISignature GetBaseSignature(ISignature signature) =>
            signature is ISignature2 signature2 ? ((ILanguageModelManager30)manager).GetBaseSignature(signature2) : null;
      }
   }
}
