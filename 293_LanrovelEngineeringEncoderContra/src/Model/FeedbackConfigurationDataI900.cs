using System.Collections.Generic;

namespace Lanrovel.Engineering.Encoder.Contracts.Model
{
    /// <summary>
    /// Feedback settings for one drive family: the role of the feedback and which encoder interface
    /// names are allowed or excluded.
    /// </summary>
    public class FeedbackConfigurationDataI900 : IFeedbackConfigurationData
    {
        public enum FeedbackRole 
        {
            Motor,
            Application,
            /// <summary>The drive commissioning data import's name for the motor feedback, which gives the actual position.</summary>
            ActualPosition = Motor,
            // The I900 encoder commissioning's (327) name.
            MotorFeedback = Motor,
        }

        /// <summary>
        /// Both lists are stored as passed, without copying or null checks, so later changes by the
        /// caller show through.
        /// </summary>
        public FeedbackConfigurationDataI900(FeedbackRole role, IList<string> encoderInterfaceWhiteList, IList<string> encoderInterfaceBlackList)
        {
            Role = role;
            EncoderInterfaceBlackList = encoderInterfaceBlackList;
            EncoderInterfaceWhiteList = encoderInterfaceWhiteList;
        }

        public FeedbackRole Role { get; }
        public IList<string> EncoderInterfaceBlackList { get; }
        public IList<string> EncoderInterfaceWhiteList { get; } 
    }
}
