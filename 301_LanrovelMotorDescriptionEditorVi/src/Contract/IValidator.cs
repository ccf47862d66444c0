namespace Lanrovel.MotorDescriptionEditor.Contract
{
	/// <summary>
	/// Checks an entered text; on failure the message tells the user why.
	/// </summary>
	public interface IValidator
	{
		bool Validate(string value, out string message);
	}
}
