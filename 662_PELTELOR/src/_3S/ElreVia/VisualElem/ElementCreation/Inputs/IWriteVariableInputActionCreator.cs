using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Inputs
{
	/// <summary>
	/// Creator for write variable input action settings.
	/// </summary>
	[ReleasedInterface]
	public interface IWriteVariableInputActionCreator : IInputActionCreator
	{
		/// <summary>
		/// Gets/sets the variable to write.
		/// </summary>
		string Variable { get; set; }

		/// <summary>
		/// Gets/sets the input type.
		/// </summary>
		/// <remarks>Specifies the desired numeric input format, e.g. DWORD, FLOAT, DINT. Set to character input by <c>String</c>.</remarks>
		string InputType { get; set; }

		/// <summary>
		/// Gets/sets the minimum value.
		/// </summary>
		/// <remarks>This value restricts the min value of the input. Empty values result in a system standard value.</remarks>
		string MinimumValue { get; set; }

		/// <summary>
		/// Gets/sets the maximum value.
		/// </summary>
		/// <remarks>This value restricts the max value of the input. Empty values result in a system standard value.</remarks>
		string MaximumValue { get; set; }

		/// <summary>
		/// Gets/sets the title of the dialog.
		/// </summary>
		string DialogTitle { get; set; }

		/// <summary>
		/// Gets/sets a flag whether password input is desired.
		/// </summary>
		bool PasswordInput { get; set; }

		/// <summary>
		/// Gets/sets a flag whether the text output variable is desired.
		/// </summary>
		bool UseTextoutputVariable { get; set; }
	}
}
