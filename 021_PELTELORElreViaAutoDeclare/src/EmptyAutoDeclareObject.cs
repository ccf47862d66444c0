using System;

namespace PELTELOR.ElreVia.AutoDeclare
{
    /// <summary>
    /// Empty Auto declare object
    /// </summary>
    public class EmptyAutoDeclareObject : IAutoDeclareObject
    {
        /// <summary>
        /// Private, so Singleton is the only instance.
        /// </summary>
        private EmptyAutoDeclareObject()
        {
            
        }

        /// <summary>
        /// Singleton
        /// </summary>
        public static readonly EmptyAutoDeclareObject Singleton = new EmptyAutoDeclareObject();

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
            // Shows as a blank entry when displayed.
            return string.Empty;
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
            var other = obj as EmptyAutoDeclareObject;
            return other != null;
        }

        /// <summary>
        /// gethashcode
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return typeof(EmptyAutoDeclareObject).GetHashCode();
        }
    }
}
