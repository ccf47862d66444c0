using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.MethodObject
{
	/// <summary>
	/// Method suggestion detail, 
	/// used to build a method declaration 
	/// on the interface method object.
	/// </summary>
	internal class MethodSuggestion
	{
		/// <summary>
		/// Signature name of the method.
		/// </summary>
		public string Name { get; set; }
		/// <summary>
		/// The declaration return type of the method.
		/// </summary>
		public string ReturnType { get; set; }
		/// <summary>
		/// The declaration access modifier of the method.
		/// </summary>
		public string AccessModifier { get; set; }
		/// <summary>
		/// The associated generated signature id.
		/// </summary>
		public int SignId { get; set; }
		/// <summary>
		/// User friendly method description.
		/// </summary>
		public EMethodDescription KindOf { get; set; }
	}

	/// <summary>
	/// The parent and method which describes 
	/// the type of method with some additional
	/// custom messaging.
	/// </summary>
	internal class MethodDescription
	{
		/// <summary>
		/// The method signature.
		/// </summary>
		internal ISignature6 Method { get; set; }
		/// <summary>
		/// The parent signature.
		/// </summary>
		internal ISignature6 Parent { get; set; }
	}
}
