using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace _3S.ElreVia.SFCObject
{
	/// <summary>
	/// SFC item
	/// </summary>
	/// <remarks>
	/// This interface is the base for all items in SFC. An SFCItem is an element or an attribute of an 
	/// element. Each SFC item is identified by a unique id. Please note that this is a unique id for an element
	/// only within the SFC implementation object.
	/// </remarks>
	[ReleasedInterface()]
	public interface ISFCItem : IGenericObject
	{
		/// <summary>
		/// Unique id of the item (unique within the SFC object)
		/// </summary>
		long Id{get;}

		/// <summary>
		/// Id of the parent container for any item that is no element (i.e. attributes)
		/// </summary>
		long IdParent{get;}

		/// <summary>
		/// Id of the ISFCElement that contains this item
		/// </summary>
		long IDVOID{get;}

		/// <summary>
		/// ISFCElement that contains this item
		/// </summary>
		ISFCElement Element{get;}

		/// <summary>
		/// Returns the longest substring around the given text position that is delimited by ' ' or '\n'. If no such
		/// substring exists, the internal string of this item and the position are being returned.
		/// </summary>
		/// <param name="nOffset">The text position to start the lookup.</param>
		/// <param name="nLength">The length of the substring.</param>
		/// <param name="bWord">Set to true of you want a word inside a sentence.
		/// This will cut the sentence at a '.' or at a ' '</param>
		/// <returns>The substring.</returns>
		string GetContentString(ref short nOffset, ref int nLength, bool bWord);

		/// <summary>
		/// Gets the input assistant categories for this item.
		/// </summary>
		IInputAssistantCategory[] InputAssistantCategories {get;}

		#region Notifications
		/// <summary>
		/// SFC Item Event: IdChanged event
		/// </summary>
		event SFCItemIdChangedEventHandler IdChanged;
		#endregion
	}	//ISFCItem
}	//namespace
