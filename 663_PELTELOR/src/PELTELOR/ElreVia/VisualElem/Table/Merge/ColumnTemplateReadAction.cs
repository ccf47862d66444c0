using System;
using System.Collections;
using PELTELOR.ElreVia.VisualElem.Table.VisualEditActions;

namespace PELTELOR.ElreVia.VisualElem.Table.Merge
{
    /// <summary>
    /// Performes the read operation of the static text template.
    /// </summary>
    internal sealed class ColumnTemplateReadAction : AbstractColumnAction
    {
        /// <summary>
        /// Index of the column whose template is read. It becomes the index of the returned
        /// configuration.
        /// </summary>
        private int _iSourceIndex;

        /// <summary>
        /// Initializes a new instance of the ColumnTemplateReadAction class.
        /// </summary>
            /// <param name="iSourceIndex">The index of the template which shall be read.</param>
        internal ColumnTemplateReadAction(int iSourceIndex)
        {
            _iSourceIndex = iSourceIndex;
        }

            #region Methods

        /// <summary>
        /// Executes the action to read the static texts.
        /// </summary>
            /// <param name="owner">The owner of the elements.</param>
        /// <param name="columnConfiguration">Contains the column configuration.</param>
        /// <param name="newSubelements">Contains all newly created subelements.</param>
        /// <returns>Gets the column configurations of all static texts children.</returns>
            public override PELTELOR.ElreVia.VisualElem.Table.VisualEditActions.ColumnConfiguration Execute(GenericVisualElem owner, ColumnConfiguration columnConfiguration
                                    , Hashtable newSubelements)
        {
                // The returned configuration is always a new object, even when the owner has no
                // type nodes, in which case it holds no paths.
                ColumnConfiguration columnConfig = new ColumnConfiguration(_iSourceIndex);
            ITypeNode[] typeNodes = owner.DescriptionTree.TypeNodes;

            if (typeNodes != null && typeNodes.Length > 0)
            {
                for (int iIndex = 0; iIndex < typeNodes.Length; iIndex++)
                {
                    // Every top-level type node is read starting at depth 0 into the same
                    // configuration.
                    ReadConfiguration(typeNodes[iIndex], owner, columnConfig, 0);
                }
            }
            return columnConfig;
        }

            /// <summary>
            /// Gets a string that represents the current <see cref="ColumnTemplateReadAction"/> object.
            /// </summary>
            /// <returns>Gets the current <see cref="ColumnTemplateReadAction"/> object as <see cref="String"/>.</returns>
            public override string ToString()
            {
                return "ColumnTemplateReadAction";
            }
            #endregion
        }
}
