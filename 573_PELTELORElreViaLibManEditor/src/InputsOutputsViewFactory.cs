using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.LibManEditor.InputsOutputsView;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// A factory class for creating instances of <see cref="InputsOutputsView"/>.
    /// </summary>
    /// <remarks>
    /// Register a new instance of this class via <see cref="IExtensionPointManager.RegisterExtension" />
    /// at <see cref="LibManEditorViewFactories.ExtensionPointGuid" />
    /// to add a new kind of view to the LibManEditor. The LibManEditor invokes the method <see cref="InputsOutputsViewFactory.CreateView(ILibManItem,int,Guid,ILibManEditor)"/>
    /// if <see cref="InputsOutputsViewFactory.AcceptsObject"/> returns true.
    /// </remarks>
    [TypeGuid("{004A3CAF-3951-43a4-8791-47DC217FB232}")]
    public class InputsOutputsViewFactory : ILibManEditorViewFactory4
    {
        /// <summary>
        /// Creates a new instance of the <see cref="InputsOutputsView"/>.
        /// </summary>
        /// <param name="item">The object, which is opened in the editor.</param>
        /// <param name="nProjectHandle">The handle of the project, in which the object resides.</param>
        /// <param name="objectGuid">The guid of the signature, which should be displayed.</param>
        /// <param name="owner">The owner of the view, i.e the <see cref="ILibManEditor">LibManEditor instance</see>.</param>
        /// <param name="bTopLevelItem">Is this a top level object?</param>
        /// <param name="variableToSelect">The name of the signature entry to select in the view.</param>
        /// <param name="variableControlToFocus">Gets the control which is to be focussed in the view.</param>
        public Control CreateView(ILibManItem item, int nProjectHandle, Guid objectGuid, ILibManEditor owner, bool bTopLevelItem, string variableToSelect, out Control variableControlToFocus)
        {
            InputsOutputsView.InputsOutputsView view = new InputsOutputsView.InputsOutputsView();
            // The signature or property is looked up under the parent object of objectGuid in the
            // given project.
            SignatureOrPropertyInfo info = Common.GetSignatureOrPropertyInfo(item, objectGuid, Common.GetParentObjectGuid(nProjectHandle, objectGuid));

            Guid applicationObjectGuid = Common.GetApplicationOfLibMan(owner);

            // The owner only becomes the navigator if it implements INavigator; otherwise
            // Navigator is null.
            view.Navigator = owner as InputsOutputsView.INavigator;
            // Initialize fills variableControlToFocus, so the out parameter is set on every path
            // that returns.
            view.Initialize(info, variableToSelect, applicationObjectGuid, out variableControlToFocus);
            return view;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="InputsOutputsView"/>.
        /// </summary>
        /// <param name="item">The object, which is opened in the editor.</param>
        /// <param name="nProjectHandle">The handle of the project, in which the object resides.</param>
        /// <param name="objectGuid">The guid of the signature, which should be displayed.</param>
        /// <param name="owner">The owner of the view, i.e the <see cref="ILibManEditor">LibManEditor instance</see>.</param>
        /// <param name="bTopLevelItem">Is this a top level object?</param>
        public Control CreateView(ILibManItem item, int nProjectHandle, Guid objectGuid, ILibManEditor owner, bool bTopLevelItem)
        {
            // The control to focus is discarded, as these callers have no variable to select.
            Control tmpDummy;
            // Treat no further specified VariableToSelect as a null reference
            return CreateView(item, nProjectHandle, objectGuid, owner, bTopLevelItem, null, out tmpDummy);
        }

        /// <summary>
        /// Creates a new instance of the <see cref="InputsOutputsView"/>.
        /// </summary>
        /// <param name="item">The object, which is opened in the editor.</param>
        /// <param name="nProjectHandle">The handle of the project, in which the object resides.</param>
        /// <param name="objectGuid">The guid of the signature, which should be displayed.</param>
        /// <param name="owner">The owner of the view, i.e the <see cref="ILibManEditor">LibManEditor instance</see>.</param>
        public Control CreateView(ILibManItem item, int nProjectHandle, Guid objectGuid, ILibManEditor owner)
        {
            // Treat no further specified TopLevelItem as false
            return CreateView(item, nProjectHandle, objectGuid, owner, false);
        }

        /// <summary>
        /// Creates a new instance of the <see cref="InputsOutputsView"/>.
        /// </summary>
        /// <param name="item">The object, which is opened in the editor.</param>
        /// <param name="nProjectHandle">The handle of the project, in which the object resides.</param>
        /// <param name="objectGuid">The guid of the signature, which should be displayed.</param>
        public Control CreateView(ILibManItem item, int nProjectHandle, Guid objectGuid)
        {
            // Treat no further specified owner as a null reference
            return CreateView(item, nProjectHandle, objectGuid, null);
        }

        /// <summary>
        /// Reinitializes an existing view in place, taking the project handle and object guid from
        /// the stub instead of separate arguments.
        /// </summary>
        internal void UpdateView(InputsOutputsView.InputsOutputsView view, ILibManItem item, IMetaObjectStub mos, ILibManEditor owner, string variableToSelect, out Control variableControlToFocus)
        {
            // Same lookup as in CreateView, so an updated view shows what a newly created one
            // would.
            SignatureOrPropertyInfo info = Common.GetSignatureOrPropertyInfo(item, mos.ObjectGuid, Common.GetParentObjectGuid(mos.ProjectHandle, mos.ObjectGuid));

            Guid applicationObjectGuid = Common.GetApplicationOfLibMan(owner);

            view.Navigator = owner as InputsOutputsView.INavigator;
            view.Initialize(info, variableToSelect, applicationObjectGuid, out variableControlToFocus);
        }

        /// <summary>
        /// Gets the large icon, which should be displayed in the editor.
        /// </summary>
        /// <returns>The icon.</returns>
        public Icon LargeIcon
        {
            get
            {
                // The factory has a single icon, so the large icon is the small one.
                return SmallIcon;
            }
        }

        /// <summary>
        /// Gets a short description of the view, as it should be displayed in the editor.
        /// </summary>
        /// <returns>The description.</returns>
        public string Description
        {
            get
            {
                return (string)APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InputsOutputsViewFactory_Description");
            }
        }

        /// <summary>
        /// Gets the name of the view, as it should be displayed in the editor.
        /// </summary>
        /// <returns>The name.</returns>
        public string Name
        {
            get
            {
                return (string)APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InputsOutputsViewFactory_Name");
            }
        }

        /// <summary>
        /// Gets the small icon, which should be displayed in the editor.
        /// </summary>
        /// <returns>The icon.</returns>
        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.LibManEditor.Resources.InputsOutputsView.ico"); }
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
            // Parameter lists belong to ParameterViewFactory; rejecting them here keeps the two
            // views from both claiming one object.
            if (ParameterViewFactory.TestParameterList(item, nProjectHandle, objectGuid))
            {
                return false;
            }
            SignatureOrPropertyInfo info = Common.GetSignatureOrPropertyInfo(item, objectGuid, Common.GetParentObjectGuid(nProjectHandle, objectGuid));
            // If there is neither a signature nor a property, then this object is for us not acceptable.
            if (info == null)
            {
                // A null info means the object has neither a signature nor a property.
                return false;
            }

            // Properties are not accepted.
            if (info.Signature != null && info.Signature.HasAttribute(PELTELOR.ElreVia.Core.LanguageModel.CompileAttributes.ATTRIBUTE_PROPERTY))
            {
                // A null signature with a non-null info still passes and is accepted.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets if this view supports selecting a variable/name separately from the meta object to be opened.
        /// </summary>
        /// <returns>Selecting a variable is allowed, or not.</returns>
        public bool SupportsVariableSelection
        {
            // This lets the editor pass a variable name to select to the longer CreateView
            // overload.
            get { return true; }
        }
    }
}
