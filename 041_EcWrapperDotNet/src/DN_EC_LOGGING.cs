namespace EcWrapperDotNet
{
    /// <summary>
    /// 디버그 메세지 수신 함수
    /// </summary>
    /// <param name="lpszDbgMsg">tracing message received</param>
    public delegate bool DbgMsgHookCallBack (string lpszDbgMsg);
    /// <summary>
    /// delegate
    /// </summary>
    public delegate void DbgMsgNotification (DN_EC_LOG_TYPE type, DN_EC_LOG_LEVEL severity, string msg);
}
