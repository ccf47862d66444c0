using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    /// <summary>
    /// The comments and attributes of a variable or signature that the configuration exports:
    /// chosen by the comment filter and the attribute name filter, each with the id of its
    /// constant when it also goes to the runtime.
    /// </summary>
    internal sealed class CommentAndAttributeInfo
    {
        internal const string NORMAL_COMMENT_NAME = "comment";
        internal const string DOCU_COMMENT_NAME = "documentation";

        private readonly SymbolConfigDataModel _model;

        internal readonly Attribute? NormalComment;
        internal readonly Attribute? DocuComment;
        internal readonly List<Attribute> AttributeList = new List<Attribute>();

        private CommentAndAttributeInfo(SymbolConfigDataModel model, string stNormalComment, string stDocuComment,
                                        string[] attributes, System.Func<string, string> getAttributeValue,
                                        bool bWithComments, bool bWithAttributes)
        {
            _model = model;
            if (bWithComments)
            {
                SelectComments(model.EffectiveCommentFilterSelection, ref stNormalComment, ref stDocuComment);
                bool commentsToRuntime = model.IncludeCommentsInRuntime;
                if (!string.IsNullOrEmpty(stNormalComment))
                    NormalComment = new Attribute(model, NORMAL_COMMENT_NAME, _ => stNormalComment, commentsToRuntime);
                if (!string.IsNullOrEmpty(stDocuComment))
                    DocuComment = new Attribute(model, DOCU_COMMENT_NAME, _ => stDocuComment, commentsToRuntime);
            }
            if (bWithAttributes && attributes != null)
            {
                bool attributesToRuntime = model.IncludeAttributesInRuntime;
                foreach (string stName in attributes.Where(a => SymbolConfigObject.IsValidExportableAttributeName(a) && model.AttributeNameFilter(a)))
                {
                    AttributeList.Add(new Attribute(model, stName, n => getAttributeValue(n) ?? string.Empty, attributesToRuntime));
                }
            }
        }

        /// <summary>
        /// Keeps the comments the filter asks for; the "or" choices keep the other kind only
        /// where the preferred one is empty.
        /// </summary>
        private static void SelectComments(SymbolCommentFilterType filter, ref string stNormal, ref string stDocu)
        {
            switch (filter)
            {
                case SymbolCommentFilterType.NormalComments:
                case SymbolCommentFilterType.InlineCommentsOnly:
                    stDocu = null;
                    break;
                case SymbolCommentFilterType.DocuComments:
                case SymbolCommentFilterType.DocumentationOnly:
                    stNormal = null;
                    break;
                case SymbolCommentFilterType.Both:
                case SymbolCommentFilterType.InlineAndDocumentation:
                    break;
                case SymbolCommentFilterType.PreferNormalComments:
                case SymbolCommentFilterType.InlineCommentsOrDocumentation:
                    if (!string.IsNullOrEmpty(stNormal))
                        stDocu = null;
                    break;
                case SymbolCommentFilterType.PreferDocuComments:
                case SymbolCommentFilterType.DocumentationOrInlineComments:
                    if (!string.IsNullOrEmpty(stDocu))
                        stNormal = null;
                    break;
                default:
                    stNormal = null;
                    stDocu = null;
                    break;
            }
        }

        internal bool IsEmpty
        {
            get { return !NormalComment.HasValue && !DocuComment.HasValue && AttributeList.Count == 0; }
        }

        /// <summary>
        /// The comments and attributes the runtime gets: attributes first, then the normal and
        /// the documentation comment, each only where the model sends that kind.
        /// </summary>
        internal IEnumerable<Attribute> AttributesAndCommentsRuntime
        {
            get
            {
                if (_model.IncludeAttributesInRuntime)
                {
                    foreach (Attribute a in AttributeList)
                        yield return a;
                }
                if (_model.IncludeCommentsInRuntime)
                {
                    if (NormalComment.HasValue)
                        yield return NormalComment.Value;
                    if (DocuComment.HasValue)
                        yield return DocuComment.Value;
                }
            }
        }

        internal int AttributesAndCommentsCountRuntime
        {
            get { return AttributesAndCommentsRuntime.Count(); }
        }

        /// <summary>
        /// The info of a top-level variable; null where the model exports neither comments nor
        /// attributes, or the variable has none.
        /// </summary>
        internal static CommentAndAttributeInfo CreateForNamespaceTreeIf(SymbolConfigDataModel model, IVariable4 variable, bool bTypeNode)
        {
            if (variable == null || !(model.NeedComments || model.NeedAttributes))
                return null;
            return NullIfEmpty(new CommentAndAttributeInfo(model, variable.Comment, variable.DocuComment,
                variable.Attributes, variable.GetAttributeValue, model.NeedComments, model.NeedAttributes));
        }

        /// <summary>
        /// The info of a member of an exported type.
        /// </summary>
        internal static CommentAndAttributeInfo CreateForTypeTreeIf(SymbolConfigDataModel model, IVariable4 variable)
        {
            return CreateForNamespaceTreeIf(model, variable, true);
        }

        /// <summary>
        /// The info of a signature: for a type node only where the model exports type node
        /// comments and attributes, for a top-level signature (its branch) where it exports
        /// comments or attributes at all.
        /// </summary>
        internal static CommentAndAttributeInfo CreateForSignatureIf(SymbolConfigDataModel model, ISignature signature, bool bTypeNode)
        {
            if (signature == null)
                return null;
            bool bNeeded = bTypeNode ? model.NeedTypeNodeCommentsOrAttributes : (model.NeedComments || model.NeedAttributes);
            if (!bNeeded)
                return null;
            return NullIfEmpty(new CommentAndAttributeInfo(model, signature.Comment, signature.DocuComment,
                signature.Attributes, signature.GetAttributeValue, bTypeNode || model.NeedComments, bTypeNode || model.NeedAttributes));
        }

        private static CommentAndAttributeInfo NullIfEmpty(CommentAndAttributeInfo info)
        {
            return info.IsEmpty ? null : info;
        }
    }
}
