using System;
using System.Linq;
using System.Collections;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// In der Kategorie 'Variablen in der aktuellen Aufrufliste' sind global sichtbare Variablen enthalten (obsolet).
	/// </summary>
	[TypeGuid("{0095C675-7D75-4f5d-B81A-451748602C74}")]
	public class WatchVariablesInputAssistantCategoryOld : IInputAssistantCategory2, ISelector
	{
		#region IInputAssistantCategory implementation
		/// <summary>liefert den Namen des Kategorie</summary>
		public string Name { get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "WatchVariablesInputAssistantCategory"); } set {} }
		/// <summary>
		/// Liefert den IOldInputAssistantCategory_MT interface.
		/// </summary>
		public IInputAssistantCategory2 Category { get { return this; } }
		#endregion

		#region ISelector members

		/// <summary>liefert false.</summary>
		public bool GetFlag(CategoryFlags cfFlag) { return false; }
		/// <summary>No actions.</summary>
		public void SetFlag(SelectorFlags sfFlag, bool bSetTrue) { }
		/// <summary>liefert false.</summary>
		public bool GetFlag(SelectorFlags sfFlag) { return false; }
		/// <summary>No actions.</summary>
		public void SetFlag(CategoryFlags cfFlag, bool bSetTrue) { }

		/// <summary>Nicht verwendet werden.</summary>
		public Common.CollectSignaturesCallback signatureCallback { get { return null; } }
		/// <summary>Nicht verwendet werden.</summary>
		public Common.CollectVariablesCallback variableCallback { get { return null; } }
		/// <summary>Nicht verwendet werden.</summary>
		public Common.CollectSubSignaturesCallback subSignatureCallback { get { return null; } }

		/// <summary>
		/// Liefert die ProjektHandle vom Editor-Objekt.
		/// </summary>
		public int nProjectHandle { get { return _nProjectHandle; } }
		/// <summary>
		/// Liefert die ObjektGuid vom Editor-Objekt.
		/// </summary>
		public Guid objectGuid { get { return _objectGuid; } }
		
		/// <summary>nicht verwendet</summary>
		public System.Collections.Generic.List<Type> typesToExclude { get { return null; } }
		/// <summary>nicht verwendet</summary>
		public TypeClass[] typeClasses { get { return null; } }
		#endregion

		#region IOldInputAssistantCategory_MTExt implementation

		/// <summary>
		/// Misst das Verwenden der Hierarchienansicht im Eingabehilfe Dialog. Soll immer TRUE zurueckgegeben werden.
		/// </summary>
		public bool EnableStructuredView { get { return true; } }
		/// <summary>
		/// Bedeutung unbekannt. Soll immer TRUE zurueckgegeben werden.
		/// </summary>
		public bool Sorted { get { return true; } }
		/// <summary>
		/// The walker is only stored and handed back; GetItems below does not use it.
		/// </summary>
		PreCompileContextWalker _walker;
		/// <summary>
		/// Liefert bzw. nimmt eine PreCompileContextWalker Instanz der IA entgegen.
		/// </summary>
		public PreCompileContextWalker Walker { get { return _walker; } set { _walker = value; } }
		/// <summary>
		/// Gibt an, ob die Kategorie angezeigt wird oder nicht. Im Fall TRUE wird eine komplette Auswertung unterdrueckt. Soll immer FALSE zurueckgegeben werden.
		/// </summary>
		/// <param name="nProjectHandle">ProjektHandle vom Editor-Objekt</param>
		/// <param name="objectGuid">ObjektGuid vom Editor-Objekt</param>
		public bool IsEmpty(int nProjectHandle, Guid objectGuid) { _nProjectHandle = nProjectHandle; _objectGuid = objectGuid; return false; }

		/// <summary>
		/// Liefert alle Items.
		/// </summary>
		/// <param name="bStructuredView">Flag für hierarchische Ansicht. Wenn TRUE, dann wird je nach Kategorie sowohl ein hierarchischer als auch ein flacher Aufbau Ergebnis zurückgeliefert. Bei FALSE nur der flache Aufbau.</param>
		/// <param name="nProjectHandle">ProjektHandle vom Editor-Objekt.</param>
		/// <param name="objectGuid">ObjektGuid vom Editor-Objekt.</param>
		public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
		{
			// Stored first so that nProjectHandle and objectGuid give the caller's values while
			// items are being built.
			_nProjectHandle	= nProjectHandle;
			_objectGuid		= objectGuid;
			// Device items keyed by device name make up the tree roots; the sorted list keeps them
			// in name order.
			SortedList	slItems	= new SortedList();
			//Name, Object<DeviceInputAssistantItem>

			SortedList	slItemsFlat	= new SortedList();
			//Signature.Object, Object<SignatureInputAssistantItem>

			ICompileContext[] arCCs = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CompileContexts;
			// A missing compile-context list gives an empty result rather than an error.
			if(arCCs != null) {
				foreach(ICompileContext cc in arCCs) {
					// An error in one compile context skips only that context, so the other
					// applications are still listed.
					try {
						Guid guidApp	= ((ICompileContextCommon)cc).ApplicationGuid;
						IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidApp);
						Debug.Assert(mos != null);
						string	stDev = null;
						string	stApp = null;
						// Only applications are listed. The loop climbs the parent chain to the
						// first device, and stops at a parent guid of Guid.Empty.
						if(typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType) == true) {	//is application?
							stApp = mos.Name;
							IMetaObjectStub mosParent = mos;
							while(mosParent != null) {	//Device holen
								if(typeof(IDeviceObject).IsAssignableFrom(mosParent.ObjectType) == true) {
									stDev = mosParent.Name;
									break;
								}
								if(mosParent.ParentObjectGuid != Guid.Empty) {
									mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, mosParent.ParentObjectGuid);
									Debug.Assert(mosParent != null);
								}
								else
									mosParent = null;
							}
						}
						// An application with no device ancestor, or a context that is not an
						// application, is skipped, because each item needs a device.application
						// path.
						if(stDev == null || stApp == null)
							continue;


						DeviceInputAssistantItem diai = null;
						// The existing device node is reused, so several applications on one
						// device share a single root; adding the same key a second time would
						// throw in SortedList.
						foreach(IInputAssistantItem iai in slItems.Values) {
							if(iai.Name == stDev && iai is DeviceInputAssistantItem) {
								diai = (DeviceInputAssistantItem)iai;
								break;
							}
						}
						if(diai == null) {
							diai = new DeviceInputAssistantItem(stDev, stDev);
							slItems.Add(stDev, diai);
						}

						ApplicationInputAssistantItem aiai = null;
						foreach(IInputAssistantItem iai in diai.GetItems()) {
							if(iai.Name == stApp && iai is ApplicationInputAssistantItem) {
								aiai = (ApplicationInputAssistantItem)iai;
								break;
							}
						}
						if(aiai == null) {
							// The qualified name is Device.App, for example "PLC1.App", and the
							// signature and variable names are built on top of it.
							aiai = new ApplicationInputAssistantItem(stApp, stDev+"."+stApp);
							diai.AddItem(aiai);
						}

						ISignature[]	arSignatures = ((ICompileContextCommon)cc).AllSignatures?.ToArray();
						if(arSignatures != null) {
							foreach(ISignature signature in arSignatures) {
								try {
									// An error in one signature is swallowed so that the rest of
									// the application is still walked.
									WalkSignature(nProjectHandle, signature, aiai, slItemsFlat, bStructuredView);
								}
								catch {}
							}										
						}
					}
					catch {}
				}
			}
			// The tree view returns only the device roots; the flat view returns every signature
			// and variable item, sorted by qualified name.
			if(bStructuredView == true) {
				IInputAssistantItem[]	arItems = new IInputAssistantItem[slItems.Count];
				slItems.Values.CopyTo(arItems, 0);
				return arItems;
			}
			else {
				IInputAssistantItem[]	arItems = new IInputAssistantItem[slItemsFlat.Count];
				slItemsFlat.Values.CopyTo(arItems, 0);
				return arItems;
			}
		}

		private void WalkSignature(int nProjectHandle, ISignature signature, ApplicationInputAssistantItem parentItem, SortedList itemsToFill, bool bStructuredView)
		{
			Debug.Assert(signature != null);	
			// Only Configuration and Program signatures are walked, and hidden ones are dropped.
			if(signature.POUType != Operator.Configuration && signature.POUType != Operator.Program) return;
			//check signature
			if(VisibilityUtil.IsHiddenSignature(signature, unchecked((GUIHidingFlags)(long)0xFFFF000000000000)) == true) return;
			// The signature is skipped only if neither its object nor its message object exists in
			// the project.
			if(APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, signature.ObjectGuid) == false &&
				APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, signature.MessageGuid) == false)
				return;
			
			IPreCompileContext	pcc;
			((ILanguageModelManager21)APEnvironment.LanguageModelMgr).FindSignature(signature.ObjectGuid, out pcc);
			// Without a precompile context the item cannot be built, so the signature is skipped.
			if(pcc == null) return;
			IAPreCompileContext	iapcc = new IAPreCompileContext(pcc, pcc.Namespace, false, "");

			// For example "PLC1.App.PLC_PRG". The tree view shows only "PLC_PRG" while the flat
			// view shows the full path.
			string	stName = parentItem.QualifiedName + "." + signature.OrgName;
			string	stText = (bStructuredView == true) ? signature.OrgName : stName;
			SignatureInputAssistantItem siai	= new SignatureInputAssistantItem(null, iapcc, signature, null, stText, stName, true);
				
			IVariable[] arVariables = signature.All;
			// The signature is added only once, and only after its first visible variable, so
			// signatures with nothing visible never appear.
			bool bFound = false;
			if(arVariables != null) {
				foreach(IVariable var in arVariables) {
					try {
						if(WalkVariable(iapcc, var, siai, itemsToFill, bStructuredView) == true) {
							// im Fall eines erfolgreichen Variableneinfuegens muss auch die Signature eingefuegt werden
							if(bFound == false) {
								parentItem.AddItem(siai);
								// A qualified name that is already present makes Add throw; the
								// surrounding catch then skips that variable.
								itemsToFill.Add(siai.QualifiedName, siai);
								bFound = true;
							}
						}
					}
					catch {}
				}
			}
		}
		private bool WalkVariable(IAPreCompileContext iapcc, IVariable variable, IInputAssistantItem parentItem, SortedList itemsToFill, bool bStructuredView)
		{
			Debug.Assert(iapcc != null);
			Debug.Assert(variable != null);
			Debug.Assert(parentItem != null);
			// A hidden variable returns false, so it adds no item and does not make its parent
			// signature appear.
			if(VisibilityUtil.IsHiddenVariable(null, variable, unchecked((GUIHidingFlags)(long)0xFFFF000000000009)) == true) return false;

			string	stName = parentItem.QualifiedName +"."+ variable.OrgName;
			string	stText = (bStructuredView == true) ? variable.OrgName : stName;
			VariableInputAssistantItem vai			= new VariableInputAssistantItem(iapcc, variable, stText, stName, /*!bCanUseInIEC*/true, null, this, false);
			// The item is added to the flat list and also to its parent, so one item builds both
			// views.
			itemsToFill.Add(vai.QualifiedName, vai);
			if(parentItem is SignatureInputAssistantItem)
				((SignatureInputAssistantItem)parentItem).AddItem(vai);
			else if(parentItem is VariableInputAssistantItem)
				((VariableInputAssistantItem)parentItem).AddItem(vai);
			else
				Debug.Fail(string.Empty);
			
			// Members of a user-defined type are walked recursively, giving names such as
			// "PLC1.App.PLC_PRG.fb.x"; a failing member is skipped without stopping the others.
			IUserdefType userDefType = variable.CompiledType as IUserdefType;
			if(userDefType != null) {
				ISignature		signature = WatchVariablesInputAssistantCategoryOld.GetSignature(userDefType.SignatureId);
				IVariable[]		arVars = (signature != null) ? signature.All : null;
				if(arVars != null) {
					foreach(IVariable var in arVars) {
						try {
							WalkVariable(iapcc, var, vai, itemsToFill, bStructuredView);
						}
						catch {}
					}										
				}
			}
			// True is returned whenever the variable itself is visible, even if none of its
			// members are.
			return true;
		}

		/// <summary>
		/// Liefert die Signatur anhand der ID.
		/// </summary>
		public static ISignature GetSignature(int nSignatureId)
		{
			// A linear scan over all precompiled signatures; null is returned when no signature
			// has the id.
			ISignature[] arSigs = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).AllPrecompiledSignatures(true, true);
			if(arSigs != null) {
				foreach(ISignature sig in arSigs) {
					if(sig.Id == nSignatureId)
						return sig;
				}
			}
			return null;
		}
		#endregion

		#region Member variables
		int				_nProjectHandle = -1;
		Guid			_objectGuid		= Guid.Empty;
		#endregion
	}
}
