/*
 * Declares the handler signature for events carrying AddErrorLineEventArgs.
 */
namespace AlleTro.Errortext_Handling
{
    public delegate void AddErrorLineEventHandler(object sender, AddErrorLineEventArgs args);
}
