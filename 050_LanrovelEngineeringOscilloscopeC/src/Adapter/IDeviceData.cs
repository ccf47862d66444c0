/*
 * Holds a device's data as read-write properties: text for the acceptance test number, the person
 * who carried it out, SystemSystempart and two encoder types; flags for kinds of commissioning;
 * and decimal limits and factors.
 */
namespace Lanrovel.Engineering.Oscilloscope.Contracts.Adapter
{
	public interface IDeviceData
	{
		string AcceptanceTestNo
		{
			get; set;
		}
		string CarriedOutBy
		{
			get; set;
		}

		string SystemSystempart
		{
			get; set;
		}

		string MotorEncoderType
		{
			get; set;
		}
		string LoadEncoderType
		{
			get; set;
		}
		bool EncoderCombinationReleased
		{
			get; set;
		}
		/// <summary>
		/// The commissioning flags are independent bools; nothing here stops more than one from
		/// being set.
		/// </summary>
		bool FirstCommissioning
		{
			get; set;
		}
		bool Recommissioning
		{
			get; set;
		}
		bool SerialCommissioning
		{
			get; set;
		}
		bool FunctionChange
		{
			get; set;
		}
		decimal TotalTransmission
		{
			get; set;
		}
		decimal FeedConstant
		{
			get; set;
		}
		decimal MaxPermittedVelocity
		{
			get; set;
		}
		decimal MaxPermittedAccDec
		{
			get; set;
		}
	}
}
