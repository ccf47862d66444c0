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
			var supportedAccessLocks = features.SupportedAccessLocks;
			if (supportedAccessLocks != null)
			{
				SupportedAccessLocksParameter = supportedAccessLocks.Parameter;
				SupportedAccessLocksDataStorage = supportedAccessLocks.DataStorage;
				SupportedAccessLocksLocalParametrization = supportedAccessLocks.LocalParameterization;
				SupportedAccessLocksLocalUserInterface = supportedAccessLocks.LocalUserInterface;
			}
		}

		public bool BlockParameter { get; }
		public bool DataStorage { get; }

		// The access locks the device declares; null when it declares none.
		public bool? SupportedAccessLocksParameter { get; }
		public bool? SupportedAccessLocksDataStorage { get; }
		public bool? SupportedAccessLocksLocalParametrization { get; }
		public bool? SupportedAccessLocksLocalUserInterface { get; }
	}
}
