using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.VisualElem;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace VisuUtilities
{
    /// <summary>
    /// Generates a qualified expression text from an expression. 
    /// The qualified text is intended to reference only global elements and display elements that once were part of a display.
    /// Generally it means that a qualified expression text can be used to combine multiple displays into a single file. 
    /// </summary>
    public class QualifiedExpressionTextVisitor : DummyBaseClaseWithNotImplementMethods, IExprVisitor
    {
        /// <summary>
        /// A namespace prefix that qualifies all variables that can't be resolved in <see cref="Signature"/> (can be <see cref="string.Empty"/>).
        /// </summary>
        private string QualificationNamespace { get; }

        /// <summary>
        /// A <see cref="StringBuilder"/> that contains the result.
        /// </summary>
        private StringBuilder Builder { get; }

        /// <summary>
        /// The <see cref="IScanner"/> to resolve operator to text mapping.
        /// </summary>
        private IScanner Scanner { get; }

        /// <summary>
        /// Used to lookup variables as they would be written in a function block (optional).
        /// If not informed all variables are qualified with <see cref="QualificationNamespace"/>!
        /// </summary>
        private ISignature Signature { get; }

        /// <summary>
        /// An additional variable name that will be used instead of "this" scope variables (can be <see cref="string.Empty"/>).
        /// </summary>
        private string Variable { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="QualifiedExpressionTextVisitor"/> class.
        /// </summary>
        /// <param name="stQualificationNamespace">A namespace prefix that qualifies all variables that can't be resolved in <see cref="Signature"/> (can be <see cref="string.Empty"/>)</param>
        /// <param name="signature">Used to lookup variables as they would be written in a function block (optional; if not informed all variables are qualified with <paramref name="stQualificationNamespace"/>!)</param>
        /// <param name="scanner">The <see cref="IScanner"/> to resolve operator to text mapping</param>
        /// <param name="stVariable">An additional variable name that will be used instead of "this" scope variables (can be <see cref="string.Empty"/>)</param>
        private QualifiedExpressionTextVisitor(string stQualificationNamespace, ISignature signature, IScanner scanner, string stVariable)
        {
            QualificationNamespace = stQualificationNamespace;
            Signature = signature;
            Builder = new StringBuilder();
            Scanner = scanner;
            Variable = stVariable;
        }

        /// <summary>
        /// Dumps the qualified expression text.
        /// </summary>
        /// <param name="expressionToQualify">The <see cref="IExpression"/> that needs to be qualified</param>
        /// <param name="stQualificationNamespace">A namespace prefix that qualifies all variables that can't be resolved in <see cref="Signature"/> (can be <see cref="string.Empty"/>)</param>
        /// <param name="signature">Used to lookup variables as they would be written in a function block (optional; if not informed all variables are qualified with <paramref name="stQualificationNamespace"/>!)</param>
        /// <param name="scanner">The <see cref="IScanner"/> to resolve operator to text mapping</param>
        /// <param name="stVariable">An additional variable name that will be used instead of "this" scope variables (can be <see cref="string.Empty"/>)</param>
        /// <returns>The fully qualified variable namespace</returns>
        public static string DumpQualifiedExpressionText(IExpression expressionToQualify, string stQualificationNamespace, ISignature signature, IScanner scanner, string stVariable)
        {
            // A fresh visitor per call keeps Builder empty at the start, so results from different
            // expressions never mix.
            QualifiedExpressionTextVisitor visitor = new QualifiedExpressionTextVisitor(stQualificationNamespace, signature, scanner, stVariable);
            try
            {
                expressionToQualify.AcceptVisitor(visitor);
            }
            catch (NotSupportedException)
            {              
                // The expression can be simple written in text form
                return expressionToQualify.ToString();
            }
            return visitor.Builder.ToString();
        }

        /// <summary>
        /// A call expression.
        /// </summary>
        /// <param name="op">The <see cref="IOperatorExpression"/></param>
        public void visit(IOperatorExpression op)
        {
            // Prefix operators are written function style, OPNAME(a, b, ...), while every other
            // operator is written infix between its operands.
            if (IsPrefixOperator(op.Code))
            {
                Builder.Append(Scanner.GetOperatorText(op.Code));
                Builder.Append("(");
                AppendWithSeparator(", ", op.Operands);
                Builder.Append(")");
            }
            else
            {
                string operatorText = Scanner.GetOperatorText(op.Code);

                // never ever try to filter expressions without parenthesis
                Builder.Append("(");

                // The operator text is padded with single spaces, so with two operands a and b and
                // operator AND the result is (a AND b).
                AppendWithSeparator(" " + operatorText + " ", op.Operands);

                Builder.Append(")");
            }
        }

        /// <summary>
        /// A conversion expression.
        /// </summary>
        /// <param name="conv">The <see cref="IConversionExpression"/></param>
        public void visit(IConversionExpression conv)
        {
            // The conversion is written as a call named FROM_TO_TO. For example, a DATEANDTIME to
            // TIMEOFDAY conversion gives DT_TO_TOD(x).
            string from = MapTypeClassToName(conv.From);
            string to = MapTypeClassToName(conv.To);

            Builder.Append(from);
            Builder.Append("_TO_");
            Builder.Append(to);

            Builder.Append("(");

            conv.Exp.AcceptVisitor(this);

            Builder.Append(")");
        }

        /// <summary>
        /// A this object expression.
        /// </summary>
        /// <param name="thisexp">The <see cref="IThisExpression"/></param>
        public void visit(IThisExpression thisexp)
        {
            Builder.Append(thisexp.ToString());
        }

        /// <summary>
        /// A super object expression.
        /// </summary>
        /// <param name="baseexp">The <see cref="IBaseExpression"/></param>
        public void visit(IBaseExpression baseexp)
        {
            Builder.Append(baseexp.ToString());
        }

        /// <summary>
        /// A literal expression.
        /// </summary>
        /// <param name="literal">The <see cref="ILiteralExpression"/></param>
        public void visit(ILiteralExpression literal)
        {
            Builder.Append(literal.ToString());
        }

        /// <summary>
        /// An adress expression.
        /// </summary>
        /// <param name="address">The <see cref="IAddressExpression"/></param>
        public void visit(IAddressExpression address)
        {
            Builder.Append(address.ToString());
        }

        /// <summary>
        /// A variable expression.
        /// </summary>
        /// <param name="variable">The <see cref="IVariableExpression"/></param>
        public void visit(IVariableExpression variable)
        {
            // A variable counts as resolved only when its name matches a signature entry, ignoring
            // case. Without a signature, every variable takes the namespace branch below.
            if (null != Signature && Signature.All.Any(allVar => variable.Name.Equals(allVar.Name, StringComparison.OrdinalIgnoreCase)))
            {
                // When the POU type is not (Operator)88, a resolved variable is prefixed with the
                // namespace, if one is set, and the signature name, as in NS.POU.var.
                if (Signature.POUType != (Operator)88) // variables of a global variable list?
                {
                    if (!string.IsNullOrEmpty(QualificationNamespace))
                    {
                        Builder.Append(QualificationNamespace);
                        Builder.Append(".");
                    }

                    Builder.Append(Signature.Name);
                    Builder.Append(".");
                }
                else if (!string.IsNullOrEmpty(Variable))
                {
                    Builder.Append(Variable);
                    Builder.Append(".");
                }
            }
            else if (!string.IsNullOrEmpty(QualificationNamespace))
            {
                Builder.Append(QualificationNamespace);
                Builder.Append(".");
            }

            Builder.Append(variable.ToString());
        }

        /// <summary>
        /// An array data access expression.
        /// </summary>
        /// <param name="indexaccess">The <see cref="IIndexAccessExpression"/></param>
        public void visit(IIndexAccessExpression indexaccess)
        {
            // The base is visited first so that it is qualified. The indices are visited too, so
            // variables used as indices are qualified as well.
            indexaccess.Var.AcceptVisitor(this);

            Builder.Append("[");

            AppendWithSeparator(", ", indexaccess.Accesses);

            Builder.Append("]");
        }

        /// <summary>
        /// A component data access expression.
        /// </summary>
        /// <param name="compo">The <see cref="ICompoAccessExpression"/></param>
        public void visit(ICompoAccessExpression compo)
        {
            // Only the left side is qualified. The right side is a member name and is written as
            // is, so NS.a.b rather than NS.a.NS.b.
            compo.Left.AcceptVisitor(this);
            Builder.Append("." + compo.Right.ToString());
        }

        /// <summary>
        /// A dereference expression.
        /// </summary>
        /// <param name="deref">The <see cref="IDeRefAccessExpression"/></param>
        public void visit(IDeRefAccessExpression deref)
        {
            deref.Base.AcceptVisitor(this);
            Builder.Append("^");
        }

        /// <summary>
        /// A global scope expression.
        /// </summary>
        /// <param name="globexp">The <see cref="IGlobalScopeExpression"/></param>
        public void visit(IGlobalScopeExpression globexp)
        {
            // No global scope marker is written. The base is qualified the same way as any other
            // variable.
            globexp.Base.AcceptVisitor(this);
        }

        /// <summary>
        /// Checks if the <paramref name="op"/> is a prefix operator.
        /// </summary>
        /// <param name="op">The <see cref="Operator"/></param>
        /// <returns><c>True</c> if <paramref name="op"/> is a prefix operator; otherwise <c>false</c></returns>
        internal static bool IsPrefixOperator(Operator op)
        {
            // This list decides the function-style versus infix form in
            // visit(IOperatorExpression). An operator missing from it is written infix between its
            // operands.
            switch (op)
            {
                case (Operator)1:
                case (Operator)28:
                case (Operator)29:
                case (Operator)33:
                case (Operator)34:
                case (Operator)35:
                case (Operator)36:
                case (Operator)37:
                case (Operator)38:
                case (Operator)39:
                case (Operator)40:
                case (Operator)41:
                case (Operator)42:
                case (Operator)43:
                case (Operator)44:
                case (Operator)45:
                case (Operator)46:
                case (Operator)47:
                case (Operator)48:
                case (Operator)49:
                case (Operator)50:
                case (Operator)51:
                case (Operator)52:
                case (Operator)53:
                case (Operator)54:
                case (Operator)55:
                case (Operator)56:
                case (Operator)57:
                case (Operator)58:
                case (Operator)59:
                case (Operator)133:
                case (Operator)153:
                case (Operator)154:
                case (Operator)188:
                case (Operator)193:
                case (Operator)194:
                case (Operator)195:
                case (Operator)196:
                case (Operator)197:
                case (Operator)198:
                case (Operator)199:
                case (Operator)201:
                case (Operator)203:
                case (Operator)204:
                case (Operator)220:
                case (Operator)221:
                case (Operator)222:
                case (Operator)233:
                case (Operator)236:
                case (Operator)242:
                case (Operator)245:
                case (Operator)246:
                case (Operator)247:
                case (Operator)248:
                case (Operator)249:
                case (Operator)252:
                case (Operator)253:
                case (Operator)254:
                case (Operator)255:
                case (Operator)256:
                case (Operator)266:
                case (Operator)267:
                case (Operator)268:
                case (Operator)269:
                case (Operator)270:
                case (Operator)277:
                case (Operator)278:
                case (Operator)279:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Appends a number of <see cref="IExprement"/>s from <paramref name="exprementsToVisit"/> to <see cref="Builder"/> using <paramref name="seperator"/> to qualify the operator text
        /// </summary>
        /// <param name="seperator">The splitter text between the elements</param>
        /// <param name="exprementsToVisit"><see cref="IExprement"/>s to process</param>
        private void AppendWithSeparator(string seperator, IEnumerable<IExprement> exprementsToVisit)
        {
            // The first element is written with no separator in front. An empty sequence writes
            // nothing, so a prefix call with no operands becomes OP().
            bool shouldNotAddSeparator = true;

            foreach (var element in exprementsToVisit)
            {
                if (shouldNotAddSeparator)
                {
                    shouldNotAddSeparator = false;
                }
                else
                {
                    Builder.Append(seperator);
                }

                element.AcceptVisitor(this);
            }
        }

        /// <summary>
        /// Maps a <see cref="TypeClass"/> to a <see cref="string"/> that raw type <paramref name="typeClass"/> represents
        /// </summary>
        /// <param name="typeClass">The <see cref="TypeClass"/></param>
        /// <returns>A <see cref="string"/> that <paramref name="typeClass"/> represents</returns>
        private static string MapTypeClassToName(TypeClass typeClass)
        {
            // Most type names are the enum name in upper case. The listed cases differ from that,
            // so they are spelled out explicitly.
            switch (typeClass)
            {
                case TypeClass.DATEANDTIME:
                    return "DT";
                case TypeClass.TIMEOFDAY:
                    return "TOD";
                case TypeClass.LTOD:
                    return "LTOD";
                case TypeClass.UXINT:
                    return "__UXINT";
                case TypeClass.XWORD:
                    return "__XWORD";
                case TypeClass.XINT:
                    return "__XINT";
                default:
                    return typeClass.ToString().ToUpperInvariant();
            }
        }
    }
}
