/*
 * Extends the base module contract with a Windows Forms web control, a dev tools toggle and error
 * reporting.
 */
using System.Windows.Forms;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Services;

namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Winforms
{
    public interface IWebUiModule : IWebUIModuleBase
    {
        Control WebControl { get; }

        bool AreWebControlDevToolsEnabled { get; set; }

        event ErrorEventHandler WebControlErrorOccured;
    }
}
