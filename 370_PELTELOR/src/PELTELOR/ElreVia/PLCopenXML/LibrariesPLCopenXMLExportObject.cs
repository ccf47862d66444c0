/*
 * Writes a project's library manager settings as a Libraries XML element during export. Export
 * emits one Library element per library, with its name, its namespace, extra attributes chosen by
 * the interfaces the item implements, and its own parameter values. It then appends a
 * LibraryParameters table, the placeholder redirections and, at the end, add-data. Which of these
 * extras appear depends on the interfaces the wrapped manager implements, so a manager with fewer
 * interfaces yields fewer elements. The node has no children and needs no parent object.
 */
using System.Xml;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using ELREVIA.PLCopenXMLCommon;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.PLCopenXML
{
	internal class LibrariesPLCopenXMLExportObject : AbstractPLCopenXMLExportObject
	{
		/// <summary>
		/// Library manager whose contents are exported; set once in the constructor.
		/// </summary>
		readonly ILibManObject _libManObject;

		#region Constructors

		internal LibrariesPLCopenXMLExportObject(IPLCopenXMLExportObject parent, int nProjectHandle, System.Guid objectGuid, ILibManObject libManObject) : 
            base(parent, nProjectHandle, objectGuid)
		{
			_libManObject = libManObject;
		}

		#endregion

		#region IPLCopenXMLExportObject Members

		public override IPLCopenXMLExportObject[] Children
		{
			get
			{
				// A new empty array on each call, so this export node is always a leaf.
				IPLCopenXMLExportObject[] children = new AbstractPLCopenXMLExportObject[0];
				return children;
			}
		}

		public override PLCopenXMLObjectType Type
		{
			get { return PLCopenXMLObjectType.LibraryProperties; }
		}

		public override bool RequiresParentObject
		{
			get { return false; }
		}

		internal override void Export(XmlWriter writer, IPLCopenXMLExportSettings settings, IPLCopenXMLExportReporter reporter)
		{
			writer.WriteStartElement("Libraries");
			// Each item returned by GetAllLibraries(false) becomes one Library element, which is
			// closed before the next one starts.
			foreach (ILibManItem libraryItem in _libManObject.GetAllLibraries(false))
			{
				writer.WriteStartElement("Library");
				writer.WriteAttributeString("Name", libraryItem.Name);
				writer.WriteAttributeString("Namespace", libraryItem.Namespace);

				WriteLibManItemAttributes(writer, libraryItem);

				ILibManObject11 libraryManager11 = _libManObject as ILibManObject11;
				// Null-conditional call: if the manager lacks ILibManObject11, parameters is null
				// and the per-library table is skipped, just as it is for an empty dictionary.
				var parameters = libraryManager11?.GetParameterValues(libraryItem.Name);
				if (null != parameters && 0 < parameters.Count)
				{
					ExportParameterTable(writer, parameters);
				}
				writer.WriteEndElement();
			}

			// Written after all Library elements, so LibraryParameters and PlaceholderRedirections
			// end up as their siblings inside Libraries.
			ExportParameterTables(writer);
			ExportPlaceholderRedirections(writer);

			// bExported goes by reference to both add-data helpers. When it ends up true, an
			// addData element is still open and must be closed here before Libraries, or the XML
			// nesting breaks.
			bool bExported = false;
			if (settings.ExportFolderStructure == true)
			{
				// The object id is written to add-data only when the settings ask for the folder
				// structure.
				ExportObjectId(writer, _libManObject.MetaObject.ObjectGuid, ref bExported);
			}
			ExportCustomerAddData(writer, ref bExported, _libManObject, PLCopenXMLObjectType.LibraryProperties, reporter);
			if (bExported == true)
			{
				writer.WriteEndElement(); // addData
			}
			writer.WriteEndElement(); // Libraries
		}

		/// <summary>
		/// Resolver GUID that is never written: only placeholder items whose resolver differs from
		/// this value get a ResolverGuid attribute.
		/// </summary>
		private static readonly System.Guid GUID_PLACEHOLDERRESOLUTION = 
			new System.Guid("{b303f5ce-75ff-4668-a777-7da8debb449c}");

		/// <summary>
		/// Each interface check adds its own attributes, so an item that implements several of
		/// these interfaces gets all their attributes on the same Library element. XmlConvert
		/// writes the booleans as lowercase true or false.
		/// </summary>
		private static void WriteLibManItemAttributes(XmlWriter writer, ILibManItem lmi)
		{
			if (lmi is IExtendedLibManItemAttributes elmia)
			{
				writer.WriteAttributeString("HideWhenReferencedAsDependency", XmlConvert.ToString(elmia.HideWhenReferencedAsDependency));
				writer.WriteAttributeString("PublishSymbolsInContainer", XmlConvert.ToString(elmia.PublishSymbolsInContainer));
			}

			if (lmi is IExtendedLibManItemAttributes2 elmia2)
			{
				writer.WriteAttributeString("SystemLibrary", XmlConvert.ToString(elmia2.SystemLibrary));
			}
			if (lmi is IExtendedLibManItemAttributes3 elmia3)
			{
				writer.WriteAttributeString("LinkAllContent", XmlConvert.ToString(elmia3.LinkAllContent));
			}

			if (lmi is IPlaceholderLibManItem phlmi)
			{
				writer.WriteAttributeString("DefaultResolution", phlmi.DefaultResolution);
			}

			if(lmi is IPlaceholderLibManItem2 phlmi2 && phlmi2.ResolverGuid != GUID_PLACEHOLDERRESOLUTION)
			{			
				// Guid.ToString with no format argument writes the hyphenated form without braces.
				writer.WriteAttributeString("ResolverGuid", phlmi2.ResolverGuid.ToString());
			}
		}

		void ExportParameterTables(XmlWriter writer)
		{
			// If the manager lacks ILibManObject11, or no library has parameter values, no
			// LibraryParameters element is written at all, rather than an empty one.
			if(!(_libManObject is ILibManObject11 libManager11))
			{
				return;
			}
			var withParameterValues = libManager11.GetAllLibrariesWithParameterValues();
			if(!withParameterValues.Any())
			{
				return;
			}

			writer.WriteStartElement("LibraryParameters");
			foreach (var libraryId in withParameterValues)
			{
				this.ExportParameterTable(writer, libManager11, libraryId);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Wraps one library's Parameters element in a ParameterList tagged with the library id it
		/// was looked up by.
		/// </summary>
		void ExportParameterTable(XmlWriter writer, ILibManObject11 lmo11, string stLibraryId)
		{
			writer.WriteStartElement("ParameterList");
			writer.WriteAttributeString("LibraryId", stLibraryId);
			var libManItems = lmo11.GetParameterValues(stLibraryId);
			ExportParameterTable(writer, libManItems);
			writer.WriteEndElement();
		}

		private static void ExportParameterTable(XmlWriter writer, Dictionary<string, IExpression> libManItems)
		{
			writer.WriteStartElement("Parameters");
			foreach (KeyValuePair<string, IExpression> parameter in libManItems)
			{
				writer.WriteStartElement("Parameter");
				writer.WriteAttributeString("Name", parameter.Key);
				// A parameter whose expression is null is written with only its Name; otherwise
				// Value holds the text from the expression's ToString.
				if (null != parameter.Value)
				{
					writer.WriteAttributeString("Value", parameter.Value.ToString());
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		private void ExportPlaceholderRedirections(XmlWriter writer)
		{
			// export the placeholder redirection if there are any redirections
			if(!(_libManObject is ILibManObject5 lmo5))
			{
				return;
			}
			IPlaceholderRedirection redirections = lmo5.PlaceholderRedirection;
			if(null == redirections)
			{
				return;
			}
			string[] arPlaceholders = redirections.GetRedirectedPlaceholderNames();
			// A null or empty name list means no PlaceholderRedirections element is written, as
			// does a missing ILibManObject5 or a null redirection object.
			if (null == arPlaceholders || 0 >= arPlaceholders.Length)
			{
				return;
			}
			writer.WriteStartElement("PlaceholderRedirections");
			foreach (string stPlaceholder in arPlaceholders)
			{
				writer.WriteStartElement("PlaceholderRedirection");
				writer.WriteAttributeString("Placeholder", stPlaceholder);
				// Each placeholder name is paired with its resolution, fetched with one call per
				// name.
				writer.WriteAttributeString("Redirection", redirections.GetRedirectedPlaceholderResolution(stPlaceholder));
				writer.WriteEndElement();
			}
			writer.WriteEndElement(); // PlaceholderRedirections
		}
		#endregion
	}
}
