/*
 * Reads the function block calls of one program and can write a changed list of them back. The
 * constructor walks every tree of every network as an IBoxTreeVisitor. VisitBox records each
 * function block call as a FunctionBlockWrapper once its machine module template is confirmed, and
 * fails construction otherwise. AddFunctionBlock and Remove edit that list and raise events with
 * the affected index. UpdatePRGObject then replaces the program's networks with one network per
 * wrapper, in list order.
 */
namespace AlleTro
{
	using System;
	using System.Collections;
	using PELTELOR.ElreVia.NWLObject;
	using PELTELOR.ElreVia.POUObject;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;

	/// <summary>
	/// Wrapper class. Liest alle in einem Task vorhandenen Task-Objekte ein.
	/// </summary>
	public class TaskObjectWrapper : IBoxTreeVisitor 
	{
		private ArrayList _functionBlocks = new ArrayList();

		private IPOUObject _prgObject;
		
		private IMetaObjectStub _applicationObject;

		public event AddFunctionBlockEventHandler AddFunctionBlockEvent;
		
		public event RemoveFunctionBlockEventHandler RemoveFunctionBlockEvent;
		
		internal TaskObjectWrapper(IPOUObject prgObject, IMetaObjectStub applicationObject)
		{
			if (prgObject == null) 
				throw new System.ArgumentNullException("prgObject == null");
			
			this._applicationObject = applicationObject;
			
			this._prgObject = prgObject;
			// Only network-based implementations are supported; any other language leaves nwl null
			// and is skipped here.
			INWLImplementationObject nwl = _prgObject.Implementation as INWLImplementationObject;
			if (nwl != null && nwl.NetworkList != null) 
			{
				foreach (INetwork iNetwork in nwl.NetworkList) 
				{
					int numberOfItems = iNetwork.NetworkItemCount ;
					for(int item=0;item<numberOfItems;item++) 
					{
						if(iNetwork.GetTree(item) != null)
						{
							iNetwork.GetTree(item).Visit(this);
						}
					}
				}
			}
		}
		
		internal int ChildCount
		{
			get 
			{
				return _functionBlocks.Count;
			}
		}
		
		internal FunctionBlockWrapper Child(int nIndex)
		{
			return _functionBlocks[nIndex] as FunctionBlockWrapper;
		}
		
		internal IPOUObject PRGObject
		{
			get 
			{
				return _prgObject;
			}
		}
		
		internal string Name 
		{
			get 
			{
				return _prgObject.MetaObject.Name;
			}
		}

		public void VisitAssign(IBoxTreeAssign ibta)
		{
			// Only the right-hand side is walked, so calls in the assignment target are not
			// collected.
			ibta.RValue.Visit((this));
		}
		
		public void VisitBox(IBoxTreeBox ibtb) 
		{
			// Input boxes are visited before this box is recorded, so a function block call nested
			// in an input ends up in the list ahead of the call that contains it.
			foreach (IBoxTree box in ibtb.InputItemList) 
			{
				if (!box.IsOperand()) 
				{
					box.Visit(this);
				}
			}

			if (ibtb.CallType == PELTELOR.ElreVia.Core.LanguageModel.Operator.FunctionBlockCall) 
			{
				string stFBName = ibtb.BoxType;
				string stInstanceName = ibtb.Instance.OperandExpr;
					
				try 
				{
					// For "_App" at index i and a prefix of length p, the substring starts at p -
					// 1 and takes i - p + 1 characters. It therefore ends just before "_App" and
					// keeps the last prefix character; for example, p = 4 and i = 10 take
					// characters 3 through 9.
					int rangeOFE = stFBName.IndexOf ("_App") - RefactoringConstants.MAP_PREFIX.Length + 1;
					// If "_App" is missing, IndexOf gives -1 and the length goes negative.
					// Substring then throws ArgumentOutOfRangeException, which the
					// ArgumentException handler below turns into InitializeTaskListException.
					String stMMModule = "MM" + stFBName.Substring(RefactoringConstants.MAP_PREFIX.Length-1,rangeOFE);
					if (!String.IsNullOrEmpty(stFBName)) 
					{
						System.Guid objGuid = AlleTroHelper.GetObjectGuidByName(_applicationObject,stFBName);

						if (AlleTroHelper.IsMachineModuleTemplateExisting(stMMModule.Trim(), this.PRGObject.MetaObject))
						{
							FunctionBlockWrapper fbWrapper = new FunctionBlockWrapper(stInstanceName, stFBName, objGuid);
		 					fbWrapper.SetLegacyFunctionBlock(ibtb);
							_functionBlocks.Add(fbWrapper);
						} else {
							// This is thrown inside the try, so the second handler rewraps it, and
							// callers of the constructor see InitializeTaskListException carrying
							// this message.
							throw new MachineModuleTemplateNotFoundExceptions(String.Format(AlleTro.Properties.Resources.Error_MachineModulTemplateNotFound, stMMModule));
						}
					}
				}
				catch(System.ArgumentException)
				{
					throw new InitializeTaskListException(AlleTro.Properties.Resources.ErrorIdentifierException);
				}
				catch(AlleTro.MachineModuleTemplateNotFoundExceptions e)
				{
					throw new InitializeTaskListException(e.Message);
				}
			}
		}
		
		public void VisitOperand(IBoxTreeOperand ibto)
		{
			return;
		}

		private INetwork CreateNetwork(IBoxTreeBox boxTree) 
		{
			// Ein Netzwerk erstellen
			INetwork nwNetwork = APEnvironment.CreateNetwork();

			// Der BoxTree besteht aus einem FBCallBox
			nwNetwork.AppendTree(boxTree);
				
			return (nwNetwork);
		}

		private void ClearNetworks(INWLImplementationObject implementationObject) 
		{
			if (implementationObject == null) 
				throw new System.ArgumentNullException("implementationObject == null");

			// Networks are removed from the last index down, so the indices still to be removed
			// stay valid while the list shrinks.
			for (int netCt = implementationObject.NetworkList.Length - 1; netCt >= 0; netCt--) 
			{
				implementationObject.GetNetwork(netCt);
				implementationObject.RemoveNetwork(netCt);
			}
		}

		internal void UpdatePRGObject()
		{
			IMetaObject prgObject = null;
			try 
			{
				// Edits go to the object returned by GetObjectToModify, which the finally block
				// hands to SetObject.
				prgObject = AlleTroHelper.GetObjectManager2().GetObjectToModify(this.PRGObject.MetaObject);
				
				INWLImplementationObject impl = (prgObject.Object as IPOUObject).Implementation as INWLImplementationObject;
				ClearNetworks(impl);
				int tocEntries = _functionBlocks.Count;
				
				// One network is built per wrapper, in list order, so after the update the
				// program's call order follows _functionBlocks.
				for (int tocEntry=0; tocEntry < tocEntries; tocEntry++)
				{
					FunctionBlockWrapper fb = (_functionBlocks[tocEntry] as FunctionBlockWrapper);
					
					IBoxTreeBox fbCallBox = fb.GetFunctionBlock(prgObject.ObjectGuid);
					INetwork nwNetwork = CreateNetwork(fbCallBox);
					impl.AppendNetwork(nwNetwork);
				}
			} finally 
			{
				// This also runs when a step above throws, so an object opened for modification is
				// handed back even on failure.
				if (prgObject != null && prgObject.IsToModify) 
					AlleTroHelper.GetObjectManager2().SetObject(prgObject, true, null);
			}
		}
		
		public void AddFunctionBlock(FunctionBlockWrapper fbw, int nIdx)
		{
			if (fbw == null) 
			{
				throw new System.ArgumentNullException("fbw == null");
			}
			
			// -1 appends, and any other value inserts before that position; ArrayList.Insert
			// throws for a value below 0 or above ChildCount. The event passes nIdx as given, so
			// listeners receive -1 for an append.
			if (nIdx == -1) 				// Liste leer
			{
				_functionBlocks.Add(fbw);
			} 
			else							// Liste nicht leer
			{
				_functionBlocks.Insert(nIdx, fbw);
			}
			if (AddFunctionBlockEvent != null) 
			{
				AddFunctionBlockEvent(this,new AddFunctionBlockEventArgs(fbw, this, nIdx));
			}
		}
		
		internal bool Contains(FunctionBlockWrapper fbw)
		{
			foreach (FunctionBlockWrapper wrapper in _functionBlocks)
			{
				if (wrapper == fbw)
				{
					return true;
				}
			}
			return false;
		}
		
		internal void Remove(FunctionBlockWrapper functionBlockWrapper)
		{
			// The index is read before removal and is -1 if the wrapper is absent. The event fires
			// either way, and Remove then takes out only the first occurrence.
			int nIndex = _functionBlocks.IndexOf(functionBlockWrapper);
			
			if(RemoveFunctionBlockEvent != null)
			{
				RemoveFunctionBlockEvent(this, new RemoveFunctionBlockEventArgs(functionBlockWrapper, this, nIndex));
			}
			
			_functionBlocks.Remove(functionBlockWrapper);
		}
	}
}
