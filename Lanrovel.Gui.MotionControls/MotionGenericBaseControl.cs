using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering.DeviceIPC.Contracts;

namespace Lanrovel.Gui.MotionControls
{
    /// <summary>
    /// The page of a motion menu node that has no control of its own: its name and a link to each of its
    /// child menus and controls; a link selects that node on the hosting page.
    /// </summary>
    public class MotionGenericBaseControl : UserControl, IMotionControl
    {
        private readonly Label title = new Label { Dock = DockStyle.Top, AutoSize = false, Height = 24, Font = new System.Drawing.Font(Control.DefaultFont, System.Drawing.FontStyle.Bold) };
        private readonly FlowLayoutPanel links = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
        private IMotionControlHandler handler;

        public MotionGenericBaseControl()
        {
            this.Dock = DockStyle.Fill;
            this.Controls.Add(this.links);
            this.Controls.Add(this.title);

            // The hosting page adds each navigation page to its panel beside the earlier ones: the new one goes in front.
            this.ParentChanged += (sender, e) => this.BringToFront();
        }

        public void Initialize(IMotionControlHandler motionControlHandler, Collection<int> indexList, IMotionMenuDescription menuDescription)
        {
            this.handler = motionControlHandler;
            this.title.Text = menuDescription.NodeName;
            IEnumerable<IMotionMenuDescription> entries = (menuDescription.SubMenus ?? Enumerable.Empty<IMotionMenuDescription>())
                .Concat(menuDescription.ControlList ?? Enumerable.Empty<IMotionMenuDescription>());
            foreach (IMotionMenuDescription entry in entries)
            {
                var link = new LinkLabel { Text = entry.NodeName, Tag = entry, AutoSize = true };
                link.LinkClicked += (sender, e) => this.handler.SetSelectedNode(null, (IMotionMenuDescription)((Control)sender).Tag);
                this.links.Controls.Add(link);
            }
        }

        public void StartCommunication()
        {
            // The page shows no device values.
        }

        public void StopCommunication()
        {
        }
    }
}

namespace Lanrovel.Engineering.DeviceIPC.Contracts
{
    /// <summary>
    /// The navigation page of a motion menu node (<see cref="Lanrovel.Gui.MotionControls.MotionGenericBaseControl"/>),
    /// which the motion settings pages give every node that has child nodes but no dialog; it fits every library.
    /// </summary>
    public class MotionGenericBaseControlInfo : IMotionControlInfo
    {
        public string DisplayName
        {
            get { return Lanrovel.Gui.MotionControls.Strings.Overview; }
        }

        public bool CheckDialog(string libraryName, string libraryVersion)
        {
            return true;
        }

        public IMotionControl GetControl()
        {
            return new Lanrovel.Gui.MotionControls.MotionGenericBaseControl();
        }
    }
}
