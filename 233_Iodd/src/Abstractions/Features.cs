namespace Iodd.Abstractions
{
	/// <summary>
	/// The features a device declares: block parameter transfer and data storage.
	/// </summary>
	public class Features
	{
		public Features(FeaturesT features)
		{
			BlockParameter = features.BlockParameter;
			DataStorage = features.DataStorage;
		}

		public bool BlockParameter { get; }
		public bool DataStorage { get; }
	}
}
