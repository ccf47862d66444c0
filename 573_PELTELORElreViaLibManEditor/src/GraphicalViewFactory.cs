using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.LibManEditor;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LibManEditor
{

    /// <summary>
    /// A factory class for creating instances of <see cref="GraphicalView"/>.
    /// </summary>
    /// <remarks>
    /// Register a new instance of this class via <see cref="IExtensionPointManager.RegisterExtension" />
    /// at <see cref="LibManEditorViewFactories.ExtensionPointGuid" />
    /// to add a new kind of view to the LibManEditor. The LibManEditor invokes the method <see cref="GraphicalViewFactory.CreateView(ILibManItem, int, Guid, ILibManEditor)"/>
    /// if <see cref="GraphicalViewFactory.AcceptsObject"/> returns true.
    /// </remarks>
    [TypeGuid("{08E0B72A-BFCD-4fd6-9907-68529F3205BC}")]
    public class GraphicalViewFactory : ILibManEditorViewFactory2
    {
        /// <summary>
        /// Creates a new instance of the <see cref="GraphicalView" />.
        /// </summary>
        /// <param name="item">The item, which is opened in the editor.</param>
        /// <param name="nProjectHandle">The handle of the project, in which the object resides.</param>
        /// <param name="objectGuid">The guid of the signature.</param>
        /// <param name="owner">The owner of the view, i.e the <see cref="ILibManEditor" />.</param>
        public Control CreateView(ILibManItem item, int nProjectHandle, Guid objectGuid, ILibManEditor owner)
        {
            GraphicalView view = new GraphicalView();

            SignatureOrPropertyInfo info = Common.GetSignatureOrPropertyInfo(item, objectGuid, Common.GetParentObjectGuid(nProjectHandle, objectGuid));

            // With a null owner the application guid comes from GetApplicationOfLibMan(null).
            Guid applicationObjectGuid = Common.GetApplicationOfLibMan(owner);

            // info is dereferenced without a null check, so this relies on AcceptsObject having
            // returned true for the same object.
            view.Initialize(info.Signature, nProjectHandle, objectGuid, applicationObjectGuid);
            return view;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="GraphicalView" />.
        /// </summary>
        /// <param name="item">The item, which is opened in the editor.</param>
        /// <param name="nProjectHandle">The handle of the project, in which the object resides.</param>
        /// <param name="objectGuid">The guid of the signature.</param>
        public Control CreateView(ILibManItem item, int nProjectHandle, Guid objectGuid)
        {
            // Treat no further specified Owner as a null reference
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
                return (string)APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GraphicalViewFactory_Description");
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
                return (string)APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GraphicalViewFactory_Name");
            }
        }

        /// <summary>
        /// Gets the small icon.
        /// </summary>
        /// <returns>The icon.</returns>
        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.LibManEditor.Resources.GraphicalView.ico"); }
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
            SignatureOrPropertyInfo info = Common.GetSignatureOrPropertyInfo(item, objectGuid, Common.GetParentObjectGuid(nProjectHandle, objectGuid));
            if (info == null)
            {
                // Without info there is no signature to draw.
                return false;
            }

            if (info.Signature == null)
            {
                // Unlike the inputs and outputs view, a missing signature is rejected here because
                // Initialize needs it.
                return false;
            }

            // Not for properties.
            if (info.Signature.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
            {
                return false;
            }

            // Only for the POU types that can be shown graphically.
            Operator eOperator = info.Signature.POUType;
            // Only function blocks, programs, functions, methods and actions are drawn; every
            // other POU type is refused.
            if (eOperator != Operator.FuncBlock && eOperator != Operator.Program && eOperator != Operator.Function
                && eOperator != Operator.Method && eOperator != Operator.Action)
            {
                return false;
            }

            return true;
        }

    }

}
