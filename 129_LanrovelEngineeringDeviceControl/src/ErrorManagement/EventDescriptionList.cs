namespace Lanrovel.Engineering.Device.ControllerPlatform.Implementations.ErrorManagement
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using DorsaVo;
    using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model;

    /// <summary>
    /// The event texts of a device description's error list. An error's RID "Err_{text list}.{event}"
    /// names the text list and event it describes.
    /// </summary>
    public class EventDescriptionList : IEventDescriptionList
    {
        private readonly List<IEventDescription> items = new List<IEventDescription>();

        /// <summary>
        /// A missing error list gives an empty list.
        /// </summary>
        public EventDescriptionList(LXDErrorList errorList)
        {
            if (errorList == null)
            {
                return;
            }

            foreach (LXDError error in errorList.Errors)
            {
                var ids = error.RID?.StartsWith("Err_") == true ? error.RID.Substring(4).Split('.') : new string[0];
                if (ids.Length == 2
                    && ushort.TryParse(ids[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out ushort textRefId)
                    && ushort.TryParse(ids[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out ushort eventId))
                {
                    this.items.Add(new EventDescription(textRefId, eventId, error.GetLocalizedCDATA(CultureSettings.Language)));
                }
            }
        }

        public IEnumerable<IEventDescription> Items => this.items;

        /// <summary>
        /// Returns null for an event that the list does not describe.
        /// </summary>
        public string GetEventText(ushort textRefId, ushort eventId)
        {
            return this.items.FirstOrDefault(item => item.TextRefId == textRefId && item.EventId == eventId)?.Text;
        }

        private class EventDescription : IEventDescription
        {
            public EventDescription(ushort textRefId, ushort eventId, string text)
            {
                this.TextRefId = textRefId;
                this.EventId = eventId;
                this.Text = text;
            }

            public ushort TextRefId { get; }

            public ushort EventId { get; }

            public string Text { get; }
        }
    }
}
