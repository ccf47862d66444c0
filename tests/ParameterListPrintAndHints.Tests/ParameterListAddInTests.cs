/*
 * Checks the parameter list add-in as the add-in manager offers it, and its two menu controls: a
 * tree, and a jalousie of button bars with a list. The static constructor first makes
 * ModulesSystem start the system, then registers a single IParameterMenu mock, which each test
 * sets up for its own device through GetParameterMenu. Menu builds mocked menu descriptions from a
 * text and submenus. The tests cover which elements get the "All parameters" page, the tree's
 * selection events and remembered parameters, hierarchy names, and creating the page, which may
 * fail under Mono.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanrovel.AddIn.ParameterList;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.ParameterMenu.Contracts.Model;
using Lanrovel.Engineering.ParameterMenu.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Gui.ParameterList;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

namespace ParameterListPrintAndHints.Tests
{
    /// <summary>
    /// The parameter list page as the add-in manager hands it out, and the parameter menus it shows.
    /// </summary>
    public class ParameterListAddInTests
    {
        internal static readonly Mock<IParameterMenu> ParameterMenu = new Mock<IParameterMenu>();

        static ParameterListAddInTests()
        {
            // The result is discarded. The call only runs ModulesSystem's static constructor,
            // which initializes and starts the SystemManager before the menu is registered with
            // it.
            ModulesSystem.Get<IAddInManager>();
            Lanrovel.Engineering.SystemManager.RegisterInstance(ParameterMenu.Object);
        }

        internal static IMenuDescription Menu(string text, params IMenuDescription[] subMenus)
        {
            var menu = new Mock<IMenuDescription>();
            menu.Setup(m => m.Text).Returns(text);
            // The list is built once at setup, so every read of SubMenus returns that same list.
            menu.Setup(m => m.SubMenus).Returns(subMenus.ToList());
            return menu.Object;
        }

        [Fact]
        public void AddInManagerOffersThePageOnlyForDevicesWithAParameterMenu()
        {
            var withMenu = Mock.Of<IDevice>();
            var withoutMenu = Mock.Of<IDevice>();
            // Only withMenu gets a menu; for withoutMenu, GetParameterMenu returns Moq's default
            // null.
            ParameterMenu.Setup(m => m.GetParameterMenu(withMenu)).Returns(Menu("Drive", Menu("Motor")));
            var addInManager = ModulesSystem.Get<IAddInManager>();

            IAddInControlDescription description = addInManager.GetAddInControlDescriptions(withMenu).Single();

            Assert.IsType<ParameterListAddIn>(description.AddIn);
            Assert.Equal("All parameters", description.Text);
            // A second query gives the very same description object, not an equal new one.
            Assert.Same(description, addInManager.GetAddInControlDescriptions(withMenu).Single());
            Assert.Empty(addInManager.GetAddInControlDescriptions(withoutMenu));
            // An element that is not a device, here a string, gets no page.
            Assert.Empty(addInManager.GetAddInControlDescriptions("a folder"));
            Assert.Null(description.AddIn.GetControl(description, "a folder"));
            // A description created for another page name gets no control even for a device that
            // has a menu.
            Assert.Null(description.AddIn.GetControl(addInManager.CreateAddInControlDescription(description.AddIn, "other", "Other", 1, null), withMenu));
        }

        [Fact]
        public void TreeMenuSelectsMenusAndRemembersTheirCurrentParameter()
        {
            var device = Mock.Of<IDevice>(d => d.DisplayName == "i950");
            IMenuDescription motor = Menu("Motor"), drive = Menu("Drive", motor), root = Menu("i950", drive);
            ParameterMenu.Setup(m => m.GetParameterMenu(device)).Returns(root);
            using (var tree = new ParameterMenuTreeControl())
            {
                var events = new List<string>();
                // Each handler reads SelectedItem when it runs, so "changing" shows the old
                // selection, which is empty at first.
                tree.SelectedItemChanging += (s, e) => events.Add("changing " + tree.SelectedItem?.Text);
                tree.SelectedItemChanged += (s, e) => events.Add("changed " + tree.SelectedItem?.Text);
                tree.Initialize(device);
                // The tree view is taken to be the control's first child control.
                var treeView = (System.Windows.Forms.TreeView)tree.Controls[0];

                // The node path root, then Drive, then Motor mirrors the menu hierarchy.
                treeView.SelectedNode = treeView.Nodes[0].Nodes[0].Nodes[0];
                tree.SetCurrentParameter(motor, new CodeId(11, 0));
                treeView.SelectedNode = treeView.Nodes[0];

                // The first selection goes from nothing to Motor and the second from Motor to the
                // root. SetCurrentParameter in between adds no event.
                Assert.Equal(new[] { "changing ", "changed Motor", "changing Motor", "changed i950" }, events);
                Assert.Equal(new CodeId(11, 0), tree.GetCurrentParameter(motor));
                Assert.Null(tree.GetCurrentParameter(drive));
                // Texts are joined with " - "; true adds the leading i950 level. A menu outside
                // the tree gives null.
                Assert.Equal("i950 - Drive - Motor", tree.GetHierarchyName(device, motor, true));
                Assert.Equal("Drive - Motor", tree.GetHierarchyName(device, motor, false));
                Assert.Null(tree.GetHierarchyName(device, Menu("Elsewhere"), false));
            }
        }

        [Fact]
        public void JalousieOpensABarWithItsMenusAndFindsMenusOfTheDeviceWhenNotShown()
        {
            var device = Mock.Of<IDevice>(d => d.DisplayName == "c550");
            IMenuDescription speed = Menu("Speed"), control = Menu("Control", speed), root = Menu("c550", Menu("Favorites"), control);
            ParameterMenu.Setup(m => m.GetParameterMenu(device)).Returns(root);
            using (var jalousie = new ParameterMenuControl())
            {
                // Before Initialize, the name is still found from the device's menu. The query
                // passes a new Speed mock, so the match does not rest on the object being the same
                // one.
                Assert.Equal("c550 - Control - Speed", jalousie.GetHierarchyName(device, Menu("Speed"), true));

                jalousie.Initialize(device);
                // After Initialize, the first bar, Favorites, is selected.
                Assert.Equal("Favorites", jalousie.SelectedItem.Text);
                // Bars are buttons titled with their menu text. Clicking Control opens its list
                // and selects the Control menu itself.
                var bar = jalousie.Controls.OfType<System.Windows.Forms.Button>().Single(b => b.Text == "Control");
                bar.PerformClick();
                var list = jalousie.Controls.OfType<System.Windows.Forms.ListBox>().Single();
                Assert.Same(control, jalousie.SelectedItem);
                // Index 1 selects Speed, Control's only submenu, so the list holds an entry before
                // it.
                list.SelectedIndex = 1;
                Assert.Same(speed, jalousie.SelectedItem);
            }
        }

        [Fact]
        public void PageIsCreatedForTheDeviceAsFarAsMonoHostsItsList()
        {
            var device = Mock.Of<IDevice>();
            ParameterMenu.Setup(m => m.GetParameterMenu(device)).Returns(Menu("Drive"));
            IAddInControlDescription description = ModulesSystem.Get<IAddInManager>().GetAddInControlDescriptions(device).Single();

            IAddInControl control = null;
            // Record.Exception catches a failure in the constructor, so the test can check either
            // outcome.
            Exception exception = Record.Exception(() => control = description.AddIn.GetControl(description, device));

            if (exception == null)
            {
                Assert.IsType<ParameterListAddInControl>(control);
                Assert.Same(description, control.AddInControlDescription);
                description.AddIn.ReleaseAddInControl(control);
            }
            else
            {
                // The parameter list inside the page holds WPF controls, which Mono cannot load.
                Assert.Contains("PresentationFramework", exception.Message);
                // This checks that the failure comes from the page's constructor and not from
                // another step.
                Assert.Contains("ParameterListAddInControl..ctor", exception.StackTrace);
            }
        }
    }
}
