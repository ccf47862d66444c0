/*
 * Declares where an attached element may be placed relative to another element. Two providers
 * return combo box items for a given tree table node: one gives the possible locations, the other
 * the possible visual elements.
 */
using System;
using System.Collections.Generic;

using System.Xml.XPath;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Help;
using PELTELOR.ElreVia.Core.UndoManager;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.TaskConfiguration;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisuGenerated;

using PELTELOR.ElreVia.Controls.Controls;

using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView.Editors;

using PELTELOR.ElreVia.TextList;

using PELTELOR.ElreVia.ApplicationObject;

using PELTELOR.ElreVia.VisualEditor.Wizards.Trend;
using PELTELOR.ElreVia.VisualEditor.Wizards.Trace;
using PELTELOR.ElreVia.VisualEditor.VisuNavigator;

using PELTELOR.ElreVia.LibraryManagement;
using PELTELOR.ElreVia.InputAssistant;
using TreeTableViewNode = PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode;


namespace PELTELOR.ElreVia.VisualEditor.Wizards.Common
{
    #region AttachedElementLocation Enum
    /// <summary>
    /// Undefined is the first member and so the default of an unset field; after the four plain
    /// sides come two aligned variants per side, eight in all.
    /// </summary>
    internal enum AttachedElementLocation
    {
        Undefined,
        Above,
        Below,
        Left,
        Right,
        AboveLeftAligned,
        AboveRightAligned,
        BelowLeftAligned,
        BelowRightAligned,
        LeftTopAligned,
        LeftBottomAligned,
        RightTopAligned,
        RightBottomAligned
    }
    #endregion


    #region IElementLocationProvider Interface
    internal interface IElementLocationProvider
    {
        /// <summary>
        /// Takes the node, so the offered items can differ from one row of the tree table to
        /// another.
        /// </summary>
        List<IconComboBoxItem> GetPossibleLocations(TreeTableViewNode node);
    }
    #endregion

    #region IVisualElementDescriptionProvider Interface
    internal interface IVisualElementDescriptionProvider
    {
        List<IconComboBoxItem> GetPossibleVisualElements(TreeTableViewNode node);
    }
    #endregion
}
