namespace Lanrovel.Communication.Ld2.Service.Driver.Transport.AdsEtherCat.Resources {
    /// <summary>
    ///   Ein stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder
    // automatisch generiert (über eine Tool wie ResGen oder Visual Studio).
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen dann ResGen
    // mit der Option /str erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class TextData {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal TextData() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Lanrovel.Communication.Ld2.Service.Driver.Transport.AdsEtherCat.Resources.TextData", typeof(TextData).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [AdsClientDisconnected] ähnelt.
        /// </summary>
        internal static string AdsClientDisconnected {
            get {
                return ResourceManager.GetString("AdsClientDisconnected", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [AdsClientDisconnectedFailed] ähnelt.
        /// </summary>
        internal static string AdsClientDisconnectedFailed {
            get {
                return ResourceManager.GetString("AdsClientDisconnectedFailed", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [AlreadyConnected] ähnelt.
        /// </summary>
        internal static string AlreadyConnected {
            get {
                return ResourceManager.GetString("AlreadyConnected", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [AlreadyPresent] ähnelt.
        /// </summary>
        internal static string AlreadyPresent {
            get {
                return ResourceManager.GetString("AlreadyPresent", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [AmsTcpIpRouterIsNull] ähnelt.
        /// </summary>
        internal static string AmsTcpIpRouterIsNull {
            get {
                return ResourceManager.GetString("AmsTcpIpRouterIsNull", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [ClientConnectionChanged] ähnelt.
        /// </summary>
        internal static string ClientConnectionChanged {
            get {
                return ResourceManager.GetString("ClientConnectionChanged", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [ConnectClientCalled] ähnelt.
        /// </summary>
        internal static string ConnectClientCalled {
            get {
                return ResourceManager.GetString("ConnectClientCalled", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [ConnectedToAdsClient] ähnelt.
        /// </summary>
        internal static string ConnectedToAdsClient {
            get {
                return ResourceManager.GetString("ConnectedToAdsClient", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [ConnectionStateChanged] ähnelt.
        /// </summary>
        internal static string ConnectionStateChanged {
            get {
                return ResourceManager.GetString("ConnectionStateChanged", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [Disconnect] ähnelt.
        /// </summary>
        internal static string Disconnect {
            get {
                return ResourceManager.GetString("Disconnect", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [ErrorOccuredWhileReadParameterTransmit] ähnelt.
        /// </summary>
        internal static string ErrorOccuredWhileReadParameterTransmit {
            get {
                return ResourceManager.GetString("ErrorOccuredWhileReadParameterTransmit", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [ErrorOccuredWhileWriteParameterTransmit] ähnelt.
        /// </summary>
        internal static string ErrorOccuredWhileWriteParameterTransmit {
            get {
                return ResourceManager.GetString("ErrorOccuredWhileWriteParameterTransmit", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [ErrorWhileReadFrameAsync] ähnelt.
        /// </summary>
        internal static string ErrorWhileReadFrameAsync {
            get {
                return ResourceManager.GetString("ErrorWhileReadFrameAsync", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [ErrorWhileReading] ähnelt.
        /// </summary>
        internal static string ErrorWhileReading {
            get {
                return ResourceManager.GetString("ErrorWhileReading", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [ErrorWhileReceving] ähnelt.
        /// </summary>
        internal static string ErrorWhileReceving {
            get {
                return ResourceManager.GetString("ErrorWhileReceving", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [ErrorWhileTransmit] ähnelt.
        /// </summary>
        internal static string ErrorWhileTransmit {
            get {
                return ResourceManager.GetString("ErrorWhileTransmit", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [ErrorWhileWriteFrameAsync] ähnelt.
        /// </summary>
        internal static string ErrorWhileWriteFrameAsync {
            get {
                return ResourceManager.GetString("ErrorWhileWriteFrameAsync", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [ErrorWhileWriting] ähnelt.
        /// </summary>
        internal static string ErrorWhileWriting {
            get {
                return ResourceManager.GetString("ErrorWhileWriting", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [ExceptionOccured] ähnelt.
        /// </summary>
        internal static string ExceptionOccured {
            get {
                return ResourceManager.GetString("ExceptionOccured", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [InvalidOperation] ähnelt.
        /// </summary>
        internal static string InvalidOperation {
            get {
                return ResourceManager.GetString("InvalidOperation", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [LogConnect] ähnelt.
        /// </summary>
        internal static string LogConnect {
            get {
                return ResourceManager.GetString("LogConnect", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [LogDisconnect] ähnelt.
        /// </summary>
        internal static string LogDisconnect {
            get {
                return ResourceManager.GetString("LogDisconnect", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [LogDisposing] ähnelt.
        /// </summary>
        internal static string LogDisposing {
            get {
                return ResourceManager.GetString("LogDisposing", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [LogInstanceCreated] ähnelt.
        /// </summary>
        internal static string LogInstanceCreated {
            get {
                return ResourceManager.GetString("LogInstanceCreated", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [LogReceiveTimeout] ähnelt.
        /// </summary>
        internal static string LogReceiveTimeout {
            get {
                return ResourceManager.GetString("LogReceiveTimeout", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [LogSendTimeout] ähnelt.
        /// </summary>
        internal static string LogSendTimeout {
            get {
                return ResourceManager.GetString("LogSendTimeout", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [OnRouteStartedCallBackFinished] ähnelt.
        /// </summary>
        internal static string OnRouteStartedCallBackFinished {
            get {
                return ResourceManager.GetString("OnRouteStartedCallBackFinished", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [OnRouteStartedCallBackStarted] ähnelt.
        /// </summary>
        internal static string OnRouteStartedCallBackStarted {
            get {
                return ResourceManager.GetString("OnRouteStartedCallBackStarted", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [PortCheck] ähnelt.
        /// </summary>
        internal static string PortCheck {
            get {
                return ResourceManager.GetString("PortCheck", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [ReadParameterAsyncInvoke] ähnelt.
        /// </summary>
        internal static string ReadParameterAsyncInvoke {
            get {
                return ResourceManager.GetString("ReadParameterAsyncInvoke", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [ReadParameterAsyncReadResult] ähnelt.
        /// </summary>
        internal static string ReadParameterAsyncReadResult {
            get {
                return ResourceManager.GetString("ReadParameterAsyncReadResult", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [RemoveRouteIsInvoke] ähnelt.
        /// </summary>
        internal static string RemoveRouteIsInvoke {
            get {
                return ResourceManager.GetString("RemoveRouteIsInvoke", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [RouteAdded] ähnelt.
        /// </summary>
        internal static string RouteAdded {
            get {
                return ResourceManager.GetString("RouteAdded", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [RouteNotPresent] ähnelt.
        /// </summary>
        internal static string RouteNotPresent {
            get {
                return ResourceManager.GetString("RouteNotPresent", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [RouterConnectionChanged] ähnelt.
        /// </summary>
        internal static string RouterConnectionChanged {
            get {
                return ResourceManager.GetString("RouterConnectionChanged", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [RouteRemoved] ähnelt.
        /// </summary>
        internal static string RouteRemoved {
            get {
                return ResourceManager.GetString("RouteRemoved", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [RouterRunning] ähnelt.
        /// </summary>
        internal static string RouterRunning {
            get {
                return ResourceManager.GetString("RouterRunning", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [RouterStarted] ähnelt.
        /// </summary>
        internal static string RouterStarted {
            get {
                return ResourceManager.GetString("RouterStarted", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [RouterStateChanged] ähnelt.
        /// </summary>
        internal static string RouterStateChanged {
            get {
                return ResourceManager.GetString("RouterStateChanged", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [RouterStatusChanged] ähnelt.
        /// </summary>
        internal static string RouterStatusChanged {
            get {
                return ResourceManager.GetString("RouterStatusChanged", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [RouterStopped] ähnelt.
        /// </summary>
        internal static string RouterStopped {
            get {
                return ResourceManager.GetString("RouterStopped", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [RunBuilderHost] ähnelt.
        /// </summary>
        internal static string RunBuilderHost {
            get {
                return ResourceManager.GetString("RunBuilderHost", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [StartRouteListening] ähnelt.
        /// </summary>
        internal static string StartRouteListening {
            get {
                return ResourceManager.GetString("StartRouteListening", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [StartRouteListeningFinished] ähnelt.
        /// </summary>
        internal static string StartRouteListeningFinished {
            get {
                return ResourceManager.GetString("StartRouteListeningFinished", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [TwincatNotInstalledStartCustomRouter] ähnelt.
        /// </summary>
        internal static string TwincatNotInstalledStartCustomRouter {
            get {
                return ResourceManager.GetString("TwincatNotInstalledStartCustomRouter", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [WorkerNull] ähnelt.
        /// </summary>
        internal static string WorkerNull {
            get {
                return ResourceManager.GetString("WorkerNull", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [WorkerNullCheck] ähnelt.
        /// </summary>
        internal static string WorkerNullCheck {
            get {
                return ResourceManager.GetString("WorkerNullCheck", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [WriteParameterAsyncInvoke] ähnelt.
        /// </summary>
        internal static string WriteParameterAsyncInvoke {
            get {
                return ResourceManager.GetString("WriteParameterAsyncInvoke", resourceCulture);
            }
        }
    }
}
