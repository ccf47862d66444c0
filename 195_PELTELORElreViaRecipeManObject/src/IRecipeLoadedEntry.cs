using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// A interface to access and pass simplified recipe variable entries.
	/// </summary>
	[ReleasedInterface()]
	public interface IRecipeLoadedEntry
	{
		/// <summary>
		/// Enumerated value of recipe member variable <c>value</c>.
		/// </summary>
		string Value
		{
			// All entries are kept as strings as read from the file; conversion to the variable's
			// type happens where they are assigned.
			get;
			set;
		}

		/// <summary>
		/// Enumerated value of recipe member variable <c>variablename</c>.
		/// </summary>
		string VariableName
		{
			get;
			set;
		}

		/// <summary>
		/// Enumerated value of recipe member variable <c>comment</c>.
		/// </summary>
		string Comment
		{
			get;
			set;
		}

		/// <summary>
		/// Enumerated value of recipe member variable <c>name</c>.
		/// </summary>
		string Name
		{
			get;
			set;
		}

		/// <summary>
		/// Enumerated value of recipe member variable <c>min_value</c>.
		/// </summary>
		string MinVal
		{
			// Held as text, so an empty or unparsable bound is passed on without being checked
			// here.
			get;
			set;
		}

		/// <summary>
		/// Enumerated value of recipe member variable <c>max_value</c>.
		/// </summary>
		string MaxVal
		{
			get;
			set;
		}
	}
}
