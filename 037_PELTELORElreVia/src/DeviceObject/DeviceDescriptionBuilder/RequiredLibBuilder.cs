using System;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	/// <summary>
	/// Chooses RequiredLib or RequiredLibEx and writes only the optional attributes that are
	/// non-empty.
	/// </summary>
	internal class RequiredLibBuilder : BuilderBase,
		IBuilderLib3
	{
		#region IBuilderRequiredLib

        public RequiredLibBuilder(BuilderContext context, string stLibname, string stVendor, string stVersion, string stIdentifier, string stClient, string stPlaceholderlib)
            : base(context)
        {
			//I am not sure if identifier attribute slould be a "MUST".
			//Nevertheless if the the attribute should not be set and could not
			//be resolved in this Library I cannot find a solution
			//who should add the right attribute to this element.
			//So I do it!
			if (!_context.IsIdentifierSyntaxOk(stIdentifier, true, true, false))
				throw new ArgumentException("stIdentifier is not a correct IEC Identifier");

			//Because of deviceDescriptionSchemaV1_1.xsd the client attribute is part of RequiredLibEx
            
			if (stClient != null && stClient != "")
				_xmlElement = new NodeBuilder("RequiredLibEx");
			else
				_xmlElement = new NodeBuilder("RequiredLib");

			//Assign attributes.
			//They are in this schema the only given objects in this tag
			_xmlElement.AddStringAttribute("libname", stLibname);
			// The vendor attribute is always written, even when the value is empty.
			_xmlElement.AddStringAttribute("vendor", stVendor);

			if (stVersion != null && stVersion != "")
				_xmlElement.AddStringAttribute("version", stVersion);

			if (stIdentifier != null && stIdentifier != "")
				_xmlElement.AddStringAttribute("identifier", stIdentifier);

			if (stClient != null && stClient != "")
				_xmlElement.AddStringAttribute("client", stClient);

			if (stPlaceholderlib != null && stPlaceholderlib != String.Empty)
				_xmlElement.AddStringAttribute("placeholderlib", stPlaceholderlib);
		}

		/// <summary>
		/// Empty diagnostic name, so only fbname is written; both names pass through
		/// FBInstanceBuilder's checks.
		/// </summary>
		public IBuilderFB AddFBInstance(string stFBName, string stBasename)
		{
			FBInstanceBuilder builder = new FBInstanceBuilder(_context, stFBName, string.Empty, stBasename);
			_xmlElement.AppendChild(builder.Value);
			return builder;
		}
		public IBuilderFB AddFBInstance(string stFBName, string stFBNameDiag, string stBasename)
		{
			FBInstanceBuilder builder = new FBInstanceBuilder(_context, stFBName, stFBNameDiag, stBasename);
			_xmlElement.AppendChild(builder.Value);
			return builder;
		}
		/// <summary>
		/// Empty fbname is passed here; FBInstanceBuilder checks fbname with the same flags it uses
		/// for a method name.
		/// </summary>
		public IBuilderFB AddFBInstanceDiag( string stFBNameDiag, string stBasename)
		{
			FBInstanceBuilder builder = new FBInstanceBuilder(_context, string.Empty, stFBNameDiag, stBasename);
			_xmlElement.AppendChild(builder.Value);
			return builder;
		}
		/// <summary>
		/// The flag may be set once; a second call throws even with the same value.
		/// </summary>
		public void LoadAsSystemLibrary(bool bEnable)
		{
			if (_xmlElement.GetAttribute("loadAsSystemLibrary") == null)
				_xmlElement.AddBoolAttribute("loadAsSystemLibrary", bEnable);
			else
				throw new ArgumentException("Only one loadAsSystemLibrary attribute per RequiredLib is alowed");
		}
		#endregion
	}
}
