using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// An STCode object source text for an input action.
	/// </summary>
	/// <remarks>
	/// Objects of this interface where returned by property <see cref="IInputActionUsesCodeLiteral.STCodeObjects"/>
	/// and used to exchange values between information source code and subsequent units. The <see cref="Tag"/>
	/// is used by the added units to identify the source location, the <see cref="Code"/> is checked by the units
	/// and a new value for the code literal is calculated. After that the callee assign the value 
	/// to the source code locations which are marked by the <see cref="Tag"/>.
	/// </remarks>
	[ReleasedInterface]
	public interface IInputCodeSnippet
	{
		/// <summary>
		/// Gets the code of the STCode object.
		/// </summary>
		/// <value>The code.</value>
		string Code
		{
			// Callers check this code and work out a new literal value, which is written back to
			// the places marked by Tag.
			get;
		}

		/// <summary>
		/// Gets the tag of the STCode object.
		/// Used to identify the Code literal.
		/// </summary>
		/// <value>The tag.</value>
		byte Tag
		{
			// The tag is a byte, so one action can tell apart at most 256 snippets;
			// IInputAction4.SetSnippetValue picks the snippet by this tag.
			get;
		}

		/// <summary>
		/// Returns a value indicating whether <see cref="Code"/> represents a statement.
		/// </summary>
		/// <value><c>true</c>, if <see cref="Code"/> represents a statement; 
		/// otherwise <c>false</c>.</value>
		bool IsStatement
		{
			// Tells whether Code is a statement rather than an expression, which changes how the
			// new value may be put back.
			get;
		}
	}
}
