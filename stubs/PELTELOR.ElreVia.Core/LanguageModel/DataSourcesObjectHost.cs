// Stand-in for the IDE platform's language-model members, builders and address infos that the data sources object
// (parts 143, 299) and its provider (113) call; the compiler and the language-model utilities behind them are not
// rebuilt: the program that loads the plug-ins hands in their implementations. Called members only.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public partial interface ILanguageModelBuilder
   {
      ILiteralExpression CreateLiteralExpression(ISourcePosition position, bool bValue);

      ILiteralExpression CreateLiteralExpression(ISourcePosition position, long lValue);

      ILiteralExpression CreateLiteralExpression(ISourcePosition position, string stValue);

      /// <summary>A literal of the given type, e.g. a DINT 0 or a reference string.</summary>
      ILiteralExpression CreateLiteralExpression(ISourcePosition position, long lValue, TypeClass type);

      ILiteralExpression CreateLiteralExpression(ISourcePosition position, string stValue, TypeClass type);

      IStatement CreateEmptyStatement(ISourcePosition position);
   }

   /// <summary>How a compiler message is shown.</summary>
   public enum ShowAttribute
   {
      None,
      /// <summary>Only in the compiler's message category.</summary>
      ShowCompilerOnly,
      /// <summary>Always, whatever the category (the unit conversion object, 659).</summary>
      AlwaysShow,
      /// <summary>Also in the source view (the alarm configuration's instance check, 019).</summary>
      ShowInSourceView = 7600,
      /// <summary>Also in the trend viewer (the trend recording objects, 657).</summary>
      TrendViewer = 8200,
      /// <summary>Not shown (the visual object's tab order check, 666).</summary>
      No = None
   }

   [ReleasedInterface]
   public interface ILanguageModelBuilder6 : ILanguageModelBuilder3
   {
      new ISequenceStatement2 CreateSequenceStatement(ISourcePosition position);

      ISequenceStatement2 CreateSequenceStatement(ISourcePosition position, IEnumerable<IStatement> statements);

      IExpressionStatement CreateAssignmentStatement(ISourcePosition position, IExpression lhs, IExpression rhs);

      IAssignmentExpression CreateAssignmentExpression(ISourcePosition position, IExpression lhs, IExpression rhs);

      /// <summary>An assignment with the given operator (:=, REF=).</summary>
      IAssignmentExpression CreateAssignmentExpression(ISourcePosition position, IExpression lhs, IExpression rhs, Operator op);

      IExpressionStatement CreateExpressionStatement(IExpression expression);

      /// <summary>A call of the callee with its input and output assignments.</summary>
      IStatement CreateCallStatement(ISourcePosition position, IExpression callee, IExpression instance, IExpression result, List<IAssignmentExpression> inputs, List<IAssignmentExpression> outputs);

      IStatement CreateForStatement(ISourcePosition position, IAssignmentExpression init, IExpression upperBound, IExpression step, ISequenceStatement body);

      IExpression CreateCompoAccessExpression(ISourcePosition position, IExpression left, IVariableExpression component);

      IExpression CreateIndexAccessExpression(ISourcePosition position, IExpression array, IExpression index);

      IExpression CreateIndexAccessExpression(ISourcePosition position, IExpression array, List<IExpression> indices);

      IExpression CreateDeRefAccessExpression(ISourcePosition position, IExpression pointer);

      IExpression CreateConversionExpression(ISourcePosition position, TypeClass from, TypeClass to, IExpression expression);

      IExpression CreateOperatorExpression(ISourcePosition position, Operator op, IExpression operand);

      IExpression CreateOperatorExpression(ISourcePosition position, Operator op, IExpression left, IExpression right);

      IExpression CreateOperatorExpression(ISourcePosition position, Operator op, List<IExpression> operands);

      IExpression CreateTypeExpression(ISourcePosition position, ICompiledType type);

      IVariableExpression CreateVariableExpression(ISourcePosition position, string stName);

      IExpression CreateVariableReference(ISourcePosition position, IExpression expression);

      IExpression CreateHasTypeExpression(ISourcePosition position, IExpression variableReference, ICompiledType type);

      IExpression CreateHasCompatibleTypeExpression(ISourcePosition position, IExpression variableReference, ICompiledType type);

      IExpression CreatePragmaOperatorExpression(ISourcePosition position, Operator op, IExpression left, IExpression right);

      IStatement CreatePragmaIfStatement(ISourcePosition position, IExpression condition, ISequenceStatement thenPart, ISequenceStatement elsePart);

      IPragmaAssertion CreatePragmaAssertion(ISourcePosition position, IExpression condition, string stMessage);

      /// <summary>A pragma that reports the following messages for the object with this guid.</summary>
      IStatement CreateMessageGuidPragmaStatement(Guid objectGuid);

      void CreateCompilerMessage(IExprementPosition position, IStatement statement, string stMessage, Severity severity, ShowAttribute show, uint uiMessageId, string stMessagePrefix);

      ICompiledType ParseType(string stType);

      IExpression ParseExpression(string stExpression);

      /// <summary>A structure value: its components assigned one by one.</summary>
      IStructureInitialization CreateStructureInitialisation(ISourcePosition position, List<IAssignmentExpression> componentInits);
   }

   [ReleasedInterface]
   public interface ILanguageModelBuilder7 : ILanguageModelBuilder6
   {
      /// <summary>A pragma that disables (or, with bRestore, restores) the compiler warning.</summary>
      IStatement CreateWarningDisableRestorePragmaStatement(bool bRestore, string stWarning);
   }

   [ReleasedInterface]
   public interface ILanguageModelManager15 : ILanguageModelManager14, ILanguageModelManager21
   {
      /// <summary>Raised when the language models of an application are complete, so that providers can add models that depend on them.</summary>
      event AddLanguageModelEventHandler AddLateLanguageModel;

      /// <summary>The variable that the expression names in the compiled application; null where there is none.</summary>
      IVarRef GetVarReference(Guid guidApplication, string stExpression);

      new IScanner CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4);
   }

   public partial interface ILanguageModel
   {
      /// <summary>The object that owns the language model (the messages of its code are reported on it).</summary>
      Guid LanguageModelObject { get; }
   }

   [ReleasedInterface]
   public interface ICompileContext19 : ICompileContext17
   {
      bool bFastOnlineChange { get; }
   }

   /// <summary>A structure initialisation: the component assignments of a structured value.</summary>
   [ReleasedInterface]
   public interface IStructureInitialization : IExpression
   {
      /// <summary>The component assignments (read by the PLCopenXML plug-in, 370).</summary>
      IAssignmentExpression[] CompoInits { get; }
   }

   /// <summary>The extended arguments: the builder to create the models with, and the list they are added to.</summary>
   public class AddLanguageModelEventArgs2 : AddLanguageModelEventArgs
   {
      public AddLanguageModelEventArgs2(Guid applicationGuid, ILanguageModelBuilder languageModelBuilder)
         : base(applicationGuid)
      {
         LanguageModelBuilder = languageModelBuilder;
      }

      public ILanguageModelBuilder LanguageModelBuilder { get; }

      public List<ILanguageModel> StructuredLanguageModelList { get; } = new List<ILanguageModel>();
   }

   public static partial class CompileAttributes
   {
      // Read by the data sources object (299).
      public const string ATTRIBUTE_GLOBAL_INIT_SLOT = "global_init_slot";
      public const string ATTRIBUTE_MESSAGE_GUID = "message_guid";
      public const string ATTRIBUTE_SIGNATURE_OVERLOAD = "signature_overload";
      public const string ATTRIBUTE_SIGNATURE_OVERLOAD_NAMESPACE = "signature_overload_namespace";
   }
}

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   using PELTELOR.ElreVia.Core.LanguageModel;

   /// <summary>Builds language-model code: short forms of expressions and statements over the language model builder.</summary>
   [ReleasedInterface]
   public interface ILanguageModelBuilderHelper
   {
      ILanguageModelBuilder6 LMB { get; }

      void Initialize(ILanguageModelBuilder6 lmb, int nProjectHandle, Guid objectGuid);

      /// <summary>The position the following expressions are created at.</summary>
      void SetLastPosition(IExprementPosition position);

      IVariableExpression2 Var(string stName);

      ILiteralExpression Lit(long lValue);

      /// <summary>The component access stLeft.stComponent.</summary>
      IExpression Compo(string stLeft, string stComponent);

      IExpression Compo(IExpression left, string stComponent);

      /// <summary>The component access left^.stComponent.</summary>
      IExpression DerefCompo(IExpression left, string stComponent);

      /// <summary>A copy of the expression (an expression stands in one place of a tree only).</summary>
      T Dup<T>(T expression) where T : IExpression;

      /// <summary>ADR(expression).</summary>
      IExpression Adr(IExpression expression);

      IExpression Op(Operator op, IExpression operand);

      IExpressionStatement Assign(IExpression lhs, IExpression rhs);

      IExpressionStatement Assign(IExpression lhs, IExpression rhs, Operator op);

      IStatement CreateAssignToCompo(IExpression left, string stComponent, IExpression value);

      /// <summary>stArray[nIndex].</summary>
      IExpression CreateLiteralArrayAccess(string stArray, int nIndex);

      /// <summary>stArray[stIndexVariable].</summary>
      IExpression CreateVariableArrayAccess(string stArray, string stIndexVariable);

      IExpression CreateMethodCallExpression(IExpression instance, string stMethod, params IExpression[] arguments);

      IExpression CreateMethodCallExpression(string stInstance, string stMethod, params IExpression[] arguments);

      /// <summary>A call of the callee that assigns the instance's inputs only.</summary>
      IStatement CreateCallInputsOnly(IExpression callee, IVariableExpression instance);

      IExpressionStatement Stmt(IExpression expression);
   }

   /// <summary>Builds a declaration (a POU or a global variable list) and adds it to a language model.</summary>
   [ReleasedInterface]
   public interface IHasVarDeclaration
   {
      string Name { get; set; }

      void Initialize(ILanguageModelBuilder6 lmb, Guid guidObject, Guid guidMessage);

      void AddAttribute(string stAttribute);

      void AddAttribute(string stAttribute, string stValue);

      void AddVariableDeclaration(IExprementPosition position, VarFlag flag, string stName, string stType);

      void AddVariableDeclaration(IExprementPosition position, VarFlag flag, string stName, string stType, IExpression initialValue);

      void AddVariableDeclaration(IExprementPosition position, VarFlag flag, string stName, TypeClass type);

      /// <summary>A variable whose type an expression names.</summary>
      void AddVariableDeclaration(IExprementPosition position, VarFlag flag, string stName, IExpression type);

      void AddVariableDeclaration(IExprementPosition position, VarFlag flag, string stName, TypeClass type, IExpression initialValue);

      void AddToLanguageModel(ILanguageModelBuilder lmb, ILanguageModel languageModel);
   }

   /// <summary>Builds one POU of a language model.</summary>
   [ReleasedInterface]
   public interface IPouBuilder : IHasVarDeclaration
   {
      void AddStatement(IExprementPosition position, IStatement statement);

      /// <summary>An attribute of a declaration section (VAR_INPUT, ...).</summary>
      void AddAttribute(IExprementPosition position, VarFlag flag, string stAttribute);

      void AddAttribute(IExprementPosition position, VarFlag flag, string stAttribute, string stValue);
   }

   [ReleasedInterface]
   public interface IProgramBuilder : IPouBuilder
   {
   }

   [ReleasedInterface]
   public interface IFunctionBlockBuilder : IPouBuilder
   {
   }

   [ReleasedInterface]
   public interface IFunctionBlockBuilder2 : IFunctionBlockBuilder
   {
      void SetExtends(IExprementPosition position, string stNamespace, string stBase);

      void AddImplements(IExprementPosition position, string stNamespace, string stInterface);
   }

   [ReleasedInterface]
   public interface IMethodBuilder2 : IPouBuilder
   {
      void Initialize(ILanguageModelBuilder6 lmb, Guid guidParent, Guid guidMethod, Guid guidMessage);

      void SetComplexReturnType(string stType);
   }

   [ReleasedInterface]
   public interface IGVLBuilder : IHasVarDeclaration
   {
      void SetSignatureFlag(SignatureFlag flag);
   }

   [ReleasedInterface]
   public interface IGVLBuilder2 : IGVLBuilder
   {
      /// <summary>A message on the list's declaration, reported for the object.</summary>
      void AddMessage(string stMessage, Severity severity, Guid objectGuid, ISourcePosition position, short nLength);
   }
}

namespace PELTELOR.ElreVia.ImagePool
{
   [ReleasedInterface]
   public interface IImagePoolObject3 : IImagePoolObject
   {
      /// <summary>Adds the image file as an item with the id; embedded or linked, with the file's update mode.</summary>
      IImagePoolItem2 AddNewItem(string stId, string stFileName, bool bEmbed, bool bFreeze, PELTELOR.ElreVia.Core.External.AutoUpdateMode updateMode);
   }
}

namespace PELTELOR.ElreVia.Core.Online
{
   using PELTELOR.ElreVia.Core.LanguageModel;

   public partial interface IOnlineManager2
   {
      event BeforeApplicationDownloadEventHandler BeforeApplicationDownload;

      event BeforeApplicationLoginEventHandler BeforeApplicationLogin;

      /// <summary>A watch on the variable, its value read from the device while it is logged in.</summary>
      IOnlineVarRef CreateWatch(IVarRef varRef);
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   public partial interface IStructuredView
   {
      int ProjectHandle { get; }
   }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
   using System.Windows.Forms;

   /// <summary>A progress display: the current task, a bar over its items and, when abortable, an abort button.</summary>
   public partial class ProgressControl : UserControl
   {
      private readonly Label _task = new Label { Dock = DockStyle.Top };
      private readonly ProgressBar _bar = new ProgressBar { Dock = DockStyle.Top };
      private readonly Button _abort = new Button { Dock = DockStyle.Bottom, Text = "Abort" };

      public ProgressControl()
      {
         _abort.Click += (sender, e) => Aborting = true;
         Controls.Add(_abort);
         Controls.Add(_bar);
         Controls.Add(_task);
      }

      public bool Abortable
      {
         get { return _abort.Enabled; }
         set { _abort.Enabled = value; }
      }

      /// <summary>Whether the user pressed abort.</summary>
      public bool Aborting { get; private set; }

      public ProgressBarStyle Style
      {
         get { return _bar.Style; }
         set { _bar.Style = value; }
      }

      public void NextTask(string stTask, int nItemsTotal, string stItemsUnit)
      {
         _task.Text = stTask;
         _bar.Maximum = System.Math.Max(nItemsTotal, 1);
         _bar.Value = 0;
      }

      public void TaskProgress(string stItem) => TaskProgress(stItem, 1);

      public void TaskProgress(string stItem, int nItemsCompletedIncrement)
      {
         _bar.Value = System.Math.Min(_bar.Maximum, _bar.Value + nItemsCompletedIncrement);
      }

      public void Finish()
      {
         _bar.Value = _bar.Maximum;
         OnFinished();
      }
   }
}

namespace PELTELOR.ElreVia.Core
{
   public static class EngineLanguageModelUpdates
   {
      extension(IEngine engine)
      {
         /// <summary>Whether the host holds back language-model updates at the moment (while many objects change at once); this host never does.</summary>
         public bool IsUpdateLanguageModelSuppressed => false;
      }
   }
}
