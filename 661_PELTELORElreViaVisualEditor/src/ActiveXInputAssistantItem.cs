namespace PELTELOR.ElreVia.VisualEditor
{
	using System;
	using System.Drawing;

	using PELTELOR.ElreVia.InputAssistant;
	using PELTELOR.ElreVia.Core;

	/// <summary>
	/// The ActiveXInputAssistantItem contains property/method/event.
	/// </summary>
	public class ActiveXInputAssistantItem : IInputAssistantItem
	{
		private ActiveXInputAssistantItem[] _childs;
		private string _stQualifiedName = string.Empty;
		private string _stName = string.Empty;
		private string _stType = string.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="PELTELOR.ElreVia.VisualEditor.ActiveXInputAssistantItem"/> class.
		/// </summary>
		/// <param name="stQualifiedName">The qualified name of the property/method/event</param>
		/// <param name="stName">The name of the property/method/event</param>
		/// <param name="stType">The type of this input assistant item</param>
		/// <param name="childs">Childs if any.</param>
		public ActiveXInputAssistantItem(string stQualifiedName, string stName, string stType, ActiveXInputAssistantItem[] childs)
		{
			_stQualifiedName = stQualifiedName;
			_stName = stName;
			_stType = stType;
			_childs = childs;
		}

		/// <summary>
		/// Gets a value indicating whether this ActiveXInputAssistantItem is selectable.
		/// </summary>
		public bool Selectable
		{
			// Only leaf items can be selected. An item built with a child array, even an empty
			// one, is a group.
			get { return _childs == null; }
		}

		/// <see cref="PELTELOR.ElreVia.InputAssistant.IInputAssistantItemSupportsDocumentation.HtmlDocumentation"/>
		public string HtmlDocumentation
		{
			get { return null; }
		}

		/// <see cref="PELTELOR.ElreVia.InputAssistant.IInputAssistantItem.GetItems()"/>
		public IInputAssistantItem[] GetItems()
		{
			return _childs;
		}

		/// <summary>
		/// Gets the qualified name of this ActiveXInputAssistantItem.
		/// </summary>
		public string QualifiedName
		{
			get { return _stQualifiedName; }
		}

		/// <summary>
		/// Gets the name of this ActiveXInputAssistantItem.
		/// </summary>
		public string Name
		{
			// Name shows the qualified name, just like QualifiedName. _stName is stored but not
			// returned here.
			get { return _stQualifiedName; }
		}

		/// <summary>
		/// Gets the type of this ActiveXInputAssistantItem.
		/// </summary>
		public string Type
		{
			get { return _stType; }
		}

		/// <summary>
		/// Gets the icon of this ActiveXInputAssistantItem.
		/// </summary>
		public Icon Icon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.ActiveX.ico"); }
		}
	}
}
