/*
 * Supplies the file-link properties page for GVL objects. AcceptsObjectType admits any IGVLObject
 * type. Create then builds a FileLinkPropertiesControl only for objects that are neither
 * persistent nor task-local GVLs and that the object manager can read.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.GVLObject
{
	[TypeGuid("{27508151-7EC4-44a2-BA04-5D6014B49D3B}")]
	public class FileLinkControlFactory : IPropertiesEditorViewFactory, IEditorViewFactory
	{
		#region IPropertiesEditorViewFactory Members

		public IPropertiesEditorView Create( IMetaObjectStub mos )
		{
			// A null result means no file-link page is offered, both for these two GVL kinds and
			// for an object that GetObjectToRead does not return.
			if ( typeof( IPersistentGVLObject ).IsAssignableFrom( mos.ObjectType ) )
				return null;

			if ( typeof( ITasklocalGVLObject ).IsAssignableFrom( mos.ObjectType ) )
				return null;

			if ( APEnvironment.ObjectMgr.GetObjectToRead( mos.ProjectHandle, mos.ObjectGuid ) == null )
				return null;

			return new FileLinkPropertiesControl();
		}

		public bool AcceptsObjectType( Type objectType, Type[] embeddedObjectTypes )
		{
			// A null type is rejected before the IsAssignableFrom check.
			return objectType != null && typeof( IGVLObject ).IsAssignableFrom( objectType );
		}

		public Icon LargeIcon
		{
			get 
			{
				// No separate large icon is loaded, so the small icon serves for both sizes.
				return this.SmallIcon;
			}
		}

		public Icon SmallIcon
		{
			get
			{
				return ((IEngine)APEnvironment.Engine ).ResourceManager.GetIcon( this.GetType(), "PELTELOR.ElreVia.GVLObject.Resources.GVLSmall.ico" );
			}
		}

		public string Description
		{
			get
			{
				return ((IEngine)APEnvironment.Engine ).ResourceManager.GetString( typeof( Strings ), "FileLinkControlFactory_Description" );
			}
		}

		public string Name
		{
			get
			{
				return ((IEngine)APEnvironment.Engine ).ResourceManager.GetString( typeof( Strings ), "FileLinkControlFactory_Name" );
			}
		}

		#endregion
	}
}
