using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.EASYStarter;
using Lanrovel.EASYStarter.Commands;
using Lanrovel.EASYStarter.Gui;
using Lanrovel.Gui.DataTransfer;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Gui.DeviceInsertion.Common;
using Lanrovel.Gui.DeviceInsertionControls.DeviceInsertion;
using Lanrovel.Gui.DeviceInsertionControls.Files;
using Lanrovel.Gui.DeviceInsertionControls.Online;
using Lanrovel.Model.Device;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EASYStarter.Tests
{
    public class EASYStarterTests
    {
        private static MainForm mainForm;

        /// <summary>EASY Starter as its Main starts it, once for all tests; the user data folder is a temporary one.</summary>
        private static MainForm Started()
        {
            if (mainForm == null)
            {
                var home = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "EASYStarter." + Path.GetRandomFileName()));
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home.FullName);
                mainForm = Program.Start();
                mainForm.Show();
            }

            return mainForm;
        }

        // The start identifies the simulated device beside the exe and lists it under its name;
        // selecting it shows the page the IPC add-in (registered by the engineering system) gives
        // for IPC devices, with the device name and software version the device answers.
        [Fact]
        public void StartOpensTheMainFormWithTheSimulatedDeviceAndItsAddInPage()
        {
            var form = Started();

            Assert.Same(form, SystemManager.Main);
            IDevice device = Assert.Single(form.Devices);
            Assert.Equal("IPCSIM", SystemManager.GetService<IDescriptionManager>().GetDescription(device).Identity.EncodedType);
            Assert.Equal("Simulated IPC", form.Controls.OfType<ListBox>().Single().GetItemText(device));
            form.SelectElements(new[] { device });
            var page = Assert.Single(form.Pages.TabPages.Cast<TabPage>());
            Assert.Equal("Diagnosis", page.Text);
            var shown = Texts(page);
            for (var wait = DateTime.Now.AddSeconds(10); !shown.Contains("01.00.00") && DateTime.Now < wait; shown = Texts(page))
            {
                Application.DoEvents();
            }

            Assert.Contains("IPCSIM", shown);
            Assert.Contains("01.00.00", shown);
        }

        // Save parameter set on the simulated device, which cannot save one: the dialog has nothing
        // to transfer, ends at once and closes on Close.
        [Fact]
        public void SaveParameterSetOnADeviceThatCannotSaveEndsAndCloses()
        {
            var form = Started();
            form.SelectElements(new[] { form.Devices.First() });
            SaveParameterSetForm dialog = null;
            bool? running = null;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                dialog = Application.OpenForms.OfType<SaveParameterSetForm>().FirstOrDefault(shown => shown.Visible);
                if (dialog != null)
                {
                    timer.Stop();
                    running = dialog.IsRunning;
                    if (running == false)
                    {
                        dialog.Controls.OfType<Button>().Single().PerformClick();
                    }
                    else
                    {
                        dialog.Close();
                    }
                }
            };
            timer.Start();
            using (timer)
            {
                Click(form, typeof(SaveParametersetCommand));
            }

            Assert.False(running);
            Assert.True(dialog.IsDisposed);
        }
    
        // Save as for two offline devices of the simulated device's type: the folder is asked for,
        // the file that exists already is answered with the renamed name, both are written and
        // opened again; Save then writes a device into the file it was opened from.
        [Fact]
        public void SaveAsAndSaveWriteTheOfflineDevicesTheProjectReadsBack()
        {
            var form = Started();
            var facade = SystemManager.GetService<IOfflineFrameFacade>();
            var logic = SystemManager.GetService<IApplicationLogic>();
            var description = SystemManager.GetService<IDescriptionManager>().GetDescription(form.Devices.First());
            IDevice left = logic.AddDevices(description, "Left").Single();
            IDevice right = logic.AddDevices(description, "Right").Single();
            var target = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "EASYStarterSave." + Path.GetRandomFileName()));
            var leftFile = Path.Combine(target.FullName, facade.GetDefaultFilename(left, ".lda"));
            File.WriteAllText(leftFile, "older");

            form.SelectElements(new[] { left, right });
            var asked = new List<string>();
            Answering(asked, target.FullName, () => Click(form, typeof(SaveAsCommand)));

            Assert.Equal(new[] { "folder", "conflict" }, asked);
            Assert.Equal("older", File.ReadAllText(leftFile));
            var renamed = new FileInfo(leftFile.Replace(".lda", "~1.lda"));
            var rightFile = new FileInfo(Path.Combine(target.FullName, facade.GetDefaultFilename(right, ".lda")));
            Assert.True(renamed.Exists && rightFile.Exists);
            var reopened = Reopen(target, renamed, rightFile);
            Assert.Equal(new[] { renamed.FullName, rightFile.FullName }, reopened.Select(device => facade.GetFile(device).FullName).OrderBy(name => name));
            Assert.All(reopened, device => Assert.Contains(device, form.Devices));

            // Save writes the selected device into the file it was opened from.
            IDevice saved = reopened.Single(device => facade.GetFile(device).FullName == rightFile.FullName);
            File.SetLastWriteTime(rightFile.FullName, new DateTime(2000, 1, 1));
            form.SelectElements(new[] { saved });
            Click(form, typeof(SaveCommand));
            Assert.True(File.GetLastWriteTime(rightFile.FullName).Year > 2000);
            Assert.Equal("IPCSIM", facade.ReadDeviceFile(rightFile).EncodedType);
        }

        // Add device from the menu adds two offline devices of the description chosen in the
        // insertion dialog; Save As writes them, and Open reads back the file one was saved to, in
        // the insertion dialog, in place of the offline data open before, and lists its device.
        [Fact]
        public void OpenReadsBackTheSavedDeviceAndListsIt()
        {
            var form = Started();
            var facade = SystemManager.GetService<IOfflineFrameFacade>();
            facade.CloseOfflineData();
            var adding = new Timer { Interval = 50 };
            adding.Tick += (sender, e) =>
            {
                var dialog = Application.OpenForms.OfType<DevicesInsertionForm>().FirstOrDefault();
                if (dialog != null && dialog.Visible)
                {
                    adding.Stop();
                    dialog.InsertionControl.Control.Controls.OfType<ListBox>().Single().SelectedIndex = 0;
                    dialog.Controls.OfType<Panel>().Single().Controls.OfType<CheckBox>().Single().Checked = true;
                    dialog.AcceptButton.PerformClick();
                    dialog.AcceptButton.PerformClick();
                    dialog.Close();
                }
            };
            adding.Start();
            using (adding)
            {
                Click(form, typeof(AddDeviceCommand));
            }

            var added = form.Devices.Where(device => facade.IsOfflineElement(device)).ToList();
            Assert.Equal(2, added.Count);
            Assert.All(added, device => Assert.Equal("IPCSIM", SystemManager.GetService<IDescriptionManager>().GetDescription(device).Identity.EncodedType));
            var target = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "EASYStarterOpen." + Path.GetRandomFileName()));
            form.SelectElements(added);
            Answering(new List<string>(), target.FullName, () => Click(form, typeof(SaveAsCommand)));
            var file = facade.GetFile(added[0]).FullName;
            Assert.Equal(target.FullName, Path.GetDirectoryName(file));
            facade.CloseOfflineData();

            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                var dialog = Application.OpenForms.OfType<DevicesInsertionForm>().FirstOrDefault();
                if (dialog != null && dialog.Visible)
                {
                    timer.Stop();
                    dialog.InsertionControl.Control.Controls.OfType<TextBox>().Single().Text = file;
                    dialog.AcceptButton.PerformClick();
                }
            };
            timer.Start();
            using (timer)
            {
                Click(form, typeof(OpenCommand));
            }

            IDevice opened = Assert.Single(form.Devices, device => facade.GetFile(device) != null);
            Assert.Equal(file, facade.GetFile(opened).FullName);
            Assert.Equal("IPCSIM", SystemManager.GetService<IDescriptionManager>().GetDescription(opened).Identity.EncodedType);
        }

        // A file that is no device file opens nothing: the page tells the user that the file may be
        // corrupted and the offline data open before stays.
        [Fact]
        public void OpenOfAFileThatIsNoDeviceFileKeepsTheOpenData()
        {
            var form = Started();
            var description = SystemManager.GetService<IDescriptionManager>().GetDescription(form.Devices.First());
            IDevice kept = SystemManager.GetService<IApplicationLogic>().AddDevices(description, "Kept").Single();
            var file = Path.ChangeExtension(Path.GetTempFileName(), ".lda");
            File.WriteAllText(file, "no device");
            var page = new SelectFileControl();
            page.Controls.OfType<TextBox>().Single().Text = file;
            bool? hasError = null;
            page.InsertionFinished += (sender, e) => hasError = e.HasError;
            var told = new List<string>();
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) => Application.OpenForms.Cast<Form>().Where(box => box.GetType().Name == "MessageBoxForm").ToList().ForEach(box =>
            {
                told.Add(box.Text);
                box.Close();
            });
            timer.Start();
            using (timer)
            {
                page.StartInsertDevices(false);
            }

            Assert.True(hasError);
            Assert.Equal(InsertionState.InsertionError, page.CurrentState.InsertionState);
            Assert.Equal(new[] { "Open" }, told);
            Assert.Equal(file + Environment.NewLine + "File may be corrupted.", page.CurrentState.ActionText);
            Assert.Contains(kept, form.Devices);
        }

        // The communication path of an offline device (its extras page) is one of the connections
        // the online page offers, the simulated channel's here: the choice is stored with the
        // device's offline data, selected again when loaded anew, and removed when cleared.
        [Fact]
        public void CommunicationPathChosenForAnOfflineDeviceIsStoredWithIt()
        {
            var form = Started();
            var facade = SystemManager.GetService<IOfflineFrameFacade>();
            var description = SystemManager.GetService<IDescriptionManager>().GetDescription(form.Devices.First());
            IDevice device = SystemManager.GetService<IApplicationLogic>().AddDevices(description, "Path").Single();
            var choice = new SelectConnectionViewModel(device);
            choice.Load();
            Assert.Contains("Simulation", choice.Connections);

            choice.SelectedConnection = "Simulation";
            choice.Unload();
            var again = new SelectConnectionViewModel(device);
            again.Load();

            Assert.Equal("Simulation", again.SelectedConnection);
            Assert.NotNull(facade.GetConnectionInformation(device));
            again.SelectedConnection = null;
            Assert.Null(facade.GetConnectionInformation(device));
            again.Unload();
        }

        // The settings chosen in the Settings dialog name the files of devices saved the first
        // time: the device name only instead of device type and name.
        [Fact]
        public void SettingsChooseHowNewDeviceFilesAreNamed()
        {
            var form = Started();
            var facade = SystemManager.GetService<IOfflineFrameFacade>();
            var description = SystemManager.GetService<IDescriptionManager>().GetDescription(form.Devices.First());
            IDevice device = SystemManager.GetService<IApplicationLogic>().AddDevices(description, "Axis").Single();
            Assert.EndsWith("_Axis.lda", facade.GetDefaultFilename(device, "lda"));

            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                var settings = Application.OpenForms.OfType<SettingsForm>().FirstOrDefault();
                if (settings != null)
                {
                    settings.Controls.OfType<RadioButton>().Single(radio => radio.Text.EndsWith("name only")).Checked = true;
                    settings.AcceptButton.PerformClick();
                }
            };
            timer.Start();
            using (timer)
            {
                Click(form, typeof(SettingsCommand));
            }

            Assert.Equal("Axis.lda", facade.GetDefaultFilename(device, "lda"));
        }

        /// <summary>The texts of the control and the controls it holds.</summary>
        private static List<string> Texts(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(Texts).Concat(new[] { control.Text }).ToList();
        }

        private static IEnumerable<IDevice> Reopen(DirectoryInfo folder, params FileInfo[] files)
        {
            var facade = SystemManager.GetService<IOfflineFrameFacade>();
            var deviceFiles = files.Select(file => facade.ReadDeviceFile(file)).ToList();
            facade.CloseOfflineData();
            return facade.OpenOfflineData(folder, deviceFiles, false, null, null).ToList();
        }

        /// <summary>Clicks the menu item of the command.</summary>
        private static void Click(MainForm form, Type command)
        {
            using (var instance = (CommandBase)Activator.CreateInstance(command))
            {
                form.MainMenuStrip.Items.Cast<ToolStripMenuItem>().SelectMany(menu => menu.DropDownItems.Cast<ToolStripItem>()).Single(item => item.Text == instance.Text).PerformClick();
            }
        }

        /// <summary>Runs the action while a timer answers the folder and conflict dialogs it opens.</summary>
        private static void Answering(List<string> asked, string folder, Action action)
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                foreach (Form dialog in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (dialog is DeviceFileConflictForm && !asked.Contains("conflict"))
                    {
                        asked.Add("conflict");
                        dialog.Controls.OfType<RadioButton>().Single(radio => radio.Text.Contains("~1")).Checked = true;
                        dialog.AcceptButton.PerformClick();
                    }
                    else if (dialog.Controls.OfType<TextBox>().Count() == 1 && dialog.AcceptButton != null && !asked.Contains("folder"))
                    {
                        asked.Add("folder");
                        dialog.Controls.OfType<TextBox>().Single().Text = folder;
                        dialog.AcceptButton.PerformClick();
                    }
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Dispose();
            }
        }
    }
}
