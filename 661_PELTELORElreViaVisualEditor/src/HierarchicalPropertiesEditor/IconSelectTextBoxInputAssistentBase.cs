using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
	/// <summary>
	/// Base class for IconTexBox editors which provide intellisense.
	/// </summary>
	internal abstract class IconSelectTextBoxInputAssistentBase : IconTextBoxTreeTableViewEditor, IInputAssistantTarget
	{
		/// <summary>
		/// The objectguid of the object which contains the edited element.
		/// </summary>
		protected Guid _gdObject = Guid.Empty;

		/// <summary>
		/// The projecthandle where the edited element resides.
		/// </summary>
		protected int _nProjectHandle = -1;

		/// <inheritdoc/>
		public IInputAssistantCategory[] GetInputAssistantCategories()
		{
			// Suggestions come from the interface variables of the object set in the project and
			// object fields; before they are set the handle is -1 and the guid empty.
			IInputAssistantCategory[] icacProvide = CommonInputAssistantCategories.GetInterfaceVariablesCategories(_nProjectHandle, _gdObject);
			return icacProvide;
		}

		/// <inheritdoc/>
		public void InputAssistantCompleted([AllowNull] string stText)
		{
		}

		/// <inheritdoc/>
		public bool IsEnabled
		{
			// Always enabled; this base does not switch the assistant off.
			get
			{
				return true;
			}
		}

		/// <inheritdoc/>
		public IInputAssistantArgumentsFormatter ProgramArgumentsFormatter
		{
			// No formatter is given for any call kind, so accepted suggestions are inserted
			// without argument lists.
			get { return null; }
		}

		/// <inheritdoc/>
		public IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter
		{
			get { return null; }
		}

		/// <inheritdoc/>
		public IInputAssistantArgumentsFormatter FunctionArgumentsFormatter
		{
			get { return null; }
		}

		/// <inheritdoc/>
		public IInputAssistantArgumentsFormatter ActionArgumentsFormatter
		{
			get { return null; }
		}

		/// <inheritdoc/>
		public IInputAssistantArgumentsFormatter MethodArgumentsFormatter
		{
			get { return null; }
		}
	}
}
