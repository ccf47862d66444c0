/*
 * Handler signature for events reporting an error's message and exception.
 */
namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Winforms
{
    public delegate void ErrorEventHandler(object sender, ErrorEventArgs e);
}
