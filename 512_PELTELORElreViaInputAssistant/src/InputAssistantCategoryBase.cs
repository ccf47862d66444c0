using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.MessageService;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.CommandAnnotation;


namespace PELTELOR.ElreVia.InputAssistant
{
	#region CategoryBase Class
	/// <summary>
	/// This is a convenient base class that contains some frequently used functionality.
	/// You can derive your own categories from this class or from IInputAssistantCategory instead.
	/// </summary>
	public class InputAssistantCategoryBase : ISelector
	{
		public InputAssistantCategoryBase(IInputAssistantCategory2 category)
		{
			this._category = category;
		}
		/// <summary>
		/// Set a provider for additional items that will be added automatically before collection.
		/// </summary>
		public void SetProvider(IAdditionalInputAssistantItemsProvider provider)
		{
			_provider = provider;
		}

		public InputAssistantScope AssistantScope
		{
			get { return _assistantScope; }
			set { _assistantScope = value; }
		}
		public IInputAssistantCategory2 Category { get { return _category; } }
		public bool GetFlag(SelectorFlags sfFlag)
		{
			// True only when every bit of sfFlag is set, so a combined mask needs all its bits.
			return (_sfFlags & sfFlag) == sfFlag;
		}

		public ISignature SignCurrent { get { return _signCurrent; } }

		public void SetFlag(SelectorFlags sfFlag, bool bSetTrue)
		{
			if(bSetTrue)
				_sfFlags |= sfFlag;
			else
				_sfFlags &= ~sfFlag;

			// Any flag change can alter which items qualify, so both cached lists are dropped.
			_itemsStructured = null;		// need refetching		
			_itemsFlat = null;				// need refetching
		}

		/// <summary>
		/// Test the category for empty.
		/// Used by Input Assistant to test visibility of tab pages.
		/// Call SetFlags() before to be sure to get the correct flag settings.
		/// The InputAssistant Dialog will deactivate all tab pages whose categories are empty.
		/// </summary>
		public bool IsEmpty(int nProjectHandle, Guid objectGuid)
		{
			// The scope is created once from the first handle and guid; later calls with other
			// values reuse it.
			if (_assistantScope == null)
				_assistantScope = new InputAssistantScope(nProjectHandle, objectGuid);
			// Unlike GetItems, the signature is refetched on every call.
			_signCurrent = _assistantScope.GetSignature(nProjectHandle, objectGuid);
			// SetFlag also clears both caches, so a test for empty forces the next GetItems to
			// collect again.
			SetFlag(SelectorFlags.TestIfEmpty, true);

			IInputAssistantItem[] items = Common.CollectSignatures(this, false, _assistantScope);


			if (_provider != null)
			{
				IInputAssistantItem[] additionalItems = _provider.GetAdditionalItems();
				// Additional items count too, so a category with only provider items is not empty.
				return items.Length == 0 && additionalItems.Length == 0;
			}
			else
				return items.Length == 0;
		}

		/// <summary>
		/// Collect items.
		/// </summary>
		public IInputAssistantItem[] GetItems(bool bStructuredView,int nProjectHandle, Guid objectGuid)
		{
			if (_assistantScope == null)
				_assistantScope = new InputAssistantScope(nProjectHandle, objectGuid);
			if (_signCurrent == null)
				_signCurrent = _assistantScope.GetSignature(nProjectHandle, objectGuid);


			if(bStructuredView){
                _sfFlags|=SelectorFlags.StructuredView;
			}else
                _sfFlags&= ~SelectorFlags.StructuredView;

			// Cleared directly rather than through SetFlag so the caches built below are not
			// discarded.
			_sfFlags &= ~SelectorFlags.TestIfEmpty;			// now collect all

			if(bStructuredView)
			{
				if(_itemsStructured==null)
				{
                    // The structured view is always collected sorted, regardless of the category's
                    // NoSortedList flag.
                    _bSorted = true;
					_itemsStructured = Common.CollectSignatures(this,_bSorted,_assistantScope);
					if(_provider!=null)
					{
						IInputAssistantItem[] additionalItems = _provider.GetAdditionalItems();
						// Provider items come first, ahead of the collected items, e.g. 2
						// additional and 5 collected give 7 with indices 0 and 1 from the
						// provider.
						IInputAssistantItem[] items = new IInputAssistantItem[_itemsStructured.Length+additionalItems.Length];
						int i = 0;
						foreach(IInputAssistantItem item in additionalItems)
							items[i++] = item;
						foreach(IInputAssistantItem item in _itemsStructured)
							items[i++] = item;
						_itemsStructured = items;
					}
				}
				return _itemsStructured;
			}else
			{			
				if(_itemsFlat==null)
				{
                    // The category's NoSortedList flag keeps the flat list in its collected
                    // order, also on later requests.
                    _bSorted = !Category.GetFlag(CategoryFlags.NoSortedList);
					_itemsFlat = Common.CollectSignatures(this,_bSorted,_assistantScope);
					if(_provider!=null)
					{
						IInputAssistantItem[] additionalItems = _provider.GetAdditionalItems();
						IInputAssistantItem[] items = new IInputAssistantItem[_itemsFlat.Length+additionalItems.Length];
						int i = 0;
						foreach(IInputAssistantItem item in additionalItems)
							items[i++] = item;
						foreach(IInputAssistantItem item in _itemsFlat)
							items[i++] = item;
						_itemsFlat = items;

					}
				} else if (!_bSorted && !Category.GetFlag(CategoryFlags.NoSortedList)) {
                        // string.Compare here is culture sensitive and case insensitive at the
                        // first difference level, and the sort also moves provider items out of
                        // the front.
                        Array.Sort(_itemsFlat, delegate(IInputAssistantItem item1, IInputAssistantItem item2) {
                            return string.Compare(item1.Name, item2.Name);
                        });
                        _bSorted = true;
                }
				return _itemsFlat;
			}
		}
		/// <summary>
		/// Clears the internal cache.
		/// </summary>
		public void ClearItems()
		{
			this._itemsStructured = null;
			this._itemsFlat = null;
		}

		// La callback function for CollectSignatures (CollectSignaturesCallback delegate)
		bool SignatureCollectorCallback(
			IPreCompileContext pcc,		//@param [in] pcc                   The current compile context
			ISignature signature,		//@param [in] signature           The data type found within the signature scope
			ISignature   signParent)	//@param [in] signParent       The parent signature or NULL if there is no parent
		//@return Returns TRUE if the signature shall be added to result list 
		{
			if(pcc == null)
				throw new ArgumentNullException("pcc");
			if(signature == null)
				throw new ArgumentNullException("signature");

			// A parent that fails Check rejects the child as well, before the child itself is
			// checked.
			if(signParent!=null && !Common.Check(signParent))
				return false;

			if(!Common.Check(signature))
				return false;

			// The extra test only runs after the common checks pass; without one every checked
			// signature is accepted.
			if (_callbackSignature != null)
			{
				bool rc = _callbackSignature(pcc, signature, signParent, _signCurrent);
				return rc;
			}
			
			return true;

		}

		// La callback function for CollectVariables (CollectVariablesCallback delegate)
		bool VariableCollectorCallback(
			IPreCompileContext pcc,	//@param [in] pcc                   The current compile context
			ISignature signature,	//@param [in] signature             The data type variables found within the signature scope
			IVariable variable,		//@param [in] variable              The data type variables variable (relative to the signature scope) found
			ISignature signTopLevel)//@param [in] signTopLevel         The signature on top level where the search had been started
		//@return Returns TRUE if the signature shall be added to result list 
		{
			if(pcc == null)
				throw new ArgumentNullException("pcc");
			if(signature == null)
				throw new ArgumentNullException("signature");
			if(variable == null)
				throw new ArgumentNullException("variable");

			// The cast yields null when the signature is not an ISignature6, and that null is
			// passed on to Check.
			if(!Common.Check(signature as ISignature6,variable,_signCurrent))
				return false;

			if (_callbackVariable != null)
			{
				bool rc = _callbackVariable(pcc, signature, variable, signTopLevel,_signCurrent);
				return rc;
			}
			return true;

		}


		// La callback function for CollectSubSignatures (CollectSubSignaturesCallback delegate)
		bool SubSignatureCollectorCallback(
			IPreCompileContext pcc,	//@param [in] pcc                   The current context
			ISignature signature,	//@param [in] signature             The data type signature with the sub signatures
			ISignature signSub)	//@param [in] signSub               A sub signature of data type signature
		//@return Returns TRUE if the signature shall be added to result list 
		{
			if(pcc == null)
				throw new ArgumentNullException("pcc");
			if(signature == null)
				throw new ArgumentNullException("signature");
			if(signSub == null)
				throw new ArgumentNullException("signSub");

			if(!Common.Check(signSub))
				return false;

			if (_callbackSubSignature != null)
			{
				bool rc = _callbackSubSignature(pcc, signature, signSub);
				return rc;
			}
			return true;
		}

		#region Public Members

		public AcceptSignatureEventHandler callbackSignature
		{
			set { 
				_callbackSignature = value;
				// The collector is hooked only when a handler is set; setting null later leaves
				// the earlier collector in place, which then just skips the handler.
				if (_callbackSignature != null)
					_callbackCollectorSignature = SignatureCollectorCallback;
			}
		}

		public AcceptVariableEventHandler callbackVariable
		{
			set { 
				_callbackVariable = value; 
				if (_callbackVariable != null)
					_callbackCollectorVariable = VariableCollectorCallback;
			}
		}

		public AcceptSubSignatureEventHandler callbackSubSignature
		{
			set { _callbackSubSignature = value; 
				if(_callbackSubSignature != null)
					_callbackCollectorSubSignature = SubSignatureCollectorCallback;
				}
		}

		public PreCompileContextWalker Walker
		{
			get { return _walker; }
			set { _walker = value; }
		}

		public Common.CollectSignaturesCallback signatureCallback
		{ get { return _callbackCollectorSignature; } }

		public Common.CollectVariablesCallback variableCallback
		{ get { return _callbackCollectorVariable; } }

		public Common.CollectSubSignaturesCallback subSignatureCallback
		{ get { return _callbackCollectorSubSignature; } }

		/// <summary>
		/// Throws NullReferenceException until IsEmpty or GetItems has created the scope.
		/// </summary>
		public int nProjectHandle
		{ get { return _assistantScope.ProjectHandle; } }

		public Guid objectGuid
		{ get { return _assistantScope.ObjectGuid; } }

		public List<Type> typesToExclude
		{
			get { return _typesToExclude; }
			set { _typesToExclude = value; }
		}

		public TypeClass[] typeClasses
		{
			get { return _typeClasses; }
			set { _typeClasses = value; }
		}

		#endregion

		#region Members
        IInputAssistantItem[] _itemsStructured;           // Buffer for collected items in structured view mode
        IInputAssistantItem[] _itemsFlat;                 // Buffer for collected items in flat view mode

        AcceptSignatureEventHandler _callbackSignature;       // Callback for signature additional test
		AcceptVariableEventHandler _callbackVariable;         // Callback for variable additional test
		AcceptSubSignatureEventHandler _callbackSubSignature;     // Callback for subsignature additional test
		Common.CollectSignaturesCallback _callbackCollectorSignature;   // Callback function to evaluate signatures
		Common.CollectVariablesCallback _callbackCollectorVariable;	    // Callback function to evaluate variables
		Common.CollectSubSignaturesCallback _callbackCollectorSubSignature; // Callback function to evaluate subsignatures
		List<Type> _typesToExclude; // treeviews and other local controls shouldn't appear

		TypeClass[] _typeClasses;  // type classes shown (all, when typeClasses==null)

		SelectorFlags _sfFlags;		// user flags for data type selection
		ISignature    _signCurrent;  // the input assistant's current signature
		PreCompileContextWalker _walker;  // gahter data type information for completion
		IInputAssistantCategory2 _category;        // my category
		/// <summary>
		/// Reset to the category flag whenever the flat list is rebuilt.
		/// </summary>
		bool _bSorted;  // flat view list is sorted
		InputAssistantScope _assistantScope;
		IAdditionalInputAssistantItemsProvider _provider;			// provider of additional items
		#endregion
	}
	#endregion
}
