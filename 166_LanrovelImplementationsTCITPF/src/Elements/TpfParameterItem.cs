/*
 * Holds one name and value pair with an untyped owner. All three are fixed by the internal
 * constructor.
 */
using System.Globalization;
using Lanrovel.Engineering.TCI.Contracts.Model.TPF;

namespace Lanrovel.Implementations.TCI.TPF.Elements
{
    public class TpfParameterItem : ITpfParameterItem
    {
        internal TpfParameterItem(object owner, string name, string value)
        {
            Owner = owner;
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public string Value { get; private set; }

        public object Owner { get; private set; }

        public override string ToString()
        {
            // A parameter named "P" with value "1" gives the full type name followed by ":P:1".
            return string.Format(CultureInfo.InvariantCulture, "{0}:{1}:{2}", base.ToString(), this.Name, this.Value);
        }
    }
}
