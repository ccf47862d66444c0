namespace PELTELOR.ElreVia.VisualEditor
{
	public class EventDescription
    {
		public uint dwTag;	// VISU_INV_... | VISU_MON_... ( see also union OptionFlags )
		public uint dwParam1;	// do not use currently
		public uint dwParam2;	// do not use currently
		public uint dwClientId; // do not use in user plugin
        public AdditionalEventData addData;
        public VisuSimpleRect rOptInvalidRect;

		/// <summary>
		/// Each access returns a new instance, so changing one does not affect later ones.
		/// </summary>
		public static EventDescription Monitoring
		{
			get
			{
				return new EventDescription()
				{
					dwTag = 1u
				};
			}
		}
        /// <summary>
        /// New instance per access, with only the invalidating tag set.
        /// </summary>
        public static EventDescription Invalidating
        {
            get
            {
                return new EventDescription()
                {
                    dwTag = 0x100000u
                };
            }
        }
        /// <summary>
        /// The tags of the events the editor's event queue treats apart: a configuration event (dropped) and the
        /// refresh of the mimic (a refresh following another at the queue's tail replaces it). Flags beside the
        /// monitoring (1) and invalidating (0x100000) tags; no part posts them.
        /// </summary>
        public enum Tags : uint
        {
            OnlineSetConfiguration = 0x200000u,
            OnlineRefreshMimic = 0x400000u,
        }
	}
}
