/*
 * Holds one named block of XML content together with the rule for handling unknown data. The rule
 * is given either as the enum value or as text that is mapped to it.
 */
using System.Xml.Linq;

namespace ELREVIA.IecXchange
{
	public class IecXchangeData : IIecXchangeData
	{
		public IecXchangeData (string name, HandleUnknown handleUnknown, XElement content)
        {
			Name = name;
			HandleUnknown = handleUnknown;
			Content = content;
        }
		public IecXchangeData(string name, string handleUnknown, XElement content)
		{
			Name = name;
			Content = content;
			// The match ignores case, so "Preserve" and "DISCARD" are recognised. Any other text,
			// including an empty string, falls back to Reject.
			switch (handleUnknown.ToLowerInvariant())
			{
				case "preserve":
					HandleUnknown = HandleUnknown.Preserve;
					break;
				case "discard":
					HandleUnknown = HandleUnknown.Discard;
					break;
				default:
					HandleUnknown = HandleUnknown.Reject;
					break;
			}
		}

		/// <inheritdoc/>
		public string Name { get; private set; }

		/// <inheritdoc/>
		public HandleUnknown HandleUnknown { get; private set; }

		/// <inheritdoc/>
		public XElement Content { get; private set; }
	}
}
