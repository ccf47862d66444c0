/*
 * Tells the host which objects the error-list editor can open and builds a new
 * LanrovelErrorListEditorView for each request. The factory holds no state, and its label and
 * icons come from the same resource entries that LanrovelErrorListFactory uses.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace Lanrovel.PlcDesigner.Fast.Plugin.LanrovelErrorList
{
    [TypeGuid("{0478191C-5446-4835-83E4-2CDDB2F93A16}")]
    public class LanrovelErrorListEditorViewFactory :
        IModelessEditorViewFactory
    {
        #region constructor

// ********************************************************************

        public LanrovelErrorListEditorViewFactory()
        {
        }

        #endregion constructor

        #region IEditorViewFactory Members

// ********************************************************************

        public bool AcceptsObjectType(Type objectType,
                                        Type[] embeddedObjectTypes)
        {
            // Accepts any type implementing ILanrovelErrorListObject, not only the concrete class;
            // embedded types are ignored.
            return typeof(ILanrovelErrorListObject).IsAssignableFrom(objectType);
        }

        /// <summary>
        /// Name, description and both icons use the same resources as LanrovelErrorListFactory, so
        /// the editor and the object type it opens show the same label and images.
        /// </summary>
        public string Name
        {
            get
            {
                return ResourceLanrovelErrorList.Name;
            }
        }

        public string Description
        {
            get
            {
                return ResourceLanrovelErrorList.Description;
            }
        }

        public Icon SmallIcon
        {
            get
            {
                return ResourceLanrovelErrorList.ErrorManagementTextListSmall;
            }
        }

        public Icon LargeIcon
        {
            get
            {
                return ResourceLanrovelErrorList.ErrorManagementTextListLarge;
            }
        }

        /// <summary>
        /// Every call returns a new view, and no state is shared between views because the factory
        /// has no fields.
        /// </summary>
        public IEditorView Create()
        {
            return new LanrovelErrorListEditorView();
        }

        #endregion IEditorViewFactory Members
    }
}
