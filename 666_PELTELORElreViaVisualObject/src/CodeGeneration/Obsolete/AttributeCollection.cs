using System;
using System.Collections.Generic;
using System.Collections;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
    public class AttributeCollection : DictionaryBase
    {
        /// <summary>
        /// Reading a missing name yields null instead of throwing; assigning adds the name or
        /// replaces its value.
        /// </summary>
        public string this [string stAttr]
        {
            get
            {
                return (string)Dictionary[stAttr];
            }
            set
            {
                Dictionary[stAttr] = value;
            }
        }

        /// <summary>
        /// Unlike the indexer's setter, this throws if the name is already present.
        /// </summary>
        public void Add(string stAttr, string stVal)
        {
            Dictionary.Add(stAttr, stVal);
        }

        public bool Contains(string stAttr)
        {
            return Dictionary.Contains(stAttr);
        }

        public void Remove(string stAttr)
        {
            Dictionary.Remove(stAttr);
        }

        /// <summary>
        /// Copies each entry into a new table, so later changes to either table do not affect the
        /// other.
        /// </summary>
        internal AttributeCollection Clone()
        {
            AttributeCollection ac = new AttributeCollection();
            foreach (DictionaryEntry de in this.Dictionary)
            {
                ac.Dictionary.Add(de.Key, de.Value);
            }
            return ac;
        }
    }
}
