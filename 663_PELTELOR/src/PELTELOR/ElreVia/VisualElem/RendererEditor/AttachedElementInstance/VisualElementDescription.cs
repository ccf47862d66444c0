/*
 * Describes visual elements by icon, IEC type name and display name. It collects such descriptions
 * for each element in the active visualization profile's repository that reports implementing a
 * given interface. The descriptions are fixed at construction and only read afterwards.
 */
using System.Collections.Generic;

using System.Windows.Forms;

using System.Drawing;

using PELTELOR.ElreVia;

using PELTELOR.ElreVia.Core.LanguageModel;

using PELTELOR.ElreVia.InputAssistant;

using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.AttachedElementInstance
{
    /// <summary>
    /// Holds the description of a VisualElement.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{_stIECTypeName}")]
    internal sealed class VisualElementDescription
    {
        /// <summary>
        /// The three fields are set once in the constructor and exposed through read-only
        /// properties; the icon may be null.
        /// </summary>
        Icon _icon;
        string _stIECTypeName;
        string _stDisplayName;
        internal VisualElementDescription(Icon icon, string stIECTypeName, string stDisplayName)
        {
            _icon = icon;
            _stIECTypeName = stIECTypeName;
            _stDisplayName = stDisplayName;
        }

        internal string IECTypeName
        {
            get
            {
                return _stIECTypeName;
            }
        }

        internal Icon Icon
        {
            get
            {
                return _icon;
            }
        }

        internal string DisplayName
        {
            get
            {
                return _stDisplayName;
            }
        }

        /// <summary>
        /// Returns a collection of <see cref="VisualElementDescription"/> of all 
        /// VisualElements which implement the given interface.
        /// </summary>
        /// <param name="stInterface">The interface to search for.</param>
        internal static ICollection<VisualElementDescription> GetVisualElementsImplementingInterface(string stInterface)
        {
            // The element list comes from the active profile's repository content; a null element
            // list gives an empty result.
            IVisualizationProfile2 visuProfile = APEnvironment.VisualProfileMgr.ActiveProfile as IVisualizationProfile2;

            List<VisualElementDescription> allVisuElements = new List<VisualElementDescription>();
            IVisualElementIdentification[] visuEntries = visuProfile.RepositoryProfile.Content.Elements;
            if (visuEntries != null)
            {
                foreach (IVisualElementIdentification visuEntry in visuEntries)
                {
                    // Entries that do not support IVisualElementIdentification7 are skipped, since
                    // both the interface check and the small icons are read through it.
                    IVisualElementIdentification7 identity = visuEntry as IVisualElementIdentification7;
                    if (identity != null )
                    {
                        // Prüfen, ob Interface implementiert wird
                        if (identity.IsInterfaceImplemented(stInterface))
                        {
                            // The first small icon is used; when there are none, the description
                            // carries a null icon.
                            Icon icon = null;
                            Icon[] icons = identity.SmallIcons;
                            if (icons != null && icons.Length > 0)
                            {
                                icon = icons[0];
                            }
                            VisualElementDescription desc = new VisualElementDescription(icon, identity.TypeName, identity.LocalizedName);
                            allVisuElements.Add(desc);
                        }//end if identity.ImplementsInterface
                    }//end if identify != null 
                }//end foreach visuEntry
            }//end if visuEntries != null
            // Matches keep the repository order, and the list is empty rather than null when
            // nothing matches.
            return allVisuElements;
        }//end GetVisualElementsImplementingInterface
    }//end class VisualElementDescription
}//end namespace PELTELOR.ElreVia.VisualElem.RendererEditor.AttachedElementInstance
