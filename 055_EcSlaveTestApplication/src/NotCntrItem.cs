namespace EcSlaveTestApplication_Tools
{
    /// <summary>
    /// An entry of the notification counter list that the form binds to notCntrItemBindingSource.
    /// </summary>
    public class NotCntrItem
    {
    }
}
