/*
 * Supplies scope information for input assistant items. GetScopeInfoForItem gathers the item's
 * variable, signature and kind and hands them to the pre-compile smart coding service.
 * GetScopeInfoNames turns the resulting flags into localized labels.
 */
using System.Linq;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.IECTextEditor
{
    [TypeGuid("{D4758450-D76D-4973-A7D4-E965F382B830}")]
    public class IntellisenseScopeInfoProvider: IIntellisenseScopeInfoProvider
    {
        public IntellisenseScopeInfoFlags GetScopeInfoForItem(IInputAssistantItem inputItem)
        {
            var signatureIAItem = inputItem as ISignatureInputAssistantItem;
            var variableIAItem = inputItem as IVariableInputAssistantItem;
            var itemInfo = inputItem as IInputAssistantItem5;
            IVariable variable = null;
            ISignature signature = null;
            // Either cast may fail, which leaves variable or signature null for the service call.
            if (signatureIAItem != null)
                signature = signatureIAItem.Signature;
            if(variableIAItem != null)
                variable = variableIAItem.Variable;
            ItemTypeFlags type = ItemTypeFlags.None;
            if (itemInfo != null)
            {
                // Only the first set flag counts, checked in this order. An item flagged both
                // Keyword and Standard is classed as Keyword, and one with none of these stays
                // None.
                if(itemInfo.GetFlag(ItemFlags.Keyword))
                    type = ItemTypeFlags.Keyword;
                else if(itemInfo.GetFlag(ItemFlags.UserOperator))
                    type = ItemTypeFlags.UserOperator;
                else if(itemInfo.GetFlag(ItemFlags.UserFunctionBlock))
                    type = ItemTypeFlags.UserFunctionBlock;
                else if(itemInfo.GetFlag(ItemFlags.UserType))
                    type = ItemTypeFlags.UserType;
                else if(itemInfo.GetFlag(ItemFlags.Standard))
                    type = ItemTypeFlags.Standard;
            }
            // Without the extended service interface no scope is reported.
            ILMPreCompileSmartCodingService2 smartSVC = APEnvironment.LMServiceProvider.PreCompileSmartCodingService as ILMPreCompileSmartCodingService2;
            if(smartSVC != null)
                return smartSVC.GetIntellisenseScopeInfoForItem(variable, signature, type);
            return IntellisenseScopeInfoFlags.None;
        }

        public string[] GetScopeInfoNames(IntellisenseScopeInfoFlags itemScope)
        {
            LList<string> resultNames = new LList<string>();
            // None yields null rather than an empty array.
            if (itemScope == IntellisenseScopeInfoFlags.None)
                return null;
            if ((itemScope & IntellisenseScopeInfoFlags.Local) != IntellisenseScopeInfoFlags.None)
                resultNames.Add(Strings.IntellisenseScope_Local);
            if ((itemScope & IntellisenseScopeInfoFlags.Global) != IntellisenseScopeInfoFlags.None)
                resultNames.Add(Strings.IntellisenseScope_Global);
            if ((itemScope & IntellisenseScopeInfoFlags.Keyword) != IntellisenseScopeInfoFlags.None)
                resultNames.Add(Strings.IntellisenseScope_Keywords);
            // Labels follow the order Local, Global, Keyword, so Local|Keyword gives the Local and
            // Keywords labels. Flags set only outside these three also give null.
            if (resultNames.Count > 0)
                return resultNames.ToArray();
            else
                return null;
        }
    }
}
