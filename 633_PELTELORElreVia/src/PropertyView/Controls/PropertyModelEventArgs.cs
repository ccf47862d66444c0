    /*
     * Carries event data about changed property nodes together with a list of values. It is set
     * once through the constructor and read back through two getters. Both are stored as the
     * references passed in, so later changes by the caller show through.
     */
    namespace PELTELOR.ElreVia.PropertyView.Controls
    {
        using System;
        using System.Collections;

        public class PropertyModelEventArgs : EventArgs
        {
            private IPropertyNode[] _changedNodes;
            private ArrayList _values;

            public PropertyModelEventArgs(IPropertyNode[] changedNodes, ArrayList values)
            {
                _changedNodes = changedNodes;
                _values = values;
            }

            public IPropertyNode[] PropertyNodes
            {
                get
                {
                    return _changedNodes;
                }
            }

            public ArrayList Values
            {
                get
                {
                    return _values;
                }
            }
        }
    }
