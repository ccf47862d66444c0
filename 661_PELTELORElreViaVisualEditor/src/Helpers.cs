using System.Runtime.CompilerServices;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Marks a value which is checked to be non-null
	/// </summary>
	/// <remarks>
	/// To be used with the Guard methods
	/// </remarks>
	sealed class ValidatedNotNullAttribute : System.Attribute
	{
	}

	static class Guard
	{
		/// <summary>
		/// Extension method; the ValidatedNotNull marker tells analyzers the value is non-null
		/// after this returns.
		/// </summary>
		internal static void NotNull<T>([ValidatedNotNull] this T value, string name) where T : class
		{
			if (value == null)
				throw new System.ArgumentNullException(name);
		}
	}
}
