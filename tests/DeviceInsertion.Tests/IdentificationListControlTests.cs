/*
 * Runs the identification list control against a fake host and waits for its refresh to finish.
 * The configuration fake echoes the second argument of any two-argument call, and the
 * communication and device manager fakes answer nothing. The host hands out one IdentificationInfo
 * per fake connection, and the test expects exactly those connections back as rows, in the same
 * order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Gui.DeviceInsertionControls.Online;
using Lanrovel.Model.Device;
using Xunit;

namespace DeviceInsertion.Tests
{
    /// <summary>
    /// The identification list asks its host for the connections to identify and shows one row per connection.
    /// </summary>
    public class IdentificationListControlTests
    {
        [Fact]
        public void RefreshingConnectionsShowsOneRowPerConnectionOfTheHost()
        {
            SystemManager.RegisterInstance<Lanrovel.Engineering.Configuration.Contracts.Services.IConfiguration>(
                Fake<Lanrovel.Engineering.Configuration.Contracts.Services.IConfiguration>.Create((method, args) => args.Length == 2 ? args[1] : null));
            SystemManager.RegisterInstance<ICommunication>(Fake<ICommunication>.Create());
            SystemManager.RegisterInstance<Lanrovel.Engineering.Device.Contracts.Services.IDeviceManager>(Fake<Lanrovel.Engineering.Device.Contracts.Services.IDeviceManager>.Create());
            var connections = new[] { Fake<IConnection>.Create(), Fake<IConnection>.Create() };
            var infos = connections.Select(c => new IdentificationInfo(c)).ToList();
            // Only GetIdentificationInfos is answered; the same list object is returned on every
            // call.
            var host = Fake<IIdentificationListHost>.Create((method, args) => method == "GetIdentificationInfos" ? infos : null);
            using (var control = new IdentificationListControl())
            {
                control.Initialize(host);
                control.StartWork(true, false, false);
                var watch = Stopwatch.StartNew();
                // Pumps the Windows Forms message queue until the control reports it is done or
                // ten seconds pass, so that work posted back to the UI thread can run; one more
                // DoEvents afterwards lets the last queued updates land.
                while (control.IsInProgress && watch.Elapsed < TimeSpan.FromSeconds(10))
                {
                    Application.DoEvents();
                }
                Application.DoEvents();

                Assert.False(control.IsInProgress);
                // Compares the connections of the rows with the host's connections, element by
                // element and in order.
                Assert.Equal(connections, control.IdentificationItems.Select(i => i.Connection));
            }
        }
    }
}
