using System.Collections.Generic;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Model.Device;

namespace Lanrovel.ParameterDialogs.Devicec500
{
    /// <summary>
    /// The settings dialog tree of the c500 controllers, declared by no part. Its pages (174's
    /// communication dialogs) do not build yet, so the tree holds none of them.
    /// </summary>
    public class Defines
    {
        public IList<ParameterDialogDescription> SettingsOverview(IDevice device)
        {
            return new List<ParameterDialogDescription>();
        }
    }
}
