/*
 * Builds XML-based diff views for any object or property type. For objects, an
 * XmlDiffContentProvider reads the two objects by project handle and guid and feeds a
 * GenericDiffView; for properties, a PropertyXmlDiffContentProvider feeds a
 * GenericPropertyDiffView. Each Create method builds the provider first, then initializes the view
 * with it.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ProjectCompare
{
	/// <summary>
	/// Factory to create tree diff views for IObject objects.
	/// </summary>
	[TypeGuid("{A09B03C2-B477-4f36-A580-B7A945440AB0}")]
	public class GenericDiffViewFactory : IEmbeddedDiffViewerFactory, IObjectPropertyDiffViewerFactory
	{
		#region IEmbeddedDiffViewerFactory Members

		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// Ignores both arguments and returns true, so any object type passes.
			return true;
		}

		public IEmbeddedDiffViewer Create(int nLeftProjectHandle, Guid leftObjectGuid, 
			int nRightProjectHandle, Guid rightObjectGuid, 
			bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties,
			string stLeftLabel, string stRightLabel)
		{
			// The provider receives only handles and guids; the ignore flags and labels go to the
			// view's Initialize.
			IDiffGenericContentProvider prov = new XmlDiffContentProvider(nLeftProjectHandle, leftObjectGuid,
				nRightProjectHandle, rightObjectGuid);
			
			GenericDiffView result = new GenericDiffView();
			result.Initialize(prov, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties,
				stLeftLabel, stRightLabel);
			return result;
		}

		#endregion

		#region IObjectPropertyDiffViewerFactory Members

		public bool AcceptsPropertyType(Type propertyType)
		{
			return true;
		}

		public IObjectPropertyDiffViewer Create(IObjectProperty propLeft, IMetaObjectStub mosLeft,
			IObjectProperty propRight, IMetaObjectStub mosRight, ProjectDiffOptions options)
		{
			PropertyXmlDiffContentProvider prov = new PropertyXmlDiffContentProvider(propLeft, mosLeft,
				propRight, mosRight);

			GenericPropertyDiffView result = new GenericPropertyDiffView();
			// The view gets the raw properties and stubs along with the provider, plus the compare
			// options.
			result.Initialize(prov, propLeft, mosLeft, propRight, mosRight, options);
			return result;
		}

		#endregion
	}
}
