namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	/// <summary>
	/// Class is used to add a Parameter section in a XML Device Description.
	/// </summary>
	internal class ParameterSectionBuilder : BuilderBase, IBuilderParameterSection
	{
		private readonly SetDescriptionHelper _setDescriptionHelper;
		private readonly AddParameterHelper _addParameterHelper;

		/// <summary>
		/// Creates an object of ParameterSection.
		/// </summary>
		/// <param name="context">Builder context object.</param>
		/// <param name="name">The display name of the section.</param>
		public ParameterSectionBuilder(BuilderContext context, IBuilderStringRef name)
			: base(context)
		{
			// Name is added as the first child when the section is created. Description and
			// parameters are added later through the helpers.
			_xmlElement = new NodeBuilder("ParameterSection");
			base.AddStringRef(_xmlElement, "Name", name);

			_setDescriptionHelper = new SetDescriptionHelper(this);
			// The null second argument is passed unchanged to AddParameterHelper; what it means is
			// decided by that helper.
			_addParameterHelper = new AddParameterHelper(this, null);
		}

		#region IBuilderSetDescription Members

		/// <summary>
		/// Sets the description of the referenced parameter section.
		/// </summary>
		/// <param name="description">Description which will be set.</param>
		public void SetDescription(IBuilderStringRef description)
		{
			_setDescriptionHelper.SetDescription(description);
		}

		#endregion

		#region IBuilderParameter Members

		/// <summary>
		/// Adds a parameter with the consecutive number of the transferred parameter ID to the transferred parameter section.
		/// </summary>
		/// <param name="nParameterId">Number of the parameter.</param>
		/// <param name="stType">Type of the parameter.</param>
		/// <param name="name">The display name of the parameter.</param>
		/// <param name="defaultValueType">Default value of the parameter.</param>
		/// <returns>Object of interface IBuilderParameter.</returns>
		public IBuilderParameter AddParameter(int nParameterId, string stType, IBuilderStringRef name, IBuilderValueType defaultValueType)
		{
			// The parameter ID, type check and node placement are all handled by the helper, so
			// this section adds no rules of its own.
			return _addParameterHelper.AddParameter(nParameterId, stType, name, defaultValueType);
		}

		#endregion

		#region IBuilderParameterSection Members

		/// <summary>
		/// Adds a parameter section with the consecutive number of the transferred parameter section ID to the transferred parameter section.
		/// </summary>
		/// <param name="name">The display name of the parameter section.</param>
		/// <returns>Object of interface IBuilderParameterSection.</returns>
		public IBuilderParameterSection AddParameterSection(IBuilderStringRef name)
		{
			// Nested sections are created by the same helper, so sections can contain sections to
			// any depth.
			return _addParameterHelper.AddParameterSection(name);
		}

		#endregion

	}
}
