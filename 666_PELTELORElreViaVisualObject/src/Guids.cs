/*
 * Holds fixed identifiers as static readonly Guid fields for use elsewhere in the code. The class
 * is abstract and its only constructor is protected, so it is never instantiated directly and its
 * members are read only through the type name.
 */
using System;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Summary for Guids.
	/// </summary>
	internal abstract class Guids
	{
		/// <summary>
		/// Protected so that only a derived type can construct it; callers need only the static
		/// fields.
		/// </summary>
		protected Guids() {}
        public static readonly Guid DataSourceProvider_StandardPlc = new Guid("{88BE0D5C-19D6-4463-9D1B-7DE80693D247}");
		public static readonly Guid VisualNamespace = new Guid("{19B2744E-B080-4aa5-A01B-897B3C94D12F}");
        public static readonly Guid PouNamespace = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");
        public static readonly Guid TestDrvVisualization = new Guid("{0DDF75FA-ABE7-41d0-8419-D6178AC638CD}");
	    public static readonly Guid HMIVisuNamespace = new Guid("{F2C55988-8960-486f-BB6F-1C89CBC872BC}");
        public static readonly Guid ReplaceDeviceCmd = new Guid("{361c88a2-559e-4893-9fc5-c2fc635dcbc4}");
        public static readonly Guid WorkspaceObject = new Guid("{6470A90F-B7CB-43ac-9AE5-94B2338B4573}");

		public static readonly Guid PluginGuid = new Guid("{AFCD5446-4914-4fe7-BB78-9BFFEB70FD17}");
        public static readonly Guid PROJECT_INFO_OBJECT_GUID =  new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");

	}
}
