namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	/// <summary>
	/// Class is used to add Parameter Filter in a XML Device Description.
	/// </summary>
	internal class ParameterFilterBuilder : BuilderBase, IBuilderParameterFilter
	{
		/// <summary>
		/// Creates an object of ParameterFilter.
		/// </summary>
		/// <param name="context">Builder context object.</param>
		/// <param name="stName">The name of the filter.</param>
		public ParameterFilterBuilder(BuilderContext context, string stName)
			: base(context)
		{
			// The filter node is appended to the context's shared ParameterFilter element as soon
			// as the builder is constructed. Every filter built with the same context therefore
			// ends up in one list, in the order of creation.
			_xmlElement = new NodeBuilder("ParameterFilterFlag");
			_xmlElement.AddStringAttribute("name", stName);

			_context.ParameterFilter.AppendChild(_xmlElement);
		}

		/// <summary>
		/// Adds the transferred identification of the filter to an existing parameter filter.
		/// </summary>
		/// <param name="parameterFilter">The identification of the filter.</param>
		public void AddParameterFilter(IBuilderStringRef parameterFilter)
		{
			// Each call appends another DisplayName reference to this filter; earlier ones are
			// kept.
			this.AddStringRef(_xmlElement, "DisplayName", parameterFilter);
		}

	}
}
