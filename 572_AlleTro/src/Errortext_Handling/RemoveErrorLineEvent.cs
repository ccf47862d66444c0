/*
 * Declares the handler signature for events carrying RemoveErrorLineEventArgs.
 */
namespace AlleTro.Errortext_Handling
{
    public delegate void RemoveErrorLineEventHandler(object sender, RemoveErrorLineEventArgs args);
}
