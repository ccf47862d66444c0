/*
 * Visitor base classes for language-model statements and expressions, plus a check for image
 * references in visual element properties. Each visit overload throws NotSupportedException, so a
 * visitor derived from them overrides only the node kinds it handles and fails on any other kind
 * it is given. The second class adds expression and further statement overloads on top of the
 * first. StaticImageCheckUtils uses an image pool searcher to decide whether a referenced image id
 * is missing from its image pool, so that a warning is due.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ApplicationObject;
using System;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.TaskConfig;
using IImagePoolSearcher = PELTELOR.ElreVia.ImagePool.IImagePoolSearcher;

namespace VisuUtilities
{
    /// <summary>
    /// Klasse die von allen Klassen, die IStatementVisitor und IExpressionVisitor benutzen sollten abgeleitet werden. Damit muss in diesen Klassen nur die Methoden überschrieben werden, die auch tatsächlich gebraucht werden.
    /// Die visit-Methoden, die hier bereits als virtual implementiert sind werden von den nicht überschriebenen swich-Statements automatisch aufgerufen.
    /// </summary>
    public class DummyBasClassWithNotImplementedStatementVisitMethods
    {
        /// <summary>
        /// Default for every statement kind a derived visitor does not override: reaching it means
        /// the visitor was handed a node it was not written for.
        /// </summary>
        public virtual void visit(IWhileStatement whilst)
        {
            throw new System.NotSupportedException();
        }

        public virtual void visit(IRepeatStatement repeat)
        {
            throw new System.NotSupportedException();
        }

        public virtual void visit(IForStatement forloop)
        {
            throw new System.NotSupportedException();
        }

        public virtual void visit(IExitStatement exit)
        {
            throw new System.NotSupportedException();
        }

        public virtual void visit(IContinueStatement cont)
        {
            throw new System.NotSupportedException();
        }

        public virtual void visit(ISequenceStatement seq)
        {
            throw new System.NotSupportedException();
        }

        public virtual void visit(IIfStatement ifst)
        {
            throw new System.NotSupportedException();
        }

        public virtual void visit(IReturnStatement returnst)
        {
            throw new System.NotSupportedException();
        }

        public virtual void visit(IJumpStatement gotost)
        {
            throw new System.NotSupportedException();
        }

        public virtual void visit(ILabelStatement label)
        {
            throw new System.NotSupportedException();
        }

        public virtual void visit(ICommentStatement comment)
        {
            throw new System.NotSupportedException();
        }

        public virtual void visit(IPragmaStatement pragma)
        {
            throw new System.NotSupportedException();
        }

        public virtual void visit(IExpressionStatement expstat)
        {
            throw new System.NotSupportedException();
        }
    }

    /// <summary>
    /// Klasse die von allen Klassen, die IStatementVisitor und IExpressionVisitor benutzen und die alle Methoden des Interface auch implementieren sollten abgeleitet werden. Damit muss in diesen Klassen nur die Methoden überschrieben werden, die auch tatsächlich gebraucht werden.
    /// Die visit-Methoden, die hier bereits als virtual implementiert sind werden von den nicht überschriebenen swich-Statements automatisch aufgerufen.
    /// </summary>
    public class DummyBaseClaseWithNotImplementMethods : DummyBasClassWithNotImplementedStatementVisitMethods
    {
        public virtual void visit(IAssignmentExpression assign)
        {
            throw new System.NotSupportedException();
        }

        public virtual void visit(ICallExpression call)
        {
            throw new System.NotSupportedException();
        }

        public virtual void visit(IEmptyStatement empty)
        {
            throw new System.NotSupportedException();
        }

        public virtual void visit(ICaseRangeExpression caserange)
        {
            throw new System.NotSupportedException();
        }

        public virtual void visit(ICaseLabelStatement caselabel)
        {
            throw new System.NotSupportedException();
        }

        public virtual void visit(ICaseStatement casest)
        {
            throw new System.NotSupportedException();
        }

        public virtual void visit(IBreakPointStatement bpstate)
        {
            throw new System.NotSupportedException();
        }

        public virtual void visit(IDefineReference defref)
        {
            throw new System.NotSupportedException();
        }

        public virtual void visit(IVariableReference varref)
        {
            throw new System.NotSupportedException();
        }

        public virtual void visit(ITypeReference typeref)
        {
            throw new System.NotSupportedException();
        }

        public virtual void visit(IPouReference pouref)
        {
            throw new System.NotSupportedException();
        }

        public virtual void visit(IDefinedExpression defexp)
        {
            throw new System.NotSupportedException();
        }

        public virtual void visit(IPragmaOperatorExpression popexp)
        {
            throw new System.NotSupportedException();
        }

        public virtual void visit(IPragmaIfStatement pifst)
        {
            throw new System.NotSupportedException();
        }

        public virtual void visit(IDefineStatement defstate)
        {
            throw new System.NotSupportedException();
        }

        public virtual void visit(IHasTypeExpression hastype)
        {
            throw new System.NotSupportedException();
        }

        public virtual void visit(IHasAttributeExpression hasattribute)
        {
            throw new System.NotSupportedException();
        }

        public virtual void visit(IHasValueExpression hasvalue)
        {
            throw new System.NotSupportedException();
        }

        public virtual void visit(IPragmaAssertion assertion)
        {
            throw new System.NotSupportedException();
        }
    }

    internal class StaticImageCheckUtils
    {
        /// <summary>
        /// The protected constructor keeps the class from being instantiated outside derived types;
        /// its members are all static.
        /// </summary>
        protected StaticImageCheckUtils()
        {
        }

        /// <summary>
        /// Returns true when the image id in node cannot be resolved to an entry of the matching
        /// image pool. A null or empty id never warns, and neither does the &lt;default&gt; id of
        /// an ImageWithDefaultValue property. For "Pool1.Img", the pool found must be named Pool1
        /// and contain Img. For a plain "Img", no name check is made and only the ID lookup
        /// decides.
        /// </summary>
        internal static bool ShouldAddWarning(int iProjectHandle, Guid objGuid, IBasicTypeNode node, IImagePoolSearcher searcher)
        {
            // node.Value is cast directly, so it must hold a string or null.
            var stImageId = (string)node.Value;
            var bIsDataBinding = ((ITypeNode)node).Attributes.GetAttributeValue("EditorType") == "ImageWithDefaultValue";

            // For ImageConstantOrVariable properties only a quoted literal is checked; a variable
            // name becomes empty and so produces no warning.
            stImageId = AdjustImageIdIfImageConstantOrVariable(node, stImageId);

            if (string.IsNullOrEmpty(stImageId))
                return false;

            // the default image works always and doesn't have an entry in the image pool
            if (bIsDataBinding && stImageId.Equals("<default>"))
                return false;

            // The searcher is initialised for this project and object on every call before
            // searching, so one searcher can be reused across nodes.
            searcher.Initialize(iProjectHandle, objGuid, false);

            var iImagePoolObject = searcher.SearchForImagePool(stImageId);

            bool addWarning = true;
            // No pool resolves the id at all, so the warning is due.
            if (iImagePoolObject == null)
                return true;

            bool belongsToTheSameImagePool = true;

            // The last dot-separated part is always the image ID. With two parts the first part,
            // and with three parts the middle one, must equal the pool's name. One part, or four
            // or more, skips the name check.
            var splitImageBasename = stImageId.Split('.');
            if (splitImageBasename.Length == 2)
            {
                if (((IObject)iImagePoolObject).MetaObject.Name.Equals(splitImageBasename[0]) == false)
                    belongsToTheSameImagePool = false;
            }
            else if (splitImageBasename.Length == 3)
            {
                if (((IObject)iImagePoolObject).MetaObject.Name.Equals(splitImageBasename[1]) == false)
                    belongsToTheSameImagePool = false;
            }

            int iIdentifier;
            // The out value of ContainsID is not used; only whether the ID exists matters.
            if (belongsToTheSameImagePool && iImagePoolObject.ContainsID(splitImageBasename[splitImageBasename.Length - 1], out iIdentifier))
                addWarning = false;

            return addWarning;
        }

        private static string AdjustImageIdIfImageConstantOrVariable(IBasicTypeNode node, string stImageId)
        {
            if (((ITypeNode)node).Attributes.GetAttributeValue("EditorType") == "ImageConstantOrVariable")
            {
                // Trim removes every leading and trailing quote, so "'Img'" becomes Img. A lone
                // "'" both starts and ends with a quote and becomes empty, which ShouldAddWarning
                // treats as no warning.
                if (stImageId != null && stImageId.StartsWith("'") && stImageId.EndsWith("'"))
                    stImageId = stImageId.Trim('\'');
                else
                    stImageId = string.Empty;
            }
            return stImageId;
        }
    }
}
