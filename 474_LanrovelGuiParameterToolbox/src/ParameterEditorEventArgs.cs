using System;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Gui.ParameterToolbox
{
	/// <summary>
	/// The request of a parameter control to open its value for editing (the i500 safety diagnosis page's, 307);
	/// a handler that sets Handled keeps the control from opening it.
	/// </summary>
	public class ParameterEditorEventArgs : EventArgs
	{
		public ParameterEditorEventArgs(IParameter parameter)
		{
			this.Parameter = parameter;
		}

		public IParameter Parameter { get; }

		public bool Handled { get; set; }
	}
}
