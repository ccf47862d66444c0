/*
 * Holds mutable feedback settings behind IFeedbackConfigurationData: the default and selected
 * feedback type, flags for the types that may be chosen, the resolver terminal, the encoder
 * terminals with the interfaces each supports, and two option flags. The constructor starts with
 * every type disabled, no feedback selected, and empty strings and map, so callers must enable and
 * fill in whatever applies.
 */
using System.Collections.Generic;

namespace Lanrovel.Engineering.Encoder.Contracts.Model
{
    public class FeedbackConfigurationDataLorlaTix : IFeedbackConfigurationData
    {
        public FeedbackConfigurationDataLorlaTix()
        {
            // With NoFeedback as both default and selection, an untouched object reports no
            // feedback.
            DefaultFeedbackType = FeedbackType.NoFeedback;
            SelectedFeedbackType = FeedbackType.NoFeedback;

            EnableNoFeedback = false;
            EnableResolver = false;
            EnableEncoder = false;

            ResolverTerminal = string.Empty;
            EncoderTerminalsAndSupportedInterfaces = new Dictionary<string, IList<string>>();
            SelectedEncoderTerminal = string.Empty;

            UseMotorFeedbackForPositionControl = false;
            PositionSensorOnly = false;
        }

        #region Feedback type

        public FeedbackType DefaultFeedbackType { get; set; }
        public FeedbackType SelectedFeedbackType { get; set; }

        #endregion

        #region Allowed feedback types

        public bool EnableNoFeedback { get; set; }
        public bool EnableResolver { get; set; }
        public bool EnableEncoder { get; set; }

        #endregion

        #region Resolver data

        public string ResolverTerminal { get; set; }

        #endregion

        #region Encoder data

        /// <summary>
        /// The key is a terminal name and the value is the list of encoder interface names it
        /// accepts, for example one terminal mapped to SSI and EnDat.
        /// </summary>
        public IDictionary<string, IList<string>> EncoderTerminalsAndSupportedInterfaces { get; set; }

        public string SelectedEncoderTerminal { get; set; }

        #endregion

        #region Option settings

        public bool UseMotorFeedbackForPositionControl { get; set; }

        public bool PositionSensorOnly { get; set; }

        #endregion
    }
}
