using System;

using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.LibraryManager;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.DeviceObject;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectListObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.DeviceIdentification;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.MessageService;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Target;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.InputAssistant
{
	#region internal classes

	//Traverses all label statements in an expression and applies the label callback
	internal class ExpressionVisitor: IExprVisitor
	{
		bool                 _bCollectLabels;
		Common.CollectLabelsCallback _labelCallback;
		LList<IInputAssistantItem>    _itemList;

		//Traverses the expression of a compiled function pou
		public LList<IInputAssistantItem> CollectLabels(ICompiledPOU cpou, Common.CollectLabelsCallback labelCallback)
		{
			// Each call starts a fresh list, so items from an earlier pou never leak into the
			// result; the visitor keeps state and is not reentrant.
			_itemList        = new LList<IInputAssistantItem>();
			_bCollectLabels  = true;
			_labelCallback   = labelCallback;
			// Only statements reached through the walk below are visited, so labels nested in
			// unhandled statement kinds are not collected.
			cpou.ParseTree.AcceptVisitor(this);

			return _itemList;
		}

		public void visit(IWhileStatement whilst)
		{
			if(whilst.Controlled != null)
				whilst.Controlled.AcceptVisitor(this);

		}
		public void visit(IRepeatStatement repeat)
		{
			if(repeat.Controlled != null)
				repeat.Controlled.AcceptVisitor(this);

		}
		public void visit(IForStatement forloop)
		{
			if(forloop.Controlled != null)
				forloop.Controlled.AcceptVisitor(this);
		}
		public void visit(ISequenceStatement seq)
		{
			foreach(IStatement stat in seq.Statements)
				stat.AcceptVisitor(this);
		}
		/// <summary>
		/// Assignments hold no statements, so no labels can appear below them.
		/// </summary>
		public void visit(IAssignmentExpression assign)
		{
		}


		public void visit(IIfStatement ifst)
		{
			if(ifst.IfThen != null)
				ifst.IfThen.AcceptVisitor(this);

			// ElseIf entries are visited without a null check on Controlled, unlike the other
			// branches.
			if(ifst.ElseIf != null)
				foreach(IElseIf elseif in ifst.ElseIf)
					elseif.Controlled.AcceptVisitor(this);

			if(ifst.IfElse != null)
				ifst.IfElse.AcceptVisitor(this);
		}
		public void visit(ICaseStatement casest)
		{
			// Cases and each case body may be null and are skipped then.
			if(casest.Cases != null)
				foreach(ICase c in casest.Cases)
					if(c.Controlled != null)
						c.Controlled.AcceptVisitor(this);
			if(casest.Else != null)
				casest.Else.AcceptVisitor(this);

		}
		/// <summary>
		/// The callback may reject a label; a null callback accepts every label.
		/// </summary>
		public void visit(ILabelStatement label)
		{
			if(this._bCollectLabels == false)
				return;
			
			if(this._labelCallback != null && this._labelCallback(label) == false)
				return;

				
			// ILabelStatement2 exposes OrgText, which is preferred over Text when available.
			String sText = label.Text;
			if(label is ILabelStatement2)
				sText = (label as ILabelStatement2).OrgText;
			LabelInputAssistantItem lbl = new LabelInputAssistantItem(sText);
			_itemList.Add(lbl);
			return;
		}
	
		/// <summary>Exit</summary>

		public void visit(IExitStatement exit)			
		{	// nothing to do
		}
		/// <summary>Continue</summary>

		public void visit(IContinueStatement cont)			
		{	// nothing to do
		}
		/// <summary>Return</summary>

		public void visit(IReturnStatement returnst)		
		{	// nothing to do
		}
		/// <summary>
		/// Jumps reference labels but do not declare them, so they are not collected.
		/// </summary>
		public void visit(IJumpStatement gotost)
		{	// nothing to do
		}
		public void visit(ICommentStatement comment)
		{	// nothing to do
		}
		public void visit(IPragmaStatement pragma)
		{	// nothing to do
		}

		public void visit(IExpressionStatement expstat)	
		{	// nothing to do
		}
		public void visit(ICallExpression call)			
		{	// nothing to do
		}
		public void visit(IOperatorExpression op)
		{	// nothing to do
		}
		public void visit(IConversionExpression conv)				
		{	// nothing to do
		}
		public void visit(IThisExpression thisexp)
		{	// nothing to do
		}
		public void visit(IBaseExpression baseexp)			
		{	// nothing to do
		}
		public void visit(ILiteralExpression literal)		
		{	// nothing to do
		}
		public void visit(IAddressExpression address)		
		{	// nothing to do
		}
		public void visit(IVariableExpression variable)	
		{	// nothing to do
		}
		public void visit(IIndexAccessExpression indexaccess)	
		{	// nothing to do
		}
		public void visit(ICompoAccessExpression compo)		
		{	// nothing to do
		}
		public void visit(IDeRefAccessExpression deref)	
		{	// nothing to do
		}
		public void visit(IGlobalScopeExpression globexp)	
		{	// nothing to do
		}
		public void visit(IEmptyStatement empty)			
		{	// nothing to do
		}

		public void visit(ICaseRangeExpression caserange)	
		{	// nothing to do
		}
		public void visit(ICaseLabelStatement caselabel)	
		{	// nothing to do
		}
		public void visit(IBreakPointStatement bpstate)			
		{	// nothing to do
		}
		public void visit(IDefineReference defref)			
		{	// nothing to do
		}
		public void visit(IVariableReference varref)			
		{	// nothing to do
		}
		public void visit(ITypeReference typeref)			
		{	// nothing to do
		}
		public void visit(IPouReference pouref)				
		{	// nothing to do
		}
		public void visit(IDefinedExpression defexp)		
		{	// nothing to do
		}
		public void visit(IPragmaOperatorExpression popexp)	
		{	// nothing to do
		}
		public void visit(IPragmaIfStatement pifst)			
		{	// nothing to do
		}
		public void visit(IDefineStatement defstate)		
		{	// nothing to do
		}
		public void visit(IHasTypeExpression hastype)		
		{	// nothing to do
		}
		public void visit(IHasAttributeExpression hasattribute)
		{	// nothing to do
		}
        public void visit(IHasValueExpression hasvalue)
        {   // nothing to do
        }
        public void visit(IPragmaAssertion assertion)
        {   // nothing to do
        }
    }
	#endregion
}
