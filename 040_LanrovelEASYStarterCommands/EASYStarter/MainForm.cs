namespace Lanrovel.EASYStarter
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    using Lanrovel.EASYStarter.Commands;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.AddInManagement.Contracts.Model;
    using Lanrovel.Engineering.AddInManagement.Contracts.Services;
    using Lanrovel.Engineering.Navigator.Contracts.Model;
    using Lanrovel.Engineering.Navigator.Contracts.Services;
    using Lanrovel.Engineering.ProjectManager.Contracts.Services;
    using Lanrovel.Model.Device;
    using Lanrovel.Model.ProjectManager;

    /// <summary>
    /// EASY Starter's main window: the devices of the project (the navigator's selection), the
    /// add-in pages the add-in manager gives for the selected device, and the commands in the menu.
    /// </summary>
    public class MainForm : Form, INavigationControl
    {
        private readonly ListBox listDevices = new ListBox { Dock = DockStyle.Left, Width = 250, SelectionMode = SelectionMode.MultiExtended, FormattingEnabled = true };
        private readonly TabControl tabPages = new TabControl { Dock = DockStyle.Fill };
        private readonly List<IAddInControl> addInControls = new List<IAddInControl>();
        private readonly List<CommandBase> commands = new List<CommandBase>();

        public MainForm()
        {
            Text = Program.Title;
            Width = 1000;
            Height = 700;
            var menu = new MenuStrip();
            MainMenuStrip = menu;
            Controls.Add(tabPages);
            Controls.Add(listDevices);
            Controls.Add(menu);
            listDevices.Format += (sender, e) => e.Value = ((IProjectElement)e.ListItem).DisplayName;
            listDevices.SelectedIndexChanged += (sender, e) => OnSelectionChanged();
            tabPages.Selecting += (sender, e) => ShownControl?.OnHideAddInControl();
            tabPages.SelectedIndexChanged += (sender, e) => ShownControl?.OnShowAddInControl();
            Navigator.Register(this);
            menu.Items.Add(Menu("File", new AddDeviceCommand(), new OpenCommand(), new SaveCommand(), new SaveAsCommand(), new SaveCopyAsCommand(), new RemoveProjectElementsCommand(), new SettingsCommand()));
            menu.Items.Add(Menu("Device", new RunPlcCommand(), new StopPlcCommand(), new ResetErrorCommand(), new ResetDeviceCommand(), new SaveParametersetCommand(), new OpticalTrackingCommand()));
            ProjectManager.ProjectElementAdded += OnProjectChanged;
            ProjectManager.ProjectElementsRemoved += OnProjectChanged;
            ListDevices();
        }

        public event EventHandler<EventArgs> SelectionChanged;

        public event EventHandler DisplayTextsChanged;

        /// <summary>Gets the pages shown for the selected device.</summary>
        public TabControl Pages => tabPages;

        /// <summary>Gets the devices listed.</summary>
        public IEnumerable<IDevice> Devices => listDevices.Items.Cast<IDevice>();

        public ReadOnlyCollection<IProjectElement> SelectedElements => new ReadOnlyCollection<IProjectElement>(listDevices.SelectedItems.Cast<IProjectElement>().ToList());

        private IAddInControl ShownControl => tabPages.SelectedIndex >= 0 && tabPages.SelectedIndex < addInControls.Count ? addInControls[tabPages.SelectedIndex] : null;

        private static INavigator Navigator => SystemManager.GetService<INavigator>();

        private static IProjectManager ProjectManager => SystemManager.GetService<IProjectManager>();

        public IList<IProjectElement> GetSortedElements(IProjectElement parent)
        {
            return ProjectManager.GetElements(parent).ToList();
        }

        public void SelectElements(IEnumerable<IProjectElement> elements)
        {
            listDevices.ClearSelected();
            // Selecting null clears the selection.
            foreach (var element in elements.Where(element => element != null))
            {
                var index = listDevices.Items.IndexOf(element);
                if (index >= 0)
                {
                    listDevices.SetSelected(index, true);
                }
            }
        }

        public string GetDisplayText(IProjectElement element)
        {
            return element.DisplayName;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            ShowAddInControls(null);
            Navigator.Unregister(this);
            ProjectManager.ProjectElementAdded -= OnProjectChanged;
            ProjectManager.ProjectElementsRemoved -= OnProjectChanged;
            commands.ForEach(command => command.Dispose());
            base.OnFormClosed(e);
        }

        private ToolStripMenuItem Menu(string text, params CommandBase[] menuCommands)
        {
            var menu = new ToolStripMenuItem(text);
            foreach (var command in menuCommands)
            {
                commands.Add(command);
                var item = new ToolStripMenuItem(command.Text) { ToolTipText = command.Tooltip, ShortcutKeys = (Keys)command.Shortcut, Visible = command.IsVisible };
                item.Click += (sender, e) => command.Execute(null);
                command.CanExecuteChanged += (sender, e) => item.Enabled = command.CanExecute(null);
                command.TooltipChanged += (sender, e) => item.ToolTipText = command.Tooltip;
                menu.DropDownOpening += (sender, e) => item.Enabled = command.CanExecute(null);
                item.Enabled = command.CanExecute(null);
                menu.DropDownItems.Add(item);
            }

            return menu;
        }

        private void OnProjectChanged(object sender, EventArgs e)
        {
            ListDevices();
        }

        private void ListDevices()
        {
            var selected = SelectedElements.ToList();
            listDevices.Items.Clear();
            foreach (var device in ProjectManager.GetElementsByType<IDevice>(ProjectManager.CurrentProject, true))
            {
                listDevices.Items.Add(device);
            }

            SelectElements(selected);
            DisplayTextsChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnSelectionChanged()
        {
            ShowAddInControls(listDevices.SelectedItems.Count == 1 ? (IDevice)listDevices.SelectedItem : null);
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Replaces the pages by those the add-ins give for the device.</summary>
        private void ShowAddInControls(IDevice device)
        {
            ShownControl?.OnHideAddInControl();
            var released = addInControls.ToList();
            addInControls.Clear();
            tabPages.TabPages.Clear();
            released.ForEach(addInControl => addInControl.AddInControlDescription.AddIn.ReleaseAddInControl(addInControl));
            if (device == null)
            {
                return;
            }

            foreach (var description in SystemManager.GetService<IAddInManager>().GetAddInControlDescriptions(device))
            {
                var addInControl = description.AddIn.GetControl(description, device);
                if (addInControl?.AddInControl == null)
                {
                    continue;
                }

                addInControls.Add(addInControl);
                var page = new TabPage(description.Text);
                addInControl.AddInControl.Dock = DockStyle.Fill;
                page.Controls.Add(addInControl.AddInControl);
                tabPages.TabPages.Add(page);
            }

            ShownControl?.OnShowAddInControl();
        }
    }
}
