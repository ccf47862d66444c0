using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.LibManEditor;
using System.Windows.Forms;
using System.Drawing;

namespace PELTELOR.ElreVia.LibManEditor
{

    /// <summary>
    /// A factory class for creating instances of <see cref="ParameterView"/>.
    /// </summary>
    /// <remarks>
    /// Register a new instance of this class via <see cref="IExtensionPointManager.RegisterExtension" />
    /// at <see cref="LibManEditorViewFactories.ExtensionPointGuid" />
    /// to add a new kind of view to the LibManEditor. The LibManEditor invokes the method <see cref="ParameterViewFactory.CreateView(ILibManItem, int, Guid, ILibManEditor, bool)"/>
    /// if <see cref="ParameterViewFactory.AcceptsObject"/> returns true.
    /// </remarks>
    [TypeGuid("{A04876EE-9893-4957-B625-9A88F1DD1AC3}")]
    public class ParameterViewFactory : ILibManEditorViewFactory3
    {
        /// <summary>
        /// Creates a new instance of the <see cref="ParameterView"/>.
        /// </summary>
        /// <param name="item">The item, which is opened in the editor.</param>
        /// <param name="nProjectHandle">The handle of the project, in which the object resides.</param>
        /// <param name="objectGuid">The guid of the signature.</param>
        /// <param name="owner">The owner of the view, i.e the <see cref="ILibManEditor" />.</param>
        /// <param name="bTopLevelItem">Is this a top level object?</param>
        public Control CreateView(ILibManItem item, int nProjectHandle, Guid objectGuid, ILibManEditor owner, bool bTopLevelItem)
        {
            // The item, handle and guid are not used; the view gets its data through the owner
            // only.
            return (new ParameterView()).InitializedWith(owner);
        }

        /// <summary>
        /// Creates a new instance of the <see cref="ParameterView"/>.
        /// </summary>
        /// <param name="item">The item, which is opened in the editor.</param>
        /// <param name="nProjectHandle">The handle of the project, in which the object resides.</param>
        /// <param name="objectGuid">The guid of the signature.</param>
        /// <param name="owner">The owner of the view, i.e the <see cref="ILibManEditor" />.</param>
        public Control CreateView(ILibManItem item, int nProjectHandle, Guid objectGuid, ILibManEditor owner)
        {
            // Same as the overload above without the top-level flag, which is ignored there as
            // well.
            return (new ParameterView()).InitializedWith(owner);
        }

        /// <summary>
        /// Creates a new instance of the <see cref="ParameterView"/>.
        /// </summary>
        /// <param name="item">The item, which is opened in the editor.</param>
        /// <param name="nProjectHandle">The handle of the project, in which the object resides.</param>
        /// <param name="objectGuid">The guid of the signature.</param>
        public Control CreateView(ILibManItem item, int nProjectHandle, Guid objectGuid)
        {
            // Treat no further specified owner as a null reference
            return CreateView(item, nProjectHandle, objectGuid, null);
        }

        /// <summary>
        /// Gets the large icon.
        /// </summary>
        /// <returns>The icon.</returns>
        public Icon LargeIcon
        {
            get
            {
                return SmallIcon;
            }
        }

        /// <summary>
        /// Gets a short description of the view.
        /// </summary>
        /// <returns>The description.</returns>
        public string Description
        {
            get
            {
                return (string)APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ParameterViewFactory_Description");
            }
        }

        /// <summary>
        /// Gets the name of the view.
        /// </summary>
        /// <returns>The name.</returns>
        public string Name
        {
            get
            {
                return (string)APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ParameterViewFactory_Name");
            }
        }

        /// <summary>
        /// Gets the small icon. This view has none.
        /// </summary>
        /// <returns>The icon.</returns>
        public Icon SmallIcon
        {
            // A null icon signals that this view has none, and LargeIcon returns null too.
            get { return null; }
        }

        /// <summary>
        /// Test if view can be used.
        /// </summary>
        internal static bool TestParameterList(ILibManItem item, int nProjectHandle, Guid objectGuid)
        {
            // Only ILibManItem3 items are checked; older item interfaces never get the parameter
            // view.
            if (!(item is ILibManItem3))
            {
                return false;
            }
            SignatureOrPropertyInfo info = Common.GetSignatureOrPropertyInfo(item, objectGuid, Common.GetParentObjectGuid(nProjectHandle, objectGuid));
            
            if (info == null)
            {
                return false;
            }
                        
            // A property without a signature cannot carry the parameter-list attribute.
            if (info.Signature == null)
            {
                return false;
            }

            // Only if the signature contains as attribute paramlist parameters
            if (!info.Signature.HasAttribute(PELTELOR.ElreVia.Core.LanguageModel.CompileAttributes.ATTRIBUTE_PARAMETERLIST))
                return false;

            
            // A parameter-list signature with no entries is rejected, so an empty list falls
            // through to other views.
            return info.Signature.All.Length > 0;
        }

        /// <summary>
        /// Tests, whether this factory object can create an editor view for this kind of object or not.
        /// </summary>
        /// <param name="item">The item, which is opened or is to be opened in the editor.</param>
        /// <param name="nProjectHandle">The handle of the project, in which the object resides.</param>
        /// <param name="objectGuid">The guid of the meta object, which should be displayed.</param>
        /// <returns><c>true</c>, if this factory can create a view from the specified item; <c>false</c>, otherwise.</returns>
        public bool AcceptsObject(ILibManItem item, int nProjectHandle, Guid objectGuid)
        {
            // InputsOutputsViewFactory calls the same test to exclude these objects, so both
            // factories change together when it does.
            return TestParameterList(item, nProjectHandle, objectGuid);
        }

    }

}
