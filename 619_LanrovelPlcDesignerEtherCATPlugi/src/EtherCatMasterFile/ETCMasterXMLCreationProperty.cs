/*
 * Implements IObjectProperty without any state. The serialization hooks do nothing, while the
 * IGenericObject, ICloneable and IComparable members all throw, so reading or setting serializable
 * values, cloning or comparing an instance fails.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin.EtherCatMasterFile
{
    class ETCMasterXmlCreationProperty : IObjectProperty
    {
        #region IObjectProperty Members

        public void AfterDeserialize()
        {
        }

        public void BeforeSerialize()
        {

        }

        #endregion


        #region IGenericObject Members

        /// <summary>
        /// Each of these members throws a plain Exception, whatever the arguments.
        /// </summary>
        public object GetSerializableValue(string stValueName)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public string[] SerializableValueNames
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public void SetSerializableValue(string stValueName, object value)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region IComparable Members

        public int CompareTo(object obj)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }
}
