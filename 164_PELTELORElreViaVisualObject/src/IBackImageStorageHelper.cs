namespace PELTELOR.ElreVia.VisualObject
{
	/// <exclude />
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]	
	public interface IBackImageStorageHelper
	{
		/// <summary>
		/// Loads and sets the VisuManager backImage data (if any).
		/// </summary>
		/// <param name="visualManagerObject">The IVisualManagerObject.</param>
		bool LoadAndSetBackImageData (IVisualManagerObject visualManagerObject);
		/// <summary>
		/// Saves the back image data.
		/// </summary>
		/// <param name="visualManagerObject">The IVisualManagerObject.</param>
		void SaveBackImageData (IVisualManagerObject visualManagerObject);
		/// <summary>
		/// Returns whether or not there is a storage item name giving as an argument.
		/// </summary>
		/// <param name="visualManagerObject">The visual manager object.</param>
		bool CheckForExistingBackImageData (IVisualManagerObject visualManagerObject);
	}
}
