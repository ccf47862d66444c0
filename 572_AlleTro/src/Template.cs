namespace AlleTro
{
	/// <summary>
	/// States whether an instance is needed.
	/// </summary>
	public enum Instance
	{
		NotRequired = 0,
		CanBeEmpty = 1,
		Required = 2
	}

	/// <summary>
	/// The template kind used for a machine module.
	/// </summary>
	public enum Template
	{
		MM,
		PACK,
		FAST
	}

	internal enum TemplateType
	{
		Standard,
		PackML,
		NotKnown
	}
}
