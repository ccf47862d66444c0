/*
 * Pairs an array name with the index for one alarm; the int constructor stores the number's
 * decimal text, while the string constructor keeps an expression such as a start index plus an
 * offset.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    internal class AlarmInfoHelper
    {
        private readonly string _stArrayName;
        private readonly string _stIndex;

        internal AlarmInfoHelper(string stArrayName, int iIndex)
        {
            _stArrayName = stArrayName;
            _stIndex = iIndex.ToString();
        }

        internal AlarmInfoHelper(string stArrayName, string stIndex)
        {
            _stArrayName = stArrayName;
            _stIndex = stIndex;
        }

        internal string ArrayName { get { return this._stArrayName; } }

        internal string Index { get { return this._stIndex; } }
    }
}
