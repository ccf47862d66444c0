/*
 * Holds one read-only option: whether configuration may go ahead without an IODD.
 */
namespace Engineering.Services.IoLink
{
	public class ConfigurationOptions
	{
		public ConfigurationOptions(bool? configureWithoutIodd)
		{
			// A null argument leaves the property at false.
			if (configureWithoutIodd != null)
			{
				this.ConfigureWithoutIodd = configureWithoutIodd.Value;
			}
		}

		public bool ConfigureWithoutIodd { get; }
	}
}
