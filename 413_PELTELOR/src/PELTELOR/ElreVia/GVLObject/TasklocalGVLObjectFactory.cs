using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.UniversalWindow;
using PELTELOR.ElreVia.Core.StandardCommands;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.GVLObject
{
    /// <summary>
    /// Factory for <see cref="TasklocalGVLObject"/>.
    /// </summary>

    [TypeGuid("{0FEC7831-5426-4F7D-98E2-36DD92E28ADF}")]
    [SuppressMessage("Minor Code Smell", "S101:Types should be named in PascalCase", Justification = "'GVL' is a commonly used term and should not be replaced by 'Gvl'")]
    public class TasklocalGVLObjectFactory : IObjectFactory
    {
        #region Constants

        /// <summary>
        /// Text of a new list's interface: an empty global variable section. Create uses this form
        /// when the compiler version is below 3.5.8.
        /// </summary>
        private const string INTERFACE = "VAR_GLOBAL\r\nEND_VAR";
        /// <summary>
        /// Same empty section with the 'qualified_only' attribute, so its variables must be
        /// accessed with the list name as prefix. Create uses this form from compiler 3.5.8 on.
        /// </summary>
        private const string INTERFACE_WITH_QUALIFIED_ONLY = "{attribute 'qualified_only'}\r\nVAR_GLOBAL\r\nEND_VAR";

        #endregion

        #region IObjectFactory Members

        /// <summary>
        /// One wizard page per factory instance. ObjectNameControl and WizardPage hand out this
        /// same page, and Create reads the write task that was selected on it.
        /// </summary>
        TasklocalGVLWizardPage _wizardPage = new TasklocalGVLWizardPage();

        /// <summary>
        /// Gets the <see cref="Control"/> that has to be shown in the object wizard dialog for object name input.
        /// </summary>
        public System.Windows.Forms.Control ObjectNameControl
        {
            get { return _wizardPage.ObjectNameControl; }
        }

        /// <summary>
        /// Gets a <see cref="System.Drawing.Icon"/> to display the object type in large icon mode.
        /// </summary>
        public System.Drawing.Icon LargeIcon
        {
            // The small icon is reused for large icon mode.
            get { return SmallIcon; }
        }

        /// <summary>
        /// Gets a descriptive text of this object type.
        /// </summary>
        public string Description
        {
            get { return (APEnvironment.Engine as Core.IEngine).ResourceManager.GetString(typeof(Strings), "TasklocalGVL_ObjectDescription"); }
        }

        /// <summary>
        /// Gets the namespace <see cref="Guid"/> of the object. This is used as namespace as defined in RFC 4122 (Universally Unique Identifiers)
        /// to obtain a <see cref="Guid"/> for objects created in this object factory.
        /// </summary>
        public Guid Namespace
        {
            get { return TasklocalGVLObject.NamespaceGuid; }
        }

        /// <summary>
        /// Gets the base name of new object instances created by this object factory in case the user did not give a specific name on creation.
        /// </summary>
        public string ObjectBaseName
        {
            get { return "TasklocalGVL"; }
        }

        /// <summary>
        /// Creates an object derived from <see cref="IObject"/> which is defined by this factory. This method is called when a batch is executed
        /// to create an object which is called the first time.
        /// </summary>
        /// <param name="stBatchArguments">The batch arguments as array.</param>
        /// <returns>The created object.</returns>
        public IObject Create(string[] stBatchArguments)
        {
            return Create();
        }

        /// <summary>
        /// Creates an object derived from <see cref="IObject"/> which is defined by this factory. This method is called to create a new object in a project.
        /// </summary>
        /// <returns>The created object.</returns>
        public IObject Create()
        {
            // The interface is expected to be a text declaration object, since its text is set
            // below. The assert only checks this in debug builds; in release, a different
            // interface type would give a null reference at the cast.
            TasklocalGVLObject o = new TasklocalGVLObject(true);
            System.Diagnostics.Debug.Assert(o.Interface is ITextVarDeclObject);

            // The task picked on the wizard page becomes the only task that writes this list.
            // Every other task gets a read copy.
            o.GuidTaskForWriteAccess = this._wizardPage.SelectedWriteTask;

            string stInterface;
            // Choose the interface text by compiler version, so older compilers never see the
            // 'qualified_only' attribute.
            if ((APEnvironment.CompilerVersionMgr as ICompilerVersionManager6).CompilerVersionGreaterEq(3, 5, 8))
                stInterface = INTERFACE_WITH_QUALIFIED_ONLY;
            else
                stInterface = INTERFACE;
            (o.Interface as ITextVarDeclObject).TextDocument.Text = stInterface;
            return o;
        }

        /// <summary>
        /// This method is called after a new <see cref="TasklocalGVLObject"/> has been created.
        /// </summary>
        /// <param name="nProjectHandle">The project handle where the object has been created.</param>
        /// <param name="guidObject">The <see cref="Guid"/> of the new object.</param>
        public void ObjectCreated(Int32 nProjectHandle, Guid guidObject)
        {
        }

        /// <summary>
        /// Gets a descriptive name for this object type.
        /// </summary>
        public string Name
        {
            get { return (APEnvironment.Engine as Core.IEngine).ResourceManager.GetString(typeof(Strings), "TasklocalGVL_ObjectName"); }
        }

        /// <summary>
        /// Gets a <see cref="System.Drawing.Icon"/> to display the object type in small icon mode.
        /// </summary>
        public System.Drawing.Icon SmallIcon
        {
            get { return (APEnvironment.Engine as Core.IEngine).ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.GVLObject.Resources.TasklocalGVLSmall.ico"); }
        }

        /// <summary>
        /// Gets a <see cref="System.Windows.Forms.Control"/> to display in the wizard dialog page.
        /// </summary>
        public System.Windows.Forms.Control WizardPage
        {
            get { return _wizardPage; }
        }

        /// <summary>
        /// Gets all objects of type T that are contained directly or indirectly in the object specified by guidObject.
        /// </summary>
        /// <typeparam name="T">The object type.</typeparam>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="objectGuid">The <see cref="Guid"/> of the object that might contain embedded objects of the desired type.</param>
        /// <returns>
        /// All objects of type T that are contained directly or indirectly in the object specified by guidObject.
        /// </returns>
        static IEnumerable<T> GetAllObjectsOfTypeBelow<T>(int projectHandle, System.Guid objectGuid)
        {
            // Each matching stub is opened for reading, one at a time, as the caller enumerates.
            // If the caller stops early, as with FirstOrDefault, the rest are never opened.
            foreach (IMetaObjectStub mos in GetAllObjectStubsOfTypeBelow<T>(projectHandle, objectGuid))
                yield return (T)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object;
        }

        /// <summary>
        /// Gets all object stubs of type T that are contained directly or indirectly in the object specified by guidObject.
        /// </summary>
        /// <typeparam name="T">The object type.</typeparam>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="objectGuid">The <see cref="Guid"/> of the object that might contain embedded objects of the desired type.</param>
        /// <returns>
        /// All objects stubs of type T that are contained directly or indirectly in the object specified by guidObject.
        /// </returns>
        public static IEnumerable<IMetaObjectStub> GetAllObjectStubsOfTypeBelow<T>(int projectHandle, System.Guid objectGuid)
        {
            // Depth-first walk in pre-order: the object itself is yielded before its sub-objects,
            // so FirstOrDefault returns the match nearest the top. Each level adds a nested
            // iterator.
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
            // The test runs on the stub's type, so objects that don't match are never loaded.
            if (typeof(T).IsAssignableFrom(mos.ObjectType))
                yield return mos;
            foreach (System.Guid guidSubObject in mos.SubObjectGuids)
                foreach (IMetaObjectStub mos2 in GetAllObjectStubsOfTypeBelow<T>(projectHandle, guidSubObject))
                    yield return mos2;
        }

        /// <summary>
        /// Returns whether a new object of the given factory (this) can be created under the supplied parentObject, 
        /// i.e. if the parent accepts a child with this type.
        /// </summary>
        /// <param name="parentObject">the object intended to be the parent.</param>
        /// <returns>whether the parent will accept a child of this factory type.</returns>
        public bool AcceptsParentObject(IObject parentObject)
        {
            // Placement needs a parent the common rules accept, and compiler 3.5.13 or later. A
            // null parent, or any failed condition, refuses placement.
            if (parentObject != null && Common.AcceptsParentObject(parentObject) && (APEnvironment.CompilerVersionMgr as ICompilerVersionManager6).CompilerVersionGreaterEq(3, 5, 13))
            {
                // Check if parent target supports multiple tasks.
                var taskConfig = GetAllObjectsOfTypeBelow<ITaskConfigObject>(parentObject.MetaObject.ProjectHandle, parentObject.MetaObject.ObjectGuid).FirstOrDefault() as ITaskConfigObject2;

                // Task information from the first task configuration found below the parent takes
                // precedence over the device setting.
                var taskInfo = taskConfig != null ? taskConfig.GetITargetTaskInfo() as ITargetTaskInfo2 : null;
                // The list only makes sense with more than one task. With a maximum of 1, creation
                // is refused even if the device is multi-core.
                if (taskInfo != null)
                    return taskInfo.MaxNumOfTasks > 1;

                // Fallback when there is no task configuration, or it gives no task info: decide
                // by the device's multi-core setting.
                ITargetSettings targetSettings = Common.GetTargetSettings(parentObject.MetaObject.ProjectHandle, parentObject.MetaObject.ObjectGuid);
                return LocalTargetSettings.MultiCoreSupportedByDevice.GetBoolValue(targetSettings);
            }

            return false;
        }

        /// <summary>
        /// Gets the type of the object.
        /// </summary>
        public Type ObjectType
        {
            get { return typeof(TasklocalGVLObject); }
        }

        /// <summary>
        /// Gets an array of the embedded objects that are always established by construction.
        /// </summary>
        public Type[] EmbeddedObjectTypes
        {
            // Every new object is built with an embedded variable declaration object. Create fills
            // its text.
            get { return new Type[] { typeof(IVarDeclObject) }; }
        }

        #endregion
    }
}
