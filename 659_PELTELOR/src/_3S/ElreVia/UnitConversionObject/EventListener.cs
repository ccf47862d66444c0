using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Devices;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using _3S.ElreVia.UnitConversionObject;

namespace _3S.ElreVia.UnitConversionObject
{
    [SystemInterface("_3S.ElreVia.UnitConversionObject.EventListener")]
    [TypeGuid("{21286264-4C2E-454F-8505-99DACF44BE7F}")]    
    class EventListener : PELTELOR.ElreVia.Core.Components.ISystemInstanceRequiresInitialization
    {
        public void OnAllSystemInstancesAvailable()
        {
            // Neither subscription is removed anywhere in this class, so both handlers stay
            // attached for as long as the managers hold this instance.
            APEnvironment.ObjectMgr.ObjectAdding += new ObjectAddingEventHandler(OnObjectMgr_ObjectAdding);
            APEnvironment.CompilerVersionMgr.CompilerVersionChanged += OnCompilerVersionChanged;
        }

        private void OnObjectMgr_ObjectAdding(object sender, ObjectAddingEventArgs e)
        {
            // Existing GUIDs are overwritten, not only empty ones, so the added object ends up
            // with values different from whatever it arrived with.
            if (e.Object is IUnitConversionObject2)
            {
                IUnitConversionObject2 unitConversionObject = e.Object as IUnitConversionObject2;
                unitConversionObject.InitPrgGuid = Guid.NewGuid();
                foreach (IUnitConversionBase conversionItem in unitConversionObject.ConversionList)
                {
                    conversionItem.ConversionFBGuid = Guid.NewGuid();
                    conversionItem.MethodConvertGuid = Guid.NewGuid();
                    conversionItem.MethodReverseGuid = Guid.NewGuid();
                }
            }
        }

        void OnCompilerVersionChanged(object sender, CompilerVersionChangedEventArgs args)
        {
            if (args.NewCompilerVersion >= new Version(3, 5, 5, 0) &&
              args.PreviousCompilerVersion < new Version(3, 5, 5, 0))
            {
                int intProjHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

                // Only the primary project is visited. Each object's stub is read first, so the
                // type filter skips objects that are not unit conversions without loading them.
                foreach (Guid guidOneObject in APEnvironment.ObjectMgr.GetAllObjects(intProjHandle))
                {
                    IMetaObjectStub oStub = APEnvironment.ObjectMgr.GetMetaObjectStub(intProjHandle, guidOneObject);
                    if (!typeof(IUnitConversionObject2).IsAssignableFrom(oStub.ObjectType))
                        continue;

                    // Null means the object could not be opened for modification or the cast
                    // failed; the else branch then only reads it.
                    IUnitConversionObject2 unitConv = GetModifiableUnitConversionObject(oStub);
                    if (unitConv != null)
                    {
                        // Unlike the adding handler, this keeps every non-empty GUID and fills
                        // only those still equal to Guid.Empty.
                        if (unitConv.InitPrgGuid == Guid.Empty)
                        {
                            unitConv.InitPrgGuid = Guid.NewGuid();
                        }

                        foreach (IUnitConversionBase conv in unitConv.ConversionList)
                        {
                            if (conv.ConversionFBGuid == Guid.Empty)
                            {
                                conv.ConversionFBGuid = Guid.NewGuid();
                            }
                            if (conv.MethodConvertGuid == Guid.Empty)
                            {
                                conv.MethodConvertGuid = Guid.NewGuid();
                            }
                            if (conv.MethodReverseGuid == Guid.Empty)
                            {
                                conv.MethodReverseGuid = Guid.NewGuid();
                            }
                        }
                        // Called once per object, after all its GUIDs are filled, so each object
                        // is written back a single time.
                        APEnvironment.ObjectMgr.SetObject(unitConv.MetaObject, true, null); 
                    }
                    else
                    {
                        // With read-only access nothing can be filled, so the loop below only
                        // detects whether any conversion still has an empty GUID.
                        unitConv = (IUnitConversionObject2)APEnvironment.ObjectMgr.GetObjectToRead(oStub.ProjectHandle, oStub.ObjectGuid).Object;
                        bool bGuidsMissing = false;
                        // Stops at the first empty GUID, since one is enough to trigger the
                        // message.
                        foreach (IUnitConversionBase conv in unitConv.ConversionList)
                        {
                            if (conv.ConversionFBGuid == Guid.Empty)
                            {
                                bGuidsMissing = true;
                                break;
                            }
                            if (conv.MethodConvertGuid == Guid.Empty)
                            {
                                bGuidsMissing = true;
                                break;
                            }
                            if (conv.MethodReverseGuid == Guid.Empty)
                            {
                                bGuidsMissing = true;
                                break;
                            }
                        }
                        // Stores at most one error per object, carrying that object's GUID and
                        // project handle.
                        if (bGuidsMissing)
                        {
                            IMessageCategory msgCat = new UnitConversionMessageCategory();
                            APEnvironment.MessageStorage.AddMessage(msgCat, new UnitConversionMessage(
                                Strings.UpdateError, Severity.Error, oStub.ObjectGuid, oStub.ProjectHandle, 0));
                        }

                    }

                }
            }
        }

        /// <summary>
        /// Swallows any exception from GetObjectToModify or from the cast and returns null, which
        /// the caller treats as read-only access.
        /// </summary>
        private IUnitConversionObject2 GetModifiableUnitConversionObject(IMetaObjectStub mos)
        {
            try
            {
                return (IUnitConversionObject2)APEnvironment.ObjectMgr.GetObjectToModify(mos.ProjectHandle, mos.ObjectGuid).Object;
            }
            catch
            {
                return null;
            }
        }
    }
}
