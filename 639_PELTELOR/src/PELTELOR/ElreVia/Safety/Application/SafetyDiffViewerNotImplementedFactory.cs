using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.SafetyEditor;

namespace PELTELOR.ElreVia.Safety.Application
{
	/// <summary>
	/// Class implements the Factory for the Difference View for objects with no special DiffViewer.
	/// </summary>
	[TypeGuid("{96C87804-3BEF-4A61-8387-7DBA7E974731}")]
	public class SafetyDiffViewerNotImplementedFactory : IEmbeddedDiffViewerFactory, ICustomizedEmbeddedDiffViewerFactorySelector
	{
		/// <summary>
		/// Initialize an instance of the class <see cref="SafetyDiffViewerNotImplementedFactory"/>
		/// </summary>
		public SafetyDiffViewerNotImplementedFactory()
		{ }

		// Static ---------------------------------------------
		private static readonly Guid GUID_NOTIMPL_FACTORY = new Guid("{96C87804-3BEF-4A61-8387-7DBA7E974731}");

		/// <summary>
		/// Static and shared by all instances; each call to EditEmbeddedDiffViewerFactoryList
		/// replaces its contents, so Create sees the factories from the most recent edit.
		/// </summary>
		private static List<Guid> s_listRemovedFactoryGuids = new List<Guid>();

// IEmbeddedDiffViewerFactory-Members -------------------

		/// <summary>
		/// Returns whether the object type can be compared.
		/// </summary>
		/// <param name="objectType">The object type.</param>
		/// <param name="embeddedObjectTypes">Array with the embedded object types. If the array's length is 0, the object doesn't have embedded objects.</param>
		/// <returns><code>true</code> if the comparer handles objects of this type, <code>false</code> otherwise.</returns>
		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// Takes safety code objects that are not safety applications, which have their own
			// factory, plus every logical device, whether inside a safety application or not.
			if (objectType != null
				&& 
				  (   (!typeof(SafetyApplicationObject).IsAssignableFrom(objectType) 
					   && typeof(ISafetyCodeObject).IsAssignableFrom(objectType))
				   || (typeof(ILogicalDevice).IsAssignableFrom(objectType))
				   )
				)
			{
				return true;
			}
			return false;
		}

		///<summary>
		/// Factory method. Returns new instance of a class, which implements the interface <b>IEmbeddedDiffViewer</b>
		/// </summary>
		/// <param name="nLeftProjectHandle">
		/// Project handle of the left project. (archive or primary project)
		/// </param>
		/// <param name="leftObjectGuid">
		/// Object guid of the left object. (archive or diff-shadow project object)
		/// </param>
		/// <param name="nRightProjectHandle">
		/// Project handle of the right project. (primary project)
		/// </param>
		/// <param name="rightObjectGuid">
		/// Object guid of the right object. (primary project object)
		/// </param>
		/// <param name="bIgnoreWhitespace">
		/// Passed on to the device compare view.
		/// </param>
		/// <param name="bIgnoreComments">
		/// Passed on to the device compare view.
		/// </param>
		/// <param name="bIgnoreProperties">
		/// Passed on to the device compare view.
		/// </param>
		/// <param name="stLeftLabel">Label to be shown in the GUI above the left window.</param>
		/// <param name="stRightLabel">Label to be shown in the GUI above the right window.</param>
		/// <returns>
		/// The device compare view, or a SafetyNotImplementedDiffViewer if none is available.
		/// </returns>
		public IEmbeddedDiffViewer Create(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel)
		{
				// get left object to decide about the type of diff viewer
				IObject leftObject = APEnvironment.ObjectMgr.GetObjectToRead(nLeftProjectHandle, leftObjectGuid).Object;
				
				// logical device outside of a safety application? If so, use the factory that was replaced for it
				if (leftObject is ILogicalDevice
					&& ObjectsCommon.FindParentSafetyAppObject(leftObject) == null)
				{
					// The list is empty if no edit ran for a device type or every factory in it
					// was this one; the code then falls through to the error and the fallback
					// viewer.
					if (s_listRemovedFactoryGuids.Count > 0) // sanity check
					{
						// Only the first removed factory is used; its order follows the list the
						// host passed in.
						IEmbeddedDiffViewerFactory factory = APEnvironment.CreateEmbeddedDiffViewerFactory(s_listRemovedFactoryGuids[0]);

						return factory.Create(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid,
								bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties,
								stLeftLabel, stRightLabel);
					}
				}
					// no diff factory found
					APEnvironment.Engine.MessageService.Error(StringsSafety.NoCompareViewAvailable);
					// Reached for safety code objects, for logical devices inside a safety
					// application, and when no removed factory is stored.
					return new SafetyNotImplementedDiffViewer();
		}
		
		/// <summary>
		/// For logical device types, takes over the factory list so that only this factory remains,
		/// and keeps the others so Create can hand devices outside safety applications back to
		/// them.
		/// </summary>
		public void EditEmbeddedDiffViewerFactoryList(IList<Guid> embeddedDiffViewerFactoryGuids, Type objectType, Type[] embeddedObjectTypes)
		{
			// Cleared on every call, even for types that are not devices, so factories from an
			// earlier edit are not reused.
			s_listRemovedFactoryGuids.Clear();
			if (typeof(ILogicalDevice).IsAssignableFrom(objectType))
			{
				foreach (Guid guidFactory in embeddedDiffViewerFactoryGuids)
				{
					// Skips this factory's own GUID so Create never hands off to itself.
					if (guidFactory != GUID_NOTIMPL_FACTORY)
					{
						s_listRemovedFactoryGuids.Add(guidFactory);
					}
				}
				embeddedDiffViewerFactoryGuids.Clear();
				embeddedDiffViewerFactoryGuids.Add(GUID_NOTIMPL_FACTORY);
			}
		}

	}
}
