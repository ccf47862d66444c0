/*
 * Checks the safety parameter list plug-in as the component manager loads it from the test output
 * folder, with the host services given as mocks. The static constructor writes those mocks
 * straight into the component manager's private lookup tables. DeviceObject then wires a device
 * object's children and safety description into the shared object manager, LES adapter and
 * description mocks, and the tests exercise the factory and SafetyData. The mocks are static and
 * keep every setup for the run; each device object gets a fresh guid and a fresh device, so setups
 * made for one test do not match another's.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.SafetyEditor.Contracts.Model;
using Lanrovel.Engineering.SafetyEditor.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.PlcDesigner.EngineeringSystemProvider.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.Parameter.Contracts;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using Lanrovel.PlcDesigner.SafetyParameterList.Contracts;
using Lanrovel.PlcDesigner.SafetyParameterList.Plugin;
using Lanrovel.PlcDesigner.SafetyParameterList.Plugin.Model;
using Moq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;
using ISafetyData = Lanrovel.PlcDesigner.SafetyParameterList.Contracts.ISafetyData;

namespace SafetyParameterList.Tests
{
    /// <summary>
    /// 629 as the PLC designer loads it: the component manager creates the plug-in and its safety
    /// parameter set object factory, which accepts a device that has a safety description and no
    /// safety data yet, and creates the safety data object.
    /// </summary>
    public class SafetyParameterListPlugInTests
    {
        private const int ProjectHandle = 3;
        /// <summary>
        /// DefaultValue.Mock makes members without a setup return nested mocks instead of null.
        /// </summary>
        private static readonly Mock<IObjectManager13> ObjectManager = new Mock<IObjectManager13> { DefaultValue = DefaultValue.Mock };
        private static readonly Mock<ILanrovelLesAdapter> LesAdapter = new Mock<ILanrovelLesAdapter>();
        private static readonly Mock<ISafetyDescriptionProvider> Descriptions = new Mock<ISafetyDescriptionProvider>();

        static SafetyParameterListPlugInTests()
        {
            ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(SafetyParameterListPlugInTests).Assembly.Location));
            ComponentManager.SetRelativePlugInsFolder(".");
            AddSystemInstance(Mock.Of<IEngine5>());
            AddSystemInstance(ObjectManager.Object);
            // Registered a second time, under the base interface's full name; both type keys lead
            // to the same concrete type, and the instance entry is simply overwritten with the
            // same object.
            AddSystemInstance<IObjectManager>(ObjectManager.Object);
            AddSystemInstance(Mock.Of<IOnlineManager>());
            AddSystemInstance(LesAdapter.Object);
            AddSystemInstance(Mock.Of<ILanrovelUtilities>());
            AddSystemInstance(Mock.Of<ILanrovelParameter>());
            AddSystemInstance(Mock.Of<IEngineeringSystemProvider>(p => p.SafetyDescriptionProvider == Descriptions.Object));
        }

        private static void AddSystemInstance<T>(T instance)
        {
            // Reads private fields by name, so a rename or type change in ComponentManager makes
            // this throw. The types table maps an interface full name to the instance's concrete
            // type, and the instances table maps that type to the object.
            FieldInfo types = typeof(ComponentManager).GetField("_systemTypes", BindingFlags.Instance | BindingFlags.NonPublic);
            FieldInfo instances = typeof(ComponentManager).GetField("_systemInstances", BindingFlags.Instance | BindingFlags.NonPublic);
            ((Dictionary<string, Type>)types.GetValue(ComponentManager.Singleton))[typeof(T).FullName] = instance.GetType();
            ((Dictionary<Type, object>)instances.GetValue(ComponentManager.Singleton))[instance.GetType()] = instance;
        }

        /// <summary>
        /// A device object of the project with the given children; a safety description file when
        /// the LES adapter knows the device and its description names one.
        /// </summary>
        private static IDeviceObject DeviceObject(bool hasDescription, params IObject[] children)
        {
            var guid = Guid.NewGuid();
            var subObjectGuids = new List<Guid>();
            foreach (IObject child in children)
            {
                var childGuid = Guid.NewGuid();
                subObjectGuids.Add(childGuid);
                // The factory finds children through the project handle and each child guid, so
                // the meta object's SubObjectGuids below must list the same guids.
                ObjectManager.Setup(o => o.GetObjectToRead(ProjectHandle, childGuid)).Returns(Mock.Of<IMetaObject>(m => m.Object == child));
            }

            var device = Mock.Of<IDevice>();
            LesAdapter.Setup(l => l.GetLesDevice(guid)).Returns(Mock.Of<ILesDevice>(d => d.GetDeviceFromLes() == device));
            // Without a description the file is null, which the factory treats as no parent; the
            // other description values stay the same.
            var file = hasDescription ? new FileInfo("safety.xml") : null;
            Descriptions.Setup(d => d.GetSafetyDescription(device, DriveMode.Onboard, HostApplication.PlcDesigner)).Returns(new SafetyDescription(file, "E94AYFLF", new Version(3, 0)));
            return Mock.Of<IDeviceObject>(d => d.MetaObject == Mock.Of<IMetaObject>(m => m.ObjectGuid == guid && m.ProjectHandle == ProjectHandle && m.SubObjectGuids == subObjectGuids.ToArray()));
        }

        [Fact]
        public void TheHostCreatesThePlugInAndItsFactoryMakesTheSafetyParameterSetOfADevice()
        {
            Assert.IsType<SafetyParameterListPlugIn>(ComponentManager.Singleton.GetSystemInstance<ILanrovelSafetyParameterListPlugIn>());
            var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(new Guid("{704AD9CB-6A07-4D0C-96A3-2AE77E0928BB}"));

            Assert.True(factory.AcceptsParentObject(DeviceObject(true)));
            var safetyData = Assert.IsAssignableFrom<ISafetyData>(factory.Create());
            // A freshly created parameter set starts as a logic drive.
            Assert.True(safetyData.IsLogicDrive);
        }

        /// <summary>
        /// One parameter set per device, and only on a device whose safety description names a file;
        /// anything other than a device is no parent.
        /// </summary>
        [Fact]
        public void ADeviceWithSafetyDataOrWithoutDescriptionIsNoParent()
        {
            var factory = new SafetyDataFactory();

            // A SafetyData child already present makes the device no parent, even though its
            // description names a file.
            Assert.False(factory.AcceptsParentObject(DeviceObject(true, Mock.Of<IObject>(), new SafetyData())));
            Assert.True(factory.AcceptsParentObject(DeviceObject(true, Mock.Of<IObject>())));
            Assert.False(factory.AcceptsParentObject(DeviceObject(false)));
            Assert.False(factory.AcceptsParentObject(Mock.Of<IObject>()));
        }

        /// <summary>
        /// The drive mode is stored as IsLogicDrive; a version that does not parse reads as none; a
        /// copy keeps the parameter set, its checksum and its mode.
        /// </summary>
        [Fact]
        public void TheSafetyDataKeepsItsModeVersionAndParameterSetInACopy()
        {
            var safetyData = new SafetyData { SafeyParameterset = new byte[] { 1, 2 }, SafetyParametersetCrc = 77 };
            Assert.Equal(DriveMode.SafetyLogic, safetyData.DriveMode);

            safetyData.DriveMode = DriveMode.StoreAtDevice;
            Assert.False(safetyData.IsLogicDrive);
            // Only a flag is stored: any mode other than SafetyLogic sets IsLogicDrive to false,
            // which reads back as ParametersOnly, so StoreAtDevice is not kept.
            Assert.Equal(DriveMode.ParametersOnly, safetyData.DriveMode);

            safetyData.SafetyParametersetVersion = "abc";
            // The version is kept as a string; one that does not parse gives null rather than
            // throwing.
            Assert.Null(safetyData.GetParametersetVersion());
            safetyData.SetParametersetVersion(new Version(2, 1));
            Assert.Equal(new Version(2, 1), safetyData.GetParametersetVersion());

            var copy = (SafetyData)safetyData.Clone();
            Assert.Equal(new byte[] { 1, 2 }, copy.SafeyParameterset);
            Assert.Equal(77UL, copy.SafetyParametersetCrc);
            Assert.False(copy.IsLogicDrive);
            // The serializable names come in this order, and the list has no separate drive mode
            // entry; the first name is spelled as the property is.
            Assert.Equal(new[] { "SafeyParameterset", "SafetyParametersetCrc", "SafetyParametersetVersion", "IsLogicDrive" }, copy.GetSerializableValueNames(null, null));
        }
    }
}
