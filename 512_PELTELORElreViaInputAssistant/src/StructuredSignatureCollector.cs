/*
 * Builds a tree of input assistant items from the signatures the walker visits. Each accepted
 * signature becomes a signature or property item, placed under structuring items that mirror its
 * SV node's folder and object ancestry, or else at the root. Items from a library are grouped
 * under one namespace item per library path. The _items dictionary, keyed by project handle and
 * object GUID, is shared by the insert methods, so a node reached again reuses its existing item.
 * Variables are added beneath items through the selector's variable callback. Signatures without
 * an SV node get generated items, and POUs with an instance get a THIS^ entry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using SP = PELTELOR.ElreVia;
using IEC = PELTELOR.ElreVia.Core.LanguageModel;
using AS = PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using System.Drawing;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PlcLogicObject;

namespace PELTELOR.ElreVia.InputAssistant
{
	internal class StructuredSignatureCollector : SignatureCollector
	{
		/// <summary>
		/// Key is project handle plus object GUID. InsertStructuringItem reads and writes it;
		/// InsertSignatureItem and InsertPropertyItem write it so later visits attach to the same
		/// item.
		/// </summary>
		LDictionary<IntPlusGuid, IInputAssistantItem> _items = new LDictionary<IntPlusGuid, IInputAssistantItem>();
		/// <summary>
		/// One namespace item per library path. The item is also added to the result root when it
		/// is first created.
		/// </summary>
		LDictionary<string, IInputAssistantItem> _namespaceItems = new LDictionary<string, IInputAssistantItem>();

		public StructuredSignatureCollector(ISelector selector, InputAssistantScope iasScope, bool bSort)
			: base(selector, iasScope, bSort)
		{
		}

		//---------------------------------------------------------------------
		protected override bool Accept(IAPreCompileContext iapcc)
		{
			// Every precompile context is walked; filtering happens per signature.
			return true;
		}

		//---------------------------------------------------------------------
		protected override bool Accept(IAPreCompileContext iapcc, IEC.ISignature signature, IEC.ISignature signParent, string stQualifier)
		{
            // special case, the current signature is a function block, a program, an action or a state, and the __this input is requested
            if (Selector.GetFlag(SelectorFlags.InstanceCalls) && signature == _signCurrent && HasThisPointer(signature.POUType))
                HandleThisPointer(iapcc, signature, signParent);

			IPreCompileContext pcc = iapcc.PCC;

			// Rejected signatures return false. Only the SV node branch returns true; the
			// generated branch returns false even after inserting items.
			if (CheckSignature(pcc, signature, signParent))
			{
				// If the signature is a generated attribute, then create the generated entry even if the request is not set.
				ISVNode svNode = _iasScope.GetSVNode(signature, signParent);
				// Without an SV node, only generated signatures are shown, and only when no
				// sub-signature callback is set. They are placed at the root with their variables
				// and sub-signatures attached.
				if (svNode == null)
				{
					if (signature.HasAttribute("generated_intellisense_item") && Selector.subSignatureCallback == null)
					{
						IGeneratedCodeInputAssistantItemProvider generatedCodeInputAssistantItemProvider = null;
						bool bSelectable = true;
						if(Selector != null)
							bSelectable = Selector.GetFlag(SelectorFlags.SignaturesSelectable);
						SignatureInputAssistantItem item = CreateGeneratedItem(
							signature, bSelectable, signature.OrgName, signature.OrgName, out generatedCodeInputAssistantItemProvider);
						InsertItemToRoot(iapcc, item);

						// add sub signatures and variables
						AddComponents(iapcc, signature, stQualifier, ref generatedCodeInputAssistantItemProvider, item);
					}
				}
				else
				{
					ISVNode svNodeParent = svNode.Parent;
					// When the signature belongs to an object other than the given parent, the
					// parent node is taken from the parent signature instead of from the SV tree.
					if (signParent != null && signature.ParentObjectGuid != Guid.Empty && signature.ParentObjectGuid != signParent.ObjectGuid)
						svNodeParent = _iasScope.GetSVNode(signParent, signParent);

					// Property accessors get a property item named after the property node;
					// everything else gets a signature item.
					if (signature.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
						InsertPropertyItem(iapcc,  signature, signParent, svNode, svNodeParent, stQualifier);
					else InsertSignatureItem(iapcc, signature, svNode, svNodeParent, stQualifier);

					return true;
				}
			}

			return false;
        }

        private void HandleThisPointer(IAPreCompileContext iapcc, ISignature signature, ISignature signParent)
        {
            // For an action or state of a function block, the parent supplies the members, so
            // THIS^ lists the function block's variables and sub-signatures.
            ISignature signFB = signParent != null ? signParent : signature;
            ISignature signSaved = _signCurrent;
            // Cleared so that the IsTopLevel checks inside InsertVariables do not compare against
            // the current signature; restored at the end.
            _signCurrent = null;
            IGeneratedCodeInputAssistantItemProvider generatedCodeInputAssistantItemProvider = null;
            SignatureInputAssistantItem item = CreateGeneratedItem(signFB, true, "THIS^", "THIS^", out generatedCodeInputAssistantItemProvider);
            InsertItemToRoot(iapcc, item);

            // Passing accessQualifiedOnly as true makes every member name "THIS^.<name>".
            if (Selector.variableCallback != null)
            {
                // add all global variables as this members
                InsertVariables(item, iapcc, signFB, "THIS^", generatedCodeInputAssistantItemProvider, true);
            }

            // add sub signatures
            IEnumerable<ISignature> subs = _iasScope.GetAllSubSignatures(signFB, iapcc.PCC);
            if (subs != null && subs.Any())
            {
                foreach (ISignature sign in subs)
                {
                    // Each call overwrites the local provider, so only the last sub-signature's
                    // provider remains after the loop.
                    SignatureInputAssistantItem subItem = CreateGeneratedItem(
                        sign, true, "THIS^." + sign.OrgName, sign.OrgName, out generatedCodeInputAssistantItemProvider);
                    item.AddItem(subItem);
                }
            }
            _signCurrent = signSaved;
        }

        //-----------------------------------------------------------------
        void AddComponents(IAPreCompileContext iapcc, ISignature signature, string stQualifier, ref IGeneratedCodeInputAssistantItemProvider generatedCodeInputAssistantItemProvider, SignatureInputAssistantItem item)
        {
            // add variables
            if (Selector.variableCallback != null)
                InsertVariables(item, iapcc, signature, stQualifier, generatedCodeInputAssistantItemProvider, false);

            // Sub-signatures are listed for top-level signatures, or for any signature unless the
            // selector restricts listing to top-level ones.
            if (_iasScope.IsTopLevel(iapcc.PCC, signature, _signCurrent) || !Selector.GetFlag(SelectorFlags.TopLevelSignaturesOnly))
            {
                // add sub signatures
                IEnumerable<ISignature> subs = _iasScope.GetAllSubSignatures(signature, iapcc.PCC);
                if (subs != null && subs.Any())
                {
                    foreach (ISignature sign in subs)
                    {
                        // The provider parameter is passed by ref, so the caller's variable ends
                        // holding the last sub-signature's provider, or null.
                        SignatureInputAssistantItem subItem = CreateGeneratedItem(
                            sign, true, sign.OrgName, sign.OrgName, out generatedCodeInputAssistantItemProvider);
                        item.AddItem(subItem);
                    }
                }
            }
        }

        //-----------------------------------------------------------------
        InputAssistantItemBase InsertPropertyItem(
			IAPreCompileContext iapcc,
			ISignature signature,
			ISignature signParent,
			ISVNode svNode,
			ISVNode svNodeParent,
			string stQualifier)
		{
			Debug.Assert(svNode != null);
			Debug.Assert(signature != null);
			Debug.Assert(stQualifier != null);

			IPreCompileContext pcc = iapcc.PCC;

			// Get the property variable.
			string stPropName = signature.OrgName.Replace("__get", "");
			stPropName = stPropName.Replace("__set", "");
			IIdentifierInfo[] iiis = pcc.GetIdentifierInfo(signature.ParentObjectGuid, stPropName);
			// Requires exactly one identifier match, which must be a variable marked as a property
			// and not hidden for accessors.
			if (iiis == null || iiis.Length != 1)
				return null;
			IVariable variable = iiis[0].Variable;
			if (variable == null || !variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
				return null;
			if (VisibilityUtil.IsHiddenVariable(signature, variable, GUIHidingFlags.IA_SHOW_ALL_PROPERTY_ACESSOR))
				return null;

			// Library properties must be declared in the interface part as a getter and a setter,
			// because the getter and setter are treated as variables and he uses their declaration positions.
			if (!string.IsNullOrEmpty(signature.LibraryPath))
			{
				// In the declaration, but not the implementation part of the POU,
				// both __get and __set are in the signature list, but use the getter/setter of the POU implementation.
				// In case there is no getter, we must use the first POU setter.
				ISignature[] signs = pcc.GetSubSignatures(signature.ObjectGuid);
				string stGetter = "__get" + variable.OrgName;
				string stSetter = "__set" + variable.OrgName;
				bool bGetter = false;
				bool bSetter = false;
				int count = 0;
				// Counts accessors that come from the library and matches their names without
				// regard to case; the loop stops once two are counted.
				foreach (ISignature sign in signs)
				{
					if (string.Equals(sign.OrgName, stGetter, StringComparison.OrdinalIgnoreCase))
					{
						if (sign.GetFlag(SignatureFlag.FromLibrary))
						{
							bGetter = true;
							count += 1;
						}
					}
					else if (string.Equals(sign.OrgName, stSetter, StringComparison.OrdinalIgnoreCase))
					{
						if (sign.GetFlag(SignatureFlag.FromLibrary))
						{
							bSetter = true;
							count += 1;
						}
					}

					if (count >= 2)
						break;
				}

				// When the library provides both getter and setter, no property item is produced.
				if (bGetter && bSetter)
					return null;
			}

			// A signature carrying the transition attribute uses its own node; otherwise the
			// parent node is used, so get and set share one property entry.
			bool bVisible = signature.HasAttribute(CompileAttributes.ATTRIBUTE_TRANSITION);

			// for visible properties use the node, for global access use the svnode of the property, not of the accessor (set/get)
			ISVNode svNodeProperty = null;
			if (bVisible)
				svNodeProperty = svNode;
			else svNodeProperty = svNodeParent;
			Debug.Assert(svNodeProperty != null);

			string stPropertyName = svNodeProperty.Name;
			// E.g. qualifier "Lib" and property "Speed" give "Lib.Speed"; an empty qualifier gives
			// "Speed".
			string stPropertyQualName = stQualifier.Length > 0 ? stQualifier + "." + stPropertyName : stPropertyName;
			PropertyInputAssistantItem ioiaItem = new PropertyInputAssistantItem(
				_iasScope, _iapccTopLevel, signature, svNodeProperty, stPropertyName, stPropertyQualName, true, bVisible);
			
			IntPlusGuid keyProperty = new IntPlusGuid(svNodeProperty.ProjectHandle, svNodeProperty.ObjectGuid);

			// A property already inserted through its other accessor returns the existing item,
			// and the new one is discarded.
			if (_items.ContainsKey(keyProperty))
				return _items[keyProperty] as InputAssistantItemBase;

			// While variables are collected, a property with no child variables is dropped.
			// Top-level variables go to the root rather than into this item, so they leave
			// ItemCount at zero.
			if (Selector.variableCallback != null)
			{
				InsertVariables(ioiaItem, iapcc, signature, stQualifier, null, false);
				if (ioiaItem.ItemCount == 0)
					return null;
			}

			// Non-top-level properties hang under the structuring item of their node's parent.
			// Otherwise they go to the root, unless the current signature is to be ignored.
			if (!_iasScope.IsTopLevel(pcc, signature, _signCurrent) && svNodeProperty.Parent != null)
			{
				InputAssistantItemBase ioiaNodeParent = InsertStructuringItem(iapcc, svNodeProperty.Parent);
				// Stored under the property key, which the duplicate check also uses.
				_items[keyProperty] = ioiaItem;
				ioiaNodeParent.AddItem(ioiaItem);
			}
			else if (!Selector.GetFlag(SelectorFlags.IgnoreCurrentSignature) || _signCurrent != signature)
			{
				InsertItemToRoot(iapcc, ioiaItem);
			}

			return ioiaItem;
		}

		//---------------------------------------------------------------------
		bool IsStructuringNode(ISVNode svNode)
		{
            // Returns true for folders and for nodes without a meta object. It returns false when
            // the object type matches an excluded type; device objects are exempt from that check
            // when the category respects the show-all-device-properties flag.
            // InsertStructuringItem uses this to skip ancestors that are not structuring nodes.
            if (svNode.IsFolder)
            {
                // has no corresponding _metaObj
                return true;
            }
            if (svNode.GetMetaObjectStub() == null)
                return true;

            if (Selector.typesToExclude != null)
            {
                foreach (Type type in Selector.typesToExclude)
                {
                    // don't exclude device objects if apecific device must be shown
                    if (!Selector.Category.GetFlag(CategoryFlags.RespectShowAllDevicePropertiesFlag) ||
                        !typeof(IDeviceObject).IsAssignableFrom(svNode.GetMetaObjectStub().ObjectType))
                    {
                        // Any single matching excluded type is enough to return false.
                        if (type.IsAssignableFrom(svNode.GetMetaObjectStub().ObjectType))
                            return false;
                    }
                }
            }

			return true;
		}

		//---------------------------------------------------------------------
		InputAssistantItemBase InsertSignatureItem(
			IAPreCompileContext iapcc,
			ISignature signature,
			ISVNode svNode,
			ISVNode svNodeParent,
			string stQualifier)
		{
			Debug.Assert(svNode != null);
			Debug.Assert(signature != null);
			Debug.Assert(stQualifier != null);

			// Same key scheme as InsertStructuringItem, so storing here replaces any structuring
			// item for this node.
			IntPlusGuid key = new IntPlusGuid(svNode.ProjectHandle, svNode.ObjectGuid);
			string stName = signature.OrgName;
            string stYouAreHereName = stQualifier.Length > 0 ? stQualifier + "." + stName : stName;
			// Signatures are selectable when no variables are being collected, or when the
			// selector explicitly allows it.
			bool bSelectable = Selector.variableCallback == null || Selector.GetFlag(SelectorFlags.SignaturesSelectable);

			SignatureInputAssistantItem signItem = new SignatureInputAssistantItem(
				_iasScope,
				_iapccTopLevel,
				signature,
				null,
                stName,
                stYouAreHereName,
				bSelectable);

			// In test-if-empty mode, once any result exists nothing more is built and null is
			// returned.
			if (Selector.GetFlag(SelectorFlags.TestIfEmpty) && HasItems())
				return null;

			IPreCompileContext pcc = iapcc.PCC;

			// add the variables, don't categorize the sub-items into their parents
			if (Selector.variableCallback != null)
			{
                InsertVariables(signItem, iapcc, signature, stQualifier, null, false);
				// Same rule as for properties: with variable collection on, an item without
				// children is dropped.
				if (signItem.ItemCount == 0)
					return null;
			}

			// An IO-config GVL is hoisted from the PLC logic node to the device and treated as an
			// ordinary signature when structuring names or a flat IO list are requested. In that
			// case it is not stored in _items. Otherwise it skips structuring and goes to the
			// root.
			bool bIsIOConfigGVL = Common.IsIOConfigGVL(signature);
			bool bStoreItem = true;
			if (bIsIOConfigGVL)
			{
				if (Selector.GetFlag(SelectorFlags.UseStructuringNames) || Selector.Category.GetFlag(CategoryFlags.IOConfigFlatList))
				{
					// Move up to the device
					if (svNodeParent != null && typeof(IPlcLogicObject).IsAssignableFrom(svNodeParent.ObjectType))
					{
						svNodeParent = svNodeParent.Parent;
					}
                    bIsIOConfigGVL = false;
                    bStoreItem = false;
                }
			}

            if (svNodeParent != null && !bIsIOConfigGVL)
			{
				InputAssistantItemBase svNodeParentItem = InsertStructuringItem(iapcc, svNodeParent);
                if (bStoreItem)
                    _items[key] = signItem;
				svNodeParentItem.AddItem(signItem);
                // A top-level signature with a parent object appears twice: under its structuring
                // parent and at the root.
                if (_iasScope.IsTopLevel(pcc, signature, _signCurrent) && signature.ParentObjectGuid != Guid.Empty)
                {
                    // Also show the device logic
                    InsertItemToRoot(iapcc, signItem);
                }
			}
			else if (!Selector.GetFlag(SelectorFlags.IgnoreCurrentSignature) || _signCurrent != signature)
			{
				InsertItemToRoot(iapcc, signItem);
			}

			return signItem;
		}

        //---------------------------------------------------------------------
        void InsertVariables(InputAssistantItemBase item, IAPreCompileContext iapcc, ISignature signature, string stQualifier, IGeneratedCodeInputAssistantItemProvider generatedCodeInputAssistantItemProvider, bool accessQualifiedOnly)
		{
			IPreCompileContext pcc = iapcc.PCC;
			bool bIsTopLevel = _iasScope.IsTopLevel(pcc, signature, _signCurrent, false /* allow property as variable in here*/);

            IVariable2[] variables = _iasScope.GetAllVariables(signature, pcc.ApplicationGuid);
			bool bIsIOConfigGVL = Common.IsIOConfigGVL(signature);

			if (variables != null && variables.Length > 0)
			{
				foreach (IVariable2 variable in variables)
				{
					IType type = variable.Type;
					// Variables without a type are skipped; the callback is known to be non-null
					// because every caller checks it first.
					if (type != null && Selector.variableCallback(iapcc.PCC, signature, variable, signature))
					{
						// show the original name (IE 'methode') instead of the upper case name 'METHODE'
						string stName = variable.OrgName;
                        string stYouAreHereName;

                        bool bProperty = false;
                        // For a top-level property variable, the first matching accessor
                        // sub-signature decides. If that accessor is a property derived from this
                        // signature, the variable is not listed at all.
                        if (bIsTopLevel && variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
                        {
                            // In the declaration, but not the implementation part of the POU,
                            // both __get and __set are in the signature list, but use the getter/setter of the POU implementation.
                            // In case there is no getter, we must use the first POU setter.
                            IEnumerable<ISignature> signs = _iasScope.GetAllSubSignatures(signature, pcc);
                            if (signs != null && signs.Any())
                            {
                                foreach (ISignature sign in signs)
                                {
                                    if (sign.OrgName == "__get" + stName || sign.OrgName == "__set" + stName)
                                    {
                                        bProperty = sign.GetFlag(SignatureFlag.IsProperty) && Common.IsDerived(pcc, sign, signature);
                                        break;
                                    }
                                }
                            }
                        }

                        // Inserted name forms: accessQualifiedOnly gives "Q.name"; top level gives
                        // "name"; "unqualified-access" gives "Q.name" or "name"; otherwise the
                        // signature name is included.
                        if(!bProperty)
                        { 
                            // otherwise, the members may overload functions, cluases a problem with scoping operator
                            if (accessQualifiedOnly)
                                stYouAreHereName = stQualifier + '.' + stName;
                            else if (bIsTopLevel)
                                stYouAreHereName = stName;
                            else if (signature.HasAttribute("unqualified-access"))
                            {
                                if (stQualifier.Length > 0)
                                    stYouAreHereName = stQualifier + '.' + stName;
                                else stYouAreHereName = stName;
                            }
                            else
                            {
                                // E.g. qualifier "App", signature "GVL", variable "x" give
                                // "App.GVL.x"; with no qualifier, "GVL.x".
                                if (stQualifier.Length > 0)
                                    stYouAreHereName = stQualifier + '.' + signature.OrgName + '.' + stName;
                                else stYouAreHereName = signature.OrgName + '.' + stName;
                            }
                            bool bStructured = Common.IsStructured(variable.Type);
                            bool bIncludeSubItems = IsAllowedType(pcc, variable.Type, Selector);

                            // For instance calls, only structured and callable variables are
                            // listed. Interface or reference types, or sub-signature-only mode,
                            // show no sub-items.
                            if (Selector.GetFlag(SelectorFlags.InstanceCalls))
                            {
                                if (!bStructured)
                                    continue;

                                bool bPrivateAccess;
                                if (!IsCallable(pcc, type, Selector, null, out bPrivateAccess))
                                    continue;

                                if (type.Class == TypeClass.Interface || type.Class == TypeClass.CompareReference
                                    || Selector.GetFlag(SelectorFlags.SubSignaturesOnly))
                                    bIncludeSubItems = false;
                            }

                            VariableInputAssistantItem varItem = new VariableInputAssistantItem(
                                    _iapccTopLevel,
                                    variable,
                                    stName,
                                    stYouAreHereName,
                                    bIncludeSubItems,
                                    signature,
                                    Selector,
                                    bStructured);

                            if (bIsIOConfigGVL)
                                varItem.Origin = Common.FindOriginBySourcePosition(pcc, variable);

                            // Provider data overrides the defaults. Plain documentation from the
                            // second interface replaces the HTML documentation when both are
                            // present.
                            if (generatedCodeInputAssistantItemProvider != null)
                            {
                                IGeneratedCodeInputAssistantItemProvider2 generatedCodeInputAssistantItemProvider2 = generatedCodeInputAssistantItemProvider as IGeneratedCodeInputAssistantItemProvider2;
                                Icon embeddedItemIcon = generatedCodeInputAssistantItemProvider.GetEmbeddedItemIcon(stName, signature.OrgName);
                                if (embeddedItemIcon != null)
                                    varItem.SetIcon(embeddedItemIcon);
                                string embeddedItemHtmlDocumentation = generatedCodeInputAssistantItemProvider.GetEmbeddedItemHtmlDocumentation(stName, signature.OrgName);
                                if (!string.IsNullOrEmpty(embeddedItemHtmlDocumentation))
                                    varItem.SetDocumentation(embeddedItemHtmlDocumentation);
                                if (generatedCodeInputAssistantItemProvider2 != null)
                                {
                                    string embeddedItemDocumentation = generatedCodeInputAssistantItemProvider2.GetEmbeddedItemDocumentation(stName, signature.OrgName);
                                    if (!string.IsNullOrEmpty(embeddedItemDocumentation))
                                        varItem.SetDocumentation(embeddedItemDocumentation);
                                }
                            }

                            // Top-level variables go straight to the root instead of under the
                            // given item.
                            if (bIsTopLevel)
                                InsertItemToRoot(iapcc, varItem);
                            else item.AddItem(varItem);
                        }
					}
				}
			}
		}

		//---------------------------------------------------------------------
		InputAssistantItemBase InsertStructuringItem(IAPreCompileContext iapcc, ISVNode svNode)
		{
			Debug.Assert(svNode != null);

			IPreCompileContext pcc = iapcc.PCC;

			// Memoized per node: each SV node yields one structuring item however often it is
			// reached.
			IntPlusGuid key = new IntPlusGuid(svNode.ProjectHandle, svNode.ObjectGuid);
			if (_items.ContainsKey(key))
				return _items[key] as InputAssistantItemBase;

			InputAssistantItemBase item = new StructuringInputAssistantItem(
				iapcc,
				_iasScope,
				svNode,
				!string.IsNullOrEmpty(pcc.LibraryPath));

			// Stored before the parent lookup, so the recursion below sees this node as already
			// created.
			_items[key] = item;

			ISVNode svFolder = svNode.Parent;
			while (svFolder != null && !IsStructuringNode(svFolder)) // Structuring nodes are objects and folder without the IA_STRUCTURING_NODE flag.
				svFolder = svFolder.Parent;

			// Recursion climbs the SV tree, skipping non-structuring ancestors, until it reaches a
			// structuring node or the root.
			if (svFolder != null)
				InsertStructuringItem(iapcc, svFolder).AddItem(item);
			else InsertItemToRoot(iapcc, item);

			return item;
		}

		//---------------------------------------------------------------------
		void InsertItemToRoot(IAPreCompileContext iapcc, IInputAssistantItem item)
		{
			IPreCompileContext pcc = iapcc.PCC;

			Debug.Assert(pcc != null);
			Debug.Assert(item != null);

			// Project items go directly into the results; the structured-types category filters
			// out actions, states and programs.
			if (string.IsNullOrEmpty(pcc.LibraryPath))
			{
                bool bAdd = true;
                SignatureInputAssistantItem si = item as SignatureInputAssistantItem;
                if(si != null && Selector.Category is StructuredTypesInputAssistantCategory)
                {
                    bAdd = si.Signature.POUType != Operator.Action
                        && si.Signature.POUType != Operator.State
                        && si.Signature.POUType != Operator.Program;
                }

                if(bAdd)
                    AddResult(item);
			}
			else
			{
				// Library items are nested under a namespace item, created and added to the
				// results on first use for each library path.
				string stNs = _iasScope.GetNamespaceOfLibrary(pcc);

				InputAssistantItemBase ioiaNs = null;
				if (_namespaceItems.ContainsKey(pcc.LibraryPath))
					ioiaNs = _namespaceItems[pcc.LibraryPath] as InputAssistantItemBase;
				if (ioiaNs == null)
				{
					ioiaNs = new NamespaceInputAssistantItem(iapcc, stNs);
					AddResult(ioiaNs);
					_namespaceItems[pcc.LibraryPath] = ioiaNs;
					Debug.Assert(ioiaNs != null);
				}
				ioiaNs.AddItem(item);
			}
		}
	}
}
