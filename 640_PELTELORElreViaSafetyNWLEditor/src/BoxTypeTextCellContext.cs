/*
 * Builds the input assistant categories for a box type text cell. The function block category is
 * always present. Unless FunctionBlockOnly is set, the adapter's flags decide whether a category
 * of functions and programs and the conversion operators are added. In that case the adapter's
 * keyword category is also added, with a callback that filters operators. HasInputAssistant is
 * always true here.
 */
using System.Linq;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Safety;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    public class BoxTypeTextCellContext : AbstractTextCellContext
    {
        private bool _bFunctionBlockOnly = false;

        public BoxTypeTextCellContext()
        {
        }

        public bool FunctionBlockOnly
        {
            get { return _bFunctionBlockOnly; }
            set { _bFunctionBlockOnly = value; }
        }

        public override IInputAssistantCategory[] CollectInputAssistantCategories()
        {
            LList<IInputAssistantCategory> categoryList = new LList<IInputAssistantCategory>();

            // Function block category: declarations off, namespaces and POU types taken from the
            // adapter, extern entries on.
            IStructuredTypesInputAssistantCategory fbCategory = APEnvironment.CreateStructuredTypesInputAssistantCategory();
            fbCategory.Name = Strings.Functionblocks;
            fbCategory.SetFlag(CategoryFlags.Declaration, false);

            fbCategory.SetFlag(CategoryFlags.ShowNamespaces, this.Adapter.InputAssistantEnableWithNamespace);

            fbCategory.POUTypes = this.Adapter.InputAssistantTypes;
            fbCategory.SetFlag(CategoryFlags.Extern, true);
            categoryList.Add(fbCategory);

            // FunctionBlockOnly trims the list to the single function block category.
            if (!_bFunctionBlockOnly)
            { 
                if (this.Adapter.InputAssistantAddPOUsCategory)
                {
                    IPOUsInputAssistantCategory pouCategory = APEnvironment.CreatePOUsInputAssistantCategory();
                    pouCategory.SetFlag(CategoryFlags.AllowInVAR_OUTPUT, false);
                    pouCategory.POUTypes = new Operator[] { Operator.Function, Operator.Program };
                    categoryList.Add(pouCategory);
                }

                // Keywords.
                IFBDImplementationKeywordsInputAssistantCategory keywordsCat = this.Adapter.InputAssistantKeywordsCategory;
                keywordsCat.SetFlag(CategoryFlags.AllowForInitialValue, false);
                // The keyword category is the adapter's own instance, so the flag and callback set
                // here stay on that object.
                keywordsCat.CallbackOperator = new AcceptOperatorEventHandler(OnInputAssistantCallsAcceptFBDOperator);
                categoryList.Add(keywordsCat);

                // Conversion operators
                if (!this.Adapter.IsSafetyBasicPOUObject)
                {
                    categoryList.Add(this.Adapter.InputAssistantConversionOperatorsCategory);
                }
            }

            IInputAssistantCategory[] categories = categoryList.ToArray();
            return categories;
        }

        public override bool HasInputAssistant
        {
            get
            {
                bool bResult = true;
                return bResult;
            }
        }

        /// <summary>
        /// Rejects AndInParentheses and two further operators given here only by their numeric
        /// values. Every other operator is accepted.
        /// </summary>
        private bool OnInputAssistantCallsAcceptFBDOperator(Operator op, string stOperator)
        {
            if (op == Operator.AndInParentheses)
                return false;

            if ((int)op == 234)
                return false;

            if ((int)op == 235)
                return false;

            return true;
        }
    }
}
