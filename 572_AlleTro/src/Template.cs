namespace AlleTro
{
	/// <summary>
	/// States whether an instance is needed.
	/// </summary>
	public enum Instance
	{
		NotRequired = 0,
		CanBeEmpty = 1,
		Required = 2,
		// The name FunctionBlockWrapper gives an indirect call whose instance stays empty.
		MustBeEmpty = 3
	}

	/// <summary>
	/// The template kind used for a machine module.
	/// </summary>
	public enum Template
	{
		MM,
		PACK,
		FAST,
		// The name AddMachineModuleDialog gives the PackML template.
		PackML = PACK
	}

	internal enum TemplateType
	{
		Standard,
		PackML,
		NotKnown
	}
}
