namespace PELTELOR.ElreVia.PropertyObject
{
	public class PropertySuggestion
	{
		/// <summary>
		/// The property name without the __GET or __SET prefixes.
		/// </summary>
		public string Name
		{
			get;
			set;
		}

		/// <summary>
		/// The type of the property, e.g. DINT.
		/// </summary>
		public string ReturnType
		{
			get;
			set;
		}

		/// <summary>
		/// Property access modifier, "INTERNAL" or "PROTECTED".
		/// </summary>
		public string AccessModifier
		{
			get;
			set;
		}

		/// <summary>
		/// Set when the base declares a matching getter.
		/// </summary>
		internal bool HasGetter
		{
			get;
			set;
		}

		internal bool HasSetter
		{
			get;
			set;
		}
	}
}
