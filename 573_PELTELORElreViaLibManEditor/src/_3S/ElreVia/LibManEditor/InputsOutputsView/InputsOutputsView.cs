/*
 * Wraps language-model items as attributed text tokens for link-label controls in the inputs and
 * outputs view. LinkLabelControlContentProvider supplies a token list, either converted by
 * InputsOutputsController or built from a VariableInfo. It also records whether that content may
 * be edited and hands every link click back to the controller. The token subclasses carry the
 * signature, expression or user-defined type behind the displayed text, so a click handler can get
 * back the model object.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor.InputsOutputsView
{
    internal class SignatureAttributedString : AttributedString
    {
        internal SignatureAttributedString(ISignature sign, string stTextualRepresentation) : base(stTextualRepresentation, true)
        {
            Signature = sign;
        }

        internal ISignature Signature { get; private set; }
    }

    internal class LinkLabelControlContentProvider : ILinkLabelControlContentProvider
    {
        private InputsOutputsController _controller;
        private IEnumerable<AttributedString> _tokens;

        internal LinkLabelControlContentProvider(InputsOutputsController controller, IEnumerable<IAttributedString> tokens)
        {
            _controller = controller;
            _tokens = controller.ConvertTokens(tokens);

            // The controller converts the raw tokens for display, but editability is decided on
            // the unconverted input. One expression or user-defined type token anywhere in the
            // sequence is enough to make the content editable.
            var textDeclToken = tokens.Where(typeDeclToken =>
                typeDeclToken is IExpressionAttributedString || typeDeclToken is IUserdefTypeAttributedString).FirstOrDefault();

            Editable = textDeclToken != null;
        }

        internal LinkLabelControlContentProvider(InputsOutputsController controller, VariableInfo variableInfo)
        {
            _controller = controller;

            // A variable yields exactly one token. If it is inherited, the token is the name of
            // the signature it comes from, linked to that signature. Otherwise it is an empty
            // normal string. Only the inherited case is editable.
            List<AttributedString> tokens = new List<AttributedString>();
            string stInheritedFrom = variableInfo.InheritedFrom;
            bool bInherited = !string.IsNullOrEmpty(stInheritedFrom);
            if (bInherited)
                tokens.Add(new SignatureAttributedString(variableInfo.InheritedFromSignature, stInheritedFrom));
            else
                tokens.Add(AttributedString.CreateNormalString(string.Empty));

            _tokens = tokens;

            Editable = bInherited;
        }

        internal bool Editable { get; private set; }

        #region + Interface ILinkLabelControlContentProvider +

        public IEnumerable<AttributedString> GetStringTokens()
        {
            return _tokens;
        }

        /// <summary>
        /// Forwards the click to the controller through its ILinkLabelControlContentProvider
        /// implementation, so the controller decides what the clicked token opens.
        /// </summary>
        public void LinkLabelClicked(AttributedString attributedString)
        {
            ((ILinkLabelControlContentProvider)_controller).LinkLabelClicked(attributedString);
        }

        #endregion
    }

    [DebuggerDisplay("({Text}, {Expression}")]
    public class ExpressionAttributedString : AttributedString
    {
        internal IExpression Expression { get; private set; }

        /// <summary>
        /// The displayed text is the expression's ToString result, taken in the base call before
        /// the property is set, so a null expression fails there.
        /// </summary>
        internal ExpressionAttributedString(IExpression expression, bool bAvailable) : base(expression.ToString(), true, bAvailable)
        {
            Expression = expression;
        }
    }

    [DebuggerDisplay("({Text}, {UserdefType}")]
    public class UserdefTypeAttributedString : AttributedString
    {
        internal IUserdefType UserdefType { get; private set; }

        internal UserdefTypeAttributedString(IUserdefType userdefType, string stTypeName, bool bAvailable)
            : base(stTypeName, true, bAvailable)
        {
            UserdefType = userdefType;
        }
    }
}
