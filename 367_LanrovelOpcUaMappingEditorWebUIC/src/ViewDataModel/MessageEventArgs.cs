/*
 * Content for a dialog: a title, text, buttons, and the ButtonId of the default button. Nothing
 * here checks that this id appears in DialogButtons.
 */
using System.Collections.Generic;

namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public class MessageEventArgs
    {
        public string Id { get; set; }
        public string DialogBoxTitle { get; set; }
        public string DescriptionText { get; set; }
        public List<DialogButton> DialogButtons { get; set; }
        public string DefaultDialogButtonId { get; set; }
    }
}
