using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Allows filtering of input actions from the <see cref="PELTELOR.ElreVia.Core.LanguageModel.ICodeGenerator"/>.
	/// If the action is found the text which is returned by the getContentString of this interface
	/// will be inserted in the input box.
	/// </summary>
	/// <remarks>
	/// The position and length in the actioncode from the language model shall
	/// be adapted and handed over to c headline functionality and the filter rule checker class
    /// <see cref="PELTELOR.ElreVia.InputAssistant.InputAssistentUserControl"/>
	/// </remarks>	
	[ReleasedInterface]
	public interface IInputActionSupportsGetContentString
	{
		/// <summary>
		/// Gets the content string.
        /// The method is usually used to evaluate caption representation of an input action.
        /// <para>
		/// Example: The file transfer action supports the current local path variable as content string
		/// so that in the headline a dynamically adjusting value is shown.
        /// </para>
		/// </summary>
		/// <param name="nPosition">Postion of the element in its parent context.</param>
		/// <param name="nLength">Length of the element in its parent context.</param>
		/// <param name="bWord">if set to value <c>true</c>, value is contained as a word.</param>
		/// <returns>Content string.</returns>
		string GetContentString( ref long nPosition, ref int nLength, bool bWord );
	}
}
