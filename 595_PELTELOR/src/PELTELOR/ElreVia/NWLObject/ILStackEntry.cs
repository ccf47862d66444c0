/*
 * Holds an immutable snapshot of five values: the current line, the last infix operator and its
 * position, the last assignment text and a negation flag. The values are set once through the
 * constructor and exposed only through read-only properties, so an entry cannot change after it is
 * created.
 */
namespace PELTELOR.ElreVia.NWLObject
{
    public class ILStackEntry
    {
        private string _stCurrentLine;
        private string _stLastInFixOperator;
        private string _stLastOperatorPosition;
        private string _stLastAssign;
        private bool _bNegation;

        /// <summary>
        /// Stores every argument as given, with no null checks. Note that stPosition is the
        /// argument that becomes LastOperatorPosition.
        /// </summary>
        public ILStackEntry(string stCurrentLine, string stLastInFixOperator, string stPosition, string stLastAssign, bool bNegation)
        {
            this._stCurrentLine = stCurrentLine;
            this._stLastInFixOperator = stLastInFixOperator;
            this._stLastOperatorPosition = stPosition;
            this._stLastAssign = stLastAssign;
            this._bNegation = bNegation;
        }

        public string CurrentLine
        {
            get
            {
                return this._stCurrentLine;
            }
        }

        public string LastInFixOperator
        {
            get
            {
                return this._stLastInFixOperator;
            }
        }

        public string LastOperatorPosition
        {
            get
            {
                return this._stLastOperatorPosition;
            }
        }

        public string LastAssign
        {
            get
            {
                return this._stLastAssign;
            }
        }

        public bool Negation
        {
            get
            {
                return this._bNegation;
            }
        }
    }
}
