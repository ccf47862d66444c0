using System.Globalization;

namespace Lanrovel.SystemManagement.Utilities
{
	/// <summary>
	/// A single language.
	/// This class is immutable.
	/// </summary>
	public class Language
	{
		/// <summary>
		/// Gets the text used to display this language.
		/// </summary>
		public string Text
		{
			// Only set by the constructor, which keeps instances immutable.
			get; private set;
		}

		/// <summary>
		/// Gets the language.
		/// </summary>
		public CultureInfo Culture
		{
			get; private set;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Language"/> class.
		/// </summary>
		/// <param name="text">The display text for the language.</param>
		/// <param name="culture">The language.</param>
		public Language(string text, CultureInfo culture)
		{
			Text = text;
			Culture = culture;
		}

		/// <summary>
		/// Formats the language for display by its text..
		/// </summary>
		/// <returns>The display text.</returns>
		public override string ToString()
		{
			// Lets list controls bound to Language objects show the display text directly.
			return Text;
		}
	}
}
