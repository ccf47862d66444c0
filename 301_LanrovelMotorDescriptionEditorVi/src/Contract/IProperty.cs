namespace Lanrovel.MotorDescriptionEditor.Contract
{
	using System.ComponentModel;

	/// <summary>
	/// One value of a motor description as the editor sees it: its default, the value read from the
	/// description file and the value being edited.
	/// </summary>
	public interface IProperty : INotifyPropertyChanged
	{
		object DefaultValue { get; }

		object InititalValueFromLXD { get; set; }

		object Value { get; set; }
	}
}
