using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

namespace DeviceI900ParameterDialogs.Tests
{
    /// <summary>
    /// The i900 speed profiles page of the technology application (a page of the dialog tree), initialised for a device
    /// as the parameter dialog container initialises it; the parameter services are Moq doubles.
    /// </summary>
    public class ProfilesPageTests
    {
        // The page shows the speed profiles grid: one row for each of the sixteen profiles that four bits select.
        [Fact]
        public void SpeedProfilesPageShowsTheSixteenProfiles()
        {
            SystemManager.Initialize();
            var parameterManager = new Mock<IIndexParameterManager> { DefaultValue = DefaultValue.Mock };
            SystemManager.RegisterInstance(parameterManager.Object);
            SystemManager.RegisterInstance<IParameterManager>(parameterManager.Object);
            SystemManager.RegisterInstance(Mock.Of<IConnectionManager>());
            SystemManager.RegisterInstance(Mock.Of<IApplicationController>());
            SystemManager.RegisterInstance(Mock.Of<IParameterFormater>(f => f.GetParameterUnit(It.IsAny<IDevice>(), It.IsAny<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterId>()) == "rpm"));

            using (var host = new Form())
            using (var page = new Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.Speed.ProfilesControl())
            {
                page.Initialize(Mock.Of<IDevice>(), null, null);
                host.Controls.Add(page);
                host.Show();

                var grid = page.Controls.OfType<Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.Speed.ProfilesGridControl>().Single()
                    .Controls.OfType<DataGridView>().Single();
                Assert.Equal(16, grid.Rows.Count);
            }
        }
    }
}
