/*
 * Extends property-changed event data with the element whose property changed. The element is set
 * once in the constructor and is read-only to outside code.
 */
using System.ComponentModel;

namespace Lanrovel.Motion.Contracts.Model
{
	public class ElementChangedEventArgs : PropertyChangedEventArgs
	{
		public ElementChangedEventArgs(string propertyName, object element) : base(propertyName)
		{
			this.Element = element;
		}

		private object element;
		public virtual object Element
		{
			get { return element; }
			private set { element = value; }
		}
	}
}
