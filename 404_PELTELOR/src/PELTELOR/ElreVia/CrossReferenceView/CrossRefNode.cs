using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text.RegularExpressions;

using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.CrossReferenceView
{
    internal class CrossRefNode : ITreeTableNode
    {
        private static readonly string COMMENT_FORMAT = "(*{0}*)";
        private const int DOTTED_LINE_HEIGHT = 12;

        private CrossRefNode _parent;
        private LList<CrossRefNode> _children = new LList<CrossRefNode>();
        private ICrossReferenceNode _node;
        private object[] _columns = new object[Common.Columns.Count()];

        private FormattedString _contextOfOccurrence;
        private string appliedContextFilter;

        public CrossRefNode() { }

        public CrossRefNode(ICrossReferenceNode node, string appliedContextFilter)
        {
            Node = node;
            this.appliedContextFilter = appliedContextFilter;
            CacheColumnValuesAndFormattedContext();
        }

        public CrossRefNode(CrossRefNode node, string appliedContextFilter)
        {
            Node = node._node;
            this.appliedContextFilter = appliedContextFilter;
            CacheColumnValuesAndFormattedContext();
        }

        internal FormattedString ContextOfOccurrence { get { return _contextOfOccurrence; } }

        internal static ECrossRefTextualFilter GetCrossRefTextualFilter(Common.COLUMN_INDEXES eColumnIndex)
        {      
            switch (eColumnIndex)
            {
                case Common.COLUMN_INDEXES.NAME: return ECrossRefTextualFilter.Symbol;
                case Common.COLUMN_INDEXES.POU: return ECrossRefTextualFilter.POU;
                case Common.COLUMN_INDEXES.VARIABLE: return ECrossRefTextualFilter.Variable;
                case Common.COLUMN_INDEXES.ACCESS: return ECrossRefTextualFilter.Access;
                case Common.COLUMN_INDEXES.TYPE: return ECrossRefTextualFilter.Type;
                case Common.COLUMN_INDEXES.ADDRESS: return ECrossRefTextualFilter.Address;
                case Common.COLUMN_INDEXES.OBJECT: return ECrossRefTextualFilter.Object;
                case Common.COLUMN_INDEXES.CONTEXT: return ECrossRefTextualFilter.Context;
                default: return ECrossRefTextualFilter.None;
            }
        }

        internal bool MatchesFilter(string stTextualFilter, ECrossRefTextualFilter eFilterToApply)
        {                        
            if (string.IsNullOrEmpty(stTextualFilter))
            {
                return true;
            }
            
            bool bFoundMatch = false;

            for (Common.COLUMN_INDEXES eColumnIndex = Common.COLUMN_INDEXES.NAME; 
                 !bFoundMatch && eColumnIndex <= Common.COLUMN_INDEXES.COMMENT; eColumnIndex++)
            {
                ECrossRefTextualFilter eTestColumn = GetCrossRefTextualFilter(eColumnIndex);

                if ((eTestColumn & eFilterToApply) != 0)
                {
                    object oValueOfColumn = GetValue((int)eColumnIndex);
                    if(oValueOfColumn != null)
                    { 
                        string stCellValue = oValueOfColumn.ToString();
                        bFoundMatch = stCellValue.IndexOf(stTextualFilter, System.StringComparison.InvariantCultureIgnoreCase) >= 0;     
                    }        
                }
            }

            appliedContextFilter = ((eFilterToApply & ECrossRefTextualFilter.Context) != 0) ? stTextualFilter : string.Empty;
            CalculateFormattedContext();

            return bFoundMatch;
        }

        internal void CacheColumnValuesAndFormattedContext()
        {
            int nColumnCount = Common.Columns.Count();
            for (int i = 0; i < nColumnCount; i++)
            {
                _columns[i] = _GetValue(i);
            }

            CalculateFormattedContext();
        }

        private void CalculateFormattedContext()
        {
            int nOccurrenceStart = Node.PositionOffset;
            int nOccurrenceLength = Node.Length;

            //Check whether a context filter is set and the context contains the occurrence:
            //If so, adjust the occurrenceOffset to the offset of the filter in the context.
            //This will make the snippet show the filter context occurrence,
            //even if the match does not contain the actual symbol occurrence.
            //This effectively makes the behaviour like a textual context search.
            if (string.IsNullOrEmpty(appliedContextFilter) == false)
            { 
                string stContext = (string)GetValue((int)Common.COLUMN_INDEXES.CONTEXT);
                int nOffsetInSourceContext = stContext.IndexOf(appliedContextFilter, StringComparison.OrdinalIgnoreCase);
                if(nOffsetInSourceContext != -1)
                { 
                    nOccurrenceStart = nOffsetInSourceContext;
                    nOccurrenceLength = appliedContextFilter.Length; 
                }
            }

            _contextOfOccurrence = TextualCodeSnippetProvider.Instance.GetCodeSnippetFormatted(Node, nOccurrenceStart, nOccurrenceLength);
        }

        public void AddChildNode(CrossRefNode child)
        {            
            _children.Add(child);
            child._parent = this;
        }

        internal ICrossReferenceNode Node { get { return _node; } private set { _node = value; } }

        #region ITreeTableNode Members

        public int ChildCount { get { return _children.Count(); } }

        public ITreeTableNode GetChild(int nIndex)
        {   
            if(nIndex < 0 || nIndex >= _children.Count)
            {
                return null;
            }

            return _children.ElementAt(nIndex);
        }

        public int GetIndex(ITreeTableNode node)
        {
            CrossRefNode child = node as CrossRefNode;
            if (child == null)
            {
                return -1;
            }

            return _children.IndexOf(child);
        }

        private string GetPOUText()
        {
            if (Node.MetaObject != null)
            {
                LList<string> rgPath = new LList<string>();
                System.Guid gdUid = Node.MetaObject.ObjectGuid;

                while (gdUid != System.Guid.Empty)
                {
                    IMetaObjectStub stub = null;
                    if (APEnvironment.ObjectMgr.ExistsObject(Node.ProjectHandle, gdUid))
                    {
                        stub = APEnvironment.ObjectMgr.GetMetaObjectStub(Node.ProjectHandle, gdUid);
                        if (typeof(IApplicationObject).IsAssignableFrom(stub.ObjectType))
                        {   // POU is in device 
                            break;
                        }
                        rgPath.Add(stub.Name);
                    }
                    gdUid = (stub != null) ? stub.ParentObjectGuid : System.Guid.Empty;
                }

                rgPath.Reverse();

                return string.Join(".", rgPath);
            }

            // Fallback Variant: by Language Model instance

            ISignature signature = Node.Signature;

            if (signature == null)
            {
                return string.Empty; // no signature information
            }

            string orgName = signature.OrgName;

            if (signature is ISignature6 sig6 && sig6.PrecompileParentId != -1)
            {
                // guard if declaration is from a library or precompiled POU: Get qualified name (POUName.varname)
                ISignature tmp = ((ILanguageModelManager22)APEnvironment.LanguageModelMgr).GetSignatureForPrecompileID(sig6.PrecompileParentId);
                if (tmp != null)
                {
                    orgName = string.Format("{0}.{1}", tmp.OrgName, signature.OrgName);
                }
            }

            return orgName;
        }

        private string GetObjectName()
        {
            if (Node.MetaObject == null)
            {
                return string.Empty;
            }

            return APEnvironment.ObjectMgr.GetFullName(Node.ProjectHandle, Node.ObjectGuid);
        }

        private static string StripWhiteSpaces(string input)
        {
            return Regex.Replace(input.Trim(), @"\s+", " ", RegexOptions.Compiled);
        }

        public string GetStringValue(int nColumnIndex, bool bUppercase)
        {
            if(nColumnIndex == (int)Common.COLUMN_INDEXES.POU)
            {
                return bUppercase ? GetPOUText().ToUpperInvariant() : GetPOUText();
            }
            else
            {
                string value = GetValue(nColumnIndex).ToString();
                if(bUppercase)
                {
                    value = value.ToUpperInvariant();
                }

                value = value.TrimStart(new char[0]);           

                return value;
            }
        }
        
        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex < 0 || nColumnIndex >= Common.Columns.Count())
            {
                throw new System.ArgumentException("nColumnIndex");
            }
            Debug.Assert(Node != null);

            return _columns[nColumnIndex];
        }

        private static string GetStringOrEmpty(string mayBeNull)
        {
            return (mayBeNull == null) ? string.Empty : mayBeNull;
        }

        private object _GetValue(int nColumnIndex)
        {
            if (nColumnIndex < 0 || nColumnIndex >= Common.Columns.Count())
            {
                throw new System.ArgumentException("nColumnIndex");
            }
            Debug.Assert(Node != null);

            try
            {
                switch ((Common.COLUMN_INDEXES)nColumnIndex)
                {
                    case Common.COLUMN_INDEXES.NAME: return GetStringOrEmpty(Node.NameText);
                    case Common.COLUMN_INDEXES.POU: return GetPOUText();
                    case Common.COLUMN_INDEXES.VARIABLE: return (Node.Variable != null) ? Node.Variable.OrgName : string.Empty;
                    case Common.COLUMN_INDEXES.ACCESS: return GetStringOrEmpty(Node.AccessText);
                    case Common.COLUMN_INDEXES.TYPE: return GetStringOrEmpty(Node.TypeText);
                    case Common.COLUMN_INDEXES.ADDRESS: return GetStringOrEmpty(Node.AddressText);
                    case Common.COLUMN_INDEXES.OBJECT: return GetStringOrEmpty(Node.Location);
                    case Common.COLUMN_INDEXES.LOCATION: return GetObjectName();
                    case Common.COLUMN_INDEXES.COMMENT: return (Node.CommentText != null) ? StripWhiteSpaces(Node.CommentText) : string.Empty;
                    case Common.COLUMN_INDEXES.CONTEXT: 
                        return TextualCodeSnippetProvider.Instance.GetPlainCompleteCodeSnippet(Node) ?? string.Empty;
#if DEBUG
                    default:
                        Debug.Fail("Inconcistant number of columns in CrossRefNode implementation.");
                        break;
#endif
                }
            }
            catch
            {
#if DEBUG
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
#endif
            }

            return string.Empty;
        }

        public bool HasChildren { get { return _children != null && _children.Count > 0; } }

        public bool IsEditable(int nColumnIndex) { return false; }

        public ITreeTableNode Parent { get { return _parent; } }

        public void SetValue(int nColumnIndex, object value)
        {

        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            CrossRefNode node1 = _children[nIndex1];
            _children[nIndex1] = _children[nIndex2];
            _children[nIndex2] = node1;
        }

        #endregion

        private static string TruncateToSingleLine(string input, Graphics g, Font font, int lineHeight, int width)
        {
            bool stopProcessing = false;
            int mayBeLen = 1;
            for (; mayBeLen < input.Length; mayBeLen++)
            {
                string mayBeProcessed = input.Substring(0, mayBeLen);
                int testLineHeight = g.MeasureString(mayBeProcessed, font,
                                         width).ToSize().Height;
                if (testLineHeight > lineHeight)
                {
                    stopProcessing = true;
                    break;
                }
            }
            if (stopProcessing)
            {
                return input.Substring(0, mayBeLen - 1);
            }

            return input;
        }

        public int Print(Graphics g, Rectangle outRect, Font font, Brush brush, Pen pen, int[] widths)
        {
            int nRowHeight = 0;

            for (int i = 0; i < Common.Columns.Count(); i++)
            {
                if(i != (int)Common.COLUMN_INDEXES.COMMENT)
                { 
                    string stItemText = (string)GetValue(i);

                    int nColumnWidth = widths[i];

                    int nItemHeigth = g.MeasureString(stItemText, font, nColumnWidth).ToSize().Height;
                    nRowHeight = System.Math.Max(nRowHeight, nItemHeigth);
                }
            }

            int nRowHeigthLessComment = nRowHeight;

            string stComment = (string)GetValue((int)Common.COLUMN_INDEXES.COMMENT);           
            if (string.IsNullOrWhiteSpace(stComment) == false)
            {
                stComment = string.Format(COMMENT_FORMAT, stComment);
                stComment = stComment.Replace("\n", " ");
                stComment = stComment.Replace("\r", "");
                stComment = stComment.Replace("\t", " ");

                // comment width is occurences width
                int nLineHeight = g.MeasureString("gG", font, outRect.Width).ToSize().Height;
                stComment = TruncateToSingleLine(stComment, g, font, nLineHeight, outRect.Width);

                int nCommentHeigth = g.MeasureString(stComment, font, outRect.Width).ToSize().Height;
                nRowHeight += nCommentHeigth;
            }

            nRowHeight += DOTTED_LINE_HEIGHT;

            if (nRowHeight > outRect.Height)
            {
                return -1;
            }

            int nXpos = outRect.X;
            for (int i = 0; i < widths.Length; i++)
            {
                if(i != (int)Common.COLUMN_INDEXES.COMMENT)
                { 
                    string stItemText = (string)GetValue(i);

                    int nColumnWidth = widths[i];
                    Rectangle rect = new Rectangle(nXpos, outRect.Y, nColumnWidth, outRect.Height);
                    g.DrawString(stItemText, font, brush, rect);

                    nXpos += nColumnWidth;
                }
            }

            if (string.IsNullOrWhiteSpace(stComment) == false)
            {
                Rectangle rectComment = new Rectangle(outRect.X, outRect.Y + nRowHeigthLessComment,
                                            outRect.Width, outRect.Height);
                g.DrawString(stComment, font, brush, rectComment);
            }

            pen.DashStyle = DashStyle.Dot;
            const int cnOffset = 6;
            g.DrawLine(pen, outRect.X, outRect.Y + nRowHeight - cnOffset, outRect.X + outRect.Width, outRect.Y + nRowHeight - cnOffset);
            pen.DashStyle = DashStyle.Solid;

            return nRowHeight;
        }
    }
}
