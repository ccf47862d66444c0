using System;

namespace PELTELOR.ElreVia.AutoDeclare
{
    /// <summary>
    /// Existing auto declare object
    /// </summary>
    public class ExistingAutoDeclareObject : IAutoDeclareObject
    {
        /// <summary>
        /// Equality and hash code depend only on this guid.
        /// </summary>
        private Guid _objectGuid;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="objectGuid"></param>
        /// <param name="stName"></param>
        public ExistingAutoDeclareObject(Guid objectGuid, string stName)
        {
            _objectGuid = objectGuid;
            Name = stName;
        }

        /// <summary>
        /// object's guid
        /// </summary>
        public Guid ObjectGuid 
        {
            get { return _objectGuid; }
            // Changing the guid changes the hash code. Do not change it while the object sits in a
            // hashed collection.
            set { _objectGuid = value; }
        }

        /// <summary>
        /// name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// to string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// equals
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            var other = obj as ExistingAutoDeclareObject;
            // The name is ignored, so two objects with the same guid and different names are
            // equal.
            return (other != null) && _objectGuid == other._objectGuid;
        }

        /// <summary>
        /// HashCode
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return _objectGuid.GetHashCode();
        }
    }
}
