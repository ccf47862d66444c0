/*
 * A diff-tree node for one text list row, titled by the row ID and built with a subtree for the
 * row's settings. The constructor adds a Default setting child. When the list has at least one
 * language, it also adds a LanguagesDiffNode with one LanguageDiffNode per language, each wrapping
 * a value node for that language's text. Flat equality compares only the ID title, so rows pair up
 * by ID and text differences appear in the children. AssignValue writes a merged ID back into the
 * target list's row.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using System.Collections;
using System.Diagnostics;

namespace PELTELOR.ElreVia.TextList
{
    #region TextListItemNode
    sealed internal class TextListItemNode : IconStringDiffNode, _3S.ElreVia.ProjectCompare.IDiffGenericListMemberNode, IDiffGenericNodeWithSimpleValue
    {
        readonly IDiffGenericModificationsTable _modificationsTable;
        private ITextListRow _textListRow = null;
        /// <summary>
        /// The row's position in the source list; AssignValue falls back to it when the ID is not
        /// found.
        /// </summary>
        int _iIndex = -1;

        int _virtualIndex = -1; // _iIndex will be different when sorting
        internal TextListItemNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, ITextListObject textListObject, ITextListRow textListRow, int iIndex)
          : base(provider, "", Icons.TextListSmall)
        {
            Debug.Assert(modificationsTable != null, "modificationsTable != null");
            Debug.Assert(textListObject != null, "textListObject != null");
            Debug.Assert(textListRow != null, "textListRow != null");
            _modificationsTable = modificationsTable;
            _textListRow = textListRow; // member lives as long as this instance, need not copy

            string sId            = Strings.ID;
            string sDefaultHotkey = Strings.Default;

            _iIndex = iIndex;
            TextListDefaultNode rvDefaultNode = new TextListDefaultNode(provider, modificationsTable, textListRow, iIndex);
            AddChild(new SettingDiffNode(provider, modificationsTable, sDefaultHotkey, rvDefaultNode));
            ArrayList languages = textListObject.Languages;
            LanguagesDiffNode languagesNode = new LanguagesDiffNode(provider);
            LanguageValueNode languageValNode = null;
            bool bLanguages = false;
            int index = 0;
            // Languages and LanguageTexts are parallel, so the text at index i belongs to language
            // i. For example, languages [en, de] with texts [Start, Starten] give the children en
            // with Start and de with Starten.
            foreach (string lng in languages)
            {
                string sText = (string)textListRow.LanguageTexts[index];
                languageValNode = new LanguageValueNode(provider, modificationsTable, _textListRow, lng, index, sText);
                languagesNode.AddChild(new LanguageDiffNode(provider, modificationsTable, lng, languageValNode, true));
                index++;
                bLanguages = true;
            }
            // With an empty language list the Languages group is left out, and the node then has
            // only the Default child.
            if (bLanguages)
                AddChild(languagesNode);
        }
        public int VirtualIndex
        {
            get { return _virtualIndex; }
            set { _virtualIndex = value; }
        }
        /// <summary>
        /// Looks up the target row by the old ID through ContainsText. If the ID is absent, it uses
        /// the stored source index instead, which picks the right row only when both lists have the
        /// same order. Either way, the row's ID becomes the string form of value.
        /// </summary>
        public void AssignValue(IObject modifiableObject, object value)
        {
            ITextListObject textList = ProviderIntern.GetTextListObject(modifiableObject);
            Debug.Assert(textList != null, "textList != null");
            int iIndex = -1;
            if (false != textList.ContainsText(_textListRow.ID, 0, out iIndex))
            {
                ITextListRow textListRow = textList.GetTextListRowAt(iIndex);
                Debug.Assert(textListRow != null, "textListRow != null");
                textListRow.ID = value.ToString();
            }
            else
            {
                ITextListRow textListRow = textList.GetTextListRowAt(_iIndex);
                Debug.Assert(textListRow != null, "textListRow != null");
                textListRow.ID = value.ToString();
            }
        }
        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            // enough to consider short text,
            // identification is title,
            // detailed info is contained in child nodes
            TextListItemNode textListItemNodeOther = other_ as TextListItemNode;
            if (textListItemNodeOther == null)
                return false;

            return GetString() == textListItemNodeOther.GetString();
        }

        /// <summary>
        /// EqualsFlat compares this title, so changing its format changes how rows are paired.
        /// </summary>
        public override string GetString()
        {
            return string.Format("{0}: {1}", Strings.ID, _textListRow.ID);
        }

        public ITextListRow TextListRow
        {
            get { return _textListRow; }
        }

        public object Value
        {
            get { return _textListRow.ID; }
        }
    }
    #endregion TextListItemNode
}
