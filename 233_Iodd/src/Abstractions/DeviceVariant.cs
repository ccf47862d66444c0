namespace Iodd.Abstractions
{
	/// <summary>
	/// One variant of a device: its product id, texts and the image files beside the description.
	/// </summary>
	public class DeviceVariant
	{
		public string ProductId { get; internal set; }
		public string Name { get; internal set; }
		public string Description { get; internal set; }
		public string DeviceIconFilePath { get; internal set; }
		public string DeviceSymbolFilePath { get; internal set; }
	}
}
