/*
 * One dialog button: its caption, and the id that DefaultDialogButtonId refers to.
 */
namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public class DialogButton
    {
        public string ButtonTitle { get; set; }
        public string ButtonId { get; set; }
    }
}
