using Newtonsoft.Json;

namespace PELTELOR.ElreVia.OnlineHelp
{
	public class ProductsinfoMainObject
	{
		public string test { get; set; }
		public System.Collections.Generic.List<ProductsinfoObject> mainMenu { get; set; }
	}

	public class ProductsinfoObject
	{
		/// <summary>
		/// Every instance starts with an empty list, so children is never null, even after the copy
		/// constructor.
		/// </summary>
		public System.Collections.Generic.List<ProductsinfoObject> children { get; set; } =
			new System.Collections.Generic.List<ProductsinfoObject>();

		public ProductsinfoObject()
		{
		}

		/// <summary>
		/// transfer the input to the output plus create every time a new 'children' object,
		/// so the children object list will always start as an empty list
		/// </summary>
		/// <param name="productinfoObj">the input object to copy</param>
		public ProductsinfoObject(ProductsinfoObjectInput productinfoObj)
		{
			this.title = productinfoObj?.title;
			this.icon = productinfoObj?.icon;
			this.url = productinfoObj?.url;
		}

		public string title { get; set; }
		public string icon { get; set; }
		public string url { get; set; }
	}

	/// <summary>
	/// same structure except that here we have no children list!
	/// the 'ProductsinfoObject' allows to give a list to its children which allows to store big-trees
	/// inside an object to simulate the navigation through the tree -> conclusion each products has to have a own object
	/// </summary>
	public class ProductsinfoObjectInput
	{
		public string title { get; set; }
		public string icon { get; set; }
		public string url { get; set; }
	}
}
