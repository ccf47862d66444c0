using System.Collections.Generic;
using System.Windows.Forms;
using Lanrovel.Engineering.ParameterMenu.Contracts.Model;

namespace Lanrovel.Gui.ParameterList
{
    /// <summary>
    /// The parameter menu as a jalousie: one bar per menu of the first level; the open bar lists its
    /// menu and that menu's submenus, and the listed entry picked is the selected menu.
    /// </summary>
    public class ParameterMenuControl : ParameterMenuControlBase
    {
        private readonly ListBox listBox = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
        private readonly List<Button> bars = new List<Button>();

        public ParameterMenuControl()
        {
            listBox.SelectedIndexChanged += (sender, args) => SelectMenu((listBox.SelectedItem as MenuEntry)?.Menu);
            Controls.Add(listBox);
        }

        protected override void ShowMenu(IMenuDescription rootMenu)
        {
            foreach (Button bar in bars)
            {
                Controls.Remove(bar);
                bar.Dispose();
            }

            bars.Clear();
            listBox.Items.Clear();
            if (rootMenu == null)
            {
                return;
            }

            foreach (IMenuDescription group in rootMenu.SubMenus)
            {
                var bar = new Button { Text = group.Text, Tag = group, Dock = DockStyle.Top };
                bar.Click += (sender, args) => Open(bar);
                bars.Add(bar);
            }

            // Bars are stacked from the bottom up as DockStyle.Top adds each on top of the last.
            for (int i = bars.Count - 1; i >= 0; i--)
            {
                Controls.Add(bars[i]);
            }

            if (bars.Count > 0)
            {
                Open(bars[0]);
            }
        }

        /// <summary>
        /// Opens a bar: the bars up to it stay at the top, the later ones go to the bottom, and the
        /// list between them shows the bar's menu and its submenus.
        /// </summary>
        private void Open(Button openBar)
        {
            int open = bars.IndexOf(openBar);
            for (int i = 0; i < bars.Count; i++)
            {
                bars[i].Dock = i <= open ? DockStyle.Top : DockStyle.Bottom;
            }

            listBox.Items.Clear();
            AddEntries((IMenuDescription)openBar.Tag, 0);
            listBox.SelectedIndex = 0;
        }

        private void AddEntries(IMenuDescription menu, int level)
        {
            listBox.Items.Add(new MenuEntry(menu, level));
            foreach (IMenuDescription subMenu in menu.SubMenus)
            {
                AddEntries(subMenu, level + 1);
            }
        }

        private class MenuEntry
        {
            private readonly int level;

            public MenuEntry(IMenuDescription menu, int level)
            {
                Menu = menu;
                this.level = level;
            }

            public IMenuDescription Menu { get; }

            public override string ToString()
            {
                return new string(' ', 3 * level) + Menu.Text;
            }
        }
    }
}
