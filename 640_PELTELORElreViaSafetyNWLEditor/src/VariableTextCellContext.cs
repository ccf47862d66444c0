/*
 * Builds the input assistant for a variable cell. It starts with one variables category, whose
 * read-only flag is cleared when the cell is an lvalue. Adapter settings, read on every call, can
 * rename that category to local variables and add a separate global one. They can also append a
 * keyword category whose operator callback rejects Operator.Empty. The resulting array holds one
 * to three categories.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    /// <summary>
    /// Text Box context for variable cells providing input assistant categories for variables.
    /// </summary>
    public class VariableTextCellContext : AbstractTextCellContext
    {
        /// <summary>
        /// False by default, so the read-only flag keeps the category's default unless IsLValue is
        /// set.
        /// </summary>
        private bool _bLValue;

        /// <summary>
        /// Construct a variable text cell context.
        /// </summary>
        public VariableTextCellContext()
        {
        }

        #region AbstractTextCellContext Overrides

        /// <summary>
        /// Collect the input assistant categories for the attribute.
        /// </summary>
        /// <returns></returns>
        public override IInputAssistantCategory[] CollectInputAssistantCategories()
        {
            LList<IInputAssistantCategory> categories = new LList<IInputAssistantCategory>();

            IVariablesInputAssistantCategory vars = APEnvironment.CreateVariablesInputAssistantCategory();
            // Only the first variables category is affected. The global category created below
            // never has this flag cleared.
            if (_bLValue)
            {
                // LValue
                vars.SetFlag(CategoryFlags.ReadOnly, false);
            }
            // These flags are copied from Adapter, so changing the Adapter settings changes the
            // next collection.
            vars.SetFlag(CategoryFlags.EnableWithNamespace, Adapter.InputAssistantEnableWithNamespace);
            vars.SetFlag(CategoryFlags.ShowAddressColumn, Adapter.InputAssistantShowAddressColumn);

            // The list holds this same object, so the renaming and callback changes below still
            // take effect on the added category.
            categories.Add(vars);           // local- only classes

            // When false, the single category stays under its default name and lists local and
            // global variables together.
            if (Adapter.InputAssistantSeparateLocalAndGlobalVars)
            {
                vars.Name = Strings.InputAssistantCategory_LocalVariables_Name;

                // A callback is replaced only when Adapter supplies one. Otherwise the category
                // keeps its own default.
                if (Adapter.InputAssistantCallbackSignatureOnlyLocal != null)
                    vars.CallbackSignature = Adapter.InputAssistantCallbackSignatureOnlyLocal;
                if (Adapter.InputAssistantCallbackVariableOnlyLocal != null)
                    vars.CallbackVariable = Adapter.InputAssistantCallbackVariableOnlyLocal;

                IVariablesInputAssistantCategory varsGlobal = APEnvironment.CreateVariablesInputAssistantCategory();
                varsGlobal.Name = Strings.InputAssistantCategory_GlobalVariables_Name;
                if (Adapter.InputAssistantCallbackSignatureOnlyGlobal != null)
                    varsGlobal.CallbackSignature = Adapter.InputAssistantCallbackSignatureOnlyGlobal;
                if (Adapter.InputAssistantCallbackVariableOnlyLocal != null)
                    varsGlobal.CallbackVariable = Adapter.InputAssistantCallbackVariableOnlyLocal;
                varsGlobal.SetFlag(CategoryFlags.EnableWithNamespace, Adapter.InputAssistantEnableWithNamespace);
                varsGlobal.SetFlag(CategoryFlags.ShowAddressColumn, Adapter.InputAssistantShowAddressColumn);
                
                categories.Add(varsGlobal);
            }

            if (Adapter.InputAssistantUseKeywordsInVariables)
            {
                // The keyword category is taken from Adapter rather than created here, so the flag
                // and callback are set on that object.
                IFBDImplementationKeywordsInputAssistantCategory catOp = Adapter.InputAssistantKeywordsCategory;
                catOp.SetFlag(CategoryFlags.BaseClass, true);
                catOp.CallbackOperator = new AcceptOperatorEventHandler(OnInputAssistantCallsAcceptFBDOperator);
                categories.Add(catOp);
            }
            // The order is local or combined variables, then global variables if they are split,
            // then keywords if enabled.
            return categories.ToArray();
        }

        /// <summary>
        /// Read by CollectInputAssistantCategories, so it must be set before the categories are
        /// collected.
        /// </summary>
        public bool IsLValue
        {
            get
            {
                return _bLValue;
            }
            set
            {
                _bLValue = value;
            }
        }

        public override bool HasInputAssistant
        {
            get
            {
                return true;
            }
        }

        #endregion

        /// <summary>
        /// Returns false only for Operator.Empty and accepts every other operator.
        /// </summary>
        private bool OnInputAssistantCallsAcceptFBDOperator(Operator op, string stOperator)
        {
            return (op == Operator.Empty) ? false : true;
        }
    }
}
