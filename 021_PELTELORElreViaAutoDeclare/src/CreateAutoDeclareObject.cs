using System;

namespace PELTELOR.ElreVia.AutoDeclare
{
    /// <summary>
    /// Create auto declare object
    /// </summary>
    public class CreateAutoDeclareObject : IAutoDeclareObject
    {
        /// <summary>
        /// Private, so Singleton is the only instance.
        /// </summary>
        private CreateAutoDeclareObject()
        {
            
        }

        /// <summary>
        /// Singleton
        /// </summary>
        public static readonly CreateAutoDeclareObject Singleton = new CreateAutoDeclareObject();

        /// <summary>
        /// not used
        /// </summary>
        public string Name
        {
            get { return string.Empty; }
            // Assigned values are discarded, so Name always reads as empty.
            set { }
        }


        /// <summary>
        /// not used
        /// </summary>
        public Guid ObjectGuid
        {
            get { return Guid.Empty; }
            set { }
        }

        /// <summary>
        /// to string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The localized caption is what a list displays for this entry.
            return Strings.CreateObject;
        }

        /// <summary>
        /// equals
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Every instance of this type compares equal, and GetHashCode returns one value per
            // type to match.
            var other = obj as CreateAutoDeclareObject;
            return other != null;
        }

        /// <summary>
        /// gethashcode
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return typeof(CreateAutoDeclareObject).GetHashCode();
        }
    }
}
