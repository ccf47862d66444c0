/*
 * Resolves a type node's display name and description from project text lists. When no entry is
 * found it falls back to the node's plain name, or to an empty string for descriptions.
 */
using System;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem
{
    public class LocalizedPropertiesTextList : LocalizedPropertiesBase
    {
        #region LocalizedPropertiesBase Members

        public override string GetDescription(ITypeNode tn)
        {
            string stLCID = "";
            // Only nodes that also implement INodeWithDescription carry a description text id; any
            // other node yields an empty description.
            INodeWithDescription nDesc = tn as INodeWithDescription;
            if (nDesc != null)
            {
                stLCID = GetTextListEntry(tn, nDesc.DescriptionTextId);
            }
            if (!string.IsNullOrEmpty(stLCID))
            {
                return stLCID;
            }
            return String.Empty;
        }

        public override string GetName(ITypeNode tn)
        {
            string stLCID = "";
            // Nodes that are not ITypeNode3 have no display text id, so they fall straight back to
            // tn.Name.
            ITypeNode3 tn3 = tn as ITypeNode3;
            if (tn3 != null)
            {
                stLCID = GetTextListEntry(tn, tn3.DisplayTextId);
            }
            if (!string.IsNullOrEmpty(stLCID))
            {
                return stLCID;
            }
            return tn.Name;
        }

        #endregion

        private string GetTextListEntry(ITypeNode tn, string stTextlistEntry)
        {
            ITextListHelper helper = new TextListHelper();
            int nProjHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            // The attribute value must parse as an integer; otherwise Int32.Parse throws rather
            // than falling back to the primary project.
            if (tn.Attributes.HasAttribute("UseTextListLocalizationProjectHandle"))
            {
                // get the "alternative" textlist localization
                nProjHandle = Int32.Parse(tn.Attributes.GetAttributeValue("UseTextListLocalizationProjectHandle"));
            }
            string translatedTextlistEntry;
            // The translated text from the out parameter is discarded; only the method's return
            // value is used.
            return helper.LoadTextFromTextList(nProjHandle, stTextlistEntry, out translatedTextlistEntry);
        }

        
    }
}
