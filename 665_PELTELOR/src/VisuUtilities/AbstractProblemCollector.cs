using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities.Problems;

namespace VisuUtilities
{
    /// <summary>
    /// Every statement visit throws NotSupportedException, so a statement anywhere in an expression
    /// ends the whole qualified dump and the caller falls back to the expression's plain ToString
    /// text.
    /// </summary>
    public class DummyBasClassWithNotImplementedStatementVisitMethods
    {
        #region IStatementVisitor Members

        /// <summary>
        /// While loops not allowed 
        /// </summary>
        public virtual void visit(LanguageModel.IWhileStatement whilst) { throw new NotSupportedException(); }
        /// <summary>
        /// Repeat loops not allowed 
        /// </summary>
        public virtual void visit(LanguageModel.IRepeatStatement repeat) { throw new NotSupportedException(); }
        /// <summary>
        /// For loops not allowed 
        /// </summary>
        public virtual void visit(LanguageModel.IForStatement forloop) { throw new NotSupportedException(); }
        /// <summary>
        /// Exit(for/while) loops not allowed 
        /// </summary>
        public virtual void visit(LanguageModel.IExitStatement exit) { throw new NotSupportedException(); }
        /// <summary>
        /// Continue loops not allowed 
        /// </summary>
        public virtual void visit(LanguageModel.IContinueStatement cont) { throw new NotSupportedException(); }
        /// <summary>
        /// Sequence statements not allowed 
        /// </summary>
        public virtual void visit(LanguageModel.ISequenceStatement seq) { throw new NotSupportedException(); }
        /// <summary>
        /// If statements not allowed 
        /// </summary>
        public virtual void visit(LanguageModel.IIfStatement ifst) { throw new NotSupportedException(); }
        /// <summary>
        /// Return statements not allowed 
        /// </summary>
        public virtual void visit(LanguageModel.IReturnStatement returnst) { throw new NotSupportedException(); }
        /// <summary>
        /// Jumps not allowed 
        /// </summary>
        public virtual void visit(LanguageModel.IJumpStatement gotost) { throw new NotSupportedException(); }
        /// <summary>
        /// Labels not allowed 
        /// </summary>
        public virtual void visit(LanguageModel.ILabelStatement label) { throw new NotSupportedException(); }
        /// <summary>
        /// Comments not allowed 
        /// </summary>
        public virtual void visit(LanguageModel.ICommentStatement comment) { throw new NotSupportedException(); }
        /// <summary>
        /// Pragma not allowed 
        /// </summary>
        public virtual void visit(LanguageModel.IPragmaStatement pragma) { throw new NotSupportedException(); }
        /// <summary>
        /// Expression statements not allowed 
        /// </summary>
        public virtual void visit(LanguageModel.IExpressionStatement expstat) { throw new NotSupportedException(); }
        #endregion
    }

    /// <summary>
    /// Dummy base class to use for visit methods we don`t want to handle
    /// </summary>
    public class DummyBaseClaseWithNotImplementMethods:DummyBasClassWithNotImplementedStatementVisitMethods
    {
        #region IExprVisitor Member
        /// <summary>
        /// Assignment expressions not allowed 
        /// </summary>
        public virtual void visit(LanguageModel.IAssignmentExpression assign) { throw new NotSupportedException(); }
        /// <summary>
        /// Call expressions not allowed 
        /// </summary>
        public virtual void visit(LanguageModel.ICallExpression call) { throw new NotSupportedException(); }
        /// <summary>
        /// Empty statements not allowed 
        /// </summary>
        public virtual void visit(LanguageModel.IEmptyStatement empty) { throw new NotSupportedException(); }
        /// <summary>
        /// Case ranges not allowed 
        /// </summary>
        public virtual void visit(LanguageModel.ICaseRangeExpression caserange) { throw new NotSupportedException(); }
        /// <summary>
        /// Case labels not allowed 
        /// </summary>
        public virtual void visit(LanguageModel.ICaseLabelStatement caselabel) { throw new NotSupportedException(); }
        /// <summary>
        /// Case statements not allowed 
        /// </summary>
        public virtual void visit(LanguageModel.ICaseStatement casest) { throw new NotSupportedException(); }
        /// <summary>
        /// Breakpoints not allowed 
        /// </summary>
        public virtual void visit(LanguageModel.IBreakPointStatement bpstate) { throw new NotSupportedException(); }
        /// <summary>
        /// Define references not allowed 
        /// </summary>
        public virtual void visit(LanguageModel.IDefineReference defref) { throw new NotSupportedException(); }
        /// <summary>
        /// Variable references not allowed 
        /// </summary>
        public virtual void visit(LanguageModel.IVariableReference varref) { throw new NotSupportedException(); }
        /// <summary>
        /// Type references not allowed 
        /// </summary>
        public virtual void visit(LanguageModel.ITypeReference typeref) { throw new NotSupportedException(); }
        /// <summary>
        /// Pou references not allowed 
        /// </summary>
        public virtual void visit(LanguageModel.IPouReference pouref) { throw new NotSupportedException(); }
        /// <summary>
        /// Defined expression not allowed 
        /// </summary>
        public virtual void visit(LanguageModel.IDefinedExpression defexp) { throw new NotSupportedException(); }
        /// <summary>
        /// Pragma operator expressions not allowed 
        /// </summary>
        public virtual void visit(LanguageModel.IPragmaOperatorExpression popexp) { throw new NotSupportedException(); }
        /// <summary>
        /// Pragma if statements not allowed 
        /// </summary>
        public virtual void visit(LanguageModel.IPragmaIfStatement pifst) { throw new NotSupportedException(); }
        /// <summary>
        /// Define statements not allowed 
        /// </summary>
        public virtual void visit(LanguageModel.IDefineStatement defstate) { throw new NotSupportedException(); }
        /// <summary>
        /// Has type expressions not allowed 
        /// </summary>
        public virtual void visit(LanguageModel.IHasTypeExpression hastype) { throw new NotSupportedException(); }
        /// <summary>
        /// Has attribute expressions not allowed 
        /// </summary>
        public virtual void visit(LanguageModel.IHasAttributeExpression hasattribute) { throw new NotSupportedException(); }
        /// <summary>
        /// Has value expressions not allowed 
        /// </summary>
        public virtual void visit(LanguageModel.IHasValueExpression hasvalue) { throw new NotSupportedException(); }
        /// <summary>
        /// Pragma assertions not allowed 
        /// </summary>
        public virtual void visit(LanguageModel.IPragmaAssertion assertion) { throw new NotSupportedException(); }
        #endregion
    }
    /// <summary>
    /// Creates a string-dump of an expression supporting the use of dots as operator,
    /// literals and variables
    /// </summary>
    public class QualifiedExpressionTextVisitor : DummyBaseClaseWithNotImplementMethods, LanguageModel.IExprVisitor
    {
        /// <summary>
        /// Creates a visitor for a given signature, scanner and given qualification namespace
        /// </summary>
        private QualifiedExpressionTextVisitor(string stQualificationNamespace, LanguageModel.ISignature signature, LanguageModel.IScanner scanner, string stVariable)
        {
            // The namespace may be null or empty; the variable visit then leaves non-local names
            // unqualified instead of writing a leading dot.
            QualificationNamespace = stQualificationNamespace;
            Signature              = signature;
            Builder                = new System.Text.StringBuilder();
            Scanner                = scanner;
            Variable               = stVariable;
        }

        /// <summary>
        /// Outputs the currently visited text qualifed with the current qualification namespace
        /// </summary>
        public static string DumpQualifiedExpressionText(LanguageModel.IExpression expressionToQualify, string stQualificationNamespace, LanguageModel.ISignature signature, LanguageModel.IScanner scanner, string stVariable)
        {
            // A fresh visitor is built per call, because the builder collects text across the
            // whole visit and must start empty.
            QualifiedExpressionTextVisitor dumpVisitor = new QualifiedExpressionTextVisitor(stQualificationNamespace, signature, scanner, stVariable);
            try
            {
                // A visit that throws partway leaves half-built text in the builder; it is thrown
                // away, never returned.
                expressionToQualify.AcceptVisitor(dumpVisitor);
            }
            catch (NotSupportedException)
            {
                // Any unsupported node, however deep, makes the whole result the unqualified
                // original text, so the output is either fully qualified or not qualified at all.
                return expressionToQualify.ToString();
            }
            return dumpVisitor.Builder.ToString();
        }

        #region IExprVisitor Members
        /// <summary>
        ///     Outputs the currently visted infix or prefix operator with its operands
        ///     The visitation of the operands is deffered to each individual operand
        ///     
        /// </summary>
        public void visit(LanguageModel.IOperatorExpression op)
        {
            // Prefix operators are written as calls, for example NOT(a); infix ones are written
            // bracketed with the operator between the operands, for example (a + b).
            if (IsPrefixOperator(op.Code))
            {
                Builder.Append(Scanner.GetOperatorText(op.Code));
                Builder.Append("(");
                AppendWithSeparator(", ", op.Operands);
                Builder.Append(")");
            }
            else
            {
                // The brackets around every infix operation keep the original precedence without
                // having to compare operator priorities.
                string stOperator = Scanner.GetOperatorText(op.Code);
                Builder.Append("(");
                AppendWithSeparator(" " + stOperator + " ", op.Operands);
                Builder.Append(")");
            }
        }

        // Visit conversion expression without type-namespace
        public void visit(LanguageModel.IConversionExpression conv)
        {
            // Only the type class is used, so the conversion is written as a plain name like
            // INT_TO_REAL without a type namespace.
            string stType1 = MapTypeClassToName(conv.From);
            string stType2 = MapTypeClassToName(conv.To);

            Builder.Append(stType1);
            Builder.Append("_TO_");
            Builder.Append(stType2);
            Builder.Append("(");
            conv.Exp.AcceptVisitor(this);
            Builder.Append(")");
        }

        public void visit(LanguageModel.IThisExpression thisexp)
        {
            Builder.Append(thisexp.ToString());
        }

        public void visit(LanguageModel.IBaseExpression baseexp)
        {
            Builder.Append(baseexp.ToString());
        }

        public void visit(LanguageModel.ILiteralExpression literal)
        {
            Builder.Append(literal.ToString());
        }

        public void visit(LanguageModel.IAddressExpression address)
        {
            Builder.Append(address.ToString());
        }

        /// <summary>
        /// The name is matched against the signature case-insensitively, since a variable may be
        /// written in a different case from its declaration.
        /// </summary>
        public void visit(LanguageModel.IVariableExpression variable)
        {
            if (Signature != null && Signature.All.Any(allVar => variable.Name.Equals(allVar.Name, StringComparison.OrdinalIgnoreCase)))
            {
                //local variable, If parameter type static variable, Method qualifiy the variable with the visual element name qualificationNamespace
                if (Signature.POUType != LanguageModel.Operator.Method)
                {
                    // Outside a method a local becomes Namespace.SignatureName.var, for example
                    // "Visu.Prg.x"; with no namespace it becomes "Prg.x".
                    if (!string.IsNullOrEmpty(QualificationNamespace))
                    {
                        Builder.Append(QualificationNamespace);
                        Builder.Append(".");//namespace separator
                    }
                    Builder.Append(Signature.Name);
                    Builder.Append(".");//namespace separator
                }
                else
                {
                    // Inside a method the signature name is not used; the local is prefixed only
                    // by the given variable, if any, for example "inst.x".
                    if(!string.IsNullOrEmpty(Variable))
                    {
                        Builder.Append(Variable);
                        Builder.Append(".");
                    }
                }
            }
            else if (!string.IsNullOrEmpty(QualificationNamespace))
            {
                //non-local- or input -variable -> Qualify the variable with the parameter name qualificationNamespace
                Builder.Append(QualificationNamespace);
                // A name not found in the signature, or found when the signature is null, gets
                // only the namespace prefix, for example "Visu.x".
                Builder.Append(".");//namespace separator
            }

            Builder.Append(variable.ToString());                    
        }

        public void visit(LanguageModel.IIndexAccessExpression indexaccess)
        {
            // Only the base of an index access is qualified; every index expression is visited
            // too, so variables inside the brackets are qualified the same way.
            indexaccess.Var.AcceptVisitor(this);
            Builder.Append("[");
            AppendWithSeparator(", ", indexaccess.Accesses);
            Builder.Append("]");
        }

        public void visit(LanguageModel.ICompoAccessExpression compo)
        {
            // Only the leftmost part of a member chain is qualified; the right side is appended as
            // written, so "a.b" becomes "Visu.a.b" and not "Visu.a.Visu.b".
            compo.Left.AcceptVisitor(this);
            Builder.Append("." + compo.Right.ToString());	// compo.Right must be a idenitfier
        }

        public void visit(LanguageModel.IDeRefAccessExpression deref)
        {
            deref.Base.AcceptVisitor(this);
            Builder.Append("^");
        }

        public void visit(LanguageModel.IGlobalScopeExpression globexp)
        {
            // The global scope marker is dropped and only the base is written, so the variable
            // then gets the same qualification as any other.
            globexp.Base.AcceptVisitor(this);
        } 
        #endregion

        #region Helper Methods
        /// <summary>
        ///     returns true if the particular Operator is Prefix
        /// </summary>
        internal static bool IsPrefixOperator(LanguageModel.Operator op)
        {
            // Every operator not listed here is written in infix form, so a newly added prefix
            // operator must be listed or it will be printed between its operands.
            switch (op)
            {
                case (LanguageModel.Operator.UnaryMinus):
                case (LanguageModel.Operator.Not):
                case (LanguageModel.Operator.Cam):
                case (LanguageModel.Operator.Call):
                case (LanguageModel.Operator.SizeOf):
                case (LanguageModel.Operator.Sum):
                case (LanguageModel.Operator.Unused35):
                case (LanguageModel.Operator.Dim):
                case (LanguageModel.Operator.AddressOf):
                case (LanguageModel.Operator.Ref):
                case (LanguageModel.Operator.Function):
                case (LanguageModel.Operator.In):
                case (LanguageModel.Operator.InOut):
                case (LanguageModel.Operator.Out):
                case (LanguageModel.Operator.Attribute):
                case (LanguageModel.Operator.Expression):
                case (LanguageModel.Operator.Declaration):
                case (LanguageModel.Operator.Signature):
                case (LanguageModel.Operator.InitialValue):
                case (LanguageModel.Operator.VarList):
                case (LanguageModel.Operator.Program):
                case (LanguageModel.Operator.FunctionBlock):
                case (LanguageModel.Operator.Interface):
                case (LanguageModel.Operator.Class):
                case (LanguageModel.Operator.Container):
                case (LanguageModel.Operator.Extension):
                case (LanguageModel.Operator.TypeExpr):
                case (LanguageModel.Operator.Binding):
                case (LanguageModel.Operator.NotBinding):
                case (LanguageModel.Operator.NotNot):
                case (LanguageModel.Operator.Global):
                case (LanguageModel.Operator.SerializedStrings):
                case (LanguageModel.Operator.Conditional):
                case (LanguageModel.Operator.VarTemp):
                case (LanguageModel.Operator.AddressSpaceSpecification):
                case (LanguageModel.Operator.Property):
                case (LanguageModel.Operator.Action):
                case (LanguageModel.Operator.UnaryPlus):
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Appends the stringized expressions from the given IEnumerable<IExprement> to the builder using the visitor
        /// </summary>
        private void AppendWithSeparator(string seperator, IEnumerable<LanguageModel.IExprement> exprementsToVisit)
        {
            // The separator goes only between items, so one operand gets none and an empty list
            // writes nothing.
            bool first = true;
            foreach (LanguageModel.IExprement expr in exprementsToVisit)
            {
                if (first)
                    first = false;
                else
                    Builder.Append(seperator);

                expr.AcceptVisitor(this);
            }
        }

        /// <summary>
        /// Returns the name of a given typeclass (this is neccessary because the typeclass enum can be different to the
        /// type names in certain cases).
        /// </summary>
        private static string MapTypeClassToName(LanguageModel.TypeClass typeClass)
        {
            // The listed type classes need a fixed spelling; every other one uses its enum name in
            // upper case.
            switch (typeClass)
            {
                case (LanguageModel.TypeClass.DT):
                    return "DT";
                case (LanguageModel.TypeClass.TOD):
                    return "TOD";
                case (LanguageModel.TypeClass.LTOD):
                    return "LTOD";
                case (LanguageModel.TypeClass.UXINT):
                    return "__UXINT";
                case (LanguageModel.TypeClass.XWORD):
                    return "__XWORD";
                case (LanguageModel.TypeClass.XINT):
                    return "__XINT";
                default:
                    return typeClass.ToString().ToUpperInvariant();
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Namespace to qualify unqualified expressions with
        /// Produce <Namespace>.<originaltext>
        /// </summary>
        private string QualificationNamespace { get; }
        private System.Text.StringBuilder Builder { get; }
        private LanguageModel.IScanner Scanner { get; }
        private LanguageModel.ISignature Signature { get; }
        private string Variable { get; }
        #endregion
    }
}
