    using PELTELOR.ElreVia.Core.Components;
    using Tobi = PELTELOR.ElreVia.Core.Components.TypeGuidAttribute;

    namespace PELTELOR.ElreVia.VisualObject.HierarchicalProperties
    {
        /// <summary>
        /// Defines the factory class for the hierarchical properties.
        /// </summary>
        [Tobi("{ED48696C-4A17-44F7-B4A0-F4D37FD8B214}")]
        public class HierarchicalPropertiesFactory : IHierarchicalPropertiesFactory
        {
            /// <summary>
            /// Creates the description entry.
            /// </summary>
            /// <returns>IHierarchicalDescriptionNode.</returns>
            public IHierarchicalDescriptionNode CreateDescriptionEntry()
            {
                // Each node is given its display name from the localized string resources; only
                // the standard property node takes its name from the caller.
                return new DescriptionNode(Strings.HierarchicalProperties_DescriptionNode);
            }

            /// <summary>
            /// Creates the hierarchical properties data model.
            /// </summary>
            /// <returns>IHierarchicalProperties.</returns>
            public IHierarchicalProperties CreateHierarchicalPropertiesDataModel()
            {
                return new HierarchicalProperties();
            }

            /// <summary>
            /// Creates the property entry.
            /// </summary>
            /// <returns>IHierarchicalPropertyNode.</returns>
            public IHierarchicalPropertyNode CreatePropertyEntry()
            {
                return new HierarchicalPropertyNode(Strings.HierarchicalProperties_PropertyNode);
            }

            /// <summary>
            /// Creates the root entry.
            /// </summary>
            /// <returns>IHierarchicalRootNode.</returns>
            public IHierarchicalRootNode CreateRootEntry()
            {
                return new HierarchicalRootNode(Strings.HierarchicalProperties_CategoryNode);
            }

            /// <summary>
            /// Creates the standard property entry.
            /// </summary>
            /// <returns>IHierarchicalStandardPropertyNode.</returns>
            public IHierarchicalStandardPropertyNode CreateStandardPropertyEntry(string stName)
            {
                // The caller's name is passed on as given; no check for null or empty is made
                // here.
                return new StandardPropertyNode(stName);
            }
        }
    }
