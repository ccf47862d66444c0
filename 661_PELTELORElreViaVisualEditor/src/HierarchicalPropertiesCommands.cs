/*
 * Supplies the commands that edit the hierarchical properties tree, all built on one abstract
 * base. The base finds the target editor by asking EditorHost first and then the active compound
 * visual editor. It gates Enabled on that editor being present and writable, and it rejects any
 * batch arguments. Each concrete command then calls a single editor method from ExecuteBatch after
 * the base check has passed. Its Enabled adds conditions on top of the base one, using the
 * selection and configuration helpers. Visibility depends on editor focus for context menus and on
 * an active compound editor everywhere else.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor;
using PELTELOR.ElreVia.VisualObject;
using System;
using System.Drawing;
using System.Linq;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Base command class of all hierarchical properties commands.
    /// </summary>
    public abstract class HierarchicalPropertiesCommandBase : IStandardCommand, IHirarchicalPropertiesCommandHost
    {
        /// <see cref="ICommand.Enabled"/>
        public virtual bool Enabled
        {
            get
            {
                HierarchicalPropertiesEditor.HierarchicalPropertiesEditor hierarchicalPropertiesEditor = GetHierarchicalPropertiesEditor();
                // Base gate for every command here: a hierarchical properties editor must be found
                // and must not be read-only. Subclasses AND their own selection or configuration
                // conditions onto this result.
                return (hierarchicalPropertiesEditor != null) && (!hierarchicalPropertiesEditor.ReadOnly);
            }
        }

        /// <see cref="ICommand.Category"/>
        public Guid Category
        {
            // Every command in this hierarchy reports the same visual editor category, so they are
            // grouped together.
            get { return VisualEditorCommandCategory.Guid; }
        }

        /// <remarks>
        /// <b>Note:</b> The value <see cref="Description"/> is used if this property
        /// is not overwritten.
        /// </remarks>
        /// <see cref="ICommand.ToolTipText"/>
        public virtual string ToolTipText
        {
            // Commands that do not override this show their Description as the tooltip.
            get { return Description; }
        }

        /// <remarks>
        /// <b>Note:</b> The value <see cref="SmallIcon"/> is used if this
        /// property is not overwritten.
        /// </remarks>
        /// <see cref="IStandardCommand.LargeIcon"/>
        public virtual Icon LargeIcon
        {
            // Without an override the small icon also serves as the large one.
            get { return SmallIcon; }
        }

        /// <see cref="IStandardCommand.Name"/>
        public abstract string Name { get; }

        /// <see cref="IStandardCommand.Description"/>
        public abstract string Description { get; }

        /// <see cref="IStandardCommand.SmallIcon"/>
        public abstract Icon SmallIcon { get; }

        /// <summary>
        /// Host of the current editor.
        /// </summary>
        public IHierarchicalPropertiesEditorHost EditorHost { get; set; }

        /// <see cref="IStandardCommand.AddedToUI()"/>
        public void AddedToUI()
        {
        }

        /// <see cref="IStandardCommand.RemovedFromUI()"/>
        public void RemovedFromUI()
        {
        }

        /// <see cref="ICommand.BatchCommand"/>
        public virtual string[] BatchCommand
        {
            // Routes to the abstract BATCH_COMMAND so each subclass supplies its own command path
            // while sharing this public accessor.
            get { return BATCH_COMMAND; }
        }

        /// <see cref="ICommand.CreateBatchArguments"/>
        public virtual string[] CreateBatchArguments()
        {
            // These commands take no batch arguments, which matches the zero-argument check in
            // ExecuteBatch.
            return new string[] { };
        }

        /// <see cref="ICommand.ExecuteBatch"/>
        public virtual void ExecuteBatch(string[] arguments)
        {
            // Only validates the arguments and performs no action. Subclasses call this first, so
            // a bad call throws before the editor is touched. For example, {"x"} raises
            // BatchTooManyArgumentsException with actual count 1 and expected count 0, and null
            // raises ArgumentNullException.
            if (arguments == null)
                throw new ArgumentNullException("arguments");
            if (arguments.Length > 0)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
        }

        /// <summary>
        /// Batch command.
        /// </summary>
        protected abstract string[] BATCH_COMMAND { get; }

        /// <summary>
        /// Helper method to determine the current hierarchical properties editor.
        /// </summary>
        protected HierarchicalPropertiesEditor.HierarchicalPropertiesEditor GetHierarchicalPropertiesEditor()
        {
            // Lookup order: EditorHost wins when it is set and yields a
            // HierarchicalPropertiesEditor. Otherwise the active compound visual editor is asked,
            // and null is returned when neither produces one.
            if (EditorHost != null)
            {
                // The 'as' cast makes a host that returns some other editor type behave like no
                // result, so the lookup falls through to the compound editor.
                var editor = EditorHost.GetHierarchicalPropertiesEditor() as HierarchicalPropertiesEditor.HierarchicalPropertiesEditor;
                if (editor != null)
                    return editor;
            }
            CompoundVisualEditor compoundEditor = VisualCommandHelper.CurrentOpenCompoundVisualEditorActive;
            if (compoundEditor == null)
                return null;
            return compoundEditor.GetHierarchicalPropertiesEditor() as HierarchicalPropertiesEditor.HierarchicalPropertiesEditor;
        }

        /// <summary>
        /// For context menus the command shows only while the editor has input focus; a missing
        /// editor gives false through the '??' fallback. Elsewhere visibility depends solely on a
        /// compound visual editor being active.
        /// </summary>
        public virtual bool IsVisible(bool bContextMenu)
        {
            if (bContextMenu)
            {
                var editor = this.GetHierarchicalPropertiesEditor();
                return editor?.ContainsFocus ?? false;
            }
            else
            {
                return VisualCommandHelper.CompoundVisualEditorActive;
            }
        }

        /// <summary>
        /// Determines whether [has at least one root node selected].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if [has at least one root node selected]; otherwise, <c>false</c>.
        /// </returns>
        protected bool HasRootNodesSelected()
        {
            var contextMenu = GetHierarchicalPropertiesEditor();
            if (contextMenu != null)
            {
                var selectedNodes = contextMenu.SelectedNodes;
                // Only the first selected node is examined. A selection of [CategoryRootNode,
                // other] gives true, while [other, CategoryRootNode] and an empty selection give
                // false.
                if (selectedNodes.Length > 0 && selectedNodes[0].Node is CategoryRootNode)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Determines whether [has description node selected].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if [has description node selected]; otherwise, <c>false</c>.
        /// </returns>
        protected bool HasDescriptionNodeSelected()
        {
            // Unlike the root-node check, this scans the whole selection, so a description node
            // anywhere in it counts.
            var contextMenu = GetHierarchicalPropertiesEditor();
            if (contextMenu != null)
            {
                //Determine whether at least one description node is selected
                return contextMenu.SelectedNodes.Any(s => s.Node is DescriptionNode);
            }
            return false;
        }

        /// <summary>
        /// Determines whether [has node without parent selected].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if [has node without parent selected]; otherwise, <c>false</c>.
        /// </returns>
        protected bool HasNodeWithoutParentSelected()
        {
            var contextMenu = GetHierarchicalPropertiesEditor();
            if (contextMenu != null)
            {
                var selectedNodes = contextMenu.SelectedNodes;
                // An empty selection counts as true, so adding at the top level is allowed with
                // nothing selected. Otherwise only the first selected node's Parent is tested.
                if (selectedNodes.Length == 0 || (selectedNodes.Length > 0 && selectedNodes[0].Node.Parent == null))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false only when an editor exists and the configuration already holds at least
        /// StandardFramePropertyCount standard entries. With no editor it returns true, which does
        /// not matter in practice because base Enabled already fails in that case.
        /// </summary>
        protected bool HasAvailableFrameProperties()
        {
            var contextMenu = GetHierarchicalPropertiesEditor();
            if (contextMenu != null)
            {
                // A null configuration is treated as holding zero entries. For example, with 3
                // entries against a limit of 3 the result is false, and with 2 against 3 it is
                // true.
                IHierarchicalProperties prop = contextMenu.GetConfiguration(false);
                int nCount = 0;
                if (prop != null)
                    nCount = prop.StandardPropertyEntries.ToArray().Length;
                if(nCount >= contextMenu.StandardFramePropertyCount)
                {
                    return false;
                }
            }
            return true;

        }

    }

    #region Hierarchical Properties Editor Commands

    /// <summary>
    /// Adds description node.
    /// </summary>
    [TypeGuid("{25769029-CAF9-40CD-BFD8-A71DE641E77A}")]
    public class AddDescriptionNodeHierarchicalPropertiesEditorCommand : HierarchicalPropertiesCommandBase
    {
        /// <summary>
        /// Like every ExecuteBatch here, this does not re-check Enabled. A batch call therefore
        /// reaches the editor method even when the UI would disable the command.
        /// </summary>
        public override void ExecuteBatch(string[] arguments)
        {
            base.ExecuteBatch(arguments);
            var contextMenu = GetHierarchicalPropertiesEditor();
            if (contextMenu != null)
                contextMenu.AddDescriptionNode();
        }

        public override Icon SmallIcon
        {
            get
            {
                IResourceManager resManager = APEnvironment.Engine.ResourceManager;
                // The icon is fetched on each read of the property; nothing is cached in this
                // class.
                return resManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.AddFrameDescription.ico");
            }
        }

        public override string Name
        {
            get { return Strings.AddHierarchicalDescriptionNodeCommand_Name; }
        }

        public override string Description
        {
            get { return Strings.AddHierarchicalDescriptionNodeCommand_Description; }
        }

        protected override string[] BATCH_COMMAND => new string[] { "visual", "addhierarchicaldescriptionnode" };

        public override bool Enabled
        {
            get
            {
                if (base.Enabled)
                {
                    var iProp = GetHierarchicalPropertiesEditor()?.GetConfiguration(false);
                    // '!' on a bool? keeps null, and '?? false' maps it to false. A missing editor
                    // or configuration therefore disables the command, no description entry gives
                    // true, and an existing one gives false. Through this gate a second
                    // description node cannot be added.
                    return !iProp?.Entries.OfType<IHierarchicalDescriptionNode>()?.Any() ?? false;
                }
                return false;
            }
        }
    }


    /// <summary>
    /// Adds a new hierarchical properties node.
    /// </summary>
    [TypeGuid("{6442CEEF-6A51-4822-B791-D366755BD7A5}")]
    public class AddNodeHierarchicalPropertiesEditorCommand : HierarchicalPropertiesCommandBase
    {
        public override void ExecuteBatch(string[] arguments)
        {
            base.ExecuteBatch(arguments);
            var contextMenu = this.GetHierarchicalPropertiesEditor();
            if (contextMenu != null)
            {
                // No selection condition applies here beyond the base Enabled, unlike the child
                // and category-as-child commands.
                contextMenu.AddNode();
            }
        }

        public override Icon SmallIcon
        {
            get 
            {
                IResourceManager resManager = APEnvironment.Engine.ResourceManager;
                return resManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.CreateNewSiblingEntry.ico");
            }
        }

        public override string Name
        {
            get { return Strings.AddHierarchicalNodeCommand_Name; }
        }

        public override string Description
        {
            get { return Strings.AddHierarchicalNodeCommand_Description; }
        }

        protected override string[] BATCH_COMMAND => new string[] { "visual", "addhierarchicalpropertiesnode" };
    }

    /// <summary>
    /// Adds a new hierarchical properties child node.
    /// </summary>
    [TypeGuid("{32931F24-F0B5-4506-ABF7-E03DCFA1B210}")]
    public class AddChildNodeHierarchicalPropertiesEditorCommand : HierarchicalPropertiesCommandBase
    {
        public override void ExecuteBatch(string[] arguments)
        {
            base.ExecuteBatch(arguments);
            var contextMenu = this.GetHierarchicalPropertiesEditor();
            if (contextMenu != null)
            {
                contextMenu.AddNodeAsChild();
            }
        }

        public override Icon SmallIcon
        {
            get 
            {
                IResourceManager resManager = APEnvironment.Engine.ResourceManager;
                return resManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.CreateNewChildEntry.ico"); 
            }
        }

        public override bool Enabled
        {
            get
            {
                // A child can only be added when the first selected node is a category root.
                return base.Enabled && HasRootNodesSelected();
            }
        }

        protected override string[] BATCH_COMMAND => new string[] { "visual", "addchildhierarchicalpropertiesnode" };

        public override string Name
        {
            get { return Strings.AddHierarchicalNodeAsChildCommand_Name; }
        }
        public override string Description
        {
            get { return Strings.AddHierarchicalNodeAsChildCommand_Description; }
        }
    }

    /// <summary>
    /// Adds new category node.
    /// </summary>
    [TypeGuid("{F9FC6A36-951E-42C3-9CBD-743EBBC2DC8A}")]
    public class AddCategoryNodeHierarchicalPropertiesEditorCommand : HierarchicalPropertiesCommandBase
    {
        protected override string[] BATCH_COMMAND => new string[] { "visual", "addcategoryhierarchicalpropertiesnode" };

        public override string Name
        {
            get { return Strings.AddHierarchicalNodeCategoryCommand_Name; }
        }

        public override string Description
        {
            get { return Strings.AddHierarchicalNodeCategoryCommand_Description; }
        }

        public override Icon SmallIcon
        {
            get 
            {
                IResourceManager resManager = APEnvironment.Engine.ResourceManager;
                return resManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.CreateNewSiblingEntryCategory.ico"); 
            }
        }

        public override void ExecuteBatch(string[] arguments)
        {
            base.ExecuteBatch(arguments);
            var contextMenu = GetHierarchicalPropertiesEditor();
            if (contextMenu != null)
                contextMenu.AddCategoryNode();
        }
    }

    /// <summary>
    /// Adds new category node as child.
    /// </summary>
    [TypeGuid("{56997173-C88D-4CD7-A7D9-8BE53787FD47}")]
    public class AddCategoryNodeAsChildHierarchicalPropertiesEditorCommand : HierarchicalPropertiesCommandBase
    {

        protected override string[] BATCH_COMMAND => new string[] { "visual", "addcategoryaschildhierarchicalpropertiesnode" };

        public override string Name
        {
            get { return Strings.AddHierarchicalNodeCategoryAsChildCommand_Name; }
        }

        public override string Description
        {
            get { return Strings.AddHierarchicalNodeCategoryAsChildCommand_Description; }
        }

        public override Icon SmallIcon
        {
            get 
            {
                IResourceManager resManager = APEnvironment.Engine.ResourceManager;
                return resManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.CreateNewChildEntryCategory.ico"); 
            }
        }

        public override void ExecuteBatch(string[] arguments)
        {
            base.ExecuteBatch(arguments);
            var contextMenu = GetHierarchicalPropertiesEditor();
            if (contextMenu != null)
                contextMenu.AddCategoryNodeAsChild();
        }

        public override bool Enabled
        {
            get
            {
                // Shares its gate with the plain add-child command: the first selected node must
                // be a CategoryRootNode.
                return base.Enabled && HasRootNodesSelected();
            }
        }
    }

    /// <summary>
    /// Adds new standard property node
    /// </summary>
    [TypeGuid("{4FE79058-BD27-457A-B060-D3939399B324}")]
    public class AddStandardPropertyNodeHierarchicalPropertiesEditorCommand : HierarchicalPropertiesCommandBase
    {
        protected override string[] BATCH_COMMAND => new string[] { "visual", "addstandardpropertyhierarchicalpropertiesnode" };

        public override string Name
        {
            get { return Strings.AddHierarchicalNodeStandardCommand_Name; }
        }

        public override string Description
        {
            get { return Strings.AddHierarchicalNodeStandardCommand_Description; }
        }

        public override bool Enabled
        {
            get
            {
                // Requires an empty selection or a parentless first node, and also fewer standard
                // entries than the editor's frame property limit.
                return base.Enabled && HasNodeWithoutParentSelected() && HasAvailableFrameProperties();
            }
        }

        public override Icon SmallIcon
        {
            get 
            {
                IResourceManager resManager = APEnvironment.Engine.ResourceManager;
                return resManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.AddStandardPropertyEntry.ico");
            }
        }

        public override void ExecuteBatch(string[] arguments)
        {
            base.ExecuteBatch(arguments);
            var contextMenu = GetHierarchicalPropertiesEditor();
            if (contextMenu != null)
                contextMenu.AddStandardPropertyNode();
        }
    }

    /// <summary>
    /// Adds all standard property nodes.
    /// </summary>
    [TypeGuid("{AFDC7226-C9A5-49EE-B71A-C7BBE297E485}")]
    public class AddAllStandardPropertyNodesHierarchicalPropertiesEditorCommand : HierarchicalPropertiesCommandBase
    {
        protected override string[] BATCH_COMMAND => new string[] { "visual", "addallstandardpropertieshierarchicalpropertiesnode" };

        public override string Name
        {
            get { return Strings.AddHierarchicalNodeStandardAllCommand_Name; }
        }

        public override string Description
        {
            get { return Strings.AddHierarchicalNodeStandardAllCommand_Description; }
        }

        public override bool Enabled
        {
            get
            {
                // Uses exactly the same gate as the single standard-property command, so it is
                // enabled whenever at least one more standard entry fits.
                return base.Enabled && HasNodeWithoutParentSelected() && HasAvailableFrameProperties();
            }
        }

        public override Icon SmallIcon
        {
            get 
            {
                IResourceManager resManager = APEnvironment.Engine.ResourceManager;
                return resManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.AddAllStandardPropertyEntries.ico");
            }
        }

        public override void ExecuteBatch(string[] arguments)
        {
            base.ExecuteBatch(arguments);
            var contextMenu = GetHierarchicalPropertiesEditor();
            if (contextMenu != null)
                contextMenu.AddAllStandardPropertyNodes();
        }
    }

    /// <summary>
    /// Moves the selected node up.
    /// </summary>
    [TypeGuid("{6D28ABA9-B063-48B7-97DA-F0EA1D848D82}")]
    public class MoveSelectedNodeUpHierarchicalPropertiesEditorCommand : HierarchicalPropertiesCommandBase
    {
        /// <summary>
        /// The expression body builds a new array on each read, so callers may modify the result
        /// without affecting later reads.
        /// </summary>
        protected override string[] BATCH_COMMAND => new string[] {
            "visual",
            "moveselectednodeuphierarchicalpropertieseditorcommand"
        };

        public override string Name
        {
            get { return Strings.HierarchicalPropertiesMoveNodeUpCommand_Name; }
        }

        public override string Description
        {
            get { return Strings.HierarchicalPropertiesMoveNodeUpCommand_Description; }
        }

        public override Icon SmallIcon
        {
            get 
            {
                IResourceManager resManager = APEnvironment.Engine.ResourceManager;
                return resManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.MoveUp.ico");
            }
        }

        public override void ExecuteBatch(string[] arguments)
        {
            base.ExecuteBatch(arguments);
            var contextMenu = GetHierarchicalPropertiesEditor();
            if (contextMenu != null)
                contextMenu.MoveSelectedNodesUp();
        }

        public override bool Enabled
        {
            get
            {
                if (base.Enabled)
                {
                    var contextMenu = GetHierarchicalPropertiesEditor();
                    if (contextMenu != null)
                    {
                        // The editor decides positional movability. Any description node in the
                        // selection, even mixed with other nodes, disables moving.
                        return contextMenu.CanMoveUp() && !HasDescriptionNodeSelected();
                    }
                }
                return false;
            }
        }
    }

    /// <summary>
    /// Moves the selected node down.
    /// </summary>
    [TypeGuid("{C75AE092-3907-4E33-BAAC-D3399C740031}")]
    public class MoveSelectedNodeDownHierarchicalPropertiesEditorCommand : HierarchicalPropertiesCommandBase
    {
        protected override string[] BATCH_COMMAND => new string[] {
            "visual",
            "moveselectednodedownhierarchicalpropertieseditorcommand"
        };

        public override string Name
        {
            get { return Strings.HierarchicalPropertiesMoveNodeDownCommand_Name; }
        }

        public override string Description
        {
            get { return Strings.HierarchicalPropertiesMoveNodeDownCommand_Description; }
        }

        public override Icon SmallIcon
        {
            get 
            {
                IResourceManager resManager = APEnvironment.Engine.ResourceManager;
                return resManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.MoveDown.ico");
            }
        }

        public override void ExecuteBatch(string[] arguments)
        {
            base.ExecuteBatch(arguments);
            var contextMenu = GetHierarchicalPropertiesEditor();
            if (contextMenu != null)
                contextMenu.MoveSelectedNodesDown();
        }

        public override bool Enabled
        {
            get
            {
                if (base.Enabled)
                {
                    var contextMenu = GetHierarchicalPropertiesEditor();
                    if (contextMenu != null)
                    {
                        // Mirrors the move-up gate, using the editor's CanMoveDown together with
                        // the same description-node exclusion.
                        return contextMenu.CanMoveDown() && !HasDescriptionNodeSelected();
                    }
                }
                return false;
            }
        }
    }

    #endregion
}
