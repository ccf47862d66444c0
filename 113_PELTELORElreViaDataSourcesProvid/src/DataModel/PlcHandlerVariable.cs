/*
 * Describes one named PLC variable by its data type and its maximal browse access, which starts as
 * ReadWrite. ImplicitlyAdded reports whether the name is in a static, case-insensitive set that
 * the static constructor fills once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic.DataModel
{
    [DebuggerDisplay("Variable {_name} -> {_type} ")]
    public class PlcHandlerVariable : IVariable
    {
        private readonly String _name;
        private IDataType _type;
        private BrowseAccess _access = BrowseAccess.ReadWrite;

        /// <summary>
        /// Variables that have estaddresses and are not in handler lists
        /// </summary>
        private static Dictionary<String, Object> s_htVariablesToAddImplicitly;

        static PlcHandlerVariable()
        {
            // The comparer ignores case, so a variable named "G_DIALARMSTORAGECOUNTER" also counts
            // as implicitly added.
            s_htVariablesToAddImplicitly = new Dictionary<String, Object>(StringComparer.OrdinalIgnoreCase);

            /* to add it implicitly, here is the line where you have to add the variable */
            s_htVariablesToAddImplicitly.Add("g_diAlarmStateTransitionCounter", null);
            s_htVariablesToAddImplicitly.Add("g_diAlarmStorageCounter", null);
        }

        public PlcHandlerVariable(String name)
        {
            _name = name;
        }

        public String Name
        {
            get { return _name; }
        }

        public IDataType Type
        {
            get { return _type; }
            // The setter rejects null, but _type starts unset, so the getter returns null until a
            // type has been assigned.
            set
            {
                if(value==null)
                    throw new ArgumentNullException("Type");

                _type = value;
            }
        }

        public BrowseAccess MaximalAccess
        {
            get { return _access; }
            set
            {
                _access = value;
            }
        }

        public Boolean ImplicitlyAdded
        {
            // The result comes only from the name given to the constructor, so it never changes
            // for an instance.
            get { return s_htVariablesToAddImplicitly.ContainsKey(_name); }
        }

    }
}
