/*
 * Holds a parameterless notification delegate and a three-valued choice for user management usage
 * in the property view namespace.
 */
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.UndoManager;
using PELTELOR.ElreVia.Core.Help;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.Controls.Controls;

using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.PropertyView.Editors;
using PELTELOR.ElreVia.PropertyView.Controls;

using PELTELOR.ElreVia.RuntimeStorage;
using System.Windows.Forms;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.VisualEditor.Wizards;


namespace PELTELOR.ElreVia.VisualEditor.PropertyViewCommon
{
    /// <summary>
    /// A delegate with the same name exists in the Hotkeys namespace; they are separate types, and
    /// a file's using directives decide which one it gets.
    /// </summary>
    public delegate void GroupAndRightsEventHandler();

    internal enum POULibUserMgmtUsage
    {
        None,
        Automatic,
        Specify
    }
}
