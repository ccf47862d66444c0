/*
 * Holds a parameter set's sequence number, number and name for display in a list.
 */
namespace Lanrovel.PlcDesigner.Parameter.Contracts
{
    public class SelectableParSetData
    {
        public SelectableParSetData(int sequenceNumber, int number, string name)
        {
            SequenceNumber = sequenceNumber;
            Number = number;
            Name = name;
        }

        /// <summary>
        /// The setter is internal, so only code in this assembly can change it.
        /// </summary>
        public int SequenceNumber { get; internal set; }
        public int Number { get; set; }
        public string Name { get; set; }

        public override string ToString()
        {
            // Shows the number and name, e.g. 3 and "Base" become "3: Base".
            return string.Format("{0}: {1}", Number, Name);
        }
    }
}
