/*
 * Serves as the shared base for walkers that collect input assistant items while visiting
 * precompile contexts and their signatures. Derived collectors filter signatures and variables
 * through the selector's callbacks via CheckSignature and CheckVariable, and hand finished items
 * to AddResult. GetResult then returns them as an array, sorted by name once if the constructor
 * asked for sorting. CreateGeneratedItem builds items for signatures carrying the
 * "generated_intellisense_item" attribute, taking icon, documentation and origin from a provider
 * looked up by the GUID stored in that attribute.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SP = PELTELOR.ElreVia;
using IEC = PELTELOR.ElreVia.Core.LanguageModel;
using AS = PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Core.InputAssistant;

namespace PELTELOR.ElreVia.InputAssistant
{
	internal abstract class SignatureCollector : PreCompileContextWalker
	{
		/// <summary>
		/// Holds items in insertion order until GetResult sorts the list in place.
		/// </summary>
		public LList<IInputAssistantItem> _resultListUnsorted = new LList<IInputAssistantItem>();
		/// <summary>
		/// Cleared after the first sort, so items added after a GetResult call stay at the end of
		/// the list in insertion order.
		/// </summary>
		bool _bSort;

		//---------------------------------------------------------------------
		protected SignatureCollector(ISelector selector, InputAssistantScope iasScope, bool bSort)
			: base(selector, iasScope)
		{
			_bSort = bSort;
		}

		//---------------------------------------------------------------------
		public IInputAssistantItem[] GetResult()
		{
			if(_bSort)
			{
				// Orders by Name using the default culture-sensitive string comparison.
				_resultListUnsorted.Sort(delegate(IInputAssistantItem left, IInputAssistantItem right)
				{
					return left.Name.CompareTo(right.Name);
				});
				_bSort = false;
			}

			// Returns a fresh array, so a caller changing the array does not change the collected
			// list.
			IInputAssistantItem[] ias = new IInputAssistantItem[_resultListUnsorted.Count];
			_resultListUnsorted.CopyTo(ias, 0);

			return ias;
		}

		//---------------------------------------------------------------------
		protected bool CheckSignature(
			IEC.IPreCompileContext pcc,
			IEC.ISignature signature,
			IEC.ISignature signParent)
		{
			// With no signature callback set, every signature passes; otherwise the callback
			// decides.
			return Selector.signatureCallback == null || Selector.signatureCallback(pcc, signature, signParent);
		}

		//---------------------------------------------------------------------
		protected bool CheckVariable(
			IEC.IPreCompileContext pcc,
			IEC.ISignature signature,
			IEC.IVariable variable,
			IEC.ISignature signTopLevel)
		{
			// Variable checks need a callback; without one, debug builds assert and the variable
			// is rejected.
			if(Selector.variableCallback == null)
			{
				Debug.Assert(false);
				return false;
			}

			return Selector.variableCallback(
				pcc,
				signature,
				variable,
				signTopLevel);
		}

		//---------------------------------------------------------------------
		protected bool AddResult(IInputAssistantItem item)
		{
			// Any exception from Add is swallowed and reported to the caller as false.
			try
			{
				_resultListUnsorted.Add(item);

			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		//---------------------------------------------------------------------
		protected static bool HasThisPointer(Operator pouType)
		{
			// These POU kinds are the ones for which a THIS^ entry is offered by the structured
			// collector.
			return
				pouType == Operator.Action ||
				pouType == Operator.Program ||
				pouType == Operator.FunctionBlock ||
                pouType == Operator.State;
        }

        //---------------------------------------------------------------------
        public override bool HasItems()
		{
			return _resultListUnsorted.Count > 0;
		}

        internal SignatureInputAssistantItem CreateGeneratedItem(ISignature signature, bool bSelectable, string stQualifiedName, string stName, out IGeneratedCodeInputAssistantItemProvider generatedCodeInputAssistantItemProvider)
        {
            // the current signature is generated
            generatedCodeInputAssistantItemProvider = null;
            // The item is built before the provider lookup, so it is returned even when the lookup
            // throws.
            SignatureInputAssistantItem item = new SignatureInputAssistantItem(
                    _iasScope, _iapccTopLevel, signature, null, stName, stQualifiedName, bSelectable);

            bool bException = false;
            try
            {
                string guid = signature.GetAttributeValue("generated_intellisense_item");
                if (!string.IsNullOrEmpty(guid))
                {
                    // The attribute holds the GUID text without braces. A malformed value makes
                    // the Guid constructor throw, which is caught below.
                    Guid handler = new Guid("{" + guid + "}");
                    generatedCodeInputAssistantItemProvider = APEnvironment.TryCreateGeneratedCodeInputAssistantItemProvider(handler);
                    // If the provider also implements the second interface, its plain
                    // documentation replaces the HTML documentation set just above.
                    IGeneratedCodeInputAssistantItemProvider2 generatedCodeInputAssistantItemProvider2 = generatedCodeInputAssistantItemProvider as IGeneratedCodeInputAssistantItemProvider2;
                    if (generatedCodeInputAssistantItemProvider != null)
                    {
                        item.SetIcon(generatedCodeInputAssistantItemProvider.SmallIcon);
                        item.SetDocumentation(generatedCodeInputAssistantItemProvider.GetHtmlDocumentation(signature.OrgName));
                        item.Origin = generatedCodeInputAssistantItemProvider.Provider;
                    }
                    if (generatedCodeInputAssistantItemProvider2 != null)
                        item.SetDocumentation(generatedCodeInputAssistantItemProvider2.GetDocumentation(signature.OrgName));
                }
            }
            catch 
            {
                bException = true;
            }
            // On any failure the item falls back to the unknown-item icon, while keeping whatever
            // was already set on it.
            if(bException)
                item.SetIcon(APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.InputAssistant.Resources.UnknownItemSmall.ico"));
            return item;
        }
    }
}
