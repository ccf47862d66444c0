/*
 * Makes HashValueList lookups ignore case by lowering each name with the invariant culture before
 * it reaches the base class's Add, Contains and indexer. Names that differ only in case therefore
 * refer to the same entry.
 */
using System;
using System.Globalization;
using Lanrovel.Engineering.PackageDictionaries.Dictionary;

namespace Lanrovel.Implementations.Packages.Model
{
    internal class HashValueListCaseInvariant : HashValueList
    {

        #region Method Overrides

        public override void Add(string name, HashValue value)
        {
            // Add lowers the name before storing it, so a name kept in the base list is already
            // lowercase when Contains or the indexer lowers a lookup key.
            base.Add(name.ToLower(CultureInfo.InvariantCulture), value);
        }

        public override bool Contains(string name)
        {
            if (name == null) 
            {
                throw new ArgumentNullException(nameof(name));
            }

            return base.Contains(name.ToLower(CultureInfo.InvariantCulture));
        }

        #endregion

        #region Properties Overrides

        public override HashValue this[string name]
        {
            get
            {
                if (name == null)
                {
                    throw new ArgumentNullException(nameof(name));
                }

                return base[name.ToLower(CultureInfo.InvariantCulture)];
            }
            set
            {
                if (name == null)
                {
                    throw new ArgumentNullException(nameof(name));
                }

                // Setting a value under a mixed-case name writes to the same lowercase entry that
                // Add created.
                base[name.ToLower(CultureInfo.InvariantCulture)] = value;
            }
        }


        #endregion
    }
}
