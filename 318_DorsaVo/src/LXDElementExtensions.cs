namespace DorsaVo
{
	/// <summary>
	/// The element-side form of the template resolving that the parameter options (509) call.
	/// </summary>
	public static class LXDElementExtensions
	{
		/// <summary>
		/// Resolves the first element of the given type on object or template level of a code or object element.
		/// </summary>
		public static TElementType ResolveTemplateElement<TElementType>(this LXDElement lxdElements)
			where TElementType : LXDElement
		{
			return LXDServiceProvider.ResolveTemplateElement<TElementType>(lxdElements);
		}
	}
}
