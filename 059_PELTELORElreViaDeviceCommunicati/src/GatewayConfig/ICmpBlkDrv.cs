namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
	using System.ComponentModel;
	using System.Diagnostics.CodeAnalysis;

	public interface ICheckError
	{
		/// <summary>
		/// Returns true when there is an error and puts the description in the message.
		/// </summary>
		bool CheckError(out string message);
	}

	public interface ICmpBlkDrv : INotifyPropertyChanged, ICheckError
	{
		string Name
		{
			get;
			set;
		}

		/// <summary>
		/// Settable, so a driver can be moved to another manager.
		/// </summary>
		GatewayController DriverManager
		{
			get;
			set;
		}
	}
}
