namespace Engineering.Model.IoLink.ResultsAndErrors {
    using System.Diagnostics;
    using System.Reflection;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [DebuggerNonUserCode()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Engineering.Model.IoLink.ResultsAndErrors.Resource", typeof(Resource).GetTypeInfo().Assembly);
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
        
        internal static string InternalError {
            get {
                return ResourceManager.GetString("InternalError", resourceCulture);
            }
        }
        
        internal static string ParReadError_ExtractingResultValueFailed {
            get {
                return ResourceManager.GetString("ParReadError_ExtractingResultValueFailed", resourceCulture);
            }
        }
        
        internal static string ParReadError_ReadingValueFromSmiResultFailed {
            get {
                return ResourceManager.GetString("ParReadError_ReadingValueFromSmiResultFailed", resourceCulture);
            }
        }
        
        internal static string ParReadError_ReadResultIsInvalid {
            get {
                return ResourceManager.GetString("ParReadError_ReadResultIsInvalid", resourceCulture);
            }
        }
        
        internal static string ParReadError_ReadResultIsInvalid_WithValue {
            get {
                return ResourceManager.GetString("ParReadError_ReadResultIsInvalid_WithValue", resourceCulture);
            }
        }
        
        internal static string ParReadError_SmiAccessReadFailed {
            get {
                return ResourceManager.GetString("ParReadError_SmiAccessReadFailed", resourceCulture);
            }
        }
        
        internal static string ParWriteError_BuildBitArrayToWriteFailed {
            get {
                return ResourceManager.GetString("ParWriteError_BuildBitArrayToWriteFailed", resourceCulture);
            }
        }
        
        internal static string ParWriteError_FillByteArrayToWriteFailed {
            get {
                return ResourceManager.GetString("ParWriteError_FillByteArrayToWriteFailed", resourceCulture);
            }
        }
        
        internal static string ParWriteError_GetBitArrayToWriteFailed {
            get {
                return ResourceManager.GetString("ParWriteError_GetBitArrayToWriteFailed", resourceCulture);
            }
        }
        
        internal static string ParWriteError_PrecedingReadFailed {
            get {
                return ResourceManager.GetString("ParWriteError_PrecedingReadFailed", resourceCulture);
            }
        }
        
        internal static string ParWriteError_SmiAccessWriteFailed {
            get {
                return ResourceManager.GetString("ParWriteError_SmiAccessWriteFailed", resourceCulture);
            }
        }
        
        internal static string SmiAccessError_CreatingRequestFrameFailed {
            get {
                return ResourceManager.GetString("SmiAccessError_CreatingRequestFrameFailed", resourceCulture);
            }
        }
        
        internal static string SmiAccessError_CreatingRequestSmiAccessValueFailed {
            get {
                return ResourceManager.GetString("SmiAccessError_CreatingRequestSmiAccessValueFailed", resourceCulture);
            }
        }
        
        internal static string SmiAccessError_NegativeResponseFrameReceived {
            get {
                return ResourceManager.GetString("SmiAccessError_NegativeResponseFrameReceived", resourceCulture);
            }
        }
        
        internal static string SmiAccessError_ReadingResponseSmiAccessValueFailed {
            get {
                return ResourceManager.GetString("SmiAccessError_ReadingResponseSmiAccessValueFailed", resourceCulture);
            }
        }
        
        internal static string SmiAccessError_TimeoutWhileWaitingForValidResponse {
            get {
                return ResourceManager.GetString("SmiAccessError_TimeoutWhileWaitingForValidResponse", resourceCulture);
            }
        }
        
        internal static string SmiAccessError_WritingRequestSmiAccessValueFailed {
            get {
                return ResourceManager.GetString("SmiAccessError_WritingRequestSmiAccessValueFailed", resourceCulture);
            }
        }
    }
}
