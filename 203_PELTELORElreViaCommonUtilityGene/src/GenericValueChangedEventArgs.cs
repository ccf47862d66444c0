/*
 * Carries the data for a value-change notification: the value object that changed and its previous
 * value as text, both set once in the constructor and exposed read-only. Handlers receive this
 * through the matching delegate.
 */
using PELTELOR.ElreVia.Core.Components;
using System;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
    [ReleasedClass()]
    public class GenericValueChangedEventArgs : EventArgs
    {
        private IGenericValue _value;
        private string _stOldValue;

        public GenericValueChangedEventArgs(IGenericValue value, string stOldValue)
        {
            _value = value;
            // Value holds a reference to the live object, so reading it later gives its current
            // state, while OldValue stays fixed text.
            _stOldValue = stOldValue;
        }

        public IGenericValue Value
        {
            get 
            {
                return _value;
            }
        }

        public string OldValue
        {
            get 
            {
                return _stOldValue;
            }
        }
    }

    [ReleasedDelegate()]
    public delegate void GenericValueChangedEventHandler(object sender, GenericValueChangedEventArgs e);

}
