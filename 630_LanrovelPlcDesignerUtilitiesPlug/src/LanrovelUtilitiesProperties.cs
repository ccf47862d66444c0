/*
 * Adds properties to project meta-objects and finds and reads them back. AddProperty opens the
 * object for modification, adds the property and commits it; any error goes to the message service
 * instead of being thrown. The lookups match by instance-of-type, so subclasses and implementing
 * types also match, and they return the first match in the object's property order.
 * GetPropertyValueByName reads one value through the property's IArchivable serialization names.
 */
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;

namespace Lanrovel.PlcDesigner.Utilities.Plugin
{
    class LanrovelUtilitiesProperties : Lanrovel.PlcDesigner.Utilities.Contracts.ILanrovelUtilitiesProperties
    {
        #region ILanrovelUtilityProperties Members

        public void AddProperty(PELTELOR.ElreVia.Core.Objects.IMetaObject metaObject, PELTELOR.ElreVia.Core.Objects.IObjectProperty property)
        {
            // A null object or property is ignored without any message.
            if (metaObject == null || property == null)
                return;

            IMetaObject moh = null;
            try
            {
                moh = APEnvironment.ObjectMgr.GetObjectToModify(metaObject);
                moh.AddProperty(property);

                APEnvironment.ObjectMgr.SetObject(moh, true, null);
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error("Utilities property handling: " + ex.Message);
            }
            finally
            {
                // Runs only while moh still reports IsToModify, for example when AddProperty threw
                // before the commit call; the object is then handed back with false.
                if (moh != null && moh.IsToModify)
                    APEnvironment.ObjectMgr.SetObject(moh, false, null);
            }
        }

        public bool HasProperty(PELTELOR.ElreVia.Core.Objects.IMetaObject metaObject, Type propertyType)
        {
            foreach (IObjectProperty ioboProperty in metaObject.Properties)
            {
                // A base type or interface also matches, so the first property assignable to
                // propertyType wins.
                if (propertyType.IsInstanceOfType(ioboProperty))
                    return true;
            }
            return false;
        }

        public IObjectProperty GetProperty(PELTELOR.ElreVia.Core.Objects.IMetaObject metaObject, Type propertyType)
        {
            foreach (IObjectProperty ioboProperty in metaObject.Properties)
            {
                if (propertyType.IsInstanceOfType(ioboProperty))
                    return ioboProperty;
            }
            return null;
        }

        /// <summary>
        /// The property must implement IArchivable, because the cast throws otherwise. Names are
        /// compared ordinally and case-sensitively, and null is returned when no name matches.
        /// </summary>
        public object GetPropertyValueByName(PELTELOR.ElreVia.Core.Objects.IObjectProperty property, string searchedProperty)
        {
            // Search for value of string
            string[] SerializableValueNames = ((IArchivable)property).SerializableValueNames;
            foreach (string SerializableValue in SerializableValueNames)
            {
                // property found, return its value
                if (SerializableValue == searchedProperty)
                {
                    return ((IArchivable)property).GetSerializableValue(SerializableValue);
                }
            }
            return null;
        }

        #endregion
    }
}
