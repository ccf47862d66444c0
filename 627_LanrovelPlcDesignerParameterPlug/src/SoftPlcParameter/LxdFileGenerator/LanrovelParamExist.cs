using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace Lanrovel.PlcDesigner.Parameter.Plugin.SoftPlcParameter.LxdFileGenerator
{
    /// <summary>
    /// The parameter templates of one function block (attribute LanrovelParamExist and its
    /// LanrovelParamTemplateExt_ attributes), with those of its base function block.
    /// </summary>
    internal class LanrovelParamExist
    {
        private const string ItemNameCinhSource = "CINHSOURCE";
        private const string ItemNameHelpId = "HELPID";
        private const string ItemNameMenuItem = "MENUITEM";
        private const string ItemNameMenuItemDe = "MENUITEM_DE";

        private readonly List<LanrovelParamTemplate> lanrovelParamTemplates = new List<LanrovelParamTemplate>();
        private IndexOffsetParamTemplatePair[] sortedParameterTemplateList = new IndexOffsetParamTemplatePair[0];

        public LanrovelParamExist(ISignature signature)
        {
            Signature = signature;
            if (signature.HasAttribute(LxdGenerator.AttributeNameLanrovelParamExist))
            {
                Parse(signature.GetAttributeValue(LxdGenerator.AttributeNameLanrovelParamExist));
            }
        }

        public ISignature Signature { get; private set; }

        /// <summary>
        /// Name of the variable of the control inhibit (item CInhSource), null when not given.
        /// </summary>
        public string AttributeCInhibit { get; private set; }

        public string HelpOffsets { get; private set; }

        /// <summary>
        /// The menus of item MenuItem ("0:text0;1:text1"), by number.
        /// </summary>
        public SortedList<int, MenuListEntry> MenuList { get; } = new SortedList<int, MenuListEntry>();

        public SortedList<int, MenuListEntry> MenuList_DE { get; } = new SortedList<int, MenuListEntry>();

        /// <summary>
        /// The variable of the control inhibit, set once the variable of AttributeCInhibit is found.
        /// </summary>
        public LanrovelParamTemplate LxdVariableCinhibit { get; set; }

        public LanrovelParamExist BaseFb { get; set; }

        /// <summary>
        /// The templates of this function block only, without those of the base function block.
        /// </summary>
        public LanrovelParamTemplate[] LanrovelParamTemplates
        {
            get { return lanrovelParamTemplates.ToArray(); }
        }

        /// <summary>
        /// Count of the instances of this function block the generator found.
        /// </summary>
        public int UsedInInstancesCounter { get; set; }

        /// <summary>
        /// Reads the items of the attribute value. Unknown items are ignored.
        /// </summary>
        public bool Parse(string pragmaAttribute)
        {
            foreach (LxdGeneratorHelpFunctions.NameValuePair nvp in LxdGeneratorHelpFunctions.SplitAttributeValues(pragmaAttribute))
            {
                string value = LxdGeneratorHelpFunctions.RemoveStringMarks(nvp.Value);
                if (value == null)
                    return false;
                if (value == string.Empty)
                    continue;
                switch (nvp.Name.ToUpperInvariant())
                {
                    case ItemNameCinhSource:
                        AttributeCInhibit = value;
                        break;
                    case ItemNameHelpId:
                        HelpOffsets = value;
                        break;
                    case ItemNameMenuItem:
                        FillMenuList(MenuList, value);
                        break;
                    case ItemNameMenuItemDe:
                        FillMenuList(MenuList_DE, value);
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// "0: text0; 1:text1;" gives the entries 0 and 1; entries without one colon or a number are
        /// skipped, and a number given twice keeps its first text.
        /// </summary>
        private static void FillMenuList(SortedList<int, MenuListEntry> menuList, string content)
        {
            foreach (string entry in content.Split(';'))
            {
                string[] valueAndText = entry.Split(':');
                int value;
                if (valueAndText.Length == 2 && int.TryParse(valueAndText[0], out value) && !menuList.ContainsKey(value))
                {
                    menuList.Add(value, new MenuListEntry { Value = value, Text = valueAndText[1].Trim() });
                }
            }
        }

        /// <summary>
        /// Adds a template; false when this function block already has one at its index offset and
        /// subindex.
        /// </summary>
        public bool AddLanrovelParamTemplate(LanrovelParamTemplate lanrovelParamTemplate)
        {
            if (lanrovelParamTemplates.Any(t => t.IndexOffset == lanrovelParamTemplate.IndexOffset && t.Subindex == lanrovelParamTemplate.Subindex))
                return false;
            lanrovelParamTemplates.Add(lanrovelParamTemplate);
            return true;
        }

        /// <summary>
        /// Sorts the templates of this function block and of its base function blocks by index
        /// offset and subindex; false when a base function block uses an index offset and
        /// subindex of this one.
        /// </summary>
        public bool CreateSortedParamTemplateList(out string errorMessage)
        {
            errorMessage = null;
            SortedList<uint, LanrovelParamTemplate> all = new SortedList<uint, LanrovelParamTemplate>();
            for (LanrovelParamExist fb = this; fb != null; fb = fb.BaseFb)
            {
                foreach (LanrovelParamTemplate template in fb.lanrovelParamTemplates)
                {
                    uint key = LxdGeneratorHelpFunctions.GetIndexSubIndexKey(template.IndexOffset, template.Subindex);
                    if (all.ContainsKey(key))
                    {
                        errorMessage = string.Format(ResourceLxd.LxdErrorSameSubcode, template.IndexOffset, template.Subindex);
                        return false;
                    }
                    all.Add(key, template);
                }
            }
            sortedParameterTemplateList = all.Values
                .GroupBy(t => t.IndexOffset)
                .Select(g => new IndexOffsetParamTemplatePair(g.Key, g.ToArray()))
                .ToArray();
            return true;
        }

        /// <summary>
        /// The templates by index offset, as the last CreateSortedParamTemplateList sorted them.
        /// </summary>
        public IndexOffsetParamTemplatePair[] GetSortedParameterTemplateList()
        {
            return sortedParameterTemplateList;
        }

        public class MenuListEntry
        {
            public int Value { get; set; }
            public string Text { get; set; }
        }
    }
}
