/*
 * Carries the switches for identifying a terminal function. They say whether to identify
 * completely, to identify signal flows without an IODD, to force reading the process-data id from
 * the device, to save it, or to skip the application configuration.
 */
namespace Engineering.Services.IoLink
{
	public class TerminalFunctionIdentificationOptions
	{
		/// <summary>
		/// Only the first two flags are required, and the rest default to no forced read, saving,
		/// and no skip.
		/// </summary>
		public TerminalFunctionIdentificationOptions(bool complete, bool identifySignalFlowsWithoutIodd, bool enforceReadProcessDataIdFromDevice = false, bool saveProcessDataId = true, bool skipIdentificationOfApplicationConfiguration = false)
		{
			this.Complete = complete;
			this.IdentifySignalFlowsWithoutIodd = identifySignalFlowsWithoutIodd;
			this.EnforceReadProcessDataIdFromDevice = enforceReadProcessDataIdFromDevice;
			this.SaveProcessDataId = saveProcessDataId;
			this.SkipIdentificationOfApplicationConfiguration = skipIdentificationOfApplicationConfiguration;
		}

		public bool Complete { get; }
		public bool SkipIdentificationOfApplicationConfiguration { get; }
		public bool IdentifySignalFlowsWithoutIodd { get; }
		public bool EnforceReadProcessDataIdFromDevice { get; }
		public bool SaveProcessDataId { get; }
		/// <summary>
		/// Unlike the other members, this pool can be set after construction.
		/// </summary>
		public Model.IoLink.IParameterValuePool SignalConsumerValues{ get; set; }
	}
}
