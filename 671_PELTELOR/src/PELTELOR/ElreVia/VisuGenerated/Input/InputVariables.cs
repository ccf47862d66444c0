/*
 * Keeps track of online variable references and online expressions, keyed by their creation
 * arguments, together with the visual elements that use each key and any error messages recorded
 * per element. The internal Add overloads and AddError fill four dictionaries, and the
 * IInputVariables2 lookups read them back by creation arguments. DetermineBadOnlineVarRefs turns
 * failed monitoring states and recorded messages into element/error-code pairs. Suspend and Resume
 * pick the refs and expressions used by any element of a given visualisation and toggle their
 * monitoring. Both Add overloads append to the same element list per key, so a key registered as
 * both a ref and an expression has one combined list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.VisuGenerated.Visualisation;

namespace PELTELOR.ElreVia.VisuGenerated.Input
{
    internal sealed class InputVariables : IInputVariables2
    {
        #region Construction

        internal InputVariables()
        {
            _mapOnlineVarRefs = new Dictionary<IOnlineVarRefCreateArguments, IOnlineVarRef>();
            _mapOnlineExpressions = new Dictionary<IOnlineVarRefCreateArguments, IOnlineExpression>();

            _mapVisualElementsIEC = new Dictionary<IOnlineVarRefCreateArguments, List<IVisualElementIEC>>();
            _mapVisualElementsIECToErrorMsgs = new Dictionary<IVisualElementIEC, List<string>>();
        }

        #endregion

        #region Registration

        /// <summary>
        /// The first online var registered for a key is kept and later ones for the same key are
        /// dropped, but the element is appended every time. Adding the same element twice therefore
        /// lists it twice, and it is then reported twice for one failing key.
        /// </summary>
        internal void Add(IOnlineVarRefCreateArguments variable, IOnlineVarRef onlineVar, IVisualElementIEC visualElementIEC)
        {
            if (!_mapOnlineVarRefs.ContainsKey(variable))
            {
                _mapOnlineVarRefs.Add(variable, onlineVar);
            }

            List<IVisualElementIEC> lstVisualElements;

            if (!_mapVisualElementsIEC.TryGetValue(variable, out lstVisualElements))
            {
                lstVisualElements = new List<IVisualElementIEC>();
                _mapVisualElementsIEC.Add(variable, lstVisualElements);
            }

            lstVisualElements.Add(visualElementIEC);
        }

        /// <summary>
        /// Mirrors the var-ref overload. It appends to the same per-key element list, so elements
        /// registered through either overload are counted for both maps under that key.
        /// </summary>
        internal void Add(IOnlineVarRefCreateArguments variable, IOnlineExpression onlineExpression, IVisualElementIEC visualElementIEC)
        {
            if (!_mapOnlineExpressions.ContainsKey(variable))
            {
                _mapOnlineExpressions.Add(variable, onlineExpression);
            }

            List<IVisualElementIEC> lstVisualElements;

            if (!_mapVisualElementsIEC.TryGetValue(variable, out lstVisualElements))
            {
                lstVisualElements = new List<IVisualElementIEC>();
                _mapVisualElementsIEC.Add(variable, lstVisualElements);
            }

            lstVisualElements.Add(visualElementIEC);
        }

        /// <summary>
        /// A null element throws, while a null message is silently ignored, so an element only gets
        /// a list once it has a real message. Messages pile up in call order, and
        /// DetermineBadOnlineVarRefs reports only the first one.
        /// </summary>
        internal void AddError(IVisualElementIEC visualElementIEC, string stErrorMsg)
        {
            if (visualElementIEC == null)
            {
                throw new ArgumentNullException(nameof(visualElementIEC));
            }

            if (stErrorMsg == null)
            {
                return;
            }

            List<string> lstErrorMsgs;

            if (!_mapVisualElementsIECToErrorMsgs.TryGetValue(visualElementIEC, out lstErrorMsgs))
            {
                lstErrorMsgs = new List<string>();
                _mapVisualElementsIECToErrorMsgs.Add(visualElementIEC, lstErrorMsgs);
            }
            
            lstErrorMsgs.Add(stErrorMsg);
        }

        #endregion

        #region IInputVariables

        /// <summary>
        /// All three string-keyed members throw InvalidOperationException; lookups have to use the
        /// IOnlineVarRefCreateArguments overloads further down.
        /// </summary>
        public bool ContainsVariable(string stVariable)
        {
            throw new InvalidOperationException("Method ContainsVariable(string) is no longer supported");
        }

        public IOnlineVarRef GetOnlineVarRef(string stVariable)
        {
            throw new InvalidOperationException("Method GetOnlineVarRef(string) is no longer supported");
        }

        public IOnlineExpression GetOnlineExpression(string stVariable)
        {
            throw new InvalidOperationException("Method GetOnlineVarRef(string) is no longer supported");
        }

        #endregion

        #region Internal functionality

        /// <summary>
        /// Returns a fresh array copy of the element list, or null rather than an empty array when
        /// the key was never registered.
        /// </summary>
        internal IVisualElementIEC[] GetIVisualElementsIEC(IOnlineVarRefCreateArguments variable)
        {
            IVisualElementIEC[] ret = null;

            if (_mapVisualElementsIEC.ContainsKey(variable))
            {
                ret = _mapVisualElementsIEC[variable].ToArray();
            }

            return ret;
        }

        /// <summary>
        /// This is the dictionary's live value view, not a snapshot, so it shows later Add calls,
        /// and enumerating it while an Add changes the map throws.
        /// </summary>
        public ICollection<IOnlineVarRef> OnlineVarRefs
        {
            get { return _mapOnlineVarRefs.Values; }
        }

        public ICollection<IOnlineExpression> OnlineExpressions
        {
            get { return _mapOnlineExpressions.Values; }
        }

        /// <summary>
        /// NestedAccessError is treated as success and never reported here. Any other non-success
        /// state is mapped to one monitoring error code, which is added once for each element under
        /// that key. The indexer cannot miss, because every Add also creates the element list for
        /// its key.
        /// </summary>
        private void RetrieveOnlineVarRefsErrors(List<KeyValuePair<IVisualElementIEC, long>> ret)
        {
            foreach (var variable in _mapOnlineVarRefs)
            {
                var err = variable.Value.State;

                if (err == VarRefState.NestedAccessError)
                {
                    err = VarRefState.Success;
                }

                if (err != VarRefState.Success)
                {
                    long errorCode = ElementErrorCodes.GetMonitoringErrorCode(err);

                    foreach (var visualElement in _mapVisualElementsIEC[variable.Key])
                    {
                        ret.Add(new KeyValuePair<IVisualElementIEC, long>(visualElement, errorCode));
                    }
                }
            }
        }

        /// <summary>
        /// Same as RetrieveOnlineVarRefsErrors, except that NestedAccessError is reported here like
        /// any other failure.
        /// </summary>
        private void RetrieveOnlineExpressionErrors(List<KeyValuePair<IVisualElementIEC, long>> ret)
        {
            foreach (var variable in _mapOnlineExpressions)
            {
                var err = variable.Value.State;

                if (err != VarRefState.Success)
                {
                    long errorCode = ElementErrorCodes.GetMonitoringErrorCode(err);

                    foreach (var visualElement in _mapVisualElementsIEC[variable.Key])
                    {
                        ret.Add(new KeyValuePair<IVisualElementIEC, long>(visualElement, errorCode));
                    }
                }
            }
        }

        /// <summary>
        /// Entries come in a fixed order: var-ref failures, then expression failures, then one
        /// entry per element that has messages. The same element can appear several times. For
        /// example, an element under one failing ref, one failing expression and with two AddError
        /// messages yields three entries, the last one built from its first message only.
        /// </summary>
        internal ICollection<KeyValuePair<IVisualElementIEC, long>> DetermineBadOnlineVarRefs(IElementErrorHandling errorHandling)
        {
            if (errorHandling == null)
            {
                throw new ArgumentNullException(nameof(errorHandling));
            }
            var ret = new List<KeyValuePair<IVisualElementIEC, long>>();
            RetrieveOnlineVarRefsErrors(ret);
            RetrieveOnlineExpressionErrors(ret);

            foreach (var visualElementErrrors in _mapVisualElementsIECToErrorMsgs)
            {
                // AddError creates a list only when it is about to add a message, so every list
                // here holds at least one message.
                Debug.Assert(visualElementErrrors.Value.Count > 0);
                string err = visualElementErrrors.Value[0];

                // The code comes from errorHandling registering the message text, unlike the
                // state-based codes from ElementErrorCodes above.
                long errorCode = errorHandling.RegisterErrorMessage(err);

                ret.Add(new KeyValuePair<IVisualElementIEC, long>(visualElementErrrors.Key, errorCode));
            }
            return ret;
        }

        /// <summary>
        /// The argument is cast to the concrete VisualizationData, so any other IVisualizationData
        /// implementation throws InvalidCastException. A ref is added at most once, as soon as any
        /// of its elements belongs to the visualisation. For example, with elements [A in V1, B in
        /// V2] and visualisation V2, index 0 misses, index 1 matches, and the loop stops.
        /// </summary>
        private List<IOnlineVarRef> DetermineOnlineVarRefs(IVisualisationIEC visualisation, IVisualizationData visualizationData)
        {
            var data = (VisualizationData)visualizationData;
            var ret = new List<IOnlineVarRef>();

            foreach (var variable in _mapOnlineVarRefs)
            {
                if (_mapVisualElementsIEC.ContainsKey(variable.Key))
                {
                    var visualElements = _mapVisualElementsIEC[variable.Key];

                    bool bFound = false;

                    if (visualElements != null && 0 < visualElements.Count)
                    {
                        int index = 0;

                        while (!bFound && index < visualElements.Count)
                        {
                            if (visualisation.Equals(data.GetVisualization(visualElements[index])))
                            {
                                bFound = true;

                                ret.Add(variable.Value);
                            }
                            else
                            {
                                ++index;
                            }
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Same selection as DetermineOnlineVarRefs, applied to the expression map.
        /// </summary>
        private List<IOnlineExpression> DetermineOnlineExpressions(IVisualisationIEC visualisation, IVisualizationData visualizationData)
        {
            var data = (VisualizationData)visualizationData;
            var ret = new List<IOnlineExpression>();

            foreach (var variable in _mapOnlineExpressions)
            {
                if (_mapVisualElementsIEC.ContainsKey(variable.Key))
                {
                    var visualElements = _mapVisualElementsIEC[variable.Key];

                    bool bFound = false;

                    if (visualElements != null && 0 < visualElements.Count)
                    {
                        int index = 0;

                        while (!bFound && index < visualElements.Count)
                        {
                            if (visualisation.Equals(data.GetVisualization(visualElements[index])))
                            {
                                bFound = true;

                                ret.Add(variable.Value);
                            }
                            else
                            {
                                ++index;
                            }
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Both lists are built before any monitoring call is made. A ref shared with elements of
        /// other visualisations is suspended as well, because one matching element is enough to
        /// select it.
        /// </summary>
        internal void Suspend(IVisualisationIEC visualisation, IVisualizationData visualizationData)
        {
            List<IOnlineVarRef> lstOnlineVarRefs = DetermineOnlineVarRefs(visualisation, visualizationData);
            List<IOnlineExpression> lstOnlineExpressions = DetermineOnlineExpressions(visualisation, visualizationData);

            foreach (var variable in lstOnlineVarRefs)
            {
                variable.SuspendMonitoring();
            }

            foreach (var expression in lstOnlineExpressions)
            {
                expression.SuspendMonitoring();
            }
        }

        /// <summary>
        /// Uses the same selection as Suspend, so calling it with the same visualisation resumes
        /// exactly what Suspend stopped, provided no Add happened in between.
        /// </summary>
        internal void Resume(IVisualisationIEC visualisation, IVisualizationData visualizationData)
        {
            List<IOnlineVarRef> lstOnlineVarRefs = DetermineOnlineVarRefs(visualisation, visualizationData);
            List<IOnlineExpression> lstOnlineExpressions = DetermineOnlineExpressions(visualisation, visualizationData);

            foreach (var variable in lstOnlineVarRefs)
            {
                variable.ResumeMonitoring();
            }

            foreach (var expression in lstOnlineExpressions)
            {
                expression.ResumeMonitoring();
            }
        }

        #endregion

        #region IInputVariables2

        /// <summary>
        /// True when the key was registered through either Add overload.
        /// </summary>
        public bool ContainsVariable(IOnlineVarRefCreateArguments variable)
        {
            return _mapOnlineVarRefs.ContainsKey(variable) || _mapOnlineExpressions.ContainsKey(variable);
        }

        /// <summary>
        /// Returns null when the key is absent or was only registered as an expression.
        /// </summary>
        public IOnlineVarRef GetOnlineVarRef(IOnlineVarRefCreateArguments variable)
        {
            IOnlineVarRef ret = null;

            if (_mapOnlineVarRefs.ContainsKey(variable))
            {
                ret = _mapOnlineVarRefs[variable];
            }

            return ret;
        }

        /// <summary>
        /// Returns null when the key is absent or was only registered as a var ref.
        /// </summary>
        public IOnlineExpression GetOnlineExpression(IOnlineVarRefCreateArguments variable)
        {
            IOnlineExpression ret = null;

            if (_mapOnlineExpressions.ContainsKey(variable))
            {
                ret = _mapOnlineExpressions[variable];
            }

            return ret;
        }

        #endregion

        #region Private data members

        /// <summary>
        /// Holds one ref per key, the first one registered.
        /// </summary>
        private Dictionary<IOnlineVarRefCreateArguments, IOnlineVarRef> _mapOnlineVarRefs;
        private Dictionary<IOnlineVarRefCreateArguments, IOnlineExpression> _mapOnlineExpressions;

        /// <summary>
        /// Shared by both Add overloads, so every key in either map above also has a non-empty list
        /// here.
        /// </summary>
        private Dictionary<IOnlineVarRefCreateArguments, List<IVisualElementIEC>> _mapVisualElementsIEC;
        /// <summary>
        /// Holds only elements that have at least one non-null message.
        /// </summary>
        private Dictionary<IVisualElementIEC, List<string>> _mapVisualElementsIECToErrorMsgs;

        #endregion
    }
}
