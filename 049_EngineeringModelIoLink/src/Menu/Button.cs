/*
 * Pairs a parameter value with a description and the message shown when its action starts; Name is
 * read from Value, so reading it throws when Value is null.
 */
namespace Engineering.Model.IoLink.Menu
{
    public class Button
    {
        public Button(IoLinkParameterValue value, string description, string actionStartedMessage)
        {
            Value = value;
            Description = description;
            ActionStartedMessage = actionStartedMessage;
        }

        public IoLinkParameterValue Value { get; }

        public string Name => Value.Name;

        public string Description { get; }
        
        public string ActionStartedMessage { get; }
    }
}
