/*
 * Lists the three feedback kinds: none, resolver or encoder.
 */
namespace Lanrovel.Engineering.Encoder.Contracts.Model
{
    public enum FeedbackType
    {
        NoFeedback,
        Resolver,
        Encoder
    }
}
