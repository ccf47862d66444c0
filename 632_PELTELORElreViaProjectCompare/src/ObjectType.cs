/*
 * Value key for an object type together with its embedded types. Equality and hash both work on
 * the string from ToString, so two instances are equal exactly when their type names and their
 * embedded type names, in the same order, match.
 */
using System;

namespace PELTELOR.ElreVia.ProjectCompare
{
    using Utilities;

    internal class ObjectType
    {
        private Type _objectType;

        private Type[] _embeddedObjectTypes;

        internal ObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            _objectType = objectType;
            _embeddedObjectTypes = embeddedObjectTypes;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (GetType() != obj.GetType())
            {
                return false;
            }
            return GetType() == obj.GetType() && ToString() == obj.ToString();
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        /// <summary>
        /// Builds "Full.Name (A, B)"; for example, Foo with embedded [A, B] gives "Foo (A, B)". A
        /// null array gives just "Foo", while an empty array gives "Foo ()", so those two keys
        /// differ.
        /// </summary>
        public override string ToString()
        {
            LStringBuilder val = new LStringBuilder();
            val.Append(_objectType.FullName);
            if (_embeddedObjectTypes != null)
            {
                val.Append(" (");
                bool flag = true;
                Type[] embeddedObjectTypes = _embeddedObjectTypes;
                foreach (Type type in embeddedObjectTypes)
                {
                    if (flag)
                    {
                        flag = false;
                    }
                    else
                    {
                        val.Append(", ");
                    }
                    val.Append(type.FullName);
                }
                val.Append(")");
            }
            return ((object)val).ToString();
        }
    }
}
