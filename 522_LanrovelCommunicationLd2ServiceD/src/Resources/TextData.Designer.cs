namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Resources {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Resources.TextData", typeof(TextData).Assembly);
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
        ///   Looks up a localized string similar to The file handle has an unexpected value {0}..
        /// </summary>
        internal static string ErrorEmptyFileHandle {
            get {
                return ResourceManager.GetString("ErrorEmptyFileHandle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You using an internal method that was not meant for users. Developer: Do not call SetId() if you have already taken the IMessageRequest-object from ToArray()..
        /// </summary>
        internal static string ErrorGciInvalidCallToSetId {
            get {
                return ResourceManager.GetString("ErrorGciInvalidCallToSetId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The transport was not initialized with a connection before initialization..
        /// </summary>
        internal static string ErrorGciNoConnectionDuringInitialize {
            get {
                return ResourceManager.GetString("ErrorGciNoConnectionDuringInitialize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The GCI transport was not initialized..
        /// </summary>
        internal static string ErrorGciNotInitialized {
            get {
                return ResourceManager.GetString("ErrorGciNotInitialized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The GCI transport was disposed. No more actions can be performed..
        /// </summary>
        internal static string ErrorGciTransportDisposed {
            get {
                return ResourceManager.GetString("ErrorGciTransportDisposed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The GCI transport was not able to execute the message {0} because the execution seems to be stuck.
        ///
        ///{1}.
        /// </summary>
        internal static string ErrorGciTransportExecutionTimeout {
            get {
                return ResourceManager.GetString("ErrorGciTransportExecutionTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The IMessageResponse {1} for {0} was not created. That means the response is not expected and cannot not processed..
        /// </summary>
        internal static string ErrorGciTransportWaitTimeout {
            get {
                return ResourceManager.GetString("ErrorGciTransportWaitTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The value {0} was expected to be encoded as byte[] but is of type ByteType..
        /// </summary>
        internal static string ErrorGciValueConverterNotAByteArray {
            get {
                return ResourceManager.GetString("ErrorGciValueConverterNotAByteArray", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The value {0} was not a byte but of type {1}..
        /// </summary>
        internal static string ErrorGciValueConverterNotAnUnsignedByte {
            get {
                return ResourceManager.GetString("ErrorGciValueConverterNotAnUnsignedByte", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The value {0} was not a signed byte but of type {1}..
        /// </summary>
        internal static string ErrorGciValueConverterNotASignedByte {
            get {
                return ResourceManager.GetString("ErrorGciValueConverterNotASignedByte", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot get the segment size. Either the processor has not replied or the size was not transmitted correctly..
        /// </summary>
        internal static string ErrorGetSegmentSize {
            get {
                return ResourceManager.GetString("ErrorGetSegmentSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot get the supported services. The server reported the result {0}..
        /// </summary>
        internal static string ErrorGetSupportedServices {
            get {
                return ResourceManager.GetString("ErrorGetSupportedServices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The file handle has an unexpected value {0}..
        /// </summary>
        internal static string ErrorInvalidFileHandle {
            get {
                return ResourceManager.GetString("ErrorInvalidFileHandle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The read response did not arrive within {0}..
        /// </summary>
        internal static string ErrorKeepAliveTimeout {
            get {
                return ResourceManager.GetString("ErrorKeepAliveTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Adding an item was not allowed..
        /// </summary>
        internal static string ErrorNotSupported {
            get {
                return ResourceManager.GetString("ErrorNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error was detected during a file operation: {0} returned with {1}..
        /// </summary>
        internal static string ErrorOnFileOperation {
            get {
                return ResourceManager.GetString("ErrorOnFileOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The driver was not initialized yet..
        /// </summary>
        internal static string ErrorProtocolNotInitialized {
            get {
                return ResourceManager.GetString("ErrorProtocolNotInitialized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot decode the header of the incoming response. The array is not large enough. Required are {0} bytes, the array has a size of {1}..
        /// </summary>
        internal static string ErrorReadBlockResponseNotEnoughBytes {
            get {
                return ResourceManager.GetString("ErrorReadBlockResponseNotEnoughBytes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot get the content because the array is not large enough. There are not enough bytes to extract the desired information. Required bytes: {0} of {1}..
        /// </summary>
        internal static string ErrorReadBlockResponseNotEnoughBytes2 {
            get {
                return ResourceManager.GetString("ErrorReadBlockResponseNotEnoughBytes2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Read response did not arrive (within {0}ms)..
        /// </summary>
        internal static string ErrorReceiveTimeout {
            get {
                return ResourceManager.GetString("ErrorReceiveTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred while reading the {0} response..
        /// </summary>
        internal static string ErrorRoundtrip {
            get {
                return ResourceManager.GetString("ErrorRoundtrip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Another job cannot be scheduled. The queue can hold no more than {0} communication jobs at the same time..
        /// </summary>
        internal static string ErrorRoundtripOverload {
            get {
                return ResourceManager.GetString("ErrorRoundtripOverload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Size of the incoming response is zero bytes. Please check the transmission layer..
        /// </summary>
        internal static string ErrorZeroBytes {
            get {
                return ResourceManager.GetString("ErrorZeroBytes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The queue was enabled..
        /// </summary>
        internal static string GciTransportQueuedEnableQueue {
            get {
                return ResourceManager.GetString("GciTransportQueuedEnableQueue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gci[Blocking]{0}, Queued tasks = {1}/{2}.
        /// </summary>
        internal static string ToStringGciTransportBlocking {
            get {
                return ResourceManager.GetString("ToStringGciTransportBlocking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gci[Queued]{0}, Queued tasks = {1}/{2}.
        /// </summary>
        internal static string ToStringGciTransportQueued {
            get {
                return ResourceManager.GetString("ToStringGciTransportQueued", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to T:{0}, H:{1}, R:{2}, B:{3}, C:{4}, E:{5}, I:{6}.
        /// </summary>
        internal static string ToStringTaskNode {
            get {
                return ResourceManager.GetString("ToStringTaskNode", resourceCulture);
            }
        }
    }
}
