using System;
using System.Collections;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// Gemeinsame Basisklasse fuer Klassen, die - ueber Walker gesteuert - die Variablen einer IA-Kategorie speichern.
	/// </summary>
	internal abstract class VariableCategoriesCollectorBase : PreCompileContextWalker
	{
		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="selector">selector</param>
		/// <param name="iaScope">InputAssistantScope</param>
		protected VariableCategoriesCollectorBase(ISelector selector, InputAssistantScope iaScope) : base(selector, iaScope) {}

		/// <summary>
		/// Liefert die Items.
		/// </summary>
		public IInputAssistantItem[] GetResult()
		{
			// The items come out in the sorted key order of the result list, which is by name.
			IInputAssistantItem[]	arItems = new IInputAssistantItem[_resultList.Count];
			_resultList.Values.CopyTo(arItems, 0);
			return arItems;
		}
		
        /// <summary>
        /// Preruefung der Gueltigkeit von Variablen.
        /// </summary>
		/// <param name="signature">aktuelle signature</param>
		/// <param name="signParent">Signature des Vaterpougin</param>
		/// <param name="variable">Variable</param>
		/// <returns>true, wenn die Variable gueltig ist</returns>
		protected bool Check(IPreCompileContext pcc, ISignature signature, ISignature signParent, IVariable variable)
		{
			// Without a variable callback every signature and every variable is accepted.
			if(Selector.variableCallback != null)
				return Selector.variableCallback(pcc, signature, variable, null);
			return true;
		}
		/// <summary>
		/// Fuegt eine Direct-AlfaOE-Item zum Ergebnis hinzu (flache Struktur).
		/// </summary>
		/// <param name="item">das Item</param>
		protected void AddResult(IInputAssistantItem item)
		{
			// Keys are item names, so adding a second root item with the same name throws.
			_resultList.Add(item.Name, item);
		}
		/// <summary>
		/// Prueft ob Items geliefert werden.
		/// </summary>
		/// <returns>true, wenn Items vorhanden sind</returns>
		public override bool HasItems()
		{
			return _resultList.Count > 0;
		}
		
		private SortedList _resultList = new SortedList();
	}
	/// <summary>
	/// Objekt zum Auswerten der Variablen und zum Ablegen im IA Baum (tree-view).
	/// </summary>
	internal class StructuredVariableCategoriesCollector : VariableCategoriesCollectorBase
	{
		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="selector">Selector-Implementierung</param>
		/// <param name="iaScope">InputAssistantScope</param>
		public StructuredVariableCategoriesCollector(ISelector selector, InputAssistantScope iaScope) : base(selector, iaScope)	{}
		/// <summary>
		/// Ignoriert.
		/// </summary>
		protected override bool Accept(IAPreCompileContext iapcc) { return true; }
		/// <summary>
		/// Alle Variablen der Signature einfuegen.
		/// </summary>
		/// <param name="iapcc">Signaturliste auf die sich die Signature bezieht</param>
		/// <param name="signature">Signature mit Id und Variablen</param>
		/// <param name="signParent">Signature des Vaterpougin</param>
		/// <param name="stQualifier">Qualifier bis zum Pougin der Signature</param>
		protected override bool Accept(IAPreCompileContext iapcc, ISignature signature, ISignature signParent, string stQualifier)
		{
			// The signature must pass the signature-level check, with a null variable, and must
			// have a node in the scope tree, or it is skipped.
			if(Check(iapcc.PCC, signature, signParent, null) == true) {
				ISVNode	svNode = _iasScope.GetSVNode(signature, signParent);
				if(svNode != null) {
					InsertSignatureItem(iapcc, signature, signParent, svNode, stQualifier);
					return true;
				}
			}	
			return false;
		}
		#region Baumeinfuegen
		private void InsertSignatureItem(IAPreCompileContext iapcc, ISignature signature, ISignature signParent, ISVNode svNode, string stQualifier)
		{
			Debug.Assert(svNode != null);
			Debug.Assert(signature != null);
			Debug.Assert(stQualifier != null);
			
			IVariable[]				arVariables	= signature.All;
			IPreCompileContext		pcc			= iapcc.PCC;
			// A signature without variables adds no item, so nothing empty appears in the tree.
			if(arVariables == null || arVariables.Length == 0) return; //IA wird leer angezeigt
			IntPlusGuid				ipgNode		= new IntPlusGuid(svNode.ProjectHandle, svNode.ObjectGuid);
			SignatureInputAssistantItem	siai	= new SignatureInputAssistantItem(_iasScope, iapcc, signature, null, signature.OrgName, string.Empty, false);
			int nValidVarCount = 0;
			foreach(IVariable variable in arVariables) {
				try {
					if(Check(iapcc.PCC, signature, signParent, variable) == true) {
						string stShortName		= variable.OrgName;
						string stFullName;
						// Variables of the edited object are inserted by their bare name; others
						// are qualified, for example "Lib.GVL.x" or "GVL.x".
						if(signature.ObjectGuid == Selector.objectGuid)
							stFullName = stShortName;
						else if(stQualifier.Length > 0)
							stFullName = stQualifier + "." + signature.OrgName + "." + stShortName;
						else
							stFullName = signature.OrgName + "." + stShortName;
						VariableInputAssistantItem	vai	= new VariableInputAssistantItem(iapcc, variable, stShortName, stFullName, true, signature, Selector, false);
						siai.AddItem(vai);
						++nValidVarCount;
					}
				}
				catch {}
			}
			// A signature item is placed in the tree only when at least one variable passed the
			// check; missing ancestors are created on the way up.
			if(nValidVarCount > 0) {
				// The item is registered under its node before it is attached, so later children
				// can find it as their parent.
				_items[ipgNode]	= siai;
				if(svNode.Parent != null) {
					IntPlusGuid		ipgParentNode = new IntPlusGuid(svNode.Parent.ProjectHandle, svNode.Parent.ObjectGuid);
					InputAssistantItemBase	iaiParent = _items[ipgParentNode] as InputAssistantItemBase;
					if(iaiParent == null) {
						iaiParent	= InsertStructuringItem(pcc, svNode.Parent);
						Debug.Assert(iaiParent != null);
					}
					iaiParent.AddItem(siai);
				}
				else
					InsertItemToRoot(pcc, siai);
			}

		}
		/// <summary>
		/// Insert a structuring item into the tree.
		/// If parent item does not exist, its inserted recursive until a item exists.
		/// If the recursive insertion is through until the node isn't found in the tree, the new item is inserted
		/// at root level.
		/// </summary>
		private InputAssistantItemBase InsertStructuringItem(IPreCompileContext pcc, ISVNode svNode)
		{
			// Recursion stops at the first ancestor already in _items, or at the root, where the
			// item goes under its namespace.
			Debug.Assert(svNode != null);
			IntPlusGuid				ipgNode			= new IntPlusGuid(svNode.ProjectHandle, svNode.ObjectGuid);
			// Marked as a library node when the precompile context has a library path.
			StructuringInputAssistantItem	siai	= new StructuringInputAssistantItem(null, null, svNode, !string.IsNullOrEmpty(pcc.LibraryPath));
			_items[ipgNode]	= siai;
			if(svNode.Parent != null) {
				IntPlusGuid		ipgParentNode = new IntPlusGuid(svNode.Parent.ProjectHandle, svNode.Parent.ObjectGuid);
				InputAssistantItemBase	iaiParent = _items[ipgParentNode] as InputAssistantItemBase;
				if(iaiParent == null) {
					iaiParent	= InsertStructuringItem(pcc, svNode.Parent);
					Debug.Assert(iaiParent != null);
				}
				iaiParent.AddItem(siai);
			}
			else
				InsertItemToRoot(pcc, siai);
			
			return siai;
		}
		private void InsertItemToRoot(IPreCompileContext pcc, IInputAssistantItem item)
		{
			Debug.Assert(pcc != null);
			Debug.Assert(item != null);
		
			//find namespace
			if(pcc.Namespace == null || pcc.Namespace.Length == 0) {
				this.AddResult(item);
				return;
			}
			
			// One namespace item is kept per namespace, so every root item of that namespace
			// collects under it.
			InputAssistantItemBase	iaiNamespace = _namespaceItems[pcc.Namespace] as InputAssistantItemBase;

			//if namespace not found, create namespace-item
			if(iaiNamespace == null) {
				iaiNamespace = (InputAssistantItemBase)new NamespaceInputAssistantItem(new IAPreCompileContext(pcc, pcc.Namespace, false, ""), "");
				this.AddResult(iaiNamespace);
				_namespaceItems[pcc.Namespace] = iaiNamespace;
				Debug.Assert(iaiNamespace != null);
			}
			
			iaiNamespace.AddItem(item);
		}
		private Hashtable _items = new Hashtable();
		private Hashtable _namespaceItems = new Hashtable();
		#endregion
	}
	/// <summary>
	/// Objekt zum Auswerten der Variablen und zum Ablegen im IA Baum (flat-view).
	/// </summary>
	internal class FlatVariableCategoriesCollector : VariableCategoriesCollectorBase
	{
		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="selector">selector</param>
		/// <param name="iaScope">InputAssistantScope</param>
		public FlatVariableCategoriesCollector(ISelector selector, InputAssistantScope iaScope) : base(selector, iaScope)	{}

		/// <summary>
		/// Ignoriert.
		/// </summary>
		protected override bool Accept(IAPreCompileContext iapcc) { return true; }
		/// <summary>
		/// Alle Variablen der Signature einfuegen.
		/// </summary>
		/// <param name="iapcc">Signatureliste auf die sich die Signature bezieht</param>
		/// <param name="signature">Signature mit Id und Variablen</param>
		/// <param name="signParent">Signature des Vaterpougin</param>
		/// <param name="stQualifier">Qualifier bis zum Pougin der Signature</param>
		protected override bool Accept(IAPreCompileContext iapcc, ISignature signature, ISignature signParent, string stQualifier)
		{
			IPreCompileContext	pcc = iapcc.PCC;
			if(Check(pcc, signature, signParent, null) == true) {
				IVariable[]			arVariables	= signature.All;
				if(arVariables != null) {
					foreach(IVariable variable in arVariables) {
						try {
							if(Check(pcc, signature, signParent, variable) == true) {
								// For a signature-image variable the qualifier becomes the
								// signature name itself. It is assigned to the parameter, so it
								// also applies to every later variable in this loop.
								if(variable.GetFlag(VarFlag.SignatureImage) == true)
									stQualifier = signature.OrgName;
								// An empty qualifier gives the bare name, otherwise for example
								// "GVL.x". The same text is used for both display and insertion.
								string stFullName = (stQualifier.Length > 0) ? stQualifier+"."+variable.OrgName : variable.OrgName;
								VariableInputAssistantItem	vai	= new VariableInputAssistantItem(new IAPreCompileContext(pcc, pcc.Namespace, false, ""),
								variable, stFullName, stFullName,/*!bCanUseInIEC*/true, signParent, Selector, false);
								// A duplicate full name makes AddResult throw; the catch then
								// drops that variable.
								AddResult(vai);
							}
						}
						catch {}
					}
				}
				return true;
			}
			return false;
		}
	}
}
