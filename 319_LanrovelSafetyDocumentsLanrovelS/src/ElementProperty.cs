/*
 * Immutable name/value pair used to pass attributes into element constructors and to read them
 * back out through Properties.
 */
namespace Lanrovel.Safety.Documents.LanrovelSafetyDocument
{
    public class ElementProperty
    {
        public ElementProperty(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public string Value { get; private set; }
    }
}
