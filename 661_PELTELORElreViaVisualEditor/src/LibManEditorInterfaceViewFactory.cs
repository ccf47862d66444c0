/*
 * Two library manager editor view factories for objects whose stored type implements
 * IVisualObject, and a selector that trims the factory list for such objects. Both factories run
 * the same three-step acceptance check and both build a LibManEditorInterfaceView. They differ
 * only in the name, description and icon they report, and in whether Initialize also receives a
 * VisualTextDocumentProviderFrameInterface. The selector keeps three factories for visual objects
 * and removes the rest: these two and the one whose guid is GRAPHICAL_LIBMAN_VIEW. It matches each
 * factory by its TypeGuid attribute.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	#region Definition of Library Manager editor view factory

	/// <summary>
	/// The selector matches this factory by this attribute guid, so a changed guid drops the
	/// factory from the list for visual objects.
	/// </summary>
	[TypeGuid("{6CB0C58B-2939-4E28-B5E1-8CCDBD1A4C9D}")]
	public class LibManEditorInterfaceViewFactory : ILibManEditorViewFactory
	{

		public string Name
		{
			get { return Strings.LibManEditorInterfaceViewFactory_Name; }
		}

		public string Description
		{
			get { return Strings.LibManEditorInterfaceViewFactory_Description; }
		}

		public System.Drawing.Icon SmallIcon
		{
			get { return Icons.FrameIconSmall; }
		}

		public System.Drawing.Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		/// <summary>
		/// The checks run in this order: existence, then the type recorded in the meta stub, then
		/// the object loaded for reading. The first failing check returns false, so later lookups
		/// are never made for a missing object.
		/// </summary>
		public bool AcceptsObject(ILibManItem item, int nProjectHandle, Guid objectGuid)
		{
			if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
			{
				return false;
			}
			IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
			if (!typeof(IVisualObject).IsAssignableFrom(metaObjectStub.ObjectType))
			{
				return false;
			}
			// The stub's type can pass while the loaded object does not, so both are required
			// before the view is offered.
			if (!(APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object is IVisualObject))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Initialize gets no text document provider here, unlike the frame configuration factory
		/// below.
		/// </summary>
		public Control CreateView(ILibManItem item, int nProjectHandle, Guid objectGuid)
		{
			LibManEditorInterfaceView ctrl = new LibManEditorInterfaceView();
			ctrl.Initialize(nProjectHandle, objectGuid);
			return ctrl;
		}

	}

	#endregion

	#region Definition of "Pou frame configuration" viewfactory

	[TypeGuid("{3BD81143-7A82-4392-BE85-701E82135881}")]
	public class LibManEditorFrameConfigurationViewFactory : ILibManEditorViewFactory
	{

		public string Name
		{
			get { return Strings.LibManEditorFrameConfigurationViewFactory_Name; }
		}

		public string Description
		{
			get { return Strings.LibManEditorFrameConfigurationViewFactory_Description; }
		}

		public System.Drawing.Icon SmallIcon
		{
			get { return Icons.InterfaceEditorSmall; }
		}

		public System.Drawing.Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public bool AcceptsObject(ILibManItem item, int nProjectHandle, Guid objectGuid)
		{
			if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
			{
				return false;
			}
			IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
			if (!typeof(IVisualObject).IsAssignableFrom(metaObjectStub.ObjectType))
			{
				return false;
			}
			if (!(APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object is IVisualObject))
			{
				return false;
			}
			return true;
		}

		public Control CreateView(ILibManItem item, int nProjectHandle, Guid objectGuid)
		{
			LibManEditorInterfaceView ctrl = new LibManEditorInterfaceView();
			// Passing this provider is the only difference in view creation from
			// LibManEditorInterfaceViewFactory.
			ctrl.Initialize(nProjectHandle, objectGuid, new VisualTextDocumentProviderFrameInterface());
			return ctrl;
		}

	}

	#endregion

	#region Definition of LMEViewFactory selector

	[TypeGuid("{70E69328-5B67-441F-92BB-CB3B029135C6}")]
	public class LibManEditorViewFactoryCustomization : ICustomizedLibManEditorViewFactorySelector
	{
		/// <summary>
		/// The guid of a third factory that stays in the list for visual objects alongside the two
		/// defined above.
		/// </summary>
		private static readonly Guid GRAPHICAL_LIBMAN_VIEW = new Guid("{08E0B72A-BFCD-4fd6-9907-68529F3205BC}");

		/// <summary>
		/// Change the content of the editor view factory list to the ELREVIA environment preferences.
		/// </summary>
		/// <param name="matchingFactories">List of editor view factories to cutomize.</param>
		/// <param name="lmi">The current library manager tree <see cref="ILibManItem"/> instance.</param>
		/// <param name="projectHandle">The project's handle.</param>
		/// <param name="objectGuid">The object's guid.</param>
		public void EditEditorViewFactoryList(IList<ILibManEditorViewFactory> matchingFactories, ILibManItem lmi, int projectHandle, Guid objectGuid)
		{
			IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
			// For objects that are not visual objects the list is left exactly as received.
			if (typeof(IVisualObject).IsAssignableFrom(metaObjectStub.ObjectType))
			{
				// ToArray takes a snapshot, so removing from matchingFactories inside the loop
				// does not disturb the enumeration.
				foreach (ILibManEditorViewFactory viewFactory in matchingFactories.ToArray())
				{
					// For example, a factory carrying any other TypeGuid is removed, while the
					// three kept factories remain in their original relative order.
					Guid viewGuid = TypeGuidAttribute.FromObject(viewFactory).Guid;
					if (viewGuid != GRAPHICAL_LIBMAN_VIEW &&
						viewGuid != TypeGuidAttribute.FromType(typeof(LibManEditorInterfaceViewFactory)).Guid &&
						viewGuid != TypeGuidAttribute.FromType(typeof(LibManEditorFrameConfigurationViewFactory)).Guid)
					{
						// The caller's list is edited in place; that edited list is the method's
						// only result.
						matchingFactories.Remove(viewFactory);
					}

				}
			}
		}


	}

	#endregion
}
