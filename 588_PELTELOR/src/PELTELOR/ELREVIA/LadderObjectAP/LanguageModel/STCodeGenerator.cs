/*
 * Turns a parsed language-model tree of statements and expressions back into Structured Text,
 * acting as the visitor that each node's AcceptVisitor calls back into. Every visit method appends
 * tokens to one STWriterHelper, and StringRepresentation later joins the collected code lines.
 * Shared state drives the output: m_iIndent sets the leading tabs, and an attribute stack holds
 * per-expression frames with the scope, an in-call flag and a visited flag. A statement stack lets
 * block statements record that they produced their own output. VisitExpression falls back to the
 * node's ToString when no visit method marked its frame as visited, and WritePosition inserts "{p
 * N}" position markers unless _preventWritePosition suppresses them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ELREVIA.LadderObjectAP.LanguageModel
{
	/// <summary>
	/// Assumes the attribute stack is never empty: the constructor pushes a base frame, and Push()
	/// and SetVisited peek at the top frame without checking the count first.
	/// </summary>
	public class STCodeGenerator : IExprVisitor6
	{
		/// <summary>
		/// Collects every token and line break produced by the visit methods; it is created once in
		/// the constructor and shared by all of them.
		/// </summary>
		protected STWriterHelper		_stwriter;
		#region STWriter

		public string StringRepresentation
		{
			get
			{
				// Appends each code line's own ToString in list order; no separator is added
				// between lines here.
				LStringBuilder sb = new LStringBuilder();

				foreach (STCodeLine line in this.STWriter.CodeLines)
				{
					sb.Append(line.ToString());
				}

				return sb.ToString();
			}
		}

		public STWriterHelper STWriter 
		{ 
			get { return _stwriter; }
		}

		public System.Collections.Generic.List<STCodeLine> CodeLines 
		{ 
			get 
			{
				return this.STWriter.CodeLines;
			}
		}

		public STCodeLine CurrentCodeLine 
		{ 
			get 
			{
				return this.STWriter.CurrentCodeLine;
			}
		}

		#endregion

		#region internal

		/// <summary>
		/// Created with empty source text; in the code shown it is used only through
		/// GetOperatorText, which turns Operator values into keyword and operator text.
		/// </summary>
		protected IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(string.Empty, false, false, true, true);

		#endregion

		#region Algo Variables and Get/Set
		/// <summary>
		/// Current nesting depth. Block visitors increase it before visiting a body and decrease it
		/// afterwards, so an exception inside a body leaves it raised.
		/// </summary>
		protected int m_iIndent;
		/// <summary>
		/// Builds one tab character per level on every call. For example, an m_iIndent of 2 gives
		/// two tabs and 0 gives an empty string.
		/// </summary>
		internal string Indent
		{
			get
			{
				string strIndent = string.Empty;

				for (int i = 0; i < m_iIndent;i++ )
				{
					strIndent += @"	";
				}
				return strIndent ;
			}
		}
		#endregion
		#region inner class match stack types

		/// <summary>
		/// One frame of the attribute stack. Its scope answers Scope lookups, bInCall marks
		/// parameters written inside a call's argument list, and bVisited records whether any visit
		/// method ran for the expression that owns the frame.
		/// </summary>
		protected class ETypeStackContent
		{
			public bool bInCall;
			public IScope scope;
			internal bool bVisited;
		}

		#endregion

		#region Stack Attributes
		/// <summary>
		/// Holds ETypeStackContent frames; VisitExpression, assignments, call arguments and
		/// global-scope access push frames and pop them again in matching pairs.
		/// </summary>
		protected Stack	m_stackAttributes	= new Stack();

		/// <summary>
		/// The frame pushed here has a null scope and lives for the whole life of the generator. It
		/// lets Push() copy from a top frame and lets SetVisited mark one even at top level.
		/// </summary>
		public STCodeGenerator()
		{
			this._stwriter = new STWriterHelper();

			this.Push(null);
		}

		/// <summary>
		/// Returns null only when every frame has been popped, which balanced Push/Pop pairs
		/// prevent because the constructor's frame stays underneath.
		/// </summary>
		protected ETypeStackContent TopOfStack
		{
			get
			{
				if(m_stackAttributes.Count==0)
				{
					return null;
				}

				return (ETypeStackContent)m_stackAttributes.Peek();
			}
		}

		/// <summary>
		/// Dereferences TopOfStack directly, so it needs at least one frame on the stack.
		/// </summary>
		protected IScope Scope { get { return TopOfStack.scope; } }

		/// <summary>
		/// Creates a frame that inherits the current frame's scope, in-call flag and visited flag.
		/// Callers such as VisitExpression then reset bVisited themselves.
		/// </summary>
		private ETypeStackContent Push()
		{

			ETypeStackContent tsc = new ETypeStackContent();
			// Peek throws on an empty Stack, so this overload depends on the base frame pushed by
			// the constructor.
			ETypeStackContent currentTsc = this.m_stackAttributes.Peek() as ETypeStackContent;
			if ((object)currentTsc != null)
			{
				tsc.scope = currentTsc.scope;
				tsc.bInCall = currentTsc.bInCall;
				tsc.bVisited = currentTsc.bVisited;
			}
			m_stackAttributes.Push(tsc);
			return tsc;
		}

		/// <summary>
		/// Starts a frame with the given scope and bInCall false; bVisited keeps its default of
		/// false.
		/// </summary>
		protected void Push(IScope scope)
		{
			ETypeStackContent tsc = new ETypeStackContent();

			tsc.scope						= scope;
			tsc.bInCall						= false;
			m_stackAttributes.Push(tsc);
		}

		/// <summary>
		/// Same as Push(scope), except that the caller sets the in-call flag; the call-argument
		/// writers pass true.
		/// </summary>
		protected void Push(IScope scope,bool bInCall)
		{
			ETypeStackContent tsc = new ETypeStackContent();

			tsc.scope						= scope;
			tsc.bInCall						= bInCall;
			m_stackAttributes.Push(tsc);
		}

		protected void Pop()
		{
			m_stackAttributes.Pop();
		}
		#endregion

		#region Statement Stack

		/// <summary>
		/// A statement frame; block statements such as WHILE, IF, FOR, REPEAT and CASE set
		/// bOutputDone on the top frame once they have written their END_ line.
		/// </summary>
		protected class StatementStackContent
		{
			public bool bOutputDone;
		}

		/// <summary>
		/// Returns null when no statement frame is pushed. The block visitors write through it
		/// without a null check, so they have to run inside a frame such as the one
		/// visit(ISequenceStatement) pushes around each statement.
		/// </summary>
		protected StatementStackContent TopOfStackStatement
		{
			get
			{
				if(_stackStatements.Count==0)
				{
					return null;
				}

				return (StatementStackContent)_stackStatements.Peek();
			}
		}

		protected Stack	_stackStatements	= new Stack();

		protected void PushStatement(bool bOutputDone)
		{
			StatementStackContent tsc = new StatementStackContent();
			
			tsc.bOutputDone					= bOutputDone;

			_stackStatements.Push(tsc);
		}

		protected void PopStatement()
		{
			_stackStatements.Pop();
		}
		#endregion


		#region visit Statements
		/// <summary>
		/// Writes the statements of a block in order and gives each one its own statement frame, so
		/// a nested block marks only its own frame.
		/// </summary>
		public virtual void visit(ISequenceStatement seq)
		{
			this.SetVisited();

			foreach (IStatement statement in
				seq.Statements.OfType<IStatement>()
				)
			{
				// The "{nobp2}" token goes before every statement not flagged IsImplicit; implicit
				// statements get no such token.
				if (!statement.GetFlag(StatementFlag.IsImplicit))
					STWriter.AddToken("{nobp2}");
								
				PushStatement(false);
				this.VisitStatement(statement);
				PopStatement();
			}

		}

		private bool _inPragmaDisableC0139Section = false;

		internal void VisitStatement(IStatement statement)
		{
			IWarningDisableRestorePragmaStatement warningDisablePragmaStatement = statement as IWarningDisableRestorePragmaStatement;
			if ((object)warningDisablePragmaStatement != null)
			{
				VisitWarningDisableRestorePragmaStatement(warningDisablePragmaStatement);
			}
			else
			{
				if (statement != null)
				{
					((IExprement)statement).AcceptVisitor(this);
				}
			}
		}

		/// <summary>
		/// Writes NAME(op,'version'), for example a greater-or-equal test becomes
		/// COMPILERVERSION(&lt;scanner text for the operator&gt;,'&lt;version&gt;').
		/// </summary>
		protected void visitVersionContainingExpression(string stPragma, Operator eComparson, Version version)
		{
			STWriter.AddToken(stPragma);
			STWriter.AddToken("(");
			STWriter.AddToken(this.scanner.GetOperatorText(eComparson));
			STWriter.AddToken(",");
			// A null version is written as '???' rather than throwing on ToString.
			STWriter.AddToken("'" + (((Version)null == version) ? "???" : version.ToString()) + "'");
			STWriter.AddToken(")");
		}

		public void visit(ICompiledPOU cpou)
		{
			this.VisitStatement(cpou.ParseTree);
		}

		public void visit(IEmptyStatement empty)
		{
			this.SetVisited();

			this.WritePosition(empty);

			// Depends on the pre-compile service object also implementing ILMPreCompileService3;
			// if it does not, this cast throws InvalidCastException.
			var messages = ((ILMPreCompileService3)APEnvironment.LMServiceProvider.PreCompileService).GetExprementMessages(empty);

			foreach (var msg in messages)
			{
				string stPragmas = string.Empty;
				switch (msg.Severity)
				{
					case PELTELOR.ElreVia.Core.Messages.Severity.Error:
						stPragmas += "{error '";
						break;
					case PELTELOR.ElreVia.Core.Messages.Severity.FatalError:
						stPragmas += "{fatalerror '";
						break;
					case PELTELOR.ElreVia.Core.Messages.Severity.Warning:
						stPragmas += "{warning '";
						break;
					case PELTELOR.ElreVia.Core.Messages.Severity.Text:
						stPragmas += "{text '";
						break;
					default:
						stPragmas += "{info '";
						break;
				}

				stPragmas += msg.Text + "'}\r\n";
				STWriter.AddToken(stPragmas);				
			}

			STWriter.AddToken(Indent);
			STWriter.NewLine();
		}

		/// <summary>
		/// Produces WHILE cond DO, the body one level deeper, and END_WHILE at the original indent.
		/// </summary>
		public void visit(IWhileStatement whilst)
		{
			this.SetVisited();
			STWriter.AddToken(Indent);
			WritePosition(whilst);
			STWriter.AddToken("WHILE ");
			VisitExpression(whilst.Condition);
			
			STWriter.AddToken(" DO");
			STWriter.NewLine();

			this.m_iIndent++;
			VisitStatement(whilst.Controlled);
			this.m_iIndent--;
			STWriter.AddToken(Indent);
			STWriter.AddToken("END_WHILE");
			STWriter.NewLine();
			// Marks the enclosing statement frame as having written its own output.
			this.TopOfStackStatement.bOutputDone = true;

		}

		/// <summary>
		/// Produces REPEAT, the body one level deeper, UNTIL cond, and END_REPEAT; unlike WHILE,
		/// the position marker comes before the indent.
		/// </summary>
		public void visit(IRepeatStatement repeat)
		{
			this.SetVisited();
			WritePosition(repeat);
			STWriter.AddToken(Indent);
			STWriter.AddToken("REPEAT");
			STWriter.NewLine();
			
			this.m_iIndent++;
			VisitStatement(repeat.Controlled);
			this.m_iIndent--;
			STWriter.AddToken(Indent);
			STWriter.AddToken("UNTIL ");
			VisitExpression(repeat.Condition);
			STWriter.NewLine();

			// A second position marker, taken from the UNTIL condition, is placed just before
			// END_REPEAT.
			this.WritePosition(repeat.Condition);
			STWriter.AddToken(Indent);
			STWriter.AddToken("END_REPEAT");
			STWriter.NewLine();
			this.TopOfStackStatement.bOutputDone = true;
		}

		/// <summary>
		/// Produces FOR start TO bound [BY step] DO, the body, and END_FOR. The BY part is added
		/// only when By is non-null.
		/// </summary>
		public void visit(IForStatement forloop)
		{
			this.SetVisited();
			STWriter.AddToken(Indent);
			WritePosition(forloop);
			STWriter.AddToken("FOR ");
			
			if ((object)forloop.CounterStart != null)
			{
				// An assignment start value is written as "i := 1" with its parts visited one by
				// one; any other start expression is visited whole.
				IAssignmentExpression aex = forloop.CounterStart as IAssignmentExpression;
				if ((object)aex != null)
				{
					VisitExpression(aex.LValue);
					STWriter.AddToken(" := ");
					VisitExpression(aex.RValue);
				}
				else
				{
					VisitExpression(forloop.CounterStart);
				}
			}
			STWriter.AddToken(" TO ");
			VisitExpression(forloop.UpperBound);
			if ((object)forloop.By != null)
			{
				STWriter.AddToken(" BY ");
				VisitExpression(forloop.By);
			}
			STWriter.AddToken(" DO ");

			// Position markers for the start and the bound follow DO on the header line, and the
			// step's marker comes after the body, before END_FOR.
			WritePosition(forloop.CounterStart);
			WritePosition(forloop.UpperBound);

			m_iIndent++;
			VisitStatement(forloop.Controlled);
			m_iIndent--;
			WritePosition(forloop.By);
			STWriter.AddToken(Indent);
			STWriter.AddToken("END_FOR");
			STWriter.NewLine();
			this.TopOfStackStatement.bOutputDone = true;
		}

		public void visit(IExitStatement exit)
		{
			this.SetVisited();
			STWriter.AddToken(Indent);
			STWriter.AddToken("EXIT;");
			STWriter.NewLine();
		}

		public void visit(IContinueStatement cont)
		{
			this.SetVisited();
			STWriter.AddToken(Indent);
			STWriter.AddToken("CONTINUE;");
			STWriter.NewLine();
		}

		/// <summary>
		/// The Move operator writes the right value first, then the operator text and then the left
		/// value. Assignment writes "l := r", and every other kind writes "l op r" after a position
		/// marker.
		/// </summary>
		public void visit(IAssignmentExpression assign)
		{
			this.SetVisited();
			// A new frame with the current scope and bInCall false, so operands are not treated as
			// call arguments even inside a call; it is popped at the end.
			Push(Scope);

			switch (assign.KindOf)
			{
				case Operator.Move:
					VisitExpression(assign.RValue);
					STWriter.AddToken(" ");
					STWriter.AddToken(scanner.GetOperatorText(assign.KindOf));
					STWriter.AddToken(" ");
					VisitExpression(assign.LValue);
					break;
				case Operator.Assignment:
					VisitExpression(assign.LValue);
					STWriter.AddToken(" := ");
					VisitExpression(assign.RValue);
					break;
				default:
					WritePosition(assign);
					VisitExpression(assign.LValue);
					STWriter.AddToken(" ");
					STWriter.AddToken(scanner.GetOperatorText(assign.KindOf));
					STWriter.AddToken(" ");
					VisitExpression(assign.RValue);
					break;
			}
			Pop();
		}

		/// <summary>
		/// Produces IF cond THEN, each ELSEIF branch from ElseIf in order, an optional ELSE, and
		/// END_IF; every body is indented one level deeper than its keyword.
		/// </summary>
		public void visit(IIfStatement ifst)
		{
			this.SetVisited();
			STWriter.AddToken(Indent);
			WritePosition(ifst);
			STWriter.AddToken("IF ");
			VisitExpression(ifst.Condition);
			STWriter.AddToken(" THEN");
			STWriter.NewLine();
			m_iIndent++;
			VisitStatement(ifst.IfThen);
			m_iIndent--;
			if (ifst.ElseIf != null)
			{
				// Only ElseIf entries of type IElseIf are written, and any other entries in the
				// list are skipped.
				foreach (var elseifst in ifst.ElseIf.OfType<IElseIf>())
				{
					STWriter.AddToken(Indent);
					STWriter.AddToken("ELSEIF ");
					VisitExpression(elseifst.Condition);
					STWriter.AddToken(" THEN");
					STWriter.NewLine();
					m_iIndent++;
					VisitStatement(elseifst.Controlled);
					m_iIndent--;
				}
			}

			if (ifst.IfElse != null)
			{
				STWriter.AddToken(Indent);
				STWriter.AddToken("ELSE");
				STWriter.NewLine();
				m_iIndent++;
				VisitStatement(ifst.IfElse);
				m_iIndent--;
			}
			STWriter.AddToken(Indent);
			STWriter.AddToken("END_IF;");
			STWriter.NewLine();
			this.TopOfStackStatement.bOutputDone = true;
		}

		/// <summary>
		/// Produces RETURN; or, with a condition, RETURN(cond);.
		/// </summary>
		public void visit(IReturnStatement returnst)
		{
			this.SetVisited();
			STWriter.AddToken(Indent);
			WritePosition(returnst);
			STWriter.AddToken("RETURN");
			if (returnst.Condition != null)
			{
				STWriter.AddToken("(");
				VisitExpression(returnst.Condition);
				STWriter.AddToken(")");
			}
			STWriter.AddToken(";");
			STWriter.NewLine();
		}

		/// <summary>
		/// Emits the tokens "JMP ", an optional parenthesized condition, the label text and ";" in
		/// that order.
		/// </summary>
		public void visit(IJumpStatement gotost)
		{
			this.SetVisited();
			STWriter.AddToken(Indent);
			WritePosition(gotost);
			STWriter.AddToken("JMP ");
			if (gotost.Condition != null)
			{
				STWriter.AddToken("(");
				VisitExpression(gotost.Condition);
				STWriter.AddToken(")");
			}
			STWriter.AddToken(gotost.Label);
			STWriter.AddToken(";");
			STWriter.NewLine();
		}

		public void visit(ILabelStatement label)
		{
			this.SetVisited();
			STWriter.AddToken(Indent);
			WritePosition(label);
			STWriter.AddToken(label.Text);
			STWriter.AddToken(":");
			STWriter.NewLine();
		}

		/// <summary>
		/// Writes comment text as one or more lines and adds (* *) only when the text does not
		/// already begin with "(*".
		/// </summary>
		public void visit(ICommentStatement comment)
		{
			this.SetVisited();
			STWriter.AddToken(Indent);

			// Only the start of the text is checked: text that begins with "(*" is written exactly
			// as given, with no closing marker added.
			var bGeneratePragmas = !comment.Text.StartsWith("(*");
			if (bGeneratePragmas)
				STWriter.AddToken("(*");

			bool bMultiLine = false;
			// Splits on "\n" and drops empty pieces; every line after the first is preceded by
			// NewLine, so "a\nb" gives (*a on one line and b*) on the next.
			foreach (var commentLine in comment.Text.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (bMultiLine)
					STWriter.NewLine();
				STWriter.AddToken(commentLine);
				bMultiLine = true;
			}

			if (bGeneratePragmas)
				STWriter.AddToken("*)");

			STWriter.NewLine();
		}

		public virtual void visit(IPragmaStatement pragma)
		{
			this.SetVisited();

			if (pragma.Text.StartsWith("{") && pragma.Text.EndsWith("}"))
			{
				STWriter.AddToken(pragma.Text);
			}
			else
			{
				STWriter.AddToken("{");
				STWriter.AddToken(pragma.Text);
				STWriter.AddToken("}");
			}

			STWriter.NewLine();
		}

		/// <summary>
		/// Writes an indented expression followed by ";".
		/// </summary>
		public void visit(IExpressionStatement expstat)
		{
			this.SetVisited();
			STWriter.AddToken(Indent);
			// Inside a C0139-disabled section, the statement's own position marker is written, and
			// markers from its inner expressions are suppressed until the expression is finished.
			if (_inPragmaDisableC0139Section)
			{
				this.WritePosition(expstat);
				_preventWritePosition = true;
			}
			VisitExpression(expstat.Expr);
			_preventWritePosition = false;
			STWriter.AddToken(";");
			STWriter.NewLine();
		}

		/// <summary>
		/// Writes the declared names separated by ", ", then an optional AT address, ":", the type
		/// text, an optional := initializer, and ";".
		/// </summary>
		public void visit(IVariableDeclarationStatement vds)
		{
			this.SetVisited();
			STWriter.AddToken(Indent);

			for (int iVar = 0; iVar < vds.VariableNames.Length; iVar++)
			{
				vds.VariableNames[iVar].AcceptVisitor(this);

				if (iVar < (vds.VariableNames.Length-1))
				{
					STWriter.AddToken(", ");
				}
			}
			if (null != vds.AddressLocation)
			{
				STWriter.AddToken(" AT ");
				VisitExpression(vds.AddressLocation);
			}
			STWriter.AddToken(":");
			STWriter.AddToken(vds.GetType().ToString());
			if (vds.InitializationExpression != null)
			{
				STWriter.AddToken(" := ");
				VisitExpression(vds.InitializationExpression);
			}
			STWriter.AddToken(";");
			STWriter.NewLine();
		}

		public void visit(IVariableDeclarationListStatement vdls)
		{
			this.SetVisited();
		}

		/// <summary>
		/// Writes the class keyword taken from the scanner, the name and the type text on one line,
		/// then visits each IPOUDeclarationStatement in DeclarationLists; other entries are
		/// skipped.
		/// </summary>
		public virtual void visit(IPOUDeclarationStatement pds)
		{
			this.SetVisited();

			STWriter.AddToken(scanner.GetOperatorText(pds.Class));
			STWriter.AddToken(" ");
			STWriter.AddToken(pds.Name);
			if (pds.GetType() != null)
			{
				STWriter.AddToken(" ");
				STWriter.AddToken(pds.GetType().ToString());
			}
			STWriter.NewLine();

			foreach (var declList in pds.DeclarationLists.OfType<IPOUDeclarationStatement>())
			{
				declList.AcceptVisitor(this);
			}
			
		}

		/// <summary>
		/// Writes TYPE name:, then the enum list or the alias type, an optional := initial value,
		/// ";" and END_TYPE.
		/// </summary>
		public virtual void visit(ITypeDeclarationStatement tds)
		{
			this.SetVisited();
			STWriter.AddToken("TYPE ");
			STWriter.AddToken(tds.Name);
			STWriter.AddToken(":");
			STWriter.NewLine();
			this.m_iIndent++;

			if (tds.EnumDeclarationList != null)
			{
				// When bit value 2 of Flags is set, one more pair of parentheses goes around the
				// enum list, in addition to the pair the list visitor writes itself.
				if (((long)tds.Flags & 2L) == 2L)
				{
					STWriter.AddToken("(");
				}
				VisitStatement(tds.EnumDeclarationList);
				if (((long)tds.Flags & 2L) == 2L)
				{
					STWriter.AddToken(")");
				}
			}
			else if (tds.AliasType != null)
			{
				STWriter.AddToken(tds.AliasType.ToString());
			}

			if (tds.InitialValue != null)
			{
				STWriter.AddToken(" := ");
				STWriter.AddToken(tds.InitialValue.ToString());
			}
			STWriter.AddToken(";");
			this.m_iIndent--;
			STWriter.AddToken("END_TYPE");
			STWriter.NewLine();
		}


		/// <summary>
		/// Writes an indented enum member name, followed by " := value" when a value is present.
		/// </summary>
		public void visit(IEnumDeclarationStatement eds)
		{
			this.SetVisited();
			STWriter.AddToken(Indent);
			STWriter.AddToken(eds.Name);
			if (eds.Value != null)
			{
				STWriter.AddToken(" := ");
				STWriter.AddToken(eds.Value.ToString());
			}
		}

		/// <summary>
		/// Writes the enum members in parentheses, separated by commas.
		/// </summary>
		public void visit(IEnumDeclarationListStatement eds)
		{
			this.SetVisited();
			var collection = eds.Enumerations;
			STWriter.AddToken("(");
			int count = 0;
			foreach (IEnumDeclarationStatement ids in eds.Enumerations.OfType<IEnumDeclarationStatement>())
			{
				count++;
				ids.AcceptVisitor(this);
				// The comma test uses the count of the whole collection. Entries that are not
				// IEnumDeclarationStatement are skipped, but they still count toward that total.
				if (count < collection.Count)
				{
					STWriter.AddToken(",");
				}
			}
			STWriter.AddToken(")");
		}

		/// <summary>
		/// Writes callee(args); with a condition the whole call is wrapped as CALC(cond,
		/// callee(args)).
		/// </summary>
		public void visit(ICallExpression call)
		{
			this.SetVisited();


			if (call.Condition != null)
			{
				STWriter.AddToken("CALC(");
				VisitExpression(call.Condition);
				STWriter.AddToken(", ");
			}

				// The callee's position marker is written once here and then suppressed while the
				// callee itself is visited, so the marker does not appear twice.
				WritePosition(call.Callee);
				_preventWritePosition = true;
				VisitExpression(call.Callee);
				_preventWritePosition = false;
			STWriter.AddToken("(");

			bool bContainsInputs = false;
			// Only the first input is checked. If its left side is an INullExpression, all inputs
			// are written as bare right values, so the call becomes f(1, 2); otherwise each input
			// is written as a whole assignment.
			if (call.InputAssigns.Length > 0 && call.InputAssigns[0].LValue is INullExpression)
			{
				IList<IExpression> inAssigns = new List<IExpression>();
				foreach (var expInput in call.InputAssigns.OfType<IAssignmentExpression>())
				{
					inAssigns.Add(expInput.RValue);
				}

				for (int iInput=0;iInput<inAssigns.Count;iInput++)
				{
					inAssigns[iInput].AcceptVisitor(this);
					bContainsInputs = true;
					if (iInput != (inAssigns.Count - 1))
					{
						STWriter.AddToken(", ");
					}
				}
			}
			else
			{
				// Named inputs get an in-call frame each, and the return value tells
				// WriteCallOutputAssigns whether a ", " is needed before the outputs.
				IList<IAssignmentExpression> inAssigns = call.InputAssigns.ToList();
				bContainsInputs = this.WriteCallInputAssigns(inAssigns, bContainsInputs); 
			}
			List<IAssignmentExpression> outAssigns = call.OutputAssigns.Cast<IAssignmentExpression>().ToList();

			WriteCallOutputAssigns(outAssigns, bContainsInputs);

			STWriter.AddToken(")");
			if (call.Condition != null)
			{
				STWriter.AddToken(")");
			}
		}

		public void visit(ICallInstanceExpression callInstance)
		{
			this.SetVisited();
			STWriter.AddToken("__@RegPINST");
		}

		/// <summary>
		/// Looks up the operator by its scanner text. Infix operators become "(a op b op c)" using
		/// info.Name, and all others become TEXT(a, b) using the scanner text again.
		/// </summary>
		public void visit(IOperatorExpression op)
		{
			this.SetVisited();
			WritePosition(op);
			string strName = scanner.GetOperatorText(op.Code);
			// strName is replaced by the name OperatorInfo reports, and only the infix branch uses
			// it.
			OperatorInfo info = OperatorInfo.GetOperator(strName);
			strName = info.Name;

			if (info.Infix)
			{
				IList<IExpression> operands = op.Operands;
				int i = 0;
				STWriter.AddToken("(");
				for (i = 0; i < operands.Count; i++)
				{
					operands[i].AcceptVisitor(this);
					// A binary infix operator is written as "(a op b)": a space, the operator text
					// and a space follow each operand but the last.
					if (i < (operands.Count - 1))
					{
						STWriter.AddToken(" ");
						STWriter.AddToken(strName);
						STWriter.AddToken(" ");
					}
				}
				STWriter.AddToken(")");
				return;
			}

			// The prefix form writes the scanner text rather than info.Name.
			STWriter.AddToken(this.scanner.GetOperatorText(op.Code));
			
			STWriter.AddToken("(");
			IList<IExpression> ops = op.Operands;
			for (int i = 0; i < ops.Count; i++)
			{
				ops[i].AcceptVisitor(this);
				if (i < (ops.Count - 1))
				{
					STWriter.AddToken(", ");
				}
			}

			STWriter.AddToken(")");
		}

		/// <summary>
		/// Writes __CAST(base,type); the type part is the visited type expression, the ToString of
		/// the explicit type, or both if both are set.
		/// </summary>
		public void visit(ICastExpression cast)
		{
			this.SetVisited();
			STWriter.AddToken("__CAST(");
			this.VisitExpression(cast.Base);
			STWriter.AddToken(",");

			if (cast.ExprWithType != null) //normal IEC cast
			{
				VisitExpression(cast.ExprWithType);
			}

			if (cast.ExplicitelySpecifiedType != null)	//.NET based cast
			{
				STWriter.AddToken(cast.ExplicitelySpecifiedType.ToString());
			}
				STWriter.AddToken(")");
		}

		/// <summary>
		/// Writes __NEW(Type,count), or __NEW(Type(p1,p2),count) when the node also implements
		/// INewExpression2 with FBInitParams.
		/// </summary>
		public void visit(INewExpression typeref)
		{
			this.SetVisited();
			STWriter.AddToken("__NEW(");
			STWriter.AddToken(typeref.Type.ToString());
			
			// A non-null FBInitParams that holds no IAssignmentExpression still produces an empty
			// "()".
			INewExpression2 typeref2 = typeref as INewExpression2;
			if((object)typeref2 != null && typeref2.FBInitParams != null)
			{
				STWriter.AddToken("(");
				bool bFirst = true;
				foreach (var param in typeref2.FBInitParams.OfType<IAssignmentExpression>())
				{
					if(!bFirst)
						STWriter.AddToken(",");
					else
						bFirst = false;

					param.AcceptVisitor(this);
				}
				STWriter.AddToken(")");
			}

			STWriter.AddToken(",");
			typeref.Count.AcceptVisitor(this);
			STWriter.AddToken(")");
		}

		public void visit(ITypeExpression typeexp)
		{
			this.SetVisited();
			STWriter.AddToken(typeexp.Type.ToString());
		}

		/// <summary>
		/// Writes FROM_TO_TO(expr). For example, From Int and To Real give INT_TO_REAL(x) through
		/// the upper-cased enum names.
		/// </summary>
		public void visit(IConversionExpression conv)
		{
			this.SetVisited();

			// When source and target are equal, only the inner expression is written, with no
			// conversion call around it.
			if (conv.From == conv.To)
			{
				VisitExpression(conv.Exp);
				return;
			}

			string strFrom;
			// The listed type classes have fixed spellings, and every other type class uses its
			// enum name in upper case.
			switch (conv.From)
			{
			case TypeClass.DateAndTime:
				strFrom = "DT";
				break;

			case TypeClass.TimeOfDay:
				strFrom = "TOD";
				break;

			case TypeClass.UXInt:
				strFrom = "__UXINT";
				break;

			case TypeClass.XWord:
				strFrom = "__XWORD";
				break;

			case TypeClass.XInt:
				strFrom = "__XINT";
				break;

			default:
				strFrom = conv.From.ToString().ToUpperInvariant();
				break;
			}
			
			string strTo;
			switch (conv.To)
			{
			case TypeClass.DateAndTime:
				strTo = "DT";
				break;

			case TypeClass.TimeOfDay:
				strTo = "TOD";
				break;

			case TypeClass.UXInt:
				strTo = "__UXINT";
				break;

			case TypeClass.XWord:
				strTo = "__XWORD";
				break;

			case TypeClass.XInt:
				strTo = "__XINT";
				break;

			default:
				strTo = conv.To.ToString().ToUpperInvariant();
				break;
			}

			STWriter.AddToken(strFrom);
			STWriter.AddToken("_TO_");
			STWriter.AddToken(strTo);
			STWriter.AddToken("(");
			VisitExpression(conv.Exp);
			STWriter.AddToken(")");
		}

		public void visit(IThisExpression thisexp)
		{
			this.SetVisited();
			STWriter.AddToken("THIS");
		}

		public void visit(IBaseExpression baseexp)
		{
			this.SetVisited();
			STWriter.AddToken("SUPER");
		}

		/// <summary>
		/// Writes a literal according to its constant type, after a position marker.
		/// </summary>
		public void visit(ILiteralExpression literal)
		{
			this.SetVisited();
			WritePosition(literal);
			switch (literal.ConstantType)
			{
				case TypeClass.String:
					STWriter.AddToken("'");
					STWriter.AddToken(MakeIecString(literal.StringValue, false));
					STWriter.AddToken("'");
					break;

				case TypeClass.WString:
					STWriter.AddToken("\"");
					STWriter.AddToken(MakeIecString(literal.StringValue, true));
					STWriter.AddToken("\"");
					break;

				case TypeClass.Char:
					STWriter.AddToken("'");
					STWriter.AddToken(MakeIecString(literal.StringValue, true));
					STWriter.AddToken("'");
					break;

				case TypeClass.Real:
				case TypeClass.LReal:
					STWriter.AddToken(TypeClassToString(literal.ConstantType));
					STWriter.AddToken("#");
					STWriter.AddToken(literal.RealValue.ToString("R", System.Globalization.NumberFormatInfo.InvariantInfo));
					break;

				// Untyped reals get ".0" appended when their round-trip text parses as an integer.
				// For example, 3.0 prints "3" and becomes "3.0", while 2.5 and 1E+20 stay as they
				// are.
				case TypeClass.AnyReal:
					var realVal = literal.RealValue;
					string realstring = realVal.ToString("R", System.Globalization.NumberFormatInfo.InvariantInfo);
					long intpart;
					// The appended form is used only when it also parses as a double.
					if (Int64.TryParse(realstring, out intpart))
					{
						var parsecheck = realstring + ".0";
						double parsecheckDouble;
						if (Double.TryParse(parsecheck,out parsecheckDouble))
						{
							realstring = parsecheck;
						}
					}
					STWriter.AddToken(realstring);
					break;

				// A LongValue of 0 gives FALSE, and any other value gives TRUE.
				case TypeClass.Bool:
					if(literal.LongValue == (long)0)
					{
						STWriter.AddToken("FALSE");
					} 
					else
					{
						STWriter.AddToken("TRUE");
					}
					break;
	
				// 64-bit unsigned types are written with their type prefix and the unsigned value.
				case TypeClass.LWord:
				case TypeClass.ULInt:
					STWriter.AddToken(TypeClassToString(literal.ConstantType));
					STWriter.AddToken("#");
					STWriter.AddToken(literal.ULongValue.ToString());
					break;
				case TypeClass.SInt:
				case TypeClass.Int:
				case TypeClass.DInt:
				case TypeClass.LInt:
				case TypeClass.USInt:
				case TypeClass.UInt:
				case TypeClass.UDInt:
				case TypeClass.AnyInt:
				case TypeClass.UXInt:
				case TypeClass.XInt:
					// During multi-index array initialization, the integer is stored in
					// _iMultiArrayInitNumber and nothing is written for it.
					if (_bMultiArrayInit)
					{
						_iMultiArrayInitNumber = (int)literal.LongValue;
					}
					else
					{
						// Negative literals use the signed value; all others use the unsigned
						// value, which keeps large unsigned constants intact.
						if (literal.Negative)
						{
							STWriter.AddToken(literal.LongValue.ToString());
						}
						else
						{
							STWriter.AddToken(literal.ULongValue.ToString());
						}
					}
					break;

				// Milliseconds are split into minutes, seconds and milliseconds. For example,
				// 125500 gives 2m, rest 5500, then 5s and 500ms.
				case TypeClass.Time:		//delivers ULONG
					#region Time
				{
					ulong ulValue = literal.ULongValue;
					ulong ulrest = ulValue;
					STWriter.AddToken(TypeClassToString(literal.ConstantType));
					STWriter.AddToken("#");
					if (ulValue >= 60000)
					{
						STWriter.AddToken((ulValue / 60000).ToString());
						STWriter.AddToken("m");
						ulrest = ulValue % 60000;
					}
					// This test uses the full value rather than the rest, so 60000 gives 1m0s0ms.
					if (ulValue >= 1000)
					{
						STWriter.AddToken((ulrest / 1000).ToString());
						STWriter.AddToken("s");
						ulrest = ulrest % 1000;
					}
					
					STWriter.AddToken(ulrest.ToString());
					STWriter.AddToken("ms");
					break;
				}
				#endregion
				
				// Nanoseconds are split into m, s, ms, us and ns. For example, 1001002003 is below
				// 60e9, so it gives 1s, rest 1002003, then 1ms, 2us and 3ns.
				case TypeClass.LTime:	//delivers ULONG
					#region LTime
				{
					ulong ulValue = literal.ULongValue;
					ulong ulrest = ulValue;
					STWriter.AddToken(TypeClassToString(literal.ConstantType));
					STWriter.AddToken("#");
					if (ulValue >= 60000000000)
					{
						STWriter.AddToken((ulValue / 60000000000).ToString());
						STWriter.AddToken("m");
						ulrest = ulValue % 60000000000;
					}
					if (ulValue >= 1000000000)
					{
						STWriter.AddToken((ulrest / 1000000000).ToString());
						STWriter.AddToken("s");
						ulrest = ulrest % 1000000000;
					}
					if (ulValue >= 1000000)
					{
						STWriter.AddToken((ulrest / 1000000).ToString());
						STWriter.AddToken("ms");
						ulrest = ulrest % 1000000;
					}
					if (ulValue >= 1000)
					{
						STWriter.AddToken((ulrest / 1000).ToString());
						STWriter.AddToken("us");
						ulrest = ulrest % 1000;
					}

					STWriter.AddToken(ulrest.ToString());
					STWriter.AddToken("ns");
					break;
				}
				#endregion

				case TypeClass.DateAndTime:
					STWriter.AddToken(TypeClassToString(literal.ConstantType));
					STWriter.AddToken("#");
					STWriter.AddToken(ConversionHelper.DTToString(literal.ULongValue));
					break;

				case TypeClass.TimeOfDay:
					STWriter.AddToken(TypeClassToString(literal.ConstantType));
					STWriter.AddToken("#");
					STWriter.AddToken(ConversionHelper.TODToString(literal.ULongValue));
					break;

				case TypeClass.Date:
					STWriter.AddToken(TypeClassToString(literal.ConstantType));
					STWriter.AddToken("#");
					STWriter.AddToken(ConversionHelper.DateToString(literal.ULongValue));
					break;

				case TypeClass.Enum:
					STWriter.AddToken(TypeClassToString(literal.ConstantType));
					STWriter.AddToken("#");
					STWriter.AddToken(literal.LongValue.ToString());
					break;

				// Any other type is written with its type prefix when TypeClassToString returns
				// non-null; otherwise it is written as a signed or unsigned number.
				default:
					if (TypeClassToString(literal.ConstantType) != null)
					{
						STWriter.AddToken(TypeClassToString(literal.ConstantType));
						STWriter.AddToken("#");
						STWriter.AddToken(literal.LongValue.ToString());
					}
					else
					{
						if (literal.Negative)
						{
							STWriter.AddToken(literal.LongValue.ToString());
						}
						else
						{
							STWriter.AddToken(literal.ULongValue.ToString());
						}
					}
					break;

			}
		}

		public void visit(IAddressExpression address)
		{
			this.SetVisited();
			STWriter.AddToken(address.DirectAddress.ToString());

		}

		/// <summary>
		/// Writes Namespace.Name when a namespace is present; a null or empty namespace gives just
		/// Name.
		/// </summary>
		public void visit(IQualifiedNameExpression qne)
		{
			this.SetVisited();
			if ((qne.Namespace != null) && (qne.Namespace != string.Empty))
			{
				STWriter.AddToken(qne.Namespace);
				STWriter.AddToken(".");
				STWriter.AddToken(qne.Name);
			}
			else
			{
				STWriter.AddToken(qne.Name);
			}

		}

		public void visit(IVariableExpression variable)
		{
			this.SetVisited();
			WritePosition(variable);
			STWriter.AddToken(variable.Name);
		}

		/// <summary>
		/// Writes var[i, j] with the index expressions separated by ", ".
		/// </summary>
		public void visit(IIndexAccessExpression indexaccess)
		{
			this.SetVisited();
			VisitExpression(indexaccess.Var);
			STWriter.AddToken("[");
			for (int i = 0; i < indexaccess.Accesses.Length; i++)
			{
				VisitExpression(indexaccess.Accesses[i]);
				if (i < (indexaccess.Accesses.Length - 1))
				{
					STWriter.AddToken(", ");
				}
			}
			STWriter.AddToken("]");

		}

		public void visit(ICompoAccessExpression compo)
		{
			this.SetVisited();
			VisitExpression(compo.Left);
			STWriter.AddToken(".");
			VisitExpression(compo.Right);

		}

		public void visit(IDeRefAccessExpression deref)
		{
			this.SetVisited();
			VisitExpression(deref.Base);
			STWriter.AddToken("^");
		}

		/// <summary>
		/// Writes "." and visits the base under a frame set to the global scope; when Scope is null
		/// no frame is pushed and the base is visited in the current scope.
		/// </summary>
		public void visit(IGlobalScopeExpression globexp)
		{
			this.SetVisited();
			STWriter.AddToken(".");
			// Scope is read again after the visit, and at that point it refers to the pushed
			// frame's scope.
			if (Scope != null)
			{
				IScope tmp = Scope.GlobalScope;
				Push(tmp);
			}
			VisitExpression(globexp.Base);
			if (Scope != null)
			{
				Pop();
			}

		}

		public void visit(ISystemScopeExpression systemscope)
		{
			this.SetVisited();
			STWriter.AddToken(this.scanner.GetOperatorText(Operator.NamespaceAccess));
			STWriter.AddToken(".");
			VisitExpression(systemscope.Base);
		}

		public void visit(IPoolScopeExpression poolscope)
		{
			this.SetVisited();
			STWriter.AddToken(scanner.GetOperatorText(Operator.PoolAccess));
			STWriter.AddToken(".");
			VisitExpression(poolscope.Base);
		}

		public void visit(ICurrentTaskExpression currentTask)
		{
			this.SetVisited();
			STWriter.AddToken(scanner.GetOperatorText(Operator.TaskAccess));
			STWriter.AddToken(".");
			VisitExpression(currentTask.Base);
		}

		public void visit(ICaseRangeExpression caserange)
		{
			this.SetVisited();
			VisitExpression(caserange.Low);
			STWriter.AddToken("..");
			VisitExpression(caserange.High);

		}

		/// <summary>
		/// Writes the case values separated by commas and followed by ":", for example 1,2..5:.
		/// </summary>
		public void visit(ICaseLabelStatement caselabel)
		{
			this.SetVisited();
			STWriter.AddToken(Indent);
			IList<IExpression> Cases = caselabel.cases;
			for (int i = 0; i < Cases.Count; i++)
			{
				Cases[i].AcceptVisitor(this);
				if (i < (Cases.Count - 1))
				{
					STWriter.AddToken(",");
				}
			}

			STWriter.AddToken(":");
			STWriter.NewLine();

		}

		/// <summary>
		/// Case labels are written one level deeper than CASE and their bodies two levels deeper;
		/// ELSE sits at the label level, and END_CASE returns to the outer indent.
		/// </summary>
		public void visit(ICaseStatement casest)
		{
			this.SetVisited();
			STWriter.AddToken(Indent);
			WritePosition(casest);
			STWriter.AddToken("CASE ");
			VisitExpression(casest.Switch);
			STWriter.AddToken(" OF");
			STWriter.NewLine();
			m_iIndent++;

			// Only entries of type ICase are written.
			foreach (var c in casest.Cases.OfType<ICase>())
			{
				VisitStatement(c.Label);
				m_iIndent++;
				VisitStatement(c.Controlled);
				m_iIndent--;
			}
			if (casest.Else != null)
			{
				STWriter.AddToken(Indent);
				STWriter.AddToken("ELSE");
				STWriter.NewLine();
				m_iIndent++;
				VisitStatement(casest.Else);
				m_iIndent--;
			}
			m_iIndent--;
			STWriter.AddToken(Indent);
			STWriter.AddToken("END_CASE");
			STWriter.NewLine();
			this.TopOfStackStatement.bOutputDone = true;

		}

		public void visit(IErrorExpression error)
		{
			this.SetVisited();
			STWriter.AddToken("!!!'ERROR'!!!");
		}

		public void visit(INullExpression nullexp)
		{
			this.SetVisited();
			STWriter.AddToken("'null'");
		}

		public void visit(IMultipleIndexInitialization multiindex)
		{
			this.SetVisited();
			// The host's stand-in gives the repeat count as a number.
			STWriter.AddToken(multiindex.Number.ToString());
			STWriter.AddToken("(");
			this.VisitExpression(multiindex.Value);
			STWriter.AddToken(")");
		}

		/// <summary>
		/// Array initializers are written in brackets by WriteArrayInit.
		/// </summary>
		public void visit(IArrayInitialization arrayInit)
		{
			this.SetVisited();
			IList<IExpression> expInits = arrayInit.InitValues;
			WriteArrayInit(expInits);
		}
		/// <summary>
		/// Writes (a := 1, b := 2), visiting each left and right side through VisitExpression.
		/// </summary>
		public void visit(IStructureInitialization structInit)
		{
			this.SetVisited();
			IList<IAssignmentExpression> expInits = structInit.CompoInits;
			STWriter.AddToken("(");
			for (int iInit = 0; iInit < expInits.Count; iInit++)
			{
				this.VisitExpression(expInits[iInit].LValue);
				STWriter.AddToken(" := ");
				this.VisitExpression(expInits[iInit].RValue);
				if (iInit < (expInits.Count - 1))
				{
					STWriter.AddToken(", ");
				}
			}
			STWriter.AddToken(")");
		}

		public void visit(IDefineReference defref)
		{
			this.SetVisited();
			STWriter.AddToken(defref.Define);
		}

		/// <summary>
		/// The reference prefixes "variable:", "type:" and "pou:" are followed by the instance
		/// expression; type and POU references write it only when the node implements the extended
		/// interface.
		/// </summary>
		public void visit(IVariableReference varref)
		{
			this.SetVisited();
			STWriter.AddToken("variable:");
			VisitExpression(varref.Instance);

		}

		public void visit(ITypeReference typeref)
		{
			this.SetVisited();
			STWriter.AddToken("type:");
			ITypeReference2 typeref2 = typeref as ITypeReference2;
			if ((object)typeref2 != null)
			{
				VisitExpression(typeref2.InstanceExpression);
			}
		}

		public void visit(IPouReference pouref)
		{
			this.SetVisited();
			STWriter.AddToken("pou:");
			IPouReference2 pouref2 = pouref as IPouReference2;
			if ((object)pouref2 != null)
			{
				VisitExpression(pouref2.InstanceExpression);
			}
		}

		public void visit(IDefinedExpression defexp)
		{
			this.SetVisited();
			STWriter.AddToken("defined(");
			VisitExpression(defexp.ReferencedItem);
			STWriter.AddToken(")");

		}

		/// <summary>
		/// NOT writes "NOT " and only the first operand before stopping; AND and OR join all
		/// operands with spaces; any other operator joins them with "NOP".
		/// </summary>
		public void visit(IPragmaOperatorExpression popexp)
		{
			this.SetVisited();
			IList<IExpression> ops = popexp.AllOperands;
			string strOp = "NOP";
			switch (popexp.Operator)
			{
				case Operator.And: strOp = "AND"; break;
				case Operator.Or: strOp = "OR"; break;
			}

			for (int i = 0; i < ops.Count; i++)
			{
				// For NOT, the loop ends right after the first operand, so any further operands
				// are ignored.
				if (popexp.Operator == Operator.Not)
				{
					STWriter.AddToken("NOT ");
				}

				ops[i].AcceptVisitor(this);
				if (popexp.Operator == Operator.Not) break;

				if (i < (ops.Count - 1))
				{
					STWriter.AddToken(" ");
					STWriter.AddToken(strOp);
					STWriter.AddToken(" ");
				}
			}


		}

		/// <summary>
		/// Writes {assert(cond, 'text')} followed by a new line.
		/// </summary>
		public void visit(IPragmaAssertion assertion)
		{
			this.SetVisited();
			WritePosition(assertion);
			STWriter.AddToken("{assert(");
			// The condition's ToString is added straight to the current code line rather than
			// being visited.
			CurrentCodeLine.AddToken(assertion.ConditionExpression.ToString());
			STWriter.AddToken(", ");
			STWriter.AddToken("'" + assertion.ErrorOutput + "'");
			STWriter.AddToken(")}");
			STWriter.NewLine();
		}

		public void visit(ICompilerVersionExpression compverExpr)
		{
			this.SetVisited();
			visitVersionContainingExpression("COMPILERVERSION", compverExpr.OpComparison, compverExpr.VersionToTest);
		}

		public void visit(IPragmaIfStatement pifst)
		{
			this.SetVisited();
			STWriter.AddToken(Indent);
			STWriter.AddToken("{IF ");
			this.VisitExpression(pifst.ConditionExpression);
			if (pifst.ConditionExpression is IIsEnumTypeExpression)
			{
				STWriter.AddToken("isenumtype() is not implemented yet!");
			}
			STWriter.AddToken("}");
			STWriter.NewLine();

			m_iIndent++;
			VisitStatement(pifst.IfThenStatement);
			m_iIndent--;
			if (pifst.ElseIfs != null)
			{
				foreach (var elseifst in pifst.ElseIfs.OfType<IElseIf>())
				{
					STWriter.AddToken(Indent);
					STWriter.AddToken("{ELSEIF ");
					VisitExpression(elseifst.Condition);
					STWriter.AddToken("}");
					STWriter.NewLine();
					m_iIndent++;
					VisitStatement(elseifst.Controlled);
					m_iIndent--;
				}
			}

			if (pifst.IfElseStatement != null)
			{
				STWriter.AddToken(Indent);
				STWriter.AddToken("{ELSE}");
				STWriter.NewLine();
				m_iIndent++;
				VisitStatement(pifst.IfElseStatement);
				m_iIndent--;
			}
			STWriter.AddToken(Indent);
			STWriter.AddToken("{END_IF}");
			// A literal CRLF token comes before the NewLine call, so this block ends with both.
			STWriter.AddToken("\r\n");

			STWriter.NewLine();
		}

		/// <summary>
		/// A SuccessorPosition of -1 gives {p N}; otherwise the output is {p N bp suc M}.
		/// </summary>
		public void visit(IBreakPointStatement bpstate)
		{
			this.SetVisited();
			if (bpstate.SuccessorPosition == (long)-1)
			{
				STWriter.AddToken("{p ");
				STWriter.AddToken(bpstate.BPPosition.ToString());
				STWriter.AddToken("}");
				STWriter.NewLine();
			}
			else
			{
				STWriter.AddToken("{p " + bpstate.BPPosition.ToString() + " bp suc " + bpstate.SuccessorPosition.ToString() + "}");
				STWriter.NewLine();
			}
		}

		/// <summary>
		/// A null Ident writes nothing. Otherwise the output is {define X 'v'}, {define X} when
		/// there is no value, or {undefine X}.
		/// </summary>
		public void visit(IDefineStatement defstate)
		{
			this.SetVisited();
			if (defstate.Ident == null)
			{
				return;
			}
			if (defstate.Define)
			{
				STWriter.AddToken("{");
				if (defstate.Value != null)
				{
					STWriter.AddToken("define ");
					STWriter.AddToken(defstate.Ident);
					STWriter.AddToken(" '");
					STWriter.AddToken(defstate.Value);
					STWriter.AddToken("'");
				}
				else
				{
					STWriter.AddToken("define ");
					STWriter.AddToken(defstate.Ident);
				}
				STWriter.AddToken("}");
				STWriter.NewLine();
			}
			else
			{
				STWriter.AddToken("{undefine");
				STWriter.AddToken(" ");
				STWriter.AddToken(defstate.Ident);
				STWriter.AddToken("}");
				STWriter.NewLine();

			}
		}

		public void visit(IHasTypeExpression hastype)
		{
			this.SetVisited();
			STWriter.AddToken(hastype.ToString());
		}

		public void visit(IIsEnumTypeExpression isenumtype)
		{
			this.SetVisited();
			STWriter.AddToken("isenumtype(type: ");
			if (isenumtype.ReferencedType != null)
			{
				STWriter.AddToken(isenumtype.ReferencedType.ToString());
			}
			STWriter.AddToken(")");
		}
		/// <summary>
		/// A null attribute name is written as "?".
		/// </summary>
		public void visit(IHasAttributeExpression hasattribute)
		{
			this.SetVisited();
			if (hasattribute != null)
			{
				STWriter.AddToken("hasattribute(");
				VisitExpression(hasattribute.ReferencedItem);
				STWriter.AddToken(", ");
				if (hasattribute.Attribute == null)
					STWriter.AddToken("?");
				else
					STWriter.AddToken(hasattribute.Attribute);
				STWriter.AddToken(")");
			}
		}

		public void visit(IHasValueExpression hasvalue)
		{
			this.SetVisited();
			if (hasvalue != null)
			{
				STWriter.AddToken("hasvalue(");
				STWriter.AddToken(hasvalue.Define);
				STWriter.AddToken(", ");
				if (hasvalue.DefineValue == null)
					STWriter.AddToken("?");
				else
					STWriter.AddToken(hasvalue.DefineValue);
				STWriter.AddToken(")");
			}
		}

		/// <summary>
		/// Writes hasconstantvalue(constant, value), with "?" for a null value, and adds the
		/// comparison operator when the node implements IHasConstantValueExpression2.
		/// </summary>
		public void visit(IHasConstantValueExpression hasvalue)
		{
			this.SetVisited();
			if (hasvalue != null)
			{
				STWriter.AddToken("hasconstantvalue(");
				STWriter.AddToken(hasvalue.Constant.ToString());
				STWriter.AddToken(", ");
				if (hasvalue.ConstantValue == null)
					STWriter.AddToken("?");
				else
					STWriter.AddToken(hasvalue.ConstantValue.ToString());
				IHasConstantValueExpression2 hasvalue2 = hasvalue as IHasConstantValueExpression2;
				if (hasvalue2 != null)
				{
					STWriter.AddToken(", ");
					STWriter.AddToken(scanner.GetOperatorText(hasvalue2.OpComparison));
				}
				STWriter.AddToken(")");
			}
		}

		public void visit(IRuntimeVersionExpression runverExpr)
		{
			this.SetVisited();
			visitVersionContainingExpression("RUNTIMEVERSION", runverExpr.OpComparison, runverExpr.VersionToTest);
		}

		/// <summary>
		/// Writes ns#access with the two parts visited separately.
		/// </summary>
		public void visit(INamespaceAccessExpression namespaceaccess)
		{
			this.SetVisited();
			VisitExpression(namespaceaccess.Namespace);
			STWriter.AddToken("#");
			VisitExpression(namespaceaccess.Access);
		}

		public void visit(IErrorStatement error)
		{
			this.SetVisited();
			STWriter.AddToken("!!!'ERROR'!!!");
			STWriter.NewLine();
		}
		#endregion

		#region VisitExpression

		/// <summary>
		/// Pushes a frame for one expression and dispatches to it. If no visit method ran
		/// SetVisited, the expression's own ToString is written instead, so node types without a
		/// matching visitor still produce text.
		/// </summary>
		internal void VisitExpression(IExpression expression)
		{
			// The new frame inherits scope and in-call state, and its visited flag is cleared so
			// that only this expression's own visit can set it.
			ETypeStackContent tsc = Push();
			tsc.bVisited = false;
			expression.AcceptVisitor(this);
			// Nested VisitExpression calls mark their own frames, so this flag reflects only the
			// visit of this expression.
			if (!tsc.bVisited)
			{
				STWriter.AddToken(expression.ToString());
			}
			Pop();
		}

		#endregion

		/// <summary>
		/// Set around a callee or a C0139 statement expression so that inner nodes skip their
		/// position markers; every code path that sets it resets it right afterwards.
		/// </summary>
		private bool _preventWritePosition = false;

		/// <summary>
		/// Writes {p N} for a node whose position is nonzero and whose PositionOffset is zero; null
		/// nodes, null positions and nodes with an offset write nothing.
		/// </summary>
		private void WritePosition(IExprement exprement)
		{
			if (this._preventWritePosition)
				return;

			var lastToken = this.STWriter.CurrentCodeLine.TokenList.LastOrDefault();
			if ((exprement != null) && (exprement.Position != null) && 
				(exprement.Position.Position != 0) && (exprement.Position.PositionOffset == 0))
			{
				var newPosition = string.Format("{{p {0}}}", exprement.Position.Position);
				// A marker identical to the last token of the current line is not repeated, for
				// example when a statement and its first operand share the same position.
				if (lastToken != newPosition)
					STWriter.AddToken(newPosition);
			}
		}

		/// <summary>
		/// Writes each named input under an in-call frame, separated by ", ". It returns true if at
		/// least one input was written, and otherwise returns the value passed in.
		/// </summary>
		private bool WriteCallInputAssigns(IList<IAssignmentExpression> expInputs, bool bContainsInputs)
		{
			for (int iInput = 0; iInput < expInputs.Count; iInput++)
			{
				// Each argument gets its own frame marked as in-call, which is popped right after
				// that argument.
				Push(Scope, true);
				expInputs[iInput].AcceptVisitor(this);
				Pop();
				bContainsInputs = true;
				if (iInput != (expInputs.Count - 1))
				{
					STWriter.AddToken(", ");
				}
			}

			return bContainsInputs;
		}

		/// <summary>
		/// Writes the output assignments after the inputs, each under an in-call frame.
		/// </summary>
		private void WriteCallOutputAssigns(List<IAssignmentExpression> expOutputs, bool bContainsInputs)
		{
			// The separator before the outputs is added only when there are both inputs and
			// outputs, so a call with only outputs has no leading comma.
			if (bContainsInputs && expOutputs.Any())
				STWriter.AddToken(", ");

			for (int iOutput = 0; iOutput < expOutputs.Count; iOutput++)
			{
				Push(Scope, true);
				expOutputs[iOutput].AcceptVisitor(this);
				Pop();

				if (iOutput < (expOutputs.Count - 1))
				{
					STWriter.AddToken(", ");
				}
			}

		}

		#region Helpers

		/// <summary>
		/// Maps a type class to the scanner's keyword text; VariableLengthArray reuses the Array
		/// keyword, and unlisted classes return an empty string.
		/// </summary>
		protected string TypeClassToString(TypeClass tc)
		{
			switch (tc)
			{
				case TypeClass.Any:
					return scanner.GetOperatorText(Operator.Any);
				case TypeClass.AnyBit:
					return scanner.GetOperatorText(Operator.AnyBit);
				case TypeClass.AnyDate:
					return scanner.GetOperatorText(Operator.AnyDate);
				case TypeClass.AnyInt:
					return scanner.GetOperatorText(Operator.AnyInt);
				case TypeClass.AnyNum:
					return scanner.GetOperatorText(Operator.AnyNum);
				case TypeClass.AnyReal:
					return scanner.GetOperatorText(Operator.AnyReal);
				case TypeClass.WChar:
					return scanner.GetOperatorText(Operator.Wchar);
				case TypeClass.Array:
					return scanner.GetOperatorText(Operator.Array);
				case TypeClass.Bit:
					return scanner.GetOperatorText(Operator.Bit);
				case TypeClass.Bool:
					return scanner.GetOperatorText(Operator.Bool);
				case TypeClass.Byte:
					return scanner.GetOperatorText(Operator.Byte);
				case TypeClass.Date:
					return scanner.GetOperatorText(Operator.Date);
				case TypeClass.DateAndTime:
					return scanner.GetOperatorText(Operator.Dt);
				case TypeClass.DInt:
					return scanner.GetOperatorText(Operator.DInt);
				case TypeClass.DWord:
					return scanner.GetOperatorText(Operator.DoubleWord);
				case TypeClass.Int:
					return scanner.GetOperatorText(Operator.Int);
				case TypeClass.AnyString:
					return scanner.GetOperatorText(Operator.AnyString);
				case TypeClass.LInt:
					return scanner.GetOperatorText(Operator.LInt);
				case TypeClass.LReal:
					return scanner.GetOperatorText(Operator.LReal);
				case TypeClass.LTime:
					return scanner.GetOperatorText(Operator.LTime);
				case TypeClass.LWord:
					return scanner.GetOperatorText(Operator.LongWord);
				case TypeClass.Void:
					return scanner.GetOperatorText(Operator.Void);
				case TypeClass.ParamsList:
					return scanner.GetOperatorText(Operator.ParamsList);
				case TypeClass.Pointer:
					return scanner.GetOperatorText(Operator.Pointer);
				case TypeClass.Real:
					return scanner.GetOperatorText(Operator.Real);
				case TypeClass.Reference:
					return scanner.GetOperatorText(Operator.Reference);
				case TypeClass.SInt:
					return scanner.GetOperatorText(Operator.SInt);
				case TypeClass.String:
					return scanner.GetOperatorText(Operator.String);
				case TypeClass.Subrange:
					return scanner.GetOperatorText(Operator.Subrange);
				case TypeClass.Time:
					return scanner.GetOperatorText(Operator.Time);
				case TypeClass.TimeOfDay:
					return scanner.GetOperatorText(Operator.Tod);
				case TypeClass.UDInt:
					return scanner.GetOperatorText(Operator.UDInt);
				case TypeClass.UInt:
					return scanner.GetOperatorText(Operator.UInt);
				case TypeClass.ULInt:
					return scanner.GetOperatorText(Operator.ULInt);
				case TypeClass.USInt:
					return scanner.GetOperatorText(Operator.USInt);
				case TypeClass.UXInt:
					return scanner.GetOperatorText(Operator.UXInt);
				case TypeClass.VariableLengthArray:
					return scanner.GetOperatorText(Operator.Array);
				case TypeClass.Word:
					return scanner.GetOperatorText(Operator.Word);
				case TypeClass.WString:
					return scanner.GetOperatorText(Operator.WString);
				case TypeClass.XInt:
					return scanner.GetOperatorText(Operator.XInt);
				case TypeClass.XWord:
					return scanner.GetOperatorText(Operator.XWord);
				default:
					return string.Empty;
			}

		}

		/// <summary>
		/// Escapes a string for an IEC literal using $ sequences, for example a tab becomes $T and
		/// a dollar sign becomes $$.
		/// </summary>
		protected string MakeIecString(string stSource, bool bWstring)
		{
			// Quote escaping depends on the literal kind. In a STRING the single quote becomes $'
			// and the double quote stays plain; in a WSTRING the double quote becomes $" and the
			// single quote stays plain.
			var startChar = bWstring ? "$\"" : "\"";
			var endChar = bWstring ? "'" : "$'";
			var nullChar = bWstring ? "$0000" : "$00";
			var format = bWstring ? "{0:X4}" : "{0:X2}";
			
			LStringBuilder sb = new LStringBuilder();
			foreach (char c in stSource)
			{
				switch (c)
				{
					case '\0':
						sb.Append(nullChar);
						break;
					case '\t':
						sb.Append("$T");
						break;
					case '\f':
						sb.Append("$P");
						break;
					case '\n':
						sb.Append("$N");
						break;
					case '\r':
						sb.Append("$R");
						break;
					case '\'':
						sb.Append(endChar);
						break;
					case '"':
						sb.Append(startChar);
						break;
					case '$':
						sb.Append("$$");
						break;
					// Other characters below a space go through AppendFormat with a two-digit hex
					// format for STRING or a four-digit one for WSTRING; all remaining characters
					// are copied unchanged.
					default:
						if (c < ' ' && c >= 0x0)
						{
							sb.AppendFormat(format, c);
						}
						else
						{
							sb.Append(c);
						}
						break;
				}
			}

			return sb.ToString();
		}
		#endregion

		#region Multiindex - related things
		/// <summary>
		/// When true, integer literals are captured into _iMultiArrayInitNumber instead of being
		/// written.
		/// </summary>
		protected bool _bMultiArrayInit;

		/// <summary>
		/// Holds the last integer literal captured during multi-index initialization; -1 until one
		/// is captured.
		/// </summary>
		protected int _iMultiArrayInitNumber = -1;

		/// <param name="expInits">List of <see cref="IExpression"/>-Classes</param>
			private void WriteArrayInit(IList<IExpression> expInits)
			{
				// Writes [a, b, c]; multi-index entries are sent straight to
				// visit(IMultipleIndexInitialization) rather than through AcceptVisitor.
				STWriter.AddToken("[");
				for (int iInit = 0; iInit < expInits.Count; iInit++)
				{
					var multiInit = expInits[iInit] as IMultipleIndexInitialization;
					if (multiInit == null)
						expInits[iInit].AcceptVisitor(this);
					else
						this.visit(multiInit);
					if (iInit < (expInits.Count - 1))
					{
						STWriter.AddToken(", ");
					}
				}
				STWriter.AddToken("]");
			}
			#endregion

			/// <summary>
			/// Writes {warning disable ID} or {warning restore ID} and, for C0139 only, turns the
			/// section flag on for disable and off for restore.
			/// </summary>
			private void VisitWarningDisableRestorePragmaStatement(IWarningDisableRestorePragmaStatement pragmaDisableRestoreStatement)
			{
				this.SetVisited();
				var restore = pragmaDisableRestoreStatement.Restore ? "restore" : "disable";
				if (pragmaDisableRestoreStatement.Id == "C0139")
				{
					_inPragmaDisableC0139Section = !pragmaDisableRestoreStatement.Restore;
				}
				STWriter.AddToken("{warning " + restore + " " + pragmaDisableRestoreStatement.Id + "}");
				STWriter.NewLine();
			}

		/// <summary>
		/// Marks the top attribute frame as visited, which stops VisitExpression from writing its
		/// ToString fallback for that expression.
		/// </summary>
		void SetVisited()
		{
			ETypeStackContent tsc = this.m_stackAttributes.Peek() as ETypeStackContent;
			if ((object)tsc != null)
			{
				tsc.bVisited = true;
			}
		}
	}
}
