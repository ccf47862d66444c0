/*
 * Checks an implementation object, a network or a box tree by walking it depth first and calling
 * an overridable Process hook on each node before its children. Any null node, or a hook that
 * clears IsCorrect, turns the shared result flag false, and Check returns that flag. Initialize
 * must be called first, because it sets the flag to true and stores the options. Networks with
 * active IL are walked through their IL statements, and other networks through their box trees.
 * Box, assignment and operand nodes go on down to their operands.
 */
namespace PELTELOR.ElreVia.Safety.NWLImplementation{
	using PELTELOR.ElreVia.Safety.NWLObject;

	internal abstract class AbstractNWLChecker: INWLChecker, INWLItemVisitor2, INWLItemVisitor, IBoxTreeVisitor3, IBoxTreeVisitor2, IBoxTreeVisitor, IBoxTreeVisitor4{
		#region INWLChecker Members

		/// <summary>
		/// Holds the result of the whole walk and is shared by every Visit method, so one failing
		/// node makes the whole Check false.
		/// </summary>
		private	bool	_bCorrect;
		private	CheckingOptions	_options;

		/// <summary>
		/// Check never resets the flag, so a reused checker keeps an earlier false unless
		/// Initialize runs again.
		/// </summary>
		virtual public void Initialize(CheckingOptions options){
			_bCorrect	= true;
			_options	= options;
		}
		
		protected bool IsCorrect{
			get { return _bCorrect; }
			set { _bCorrect = value; }
		}
	
		protected CheckingOptions Options{
			get { return _options; }
			set { _options = value; }
		}
	
		public bool Check(IBoxTree ibt){
			ibt.Visit(this);
			
			return _bCorrect;
		}
		
		public bool Check(INetwork inw){
			(inw as INetwork4).Accept(this);

			return _bCorrect;
		}
		
		public bool Check(INWLImplementationObject2 implObj){
			implObj.Accept(this);

			return _bCorrect;
		}

		#endregion

		#region INWLItemVisitor Members

		public void Visit(INWLImplementationObject impl){
			if(impl == null){
				this._bCorrect	= false;
				return;
			}
			
			// Pre-order: if the hook clears the flag, this object's networks are not walked. A
			// network that fails later in the loop below does not stop the networks after it.
			this.Process(impl);
			
			if(!_bCorrect) return;

			INetwork4	inw;
			for(int i = 0; i < impl.NetworkList.Length; ++i){
				inw	= impl.GetNetwork(i) as INetwork4;
				inw.Accept(this);
			}
		}
		
		public void Visit(INetwork inw){
			if(inw == null){
				this._bCorrect	= false;
				return;
			}

			this.Process(inw);

			if(!_bCorrect) return;

			INetworkWithIL	nwil;
			nwil	= inw as INetworkWithIL;
			// The IL form and the box-tree form are exclusive, so an active IL network never has
			// its trees visited.
			if(nwil != null && nwil.ILActive){
				IILStatement	stmt;
				for(int i = 0; i < nwil.ILLineCount; ++i){
					stmt = nwil.GetILLine(i);
					this.Visit(stmt);
				}
			}
			else{
				IBoxTree	bTree;
				IOperand	operand;
				for(int i = 0; i < inw.NetworkItemCount; ++i){
					bTree	= inw.GetTree(i);
					if(bTree != null){
						bTree.Visit(this);
					}
					else{
						// A slot with no tree is a split point. Its operand is fetched but not
						// visited, so Process(IOperand) is not called for it.
						operand	= inw.GetSplitPoint(i);
					}
				}
			}			
		}
		
		public void Visit(IILStatement iILStatement){
			if(iILStatement == null){
				this._bCorrect	= false;
				return;
			}

			this.Process(iILStatement);
			
			if(!_bCorrect) return;

			this.Visit(iILStatement.Operand);
		}
		
		public void Visit(IOperand iop){
			if(iop == null){
				this._bCorrect	= false;
				return;
			}
			this.Process(iop);
		}

		#endregion

		#region IBoxTreeVisitor Members

		public void Visit(IBoxTreeTerminator ibtt){
			if(ibtt == null){
				this._bCorrect	= false;
				return;
			}
			this.Process(ibtt);
		}

		#endregion

		#region IBoxTreeVisitor3 Members

		public void VisitDemux(IBoxTreeDemux ibtdm){
			if(ibtdm == null){
				this._bCorrect	= false;
				return;
			}
			
			this.Process(ibtdm);

			if(!_bCorrect) return;

			// A missing input is allowed here, unlike the missing inputs of a box or an
			// assignment.
			if(ibtdm.Input != null)
				ibtdm.Input.Visit(this);
		}
		
		public void VisitMux(IBoxTreeMux ibtm){
			if(ibtm == null){
				this._bCorrect	= false;
				return;
			}

			// A mux is treated as a leaf: only its own hook runs.
			this.Process(ibtm);
		}
		
		public void VisitOperand(IBoxTreeOperand ibto){
			if(ibto == null){
				this._bCorrect	= false;
				return;
			}
			
			this.Process(ibto);

			if(!_bCorrect) return;

			this.Visit(ibto.Operand);
		}
		
		public void VisitBox(IBoxTreeBox ibtb){
			if(ibtb == null){
				this._bCorrect	= false;
				return;
			}
			
			this.Process(ibtb);

			if(!_bCorrect) return;

			// A null input fails the box and returns before its outputs and instance are visited.
			// Null outputs below are skipped without failing.
			foreach(IBoxTree ibt in ibtb.InputItemList){
				if(ibt != null){
					ibt.Visit(this);
				}
				else{
					this._bCorrect	= false;
					return;
				}
			}

			foreach(IOperand iop in ibtb.Outputs.List){
				if(iop != null){
					this.Visit(iop);
				}
			}

			if(ibtb.Instance != null){
				this.Visit(ibtb.Instance);
			}
		}
		
		public void VisitAssign(IBoxTreeAssign ibta){
			if(ibta == null){
				this._bCorrect	= false;
				return;
			}
			
			this.Process(ibta);

			if(!_bCorrect) return;

			// An assignment without a right-hand value is an error, and its outputs are then not
			// visited.
			if(ibta.RValue != null){
				ibta.RValue.Visit(this);
			}
			else{
				this._bCorrect	= false;
				return;
			}
			
			if(ibta.Outputs.List != null){
				foreach(IOperand iop in ibta.Outputs.List){
					this.Visit(iop);
				}
			}
		}
		
		public void Visit(IBoxTreeParallel ibtp){
			if(ibtp == null){
				this._bCorrect	= false;
				return;
			}
			
			this.Process(ibtp);

			if(!_bCorrect) return;
			
			if(ibtp.Input != null)
				ibtp.Input.Visit(this);
			
			// A null branch fails the check and stops the later branches. The input was already
			// visited by this point.
			foreach(IBoxTree ibt in ibtp.Trees){
				if(ibt == null){
					this._bCorrect	= false;
					break;
				}
 
				ibt.Visit(this);
			}
		}

		#endregion
		#region Template Methodes

		/// <summary>
		/// Each hook does nothing by default. Subclasses override the ones they need and report a
		/// problem by setting IsCorrect to false.
		/// </summary>
		virtual protected void Process(INWLImplementationObject	impl){}
		virtual protected void Process(INetwork	inw){}
		virtual protected void Process(IBoxTreeTerminator ibtt){}
		virtual protected void Process(IBoxTreeDemux ibtdm){}
		virtual protected void Process(IBoxTreeMux ibtm){}
		virtual protected void Process(IBoxTreeOperand ibto){}
		virtual protected void Process(IBoxTreeBox ibtb){}
		virtual protected void Process(IBoxTreeAssign ibta){}
		virtual protected void Process(IILStatement iILStatement){}
		virtual protected void Process(IOperand iop){}
		virtual protected void Process(IBoxTreeParallel ibtp){}
		#endregion
	}
}
