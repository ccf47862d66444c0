/*
 * Registers the logical GVL editor so the framework can open it for objects that implement
 * ILogicalGVLObject. Each Create call builds a new, independent editor, and the icon and name come
 * from the same resources the editor uses. TypeGuid reads this class's TypeGuid attribute through
 * reflection.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.LogicalExchange
{
    [ TypeGuid( "{9C3EE1C0-DAFE-46d6-A31B-A590693C9824}" ) ]
    public class LogicalExchangeGVLEditorFactory : IModelessEditorViewFactory, IEditorViewFactory
    {
        #region IEditorViewFactory members

        public IEditorView Create( )
        {
            return new LogicalExchangeGVLEditor( );
        }

        public bool AcceptsObjectType( Type objectItfType, Type[] embeddedObjectItfTypes )
        {
            // Only the main object interface is checked; embedded object types do not affect
            // whether the factory accepts an object.
            return typeof( ILogicalGVLObject ).IsAssignableFrom( objectItfType );
        }

        #endregion

        #region IViewFactory Members

        public System.Drawing.Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public string Description
        {
            // The description is empty, so the Name below is the only text that identifies this
            // factory.
            get { return string.Empty; }
        }

        public string Name
        {
            get { return "Logical GVL Editor"; }
        }

        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon( GetType( ), "PELTELOR.ElreVia.LogicalExchangeGVLEditor.Resources.GVLSmall.ico" ); }
        }

        public static Guid TypeGuid
        {
            get
            {
                // Takes the first TypeGuid attribute found on this class, so the GUID always
                // matches the attribute declared above it.
                return ( ( PELTELOR.ElreVia.Core.Components.TypeGuidAttribute ) ( Attribute.GetCustomAttributes( typeof( LogicalExchangeGVLEditorFactory ), typeof( PELTELOR.ElreVia.Core.Components.TypeGuidAttribute ) ) [0] ) ).Guid;
            }
        }
        #endregion
    }
}
