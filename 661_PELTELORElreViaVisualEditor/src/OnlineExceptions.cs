/*
 * Exceptions for the editor's online connection to the runtime. Most messages come from the
 * resource manager by key, with any extra reason text appended directly after the base text.
 * Client-registration-not-finished and connection failures use fixed English text instead.
 */
using System;
using System.Collections;

namespace PELTELOR.ElreVia.VisualEditor
{
    [Serializable]
    public class ClientRegistrationFailedException : Exception
    {
        public ClientRegistrationFailedException()
            : base(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ClientRegistrationFailed_BaseText"))
        { }

        /// <summary>
        /// The reason is concatenated directly with no separator, so any spacing must already be
        /// part of the resource text or the argument.
        /// </summary>
        public ClientRegistrationFailedException(string stAddInfo)
            : base(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ClientRegistrationFailed_BaseTextWithReason")+stAddInfo)
        { }
    }

    [Serializable]
    public class ClientRegistrationNotFinishedException : Exception
    {
        public ClientRegistrationNotFinishedException()
            : base("The Visu Client has not yet been registered")
        { }

        /// <summary>
        /// A newline character separates the fixed text from the added information.
        /// </summary>
        public ClientRegistrationNotFinishedException(string stAddInfo)
            : base("The Visu Client has not yet been registered" + '\n' + stAddInfo)
        { }
    }

    [Serializable]
    public class OnlineConnectionException : Exception
    {
        public OnlineConnectionException() : base("The connection of the VisualEditor to the runtime system failed")
        {}

        /// <summary>
        /// The given text replaces the default message entirely.
        /// </summary>
        public OnlineConnectionException(string st) : base(st)
        {}
    }

    [Serializable]
    public class GetPaintdataException : Exception
    {
        public GetPaintdataException() : base(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GetPaintdataException_BaseText"))
        {}

        public GetPaintdataException(string stReason) : base(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GetPaintdataException_BaseTextWithReason")+stReason)
        {}
    }
    
    /// <summary>
    /// Derives from GetPaintdataException, so a handler for the base type also catches this one,
    /// with the same message.
    /// </summary>
    [Serializable]
    public class GetPaintdataDoNotShowException : GetPaintdataException
    {
        public GetPaintdataDoNotShowException() : base()
        {}

        public GetPaintdataDoNotShowException(string stReason): base(stReason)
        {}
    }

    internal class DynamicArraysExceededException : Exception
    {
        /// <summary>
        /// Holds the table passed in as given; this type has no Serializable attribute, unlike the
        /// others here.
        /// </summary>
        private Hashtable htExceededArrays;
        public DynamicArraysExceededException(Hashtable arrays)
        {
            htExceededArrays = arrays;
        }

        public Hashtable ExceededArrays
        {
            get
            {
                return htExceededArrays;
            }
        }
    }
}
