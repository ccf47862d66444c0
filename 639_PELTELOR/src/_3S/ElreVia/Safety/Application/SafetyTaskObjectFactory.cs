using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using _3S.ElreVia.Safety.Application;

namespace _3S.ElreVia.Safety.Application
{
    /// <summary>
    /// Implements the IObjectFactory to create an instance of <see cref="SafetyTaskObject"/>
    /// </summary>
    [TypeGuidAttribute("{0D96E573-9A67-4137-9C56-BAEA44F81DD7}")]
    [StorageVersion("3.4.4.70")]
    public class SafetyTaskObjectFactory : IObjectFactory2
    {
        /// <summary>
        /// The same page instance is handed out by WizardPage and read by the parameterless Create,
        /// so whatever the user typed there becomes the new task's name and comment.
        /// </summary>
        private SafetyTaskWizardPage _wizardPage;

        /// <summary>
        /// Initializes a new instance of the <see cref="SafetyTaskObjectFactory"/> class.
        /// </summary>
        
        public SafetyTaskObjectFactory()
        {
            // Created once per factory, so every wizard run on this factory shares this page and
            // its last entered values.
            _wizardPage = new SafetyTaskWizardPage();
        }

        /// <summary>
        /// Gets a Wizard page.
        /// </summary>
        /// <value>The wizard page.</value>
        
        public Control WizardPage { get { return _wizardPage; } }

        /// <summary>
        /// Gets the control where the user can enter a name for the component.
        /// </summary>
        /// <value>The object name control.</value>
        
        public Control ObjectNameControl
        {
            get
            {
                return _wizardPage.ObjectNameControl; 
            }
        }
        /// <summary>
        /// Gets an array of types of objects which can be embedded in the object created by this factory.
        /// </summary>
        /// <value>The embedded object types.</value>
        
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public Type[] EmbeddedObjectTypes
        {
            // Null rather than an empty array: no object types can be embedded in a safety task.
            get { return null; }
        }

        /// <summary>
        /// Gets the namespace guid.
        /// </summary>
        /// <value>The namespace.</value>

        [SuppressMessage("AP.Naming", "AvoidReservedWords")]
        public Guid Namespace
        {
            // An empty guid is returned as the namespace.
            get { return Guid.Empty; }
        }

        /// <summary>
        /// Gets the type of the object.
        /// </summary>
        /// <value>The type of the object.</value>
        
        public Type ObjectType
        {
            get { return typeof(SafetyTaskObject); }
        }

        /// <summary>
        /// Returns information about whether child objects of the given parent may be created or not.
        /// </summary>
        /// <param name="parentObject">The parent.</param>
        /// <returns>true if the parent is acceptable for a safety task, false else.</returns>
        public bool AcceptsParentObject(IObject parentObject)
        {
            // The rule for which parents are allowed lives in SafetyTaskObject, so the wizard and
            // batch creation accept the same parents.
            return SafetyTaskObject.AcceptableAsParent(parentObject);
        }

        /// <summary>
        /// Gets the name of the object type.
        /// </summary>
        /// <value>The name.</value>
        
        public string Name
        {
            get { return StringsSafety.S_TASK_TYPE; }
        }

        /// <summary>
        /// Gets the base name of the object, to be presented as an initial name to the user in the wizard.
        /// </summary>
        /// <value>The base name.</value>
        
        public string ObjectBaseName
        {
            get { return StringsSafety.S_TASK_NAME; }
        }

        /// <summary>
        /// Gets a description for the object.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get { return StringsSafety.S_TASK_DESC; }
        }

        /// <summary>
        /// Gets the small icon.
        /// </summary>
        /// <value>The small icon.</value>
        
        public System.Drawing.Icon SmallIcon
        {
            get { return SafetyEditor.APEnvironment.SafetyColors.Icons.SafetyIconTask; }
        }

        /// <summary>
        /// Gets the large icon.
        /// </summary>
        /// <value>The large icon.</value>
        
        public System.Drawing.Icon LargeIcon
        {
            get { return SafetyEditor.APEnvironment.SafetyColors.Icons.SafetyIconTaskLarge; }
        }

        /// <summary>
        /// Creates a IObject instance.
        /// </summary>
        /// <param name="stBatchArguments">object name and comment</param>
        /// <returns>A new IObject instance</returns>
        
        public IObject Create(string[] stBatchArguments)
        {
            SafetyTaskObject safetyTask = new SafetyTaskObject();
            // The array must hold at least two items, name at index 0 and comment at index 1; a
            // shorter array throws IndexOutOfRangeException before any object is built.
            safetyTask.ObjectName = stBatchArguments[0];
            safetyTask.ObjectComment = stBatchArguments[1];
            // The new task is passed to the editor's commit step before it is returned, so callers
            // get an object that has already gone through it.
            SafetyTaskEditor.DoCommitObjectChange(safetyTask, null);
            return safetyTask;
        }

        /// <summary>
        /// Creates a IObject instance.
        /// </summary>
        /// <returns>A new IObject instance</returns>
        
        public IObject Create()
        {
            // Builds the same two-element layout as CreateBatchArgumentsFromWizardPage, so wizard
            // and batch creation take one path.
            string[] stsArguments = new string[]{ _wizardPage.ObjectNameControl.Text, _wizardPage.Comment };
            return Create(stsArguments);
        }

        /// <summary>
        /// Called after an object of this type was created.
        /// </summary>
        /// <param name="nProjectHandle">Id of the project in which the object was created.</param>
        /// <param name="guidObject">Guid of the created object.</param>
        
        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        { }

        /// <summary>
        /// Create an argument array out of Wizard page data
        /// </summary>
        /// <param name="wizardPage">the wizard page</param>
        /// <returns>object name and comment</returns>
        public string[] CreateBatchArgumentsFromWizardPage(Control wizardPage)
        {
            // The casts throw InvalidCastException if the control is not a SafetyTaskWizardPage;
            // the order name, comment must match what Create reads.
            string[] stsArguments = new string[]{ ((SafetyTaskWizardPage)wizardPage).ObjectNameControl.Text, ((SafetyTaskWizardPage)wizardPage).Comment };
            return stsArguments;
        }

        /// <summary>
        /// Restore the Object's UI data from argument array (e.g. from a wizard file)
        /// </summary>
        /// <param name="wizardPage">the wizard page</param>
        /// <param name="stsArguments">object name and comment</param>
        public void AssignBatchArgumentsToWizardPage(Control wizardPage, string[] stsArguments)
        {
            ((SafetyTaskWizardPage)wizardPage).ObjectNameControl.Text = stsArguments[0];
            ((SafetyTaskWizardPage)wizardPage).Comment = stsArguments[1];
        }

        /// <summary>
        /// Called after an object of this type was created.
        /// </summary>
        /// <param name="nProjectHandle">Id of the project in which the object was created.</param>
        /// <param name="guidObject">Guid of the created object.</param>
        /// <param name="stsArguments">arguments</param>
        public void ObjectCreated(int nProjectHandle, Guid guidObject, string[] stsArguments)
        { }
    }
}
