using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.Engineering.SafetyEditor.Contracts.Model;
using Lanrovel.PlcDesigner.SafetyParameterList.Contracts;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ISafetyData = Lanrovel.PlcDesigner.SafetyParameterList.Contracts.ISafetyData;


namespace Lanrovel.PlcDesigner.SafetyParameterList.Plugin.Model {

    /// <summary>
    /// An object element which contains the set of safety parameters of a safety module
    /// </summary>

    [TypeGuid("{DA4E00AE-E391-45D9-9570-C9ABB8255D10}")]
    [StorageVersion("3.19.0.0")]
    internal class SafetyData : GenericObject2, ISafetyData {

        /// <summary>
        /// Default constructor
        /// </summary>
        public SafetyData() {

            // Empty namespace GUID, the same value the factory reports, so instances and their
            // factory agree on the object's namespace.
            this.Namespace = System.Guid.Empty;
            this.CanRename = true;
            // No embedded objects; the whole state lives in the serialized properties listed in
            // GetSerializableValueNames.
            this.EmbeddedObjects = null;

            // A new object starts in safety-logic mode; DriveMode reads SafetyLogic until it is
            // set to ParametersOnly.
            this.IsLogicDrive = true;

        }

        /// <summary>
        /// Byte array that contains the concrete safety parameter set
        /// </summary>
        [DefaultSerialization("SafeyParameterset")]
        [DefaultDuplication(DuplicationMethod.ByReference)]
        [StorageVersion("3.19.0.0")]
        public byte[] SafeyParameterset { get; set; }

        /// <summary>
        /// The CRC sum of the byte array that contains the safety parameter set
        /// </summary>
        [DefaultSerialization("SafetyParametersetCrc")]
        [DefaultDuplication(DuplicationMethod.ByReference)]
        [StorageVersion("3.19.0.0")]
        public ulong SafetyParametersetCrc { get; set; }

        /// <summary>
        /// The version of the safety project to support compatibility between editor and runtime
        /// </summary>
        [DefaultSerialization("SafetyParametersetVersion")]
        [DefaultDuplication(DuplicationMethod.ByReference)]
        [StorageVersion("3.19.0.0")]
        public string SafetyParametersetVersion { get; set; }

        /// <summary>
        /// The drive mode
        /// </summary>
        [DefaultSerialization("IsLogicDrive")]
        [DefaultDuplication(DuplicationMethod.ByReference)]
        [StorageVersion("3.19.0.0")]
        public bool IsLogicDrive { get; set; }


        /// <summary>
        /// The protected set of internal used variables
        /// </summary>
        public object SelectedParameterGroup { get; set; }

        /// <summary>
        /// The protected set of internal used variables
        /// </summary>
        public Stopwatch StopWatch { get; set; }

        #region Overridden GenericObject methods
        /// <summary>
        /// Checks if the object can be renamed to the specified name.
        /// </summary>
        /// <param name="stName">The new name</param>
        /// <returns><b>True</b> In this case all names are allowed</returns>
        public bool CheckName(string stName) {

            // A null name is rejected, but any other string, including an empty one, is accepted.
            if (stName == null) {
                throw new ArgumentNullException("stName");
            }
            return true;
        }

        /// <summary>
        /// This function is called when the object was renamed.
        /// </summary>
        public void HandleRenamed() {
        }

        /// <summary>
        /// Returns a text to identify an reported error
        /// </summary>
        /// <param name="nPosition">Error position. In this case the position is not important, because an parameterlist object consists of one part</param>
        /// <returns>An empty string</returns>
        public string GetPositionText(long nPosition) {
            // The object holds one binary block, so there is no position to describe in an error
            // message.
            return string.Empty;
        }

        /// <summary>
        /// Returns a part of the text of the object. In this case an empty string is returned.
        /// </summary>
        /// <param name="nPosition">Position, from where the text should be returned</param>
        /// <param name="nLength">Length of the returned part of the text</param>
        /// <param name="bWord">Should a word be selected at the specified position</param>
        /// <returns>The requested string</returns>
        public string GetContentString(ref long nPosition, ref int nLength, bool bWord) {
            // There is no text content to search or select, so nPosition and nLength are left
            // unchanged and nothing is returned.
            return string.Empty;
        }


        /// <summary>
        /// Checks if the object can be inserted in a specific parent object.
        /// </summary>
        /// <param name="parentObject">The object to insert</param>
        /// <returns>true, if the object can be inserted, otherwise false</returns>
        public bool AcceptsParentObject(IObject parentObject) {
            // Only device objects can hold a safety parameter set; any other parent, or null, is
            // refused.
            IDeviceObject parent = parentObject as IDeviceObject;

            if (parent == null) {
                return false;
            }

            // The device must describe a safety option and must not already carry safety data,
            // which keeps at most one parameter set per device.
            return SafetyCheckers.HasSafetyDescription(parent) && !SafetyCheckers.HasSafetyData(parent);
        }

        public IMetaObject MetaObject { get; set; }

        /// <summary>
        /// Checks if the object can associate another object as its descendants (children).
        /// </summary>
        /// <param name="childObjectType">Type of the child to check</param>
        /// <returns>Always false</returns>
        public bool AcceptsChildObject(Type childObjectType) {
            // A leaf object; nothing can be inserted below it.
            return false;
        }

        /// <summary>
        /// Return a value that indicates how the relationship to its parent object is saved in the meta object that provides the children.
        /// </summary>
        /// <param name="parentObject">Parent object</param>
        /// <param name="childObjects">Child objects</param>
        /// <returns>One of the following values: 0, if a normal parent-child relationship, 1 if only the children are provided and 2 if only the parent is provided.</returns>
        public int CheckRelationships(IObject parentObject, IObject[] childObjects) {
            // 0 marks a normal parent-child relationship.
            return 0;
        }

        #endregion

        #region ParameterSetVersion
        public void SetParametersetVersion(Version version) {
            SafetyParametersetVersion = version.ToString();
        }

        public Version GetParametersetVersion() {
            // A missing or empty version means none was ever set, and null is returned rather than
            // an exception.
            if (String.IsNullOrEmpty(SafetyParametersetVersion)) {
                return null;
            }

            Version parsedVersion;
            // Text that does not parse, such as "1" or "abc", also gives null, so callers must
            // handle null for both cases.
            if (!Version.TryParse(SafetyParametersetVersion, out parsedVersion)) {
                return null;
            }

            return parsedVersion;
        }
        #endregion

        #region ISafetyData members

        /// <summary>
        /// The required namespace for an object
        /// </summary>
        public Guid Namespace { get; }


        /// <summary>
        /// Indicates if an object can be renamed
        /// </summary>
        public bool CanRename { get; }

        /// <summary>
        /// The embedded objects of an object, e.g. for a GVL the declaration text
        /// </summary>
        public IEmbeddedObject[] EmbeddedObjects { get; }

        /// <summary>
        /// Throws on every access; callers must not read this property.
        /// </summary>
        public IUniqueIdGenerator UniqueIdGenerator => throw new NotImplementedException();

        /// <summary>
        /// Gets all serialized properties.
        /// </summary>
        // <param name="info">The archive info object</param>
        // <param name="reporter">Is used for communicating problems back</param>
        public string[] GetSerializableValueNames(IArchiveVersionInfo info, IArchiveReporter reporter) {
            // These names must match the property names exactly, because GetSerializableValue
            // finds them by reflection. Renaming a property, including the misspelled
            // SafeyParameterset, breaks loading of stored projects.
            return new[] { "SafeyParameterset", "SafetyParametersetCrc", "SafetyParametersetVersion", "IsLogicDrive" };
        }

        /// <summary>
        /// Returns a serializable value.
        /// </summary>
        /// <param name="stValueName">The name of the serialized value item</param>
        /// <param name="info">The archive info object</param>
        /// <param name="reporter">Is used for communicating problems back</param>
        /// <returns>the serialized value</returns>
        public object GetSerializableValue(string stValueName, IArchiveVersionInfo info, IArchiveReporter reporter) {
            // An unknown name gives null rather than an exception, so a name missing from the list
            // silently serializes as null.
            var property = GetType().GetProperty(stValueName);
            return property?.GetValue(this, null);
        }
        #endregion
        /// <summary>
        /// Maps the stored boolean onto the enum: true is SafetyLogic, false is ParametersOnly. Any
        /// other enum value written here is stored as ParametersOnly.
        /// </summary>
        public DriveMode DriveMode {
            get {
                return IsLogicDrive ? DriveMode.SafetyLogic : DriveMode.ParametersOnly;
            }
            set {
                bool isLogicDrive = value == DriveMode.SafetyLogic;
                // Writes only when the mode actually changes, so setting the same mode again
                // leaves the property untouched.
                if (IsLogicDrive != isLogicDrive) {
                    IsLogicDrive = isLogicDrive;
                }
            }
        }

        public SafetyDescription SafetyDescription { get; set; }
    }


    /// <summary>
    /// A default factory to provide the "Safety Parameter List" object
    /// </summary>

    [TypeGuid("{704AD9CB-6A07-4D0C-96A3-2AE77E0928BB}")]
    public class SafetyDataFactory : SafetyDataBase, IObjectFactory {

        public SafetyDataFactory() {

            // Must match SafetyData.Namespace so the framework pairs this factory with the objects
            // it creates.
            this.Namespace = System.Guid.Empty;
            this.Name = "Safety parameter set";
            this.Description = "An object which contains the data of a safety parameter set";

            // own icons
            this.SmallIcon = Plugin.Properties.Resources.SafetyParameterlist;
            this.LargeIcon = Plugin.Properties.Resources.SafetyParameterlist;


            // The wizard page supplies the name control as well, so the two must come from the
            // same instance.
            WizardPages.SafetyDataWizardPage objectWizardPage =
                new WizardPages.SafetyDataWizardPage();
            this.WizardPage = objectWizardPage;


            this.ObjectNameControl = objectWizardPage.NameControl;

            this.ObjectBaseName = "Safety parameter set";
            // Used by the framework to find this factory for an existing SafetyData instance.
            this.ObjectType = typeof(SafetyData);
            this.EmbeddedObjectTypes = null;
        }

        /// <summary>
        /// Creates the defaulted object
        /// </summary>
        /// <returns></returns>
        public IObject Create() {
            return new SafetyData();
        }

        /// <summary>
        /// Called after the object was successfully created (after the IObjectManager.AddObject() call)
        /// </summary>
        /// <param name="nProjectHandle">The project handle</param>
        /// <param name="guidObject">GUID of the created object</param>
        public void ObjectCreated(int nProjectHandle, Guid guidObject) {

        }

        /// <summary>
        /// Create a default object by using batch arguments
        /// </summary>
        /// <param name="stBatchArguments">arguments</param>
        /// <returns>The created meta object</returns>
        public IObject Create(string[] stBatchArguments) {
            // Batch arguments are ignored; batch creation gives the same default object as
            // interactive creation.
            return Create();
        }

        /// <summary>
        /// Checks if the object can be inserted into a specific parent object
        /// </summary>
        /// <param name="parentObject">Parent object</param>
        /// <returns>Returns true, if the object can be inserted, otherwise false.</returns>
        public bool AcceptsParentObject(IObject parentObject) {
            IDeviceObject parent = parentObject as IDeviceObject;

            if (parent == null) {
                return false;
            }

            // Same rule as SafetyData.AcceptsParentObject: a device with a safety description and
            // no existing safety data.
            return HasSafetyDescription(parent) && !HasSafetyData(parent);
        }

        /// <summary>
        /// A namespace for an object type, empty guid if an object has no namespace (same as ObjectComparer.EmptyNamespace)
        /// </summary>
        public Guid Namespace { get; }

        /// <summary>
        /// Name of the object in the object organizer
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Description of the object shown in the dialog 'New Object'
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// Small icon of the object in the object organizer
        /// </summary>
        public Icon SmallIcon { get; }

        /// <summary>
        /// Big icon of the object - possibly resized and shown in the dialog 'New Object'
        /// </summary>
        public Icon LargeIcon { get; }

        /// <summary>
        /// Control to configure the object which is shown on the last page of the object created wizard
        /// </summary>
        public Control WizardPage { get; }

        /// <summary>
        /// Name control to be shown in the object created wizard
        /// </summary>
        public Control ObjectNameControl { get; }

        /// <summary>
        /// Initial name suggestion of the object created wizard (without appended number)
        /// </summary>
        public string ObjectBaseName { get; }

        /// <summary>
        /// Corresponding type of object, needed to identify factory for an instance of an object
        /// </summary>
        public Type ObjectType { get; }

        /// <summary>
        /// An array of embedded object types
        /// </summary>
        public Type[] EmbeddedObjectTypes { get; }
    }
}
