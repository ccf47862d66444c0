/*
 * Tests the welcome window view model with fakes for the offline frame facade and for a device
 * insertion control. The first test drives the real files tab. Typing a path into its text box
 * switches the action from Browse to Open. Running the action reads the file, opens its offline
 * data and calls the close callback once. The second test builds a tab over a fake control and
 * keeps the handlers the view model attaches to InsertionStateChanged and InsertionFinished. It
 * then raises those events by hand to step through browsing, inserting, cancelling and finishing,
 * checking the buttons after each step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Model;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Gui.DeviceInsertion.Common;
using Lanrovel.Gui.DeviceInsertionControls;
using Lanrovel.MaintenanceTool.WelcomeDialog.ViewModels;
using Lanrovel.Model.Device;
using Xunit;

namespace DeviceInsertion.Tests
{
    /// <summary>
    /// The welcome window's view model: its device files tab opens the files chosen and closes the
    /// window when they are in; a tab's state sets the window's buttons.
    /// </summary>
    public class WelcomeDialogTests
    {
        [Fact]
        public void FilesTabOpensTheChosenFileAndClosesTheWindow()
        {
            var opened = new List<string>();
            // ReadDeviceFile returns a fake file and OpenOfflineData returns one fake device,
            // which becomes the single inserted device asserted below.
            SystemManager.RegisterInstance<IOfflineFrameFacade>(Fake<IOfflineFrameFacade>.Create((method, args) =>
                method == "ReadDeviceFile" ? Fake<IDeviceFile>.Create()
                : method == "OpenOfflineData" ? new[] { Fake<IDevice>.Create() }
                : (object)null));
            var closed = 0;
            // The close callback only counts its calls, so the test can tell closing apart from
            // cancelling.
            var viewModel = new WelcomeWindowViewModel(() => closed++);
            viewModel.SetTabpages();

            // Single fails unless SetTabpages produced exactly one tab, which is also expected to
            // be selected.
            var tab = viewModel.Tabs.Single();
            Assert.Same(tab, viewModel.SelectedTab);
            Assert.True(tab.IsSelected);
            Assert.Equal("Browse", viewModel.ActionText);

            // A file is typed into the page: the action button offers Open.
            tab.DeviceInsertionControl.Control.Controls.OfType<TextBox>().Single().Text = Path.Combine(Path.GetTempPath(), "drive.lda");
            Assert.Equal("Open", viewModel.ActionText);
            Assert.True(viewModel.ActionCommand.CanExecute(null));

            viewModel.ActionCommand.Execute(null);

            // After a successful open, the window is closed exactly once, Inserting is false again
            // and the close button reads Close.
            Assert.Equal(1, closed);
            Assert.False(viewModel.Inserting);
            Assert.Single(tab.DeviceInsertionControl.InsertedDevices);
            Assert.Equal("Close", viewModel.CloseText);
            viewModel.Dispose();
        }

        [Fact]
        public void TabStatesSetTheButtonsAndCloseStopsARunningInsertion()
        {
            EventHandler<DialogStateChangedEventsArgs> changed = null;
            EventHandler<InsertionFinishedEventArgs> finished = null;
            var calls = new List<string>();
            // Records every member called, by name. The add_ calls carry the handlers, which are
            // kept so the test can raise the events directly. DoCancel returns true and
            // CurrentState reports Disabled.
            var control = Fake<IDeviceInsertionControl>.Create((method, args) =>
            {
                calls.Add(method);
                if (method == "add_InsertionStateChanged") changed = (EventHandler<DialogStateChangedEventsArgs>)args[0];
                if (method == "add_InsertionFinished") finished = (EventHandler<InsertionFinishedEventArgs>)args[0];
                return method == "DoCancel" ? true : method == "get_CurrentState" ? new DeviceInsertionState(DialogState.Disabled) : (object)null;
            });
            var closed = 0;
            var viewModel = new WelcomeWindowViewModel(() => closed++);
            var tab = new SelectionControlViewModel(control, "Online", viewModel);
            viewModel.Tabs.Add(tab);
            // The later calls on changed and finished throw on null unless the view model has
            // subscribed by this point.
            viewModel.SelectedTab = tab;

            // Browsing: neither button can be pressed; when it failed, Back and the action again.
            changed(control, new DialogStateChangedEventsArgs(new DeviceInsertionState(BrowsingState.Working, "Search")));
            Assert.False(viewModel.ActionCommand.CanExecute(null));
            Assert.False(viewModel.CloseCommand.CanExecute(null));
            // After a browsing error, insertion is enabled again and the close button reads Back.
            changed(control, new DialogStateChangedEventsArgs(new DeviceInsertionState(BrowsingState.BrowsingError, "Search")));
            Assert.True(viewModel.InsertEnabled);
            Assert.Equal("Back", viewModel.CloseText);

            // Inserting: Close becomes Cancel and stops the insertion instead of closing.
            changed(control, new DialogStateChangedEventsArgs(new DeviceInsertionState(InsertionState.IsInserting, "Insert")));
            Assert.True(viewModel.Inserting);
            Assert.Equal("Cancel", viewModel.CloseText);
            // While inserting, Close calls Abort on the control and shows a stopping form instead
            // of calling the close callback.
            viewModel.CloseCommand.Execute(null);
            Assert.Equal(0, closed);
            Assert.Contains("Abort", calls);
            Assert.NotNull(viewModel.StoppingForm);

            changed(control, new DialogStateChangedEventsArgs(new DeviceInsertionState(InsertionState.InsertionError, "Insert")));
            // Finishing after an insertion error disposes the stopping form and leaves the window
            // open; only the next Close closes it.
            finished(control, new InsertionFinishedEventArgs(true));
            Assert.False(viewModel.Inserting);
            Assert.True(viewModel.StoppingForm.IsDisposed);
            Assert.Equal(0, closed);

            viewModel.CloseCommand.Execute(null);
            Assert.Equal(1, closed);
        }
    }
}
