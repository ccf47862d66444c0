using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using System;
using System.Collections;

namespace PELTELOR.ElreVia.TaskEditor
{
    /// <summary>
    /// Holds up to 32 statement positions, one per bit of a coverage word; index 0 to 31 matches
    /// the bit number written by the generated marker.
    /// </summary>
    public class WordDescriptor
    {
        private Position[] _position;
        /// <summary>
        /// constructor
        /// </summary>
        public WordDescriptor()
        {
            // Size 32 matches the wrap in AddPosition, so an index above 31 is never written.
            _position = new Position[32];
        }
        /// <summary>
        /// indexer for the position array
        /// </summary>
        public Position this[int index]
        {
            get { return _position[index]; }
            set { _position[index] = value;}
        }

    }

	/// <summary>
	/// Singly linked list node; the head is a placeholder with code position 0 and the real
	/// statement positions follow it.
	/// </summary>
	public class Position
	{
		private long	_codePosition;
		private Position _next;

		public Position(long codePosition)
		{
			_codePosition = codePosition;
			_next = null;
		}
		public long CodePosition
		{
			get { return _codePosition; }
		}
		public Position Next
		{
			get { return _next; }
		}
		/// <summary>
		/// Walks to the tail every time, so appending n entries costs O(n squared).
		/// </summary>
		public void	Append(Position pos)
		{
			Position p = this;

			while (p._next != null)
				p = p._next;
			p._next = pos;
		}
		/// <summary>
		/// Counts only the nodes after the head, so a head with two appended positions gives 2.
		/// </summary>
		public	int GetLength()
		{
			Position p = this;
			int		n = 0;
			while (p._next != null)
			{
				n++;
				p = p._next;
			}
			return n;
		}
	}

    /// <summary>
    /// Walks a statement tree, inserts a coverage marker at the start of each sequence and after
    /// each statement that exits, continues, returns or jumps, and records which source positions
    /// each marker bit covers.
    /// </summary>
    public class CoverageVisitor : IExprVisitor
    {
        /// <summary>
        /// These stacks carry the break kind of each visited statement; every statement visit
        /// pushes exactly one value and the parent pops it.
        /// </summary>
        private Stack _stack = new Stack();
        private ArrayList _positions = new ArrayList();
        private WordDescriptor _wd = new WordDescriptor();
        private int _bitCount;
        private int _wordCount;
        /// <summary>
        /// Counts the markers that would be needed when instrumentation is off.
        /// </summary>
        private int _count;
        private Stack _stBreak = new Stack();
        private ICompiledPOU _compiledPOU;
        private Guid _appGuid;
        private bool _instrument;

        /// <summary>
        /// constructor 
        /// </summary>
        public CoverageVisitor(Guid ApplicationGuid, ICompiledPOU compiledPOU, bool instrument)
        {
            _compiledPOU = compiledPOU;
            _appGuid = ApplicationGuid;
            _instrument = instrument;
            // The first word descriptor is registered before anything is visited, so
            // StatementPositions always holds at least one entry.
            _positions.Add(_wd);
        }
        /// <summary>
        /// get the list of statement positions
        /// </summary>
        public	ArrayList StatementPositions
        {
            get { return _positions; }
        }
        /// <summary>
        /// number of instrument statements
        /// </summary>
		public	int Statements
		{
			get {return _count;}
		}
		/// <summary>
		/// while statement
		/// </summary>
		/// <param name="whilst">statement</param>
		public	void visit(IWhileStatement whilst)
        {
            if (whilst.Controlled != null)
            {
                whilst.Controlled.AcceptVisitor(this);
                // An EXIT or CONTINUE ends only this loop, so the loop itself reports no break; a
                // return or jump is passed upward unchanged.
                BreakType break2 = (BreakType)_stBreak.Pop();
                if (break2 == BreakType.ExitContinue)
                    _stBreak.Push(BreakType.None);
                else
                    _stBreak.Push(break2);
            }
            else
                _stBreak.Push(BreakType.None);
        }

		/// <summary>
		/// repeat statement
		/// </summary>
		/// <param name="repeat">statement</param>

        public void visit(IRepeatStatement repeat)
        {
            if (repeat.Controlled != null)
            {
				repeat.Controlled.AcceptVisitor(this);
				BreakType break2 = (BreakType)_stBreak.Pop();
				if (break2 == BreakType.ExitContinue)
					_stBreak.Push(BreakType.None);
				else
					_stBreak.Push(break2);
			}
            else
                _stBreak.Push(BreakType.None);
        }

		/// <summary>
		/// for statement
		/// </summary>
		/// <param name="forloop">statement</param>
		public	void visit(IForStatement forloop)
        {
            if (forloop.Controlled != null)
            {
                forloop.Controlled.AcceptVisitor(this);
				BreakType break2 = (BreakType)_stBreak.Pop();
				if (break2 == BreakType.ExitContinue)
					_stBreak.Push(BreakType.None);
				else
					_stBreak.Push(break2);
			}
            else
                _stBreak.Push(BreakType.None);
        }

		/// <summary>
		/// exit statement
		/// </summary>
		/// <param name="exit">statement</param>
		public	void visit(IExitStatement exit)
        {
			_stBreak.Push(BreakType.ExitContinue);
		}

		/// <summary>
		/// continue statement
		/// </summary>
		/// <param name="cont">statement</param>
		public	void visit(IContinueStatement cont)
        {
			_stBreak.Push(BreakType.ExitContinue);
		}

		/// <summary>
		/// sequence statement
		/// </summary>
		/// <param name="seq">statement</param>
        public void visit(ISequenceStatement seq)
        {
			// Each statement's position goes into the current marker's list; after a breaking
			// statement a new list starts, because the statements that follow can be reached
			// without passing the previous marker.
			int n = 0;
			BreakType breaktype = BreakType.None;
			Position firstPos = new Position(0L);
			Position currentPos = firstPos;
			foreach	(IStatement stmt in seq.Statements)
			{
				stmt.AcceptVisitor(this);
				n++;
				Position	statPos = new Position(stmt.Position.Position);
				currentPos.Append(statPos);

				BreakType break2 = BreakType.None;
				if (_stBreak.Count > 0)
					break2 = (BreakType)_stBreak.Peek();
				if (break2 != BreakType.None)
				{
					// After the last statement no new marker is needed, because nothing in this
					// sequence follows it.
					if (n < seq.Statements.Length)
					{
						currentPos = new Position(0L);

                        if (_instrument)
                        {
                            ISequenceStatement prof = CreateProfilingStatement();

                            if (prof != null)
                                seq.InsertStatement(n, prof);
							n++;

							// The position is registered after the code is created, because the
							// code uses the current word and bit counters; AddPosition then
							// advances them.
							AddPosition(currentPos);
                        }
                        else
                            _count++;
					}
					// Relies on the BreakType order, so the strongest break in the sequence is the
					// one reported upward.
					if (break2 > breaktype)
						breaktype = break2;
				}
				// Removes the value this statement pushed, keeping one entry per pending
				// statement.
				_stBreak.Pop();
			}

            // The head marker is created last, so it takes the next free bit after all inner
            // markers; it is inserted at index 0 so it runs before the first statement.
            if (_instrument)
            {
                ISequenceStatement prof = CreateProfilingStatement();
                if (prof != null)
                    seq.InsertStatement(0, prof);

				AddPosition(firstPos);
			}
			else 
				_count++;
			_stBreak.Push(breaktype);
        }

		/// <summary>
		/// assigmentexpression
		/// </summary>
		/// <param name="assign">expression</param>

		public	void visit(IAssignmentExpression assign)
		{
		}

		/// <summary>
		/// if statement
		/// </summary>
		/// <param name="ifst">statement</param>

		public	void visit(IIfStatement ifst)
        {
			// Reports the strongest break of any branch, so the enclosing sequence starts a new
			// marker after a conditional that may leave.
			BreakType breaktype = BreakType.None;
            if (ifst.IfThen != null)
            {
                ifst.IfThen.AcceptVisitor(this);
				BreakType break2 = (BreakType)_stBreak.Pop();
				if (break2 > breaktype)
					breaktype = break2;
            }

		    if (ifst.ElseIf != null)
            {
                foreach (IElseIf elstif in ifst.ElseIf)
                {
                    elstif.Controlled.AcceptVisitor(this);
					BreakType break2 = (BreakType)_stBreak.Pop();
					if (break2 > breaktype)
						breaktype = break2;
				}
            }

            if (ifst.IfElse != null)
            {
                ifst.IfElse.AcceptVisitor(this);
				BreakType break2 = (BreakType)_stBreak.Pop();
				if (break2 > breaktype)
					breaktype = break2;
			}
			_stBreak.Push(breaktype);
		}

		/// <summary>
		/// return statement
		/// </summary>
		/// <param name="returnst">statement</param>
		public	void visit(IReturnStatement returnst)
        {
			_stBreak.Push(BreakType.Return);
		}

		/// <summary>
		/// goto statement
		/// </summary>
		/// <param name="gotost">statement</param>
		public	void visit(IJumpStatement gotost)
        {
			// A jump or a label is treated like RETURN, so control flow around it always starts a
			// new marker.
			_stBreak.Push(BreakType.Return);
		}

		/// <summary>
		/// label
		/// </summary>
		/// <param name="label">statement</param>
		public	void visit(ILabelStatement label)
        {
			_stBreak.Push(BreakType.Return);
		}

		/// <summary>
		/// comment statement
		/// </summary>
		/// <param name="comment">statement</param>
		public	void visit(ICommentStatement comment)
        {
			_stBreak.Push(BreakType.None);
		}

		/// <summary>
		/// pragma statement
		/// </summary>
		/// <param name="pragma">statement</param>
		public	void visit(IPragmaStatement pragma)
        {
			_stBreak.Push(BreakType.None);
		}

		/// <summary>
		/// expressionstatement
		/// </summary>
		/// <param name="expstat">expressionstatement</param>
		public	void visit(IExpressionStatement expstat)
        {
			_stBreak.Push(BreakType.None);
		}

		/// <summary>
		/// callexpression
		/// </summary>
		/// <param name="call">expression</param>
		public	void visit(ICallExpression call)
        {
			_stBreak.Push(BreakType.None);
		}

		/// <summary>
		/// operatorexpression
		/// </summary>
		/// <param name="op">expression</param>
		public	void visit(IOperatorExpression op)
        {
		}

		/// <summary>
		/// conversionexpression
		/// </summary>
		/// <param name="conv">expression</param>
		public	void visit(IConversionExpression conv)
        {
		}


		/// <summary>
		/// thisexpression
		/// </summary>
		/// <param name="thisexp">expression</param>
		public	void visit(IThisExpression thisexp)
        {
		}

		/// <summary>
		/// baseexpression
		/// </summary>
		/// <param name="baseexp">expression</param>
		public	void visit(IBaseExpression baseexp)
        {
		}

		/// <summary>
		/// literalexpression
		/// </summary>
		/// <param name="literal">expression</param>
		public	void visit(ILiteralExpression literal)
        {
		}
	
		/// <summary>
		/// Address of-expression
		/// </summary>
		/// <param name="address">expression</param>
		public	void visit(IAddressExpression address)
        {
		}

		/// <summary>
		/// variableexpression
		/// </summary>
		/// <param name="variable">expression</param>
		public	void visit(IVariableExpression variable)
        {
		}

		/// <summary>
		/// indexaccessexpression
		/// </summary>
		/// <param name="indexaccess">expression</param>
		public	void visit(IIndexAccessExpression indexaccess)
        {
		}

		/// <summary>
		/// structured access-expression
		/// </summary>
		/// <param name="compo">expression</param>
		public	void visit(ICompoAccessExpression compo)
        {
		}

		/// <summary>
		/// dereference expression
		/// </summary>
		/// <param name="deref">expression</param>
		public	void visit(IDeRefAccessExpression deref)
        {
		}

		/// <summary>
		/// global scope-expression
		/// </summary>
		/// <param name="globexp">expression</param>
		public	void visit(IGlobalScopeExpression globexp)
        {
		}

		/// <summary>
		/// empty statement
		/// </summary>
		/// <param name="empty">statement</param>
        public void visit(IEmptyStatement empty)
        {
			_stBreak.Push(BreakType.None);
        }

		/// <summary>
		/// range expression in case
		/// </summary>
		/// <param name="caserange">expression</param>
		public	void visit(ICaseRangeExpression caserange)
        {
		}

		/// <summary>
		/// case label statement
		/// </summary>
		/// <param name="caselabel">statement</param>
		public	void visit(ICaseLabelStatement caselabel)
        {
		}

		/// <summary>
		/// case statement
		/// </summary>
		/// <param name="casest">statement</param>
		public	void visit(ICaseStatement casest)
        {
			// Every case branch and ELSE is visited like an IF branch, and the strongest break is
			// reported upward.
			BreakType breaktype = BreakType.None;
            foreach (ICase cs in casest.Cases)
                if (cs.Controlled != null)
                {
                    cs.Controlled.AcceptVisitor(this);
					BreakType break2 = (BreakType)_stBreak.Pop();
					if (break2 > breaktype)
						breaktype = break2;
				}

			if (casest.Else != null)
            {
                casest.Else.AcceptVisitor(this);
				BreakType break2 = (BreakType)_stBreak.Pop();
				if (break2 > breaktype)
					breaktype = break2;
			}
			_stBreak.Push(breaktype);
		}

		/// <summary>
		/// breakpoint statement
		/// </summary>
		/// <param name="bpstate">statement</param>
		public	void visit(IBreakPointStatement bpstate)
        {
			_stBreak.Push(BreakType.None);
		}

		/// <summary>
		/// define expression
		/// </summary>
		/// <param name="defref">expression</param>
		public	void visit(IDefineReference defref)
        {
		}

		/// <summary>
		/// variable expression
		/// </summary>
		/// <param name="varref">expression</param>
		public	void visit(IVariableReference varref)
        {
		}

		/// <summary>
		/// type expression
		/// </summary>
		/// <param name="typeref">expression</param>
		public	void visit(ITypeReference typeref)
        {
		}

		/// <summary>
		/// pou expression
		/// </summary>
		/// <param name="pouref">expression</param>
		public	void visit(IPouReference pouref)
        {
		}

		/// <summary>
		/// definedexpression
		/// </summary>
		/// <param name="defexp">expression</param>
		public	void visit(IDefinedExpression defexp)
        {
		}
		/// <summary>
		/// pragmaoperatorexpression
		/// </summary>
		/// <param name="popexp">expression</param>
		public	void visit(IPragmaOperatorExpression popexp)
        {
		}

		/// <summary>
		/// pragma if statement
		/// </summary>
		/// <param name="pifst">statement</param>
		public	void visit(IPragmaIfStatement pifst)
        {
			_stBreak.Push(BreakType.None);
		}

		/// <summary>
		/// define statement
		/// </summary>
		/// <param name="defstate">statement</param>
		public	void visit(IDefineStatement defstate)
        {
			_stBreak.Push(BreakType.None);
		}

		/// <summary>
		/// TYPEOF-expression
		/// </summary>
		/// <param name="hastype">expression</param>
		public	void visit(IHasTypeExpression hastype)
        {
        }

		/// <summary>
		/// HASATTRIBUTE-expression
		/// </summary>
		/// <param name="hasattribute">expression</param>
		public	void visit(IHasAttributeExpression hasattribute)
        {
        }

		/// <summary>
		/// HASVALUE-expression
		/// </summary>
		/// <param name="hasvalue">expression</param>
		public	void visit(IHasValueExpression hasvalue)
        {
        }

		/// <summary>
		/// pragma assertion
		/// </summary>
		/// <param name="assertion">pragma statement</param>
		public	void visit(IPragmaAssertion assertion)
        {
			_stBreak.Push(BreakType.None);
        }

        /// <summary>
        /// generate code for a profiling statement
        /// </summary>
        /// <returns>sequencestatement</returns>
        private ISequenceStatement CreateProfilingStatement()
        {
            //    implicit statements --> no calls are done
            string code = string.Format("{{implicit on}}\r\nIF __PRF_ON = TRUE AND IecTaskGetProfiling() THEN __PRF_{0}_LINES[__PRF_{0}_INSTVAR,{1}].{2} := TRUE; END_IF\r\n{{implicit off}}",
                _compiledPOU.Name, _wordCount, _bitCount);

            IScanner scan = APEnvironment.LanguageModelMgr.CreateScanner(code, false, false, true, false);
            IParser	pars = APEnvironment.LanguageModelMgr.CreateParser(scan);
			IExpressionTypifier typi = APEnvironment.LanguageModelMgr.CreateTypifier(_appGuid, _compiledPOU.SignatureId);

			// The statement is typified against this unit's signature so it can be inserted into
			// already typified code.
			ISequenceStatement stmt = pars.ParseStatement();
			typi.TypifyStatement(stmt);
            return stmt;
        }

        /// <summary>
        /// add a statement position to the word descriptor list
        /// </summary>
        /// <param name="pos"></param>
        private void AddPosition(Position pos)
        {
            // Bits fill a word from 0 to 31; on the 32nd entry a new descriptor is started, so
            // word w, bit b is marker number w*32+b.
            _wd[_bitCount] = pos;
            _bitCount++;
            if (_bitCount == 32)
            {
                _wordCount++;
                _bitCount = 0;
                _wd = new WordDescriptor();                
                _positions.Add(_wd);
            }
        }
    }
}
