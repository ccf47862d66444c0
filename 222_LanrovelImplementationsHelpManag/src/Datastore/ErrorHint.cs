/*
 * Holds one error hint: an error number with its cause, remedies and response text, read from the
 * hints XML as list items.
 */
namespace Lanrovel.Implementations.HelpManager.ErrorHints.Datastore
{
    using Lanrovel.Engineering.HelpManager.Contracts.Services.ErrorHints;

    public class ErrorHint : IErrorHint
    {
        public int ErrorNumber { get; set; }

        public string Cause { get; set; }

        public string Remedies { get; set; }

        public string Response { get; set; }
    }
}
