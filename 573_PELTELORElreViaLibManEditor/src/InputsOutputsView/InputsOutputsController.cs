/*
 * Drives the inputs/outputs view for a library signature or property. Initialize first hides the
 * hint and records the library path and scope signature. It then builds the table model and the
 * declaration caption, pushes both to the model listener, and may focus one named variable row.
 * The caption and the table's link cells resolve clicks through LinkLabelClicked, which turns a
 * token into a signature and hands it to the navigator. The navigator is injected through the
 * setter and may stay null; then links render as plain text and clicks never navigate. Click
 * resolution reuses the library path and scope signature stored by Initialize.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;

#pragma warning disable SA1600 // Elements should be documented

namespace PELTELOR.ElreVia.LibManEditor.InputsOutputsView
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Major Code Smell",
        "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)",
        Justification = "Further reduction of class coupling will lead to unreasonably splitting this class.")]
    sealed internal class InputsOutputsController : IInputsOutputsViewListener, ILinkLabelControlContentProvider
    {
        /// <summary>
        /// Receives the table model, caption, hint text, hint visibility and focus requests
        /// produced by this controller.
        /// </summary>
        private IInputsOutputsModelListener _inputsOutputsModelListener;

        /// <summary>
        /// Target for link navigation; while null, converted tokens are plain text and every
        /// navigation call is skipped.
        /// </summary>
        private INavigator _navigator;

        /// <summary>
        /// Set by either Initialize overload and stays null until then, which the focus search
        /// checks before scanning rows.
        /// </summary>
        private InputsOutputsTreeTableModel _inputsOutputsTreeTableModel;
        private IEnumerable<AttributedString> _captionTokens;
        /// <summary>
        /// Kept from Initialize so LinkLabelClicked can rebuild the precompile scope; the global
        /// lookup is skipped if this path is null or empty.
        /// </summary>
        private string _stLibraryPath;
        /// <summary>
        /// Scope root for both token generation and click resolution; the global lookup is skipped
        /// while it is null.
        /// </summary>
        private ISignature _signatureForCreatingScope;

        internal InputsOutputsController(IInputsOutputsModelListener inputsOutputsModelListener)
        {
            _inputsOutputsModelListener = inputsOutputsModelListener;
        }

        public void Initialize(SignatureOrPropertyInfo signOrPropInfo, string variableToSelect, Guid appGuid, out Control variableControlToFocus)
        {
            if (signOrPropInfo == null) { throw new ArgumentNullException(nameof(signOrPropInfo)); }

            // The hint starts hidden, and only the signature overload may show it again, for
            // qualified-only namespaces.
            _inputsOutputsModelListener.SetVisible(EEditorPosition.Hint, false);

            _stLibraryPath = signOrPropInfo.LibraryPath;
            _signatureForCreatingScope = signOrPropInfo.SignatureForCreatingScope;

            // The cast yields null if the utilities object does not implement this interface.
            IPreCompileUtilities11 preCompileUtilities = APEnvironment.LanguageModelUtilities.PreCompileUtils as IPreCompileUtilities11;
            ILMPreCompileSet preCompileSet = Common.GetLibraryContext(_stLibraryPath) as ILMPreCompileSet;

            IEnumerable<IAttributedString> signOrPropDeclTokens;

            // A signature takes precedence when both are set; having neither is reported as a null
            // argument.
            if (signOrPropInfo.Signature != null)
            {
                signOrPropDeclTokens = Initialize(preCompileUtilities, preCompileSet, signOrPropInfo.Signature, appGuid);
            }
            else if (signOrPropInfo.PropertyInfo != null)
            {
                signOrPropDeclTokens = Initialize(preCompileUtilities, preCompileSet, signOrPropInfo.PropertyInfo);
            }
            else
            {
                throw new ArgumentNullException(nameof(signOrPropInfo));
            }

            // ConvertTokensUnsafe is an iterator, so the navigator and primary-project checks run
            // each time the caption is enumerated, not at this point.
            _captionTokens = ConvertTokens(signOrPropDeclTokens);
            // The listener reads the caption back through GetStringTokens on this provider.
            _inputsOutputsModelListener.SetCaption(this);
            // Stays null when no row matches or the listener returns no control for any match.
            variableControlToFocus = null;
            if (variableToSelect != null && _inputsOutputsTreeTableModel != null)
            {
                // Scans only top-level rows, and the property model has none, so nothing is
                // focused there. Names match case-insensitively: selecting "Count" focuses a row
                // named "COUNT". If FocusNode returns no control, the search moves on to a later
                // matching row.
                for (int i = 0; i < _inputsOutputsTreeTableModel.Sentinel.ChildCount; i++)
                {
                    InputsOutputsTreeTableNode inNode = _inputsOutputsTreeTableModel.Sentinel.GetChild(i) as InputsOutputsTreeTableNode;
                    VariableInfo varInfo = inNode == null ? null : inNode.VariableInfo;
                    if (varInfo == null) continue;
                    if (!string.Equals(varInfo.Variable.OrgName, variableToSelect, StringComparison.OrdinalIgnoreCase)) continue;
                    variableControlToFocus = _inputsOutputsModelListener.FocusNode(inNode);
                    if (variableControlToFocus == null) continue;
                    break;
                }
            }
        }

        public INavigator Navigator { set => _navigator = value; }

        public IEnumerable<AttributedString> GetStringTokens()
        {
            return _captionTokens;
        }

        public void LinkLabelClicked(AttributedString attributedString)
        {
            IExpression expr = null;

            // Expression tokens have no direct target and fall through to the scope-based lookup
            // below.
            if (attributedString is ExpressionAttributedString exprToken)
            {
                expr = exprToken.Expression;
            }
            else if (attributedString is UserdefTypeAttributedString userdefTypeToken)
            {
                // A type that does not expose IUserdefType2 has no name expression or precompile
                // ID, so the click ends with an error message.
                if (!(userdefTypeToken.UserdefType is IUserdefType2 udt))
                {
                    APEnvironment.MessageService.Error(string.Format(Strings.UnableToFind, attributedString.Text), "UnableToFind");
                    return;
                }

                expr = udt.NameExpression;
                // Looks up the type by precompile ID first; if that fails, its name expression is
                // resolved globally below.
                ISignature udtSign = APEnvironment.LMServiceProvider.PreCompileService.GetSignatureForPrecompileID(udt.SignatureId);
                if (udtSign != null)
                {
                    _navigator?.NavigateTo(udtSign);
                    return;
                }
            }
            else if (attributedString is SignatureAttributedString signatureToken)
            {
                // Signature tokens already carry their target, so no lookup is needed.
                _navigator?.NavigateTo(signatureToken.Signature);
                return;
            }

            // Any other token kind leaves expr null, so the click does nothing.
            if (!string.IsNullOrEmpty(_stLibraryPath) && _signatureForCreatingScope != null && expr != null)
            {
                ILMPreCompileSet preCompileSet = Common.GetLibraryContext(_stLibraryPath) as ILMPreCompileSet;

                // Builds a fresh scope over the library's precompile set, rooted at the scope
                // signature's object, and searches it globally for the clicked expression.
                ISignature sign = (APEnvironment.LMServiceProvider.PreCompileService
                    .CreatePrecompileScope(preCompileSet, _signatureForCreatingScope.ObjectGuid) as IPrecompileScope2)
                    .FindSignatureGlobal(expr);

                if (sign == null)
                {
                    APEnvironment.MessageService.Error(
                        string.Format(Strings.UnableToFind, expr.ToString()),
                        "UnableToFind");
                    return;
                }

                _navigator?.NavigateTo(sign);
            }
        }

        internal IEnumerable<AttributedString> ConvertTokens(IEnumerable<IAttributedString> declTokens)
        {
            try
            {
                return ConvertTokensUnsafe(declTokens);
            }
            catch
            {
                return Array.Empty<AttributedString>();
            }
        }

        /// <summary>
        /// Maps language-model tokens to view tokens lazily, and produces nothing without a primary
        /// project. Plain text becomes a normal non-link string, and so does every token when no
        /// navigator is set. Expression and user-defined type tokens become clickable links that
        /// keep their Available flag. Tokens of any other kind produce nothing.
        /// </summary>
        private IEnumerable<AttributedString> ConvertTokensUnsafe(IEnumerable<IAttributedString> declTokens)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                yield break;
            }

            foreach (IAttributedString t in declTokens)
            {
                IExpressionAttributedString expressionToken = t as IExpressionAttributedString;
                IUserdefTypeAttributedString userdefTypeToken = t as IUserdefTypeAttributedString;

                if (t is IPlainTextAttributedString || _navigator == null)
                {
                    yield return AttributedString.CreateNormalString(t.Text);
                    continue;
                }
                else if (expressionToken != null)
                {
                    yield return new ExpressionAttributedString(expressionToken.Expression, expressionToken.Available);
                }
                else if (userdefTypeToken != null)
                {
                    yield return new UserdefTypeAttributedString(userdefTypeToken.UserdefType, t.Text, userdefTypeToken.Available);
                }
            }
        }

        /// <summary>
        /// Builds and publishes the signature's row model, sets the hint for qualified-only
        /// signatures, and returns the declaration tokens for the caption.
        /// </summary>
        private IEnumerable<IAttributedString> Initialize(
            IPreCompileUtilities11 utils,
            ILMPreCompileSet preCompileSet,
            ISignature signature,
            Guid appGuid)
        {
            IEnumerable<IAttributedString> declTokens = utils.GetSignatureDeclarationTokens(
                signature, appGuid, preCompileSet, _signatureForCreatingScope);

            _inputsOutputsTreeTableModel =
                new InputsOutputsTreeTableModel(this, signature, appGuid, preCompileSet, utils);

            _inputsOutputsModelListener.SetTableModel(_inputsOutputsTreeTableModel);

            // Qualified-only namespaces show a hint worded for enums or for GVLs. Other
            // qualified-only kinds hide the hint and set it to null, while signatures without the
            // attribute hide it and set it to an empty string.
            if (signature.HasAttribute("qualified_only"))
            {
                bool visible = false;
                string hint = null;
                if (signature.POUType == Operator.NAMESPACE)
                {
                    visible = true;
                    if (signature.GetFlag(SignatureFlag.ENUM))
                    {
                        hint = Strings.QualifiedOnlyHintEnum;
                    }
                    else
                    {
                        hint = Strings.QualifiedOnlyHintGVL;
                    }
                }
                _inputsOutputsModelListener.SetVisible(EEditorPosition.Hint, visible);
                _inputsOutputsModelListener.SetHint(hint);
                return declTokens;
            }

            _inputsOutputsModelListener.SetVisible(EEditorPosition.Hint, false);
            _inputsOutputsModelListener.SetHint(string.Empty);
            return declTokens;
        }

        /// <summary>
        /// Properties get an empty model with no columns or rows, so the table is cleared and no
        /// variable can be focused.
        /// </summary>
        private IEnumerable<IAttributedString> Initialize(
            IPreCompileUtilities11 utils,
            ILMPreCompileSet preCompileSet,
            PropertyInfo propertyInfo)
        {
            _inputsOutputsTreeTableModel = new InputsOutputsTreeTableModel();
            _inputsOutputsModelListener.SetTableModel(_inputsOutputsTreeTableModel);

            // Checked only in debug builds; the caller reaches this overload only with a non-null
            // PropertyInfo.
            Debug.Assert(propertyInfo != null);

            return utils.GetPropertyDeclarationTokens(
                propertyInfo.Variable, propertyInfo.Getter, propertyInfo.Setter, preCompileSet, _signatureForCreatingScope);
        }
    }
}
