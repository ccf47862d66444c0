/*
 * Carries channel error information to event handlers, in one of two forms. The first form is a
 * single flag and message for a set of channels. The second is a pair of dictionaries holding a
 * flag and a message per integer key.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;

namespace Lanrovel.Datalogger.Core
{
    public class ChannelStatusEventArgs : EventArgs
    {
        private bool errorStatus;
        private string errorMessage;
        /// <summary>
        /// Both dictionaries start empty, so the first constructor exposes empty dictionaries
        /// rather than null.
        /// </summary>
        private Dictionary<int, bool> errorStatusCollection = new Dictionary<int,bool>();
        private Dictionary<int, string> errorMessageCollection = new Dictionary<int, string>();
        private IEnumerable<IChannel> channels;

        public ChannelStatusEventArgs(bool error, IEnumerable<IChannel> channels, string errorMessage)
        {
            this.errorStatus = error;
            this.channels = channels;
            this.errorMessage = errorMessage;
        }

        /// <summary>
        /// Keeps the caller's dictionaries by reference, replacing the empty defaults, so later
        /// changes the caller makes show through the properties; here ErrorStatus stays false and
        /// ErrorMessage stays null.
        /// </summary>
        public ChannelStatusEventArgs(Dictionary<int, bool> errorCollection, IEnumerable<IChannel> channels, Dictionary<int, string> errorMessageCollection)
        {
            this.errorStatusCollection = errorCollection;
            this.channels = channels;
            this.errorMessageCollection = errorMessageCollection;
        }

        public IEnumerable<IChannel> Channels
        {
            get { return this.channels; }
        }

        public bool ErrorStatus
        {
            get { return this.errorStatus; }
        }

        public Dictionary<int, bool> ErrorStatusCollection
        {
            get { return this.errorStatusCollection; }
        }

        public Dictionary<int, string> ErrorMessageCollection
        {
            get { return this.errorMessageCollection; }
        }

        public string ErrorMessage
        {
            get { return this.errorMessage; }
        }
    }
}
