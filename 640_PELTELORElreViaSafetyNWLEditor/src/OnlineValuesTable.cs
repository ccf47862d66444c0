using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    /// <summary>
    /// Memo of the intermediate results of calculated blocks for one evaluation pass, keyed by item
    /// id. Clear has to run before each new pass; entries are only added, never updated.
    /// </summary>
    public class OnlineValuesTable
    {
        //Liste der Werte, vom letzten auswerten
        private LDictionary<long, uint?>                        _values         = null;                                          
        //Liste der Validities, vom letzten auswerten
        private LDictionary<long, bool>                         _valids         = null;    
        private LDictionary<long, FlowControlState>             _flowStates     = null; 


        public OnlineValuesTable()
        {
            _values         = new LDictionary<long,uint?>();
            _valids         = new LDictionary<long,bool>();
            _flowStates     = new LDictionary<long,FlowControlState>();
        }


        /// <summary>
        /// setzt den gesamten Table zurück
        /// </summary>
        public void Clear()
        {
            _values.Clear();
            _valids.Clear();
            _flowStates.Clear();
        }

        /// <summary>
        /// fügt einen Zwischenwert im OnlineValuesTable hinzu
        /// </summary>
        public void AddValue(long lKey, uint? value)
        {
            // Id -1 marks an item without an id and is never stored.
            if(lKey != -1)
                _values.Add(lKey, value);
        }

        /// <summary>
        /// fügt eine Zwischenvalidity im OnlineValuesTable hinzu
        /// </summary>
        public void AddValid(long lKey, bool bValid)
        {
            if(lKey != -1)
                _valids.Add(lKey, bValid);
        }

        /// <summary>
        /// fügt einen Zwischen-FlowState im OnlineValuesTable hinzu
        /// </summary>
        public void AddFlowState(long lKey, FlowControlState state)
        {
            if(lKey != -1)
                _flowStates.Add(lKey, state);
        }

        /// <summary>
        /// gibt aus Performancegründen an ob der Wert schon existiert
        /// </summary>
        public bool ValueExists(long lId)
        {
             return (_values.ContainsKey((lId)));
        }

         /// <summary>
        /// gibt aus Performancegründen an ob der valid schon existiert
        /// </summary>
        public bool ValidExists(long lId)
        {
            return (_valids.ContainsKey((lId)));
        }

        public bool FlowStateExists(long lId)
        {
            return (_flowStates.ContainsKey((lId)));
        }


        /// <summary>
        /// gibt einen Wert zurück
        /// </summary>
        public uint? GetValue(long lId)
        {
            // Returns null both for a missing id and for a stored null; ValueExists tells the two
            // apart.
            uint? value;
            if (_values.TryGetValue(lId, out value))
                return value;
            
            return null;
        }

        public bool GetValid(long lId)
        {
            bool valid;
            if (_valids.TryGetValue(lId, out valid))
                return valid;

            // A missing id reads as invalid.
            return false;
        }

        public FlowControlState? GetFlowControlState(long lId)
        {
            FlowControlState state;
            if(_flowStates.TryGetValue(lId, out state))
                return state;

            return null;
        }
    }
}
