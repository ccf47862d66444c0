using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;


#pragma warning disable
namespace PELTELOR.ElreVia.TextList
{
    #region TextListObjectChangeNotifier

    /// <summary>
    /// Implementation of the events for the TextListObject and TextListComponentObject object.
    /// </summary>
    [TypeGuid("{8A165778-AAFA-4795-BBC5-E1A9C3F20059}")]
    [SystemInterface("PELTELOR.ElreVia.TextList.ITextListObjectChangeNotifier")]
    public sealed class TextListObjectChangeNotifier : ITextListObjectChangeNotifier2, ITextListObjectChangeNotifier
    {
        /// <summary>
        /// Weak delegates keep no listener alive, so subscribers that are never removed can still
        /// be collected.
        /// </summary>
        private WeakMulticastDelegate _ehTextListRowChanged;
        private WeakMulticastDelegate _ehEnumerationConvertedToTextListEnumeration;
        private WeakMulticastDelegate _ehTextListEnumerationConvertedToEnumeration;
        private WeakMulticastDelegate _ehGlobalTextListCreatedManually;
        private WeakMulticastDelegate _ehGlobalTextListImported;
        private WeakMulticastDelegate _ehGlobalTextListReplacementDone;
        private WeakMulticastDelegate _ehGlobalTextListCollectingUsedEntries;
        /// <summary>
        /// Set by the single allowed instance; stays null until the plugin framework creates the
        /// notifier, so the Raise methods through Singleton need that instance first.
        /// </summary>
        private static TextListObjectChangeNotifier s_Singleton = null;

        /// <summary>
        /// Internal implementation.
        /// </summary>
        internal static TextListObjectChangeNotifier Singleton
        {
            get
            {
                return s_Singleton;
            }
        }

        /// <summary>
        /// Creates the single instance of the notifier.
        /// </summary>
        public TextListObjectChangeNotifier()
        {
            // A second instance would replace the listeners that callers reach through Singleton,
            // so it is refused.
            if (s_Singleton != null)
            {
                throw new InvalidOperationException("There must be only one instance of " + GetType().Name);
            }

            s_Singleton = this;
        }

        /// <summary>
        /// This event will be raised if a textlist row is modified.
        /// </summary>
        public event TextListRowEventHandler TextListRowChanged
        {
            add
            {
                // CombineUnique adds a handler only once, so repeated subscription causes no
                // duplicate calls.
                _ehTextListRowChanged = WeakMulticastDelegate.CombineUnique(_ehTextListRowChanged, value);
            }
            remove
            {
                _ehTextListRowChanged = WeakMulticastDelegate.Remove(_ehTextListRowChanged, value);
            }
        }
        
        /// <summary>
        /// Internal method to raise the event.
        /// </summary>
        /// <param name="sender">      Sender of the event. </param>
        /// <param name="e">           Event argument. </param>
        public void RaiseTextListRowChanged(object sender, TextListRowChangedEventArgs e)
        {
            if (_ehTextListRowChanged != null)
            {
                _ehTextListRowChanged.Invoke(new object[] { sender, e });
            }
        }

        /// <summary>
        /// Event that will be raised if an enumeration object is converted into a textlist enumeration object.
        /// </summary>
        public event ObjectEventHandler EnumerationConvertedToTextListEnumeration
        {
            add
            {
                _ehEnumerationConvertedToTextListEnumeration = WeakMulticastDelegate.CombineUnique(_ehEnumerationConvertedToTextListEnumeration, value);
            }
            remove
            {
                _ehEnumerationConvertedToTextListEnumeration = WeakMulticastDelegate.Remove(_ehEnumerationConvertedToTextListEnumeration, value);
            }
        }

        /// <summary>
        /// Event that will be raised if a textlist enumeration is converted into an enumeration.
        /// </summary>
        public event ObjectEventHandler TextListEnumerationConvertedToEnumeration
        {
            add
            {
                _ehTextListEnumerationConvertedToEnumeration = WeakMulticastDelegate.CombineUnique(_ehTextListEnumerationConvertedToEnumeration, value);
            }
            remove
            {
                _ehTextListEnumerationConvertedToEnumeration = WeakMulticastDelegate.Remove(_ehTextListEnumerationConvertedToEnumeration, value);
            }
        }

        /// <summary>
        /// Event that will be raised if a global textlist is created manually.
        /// </summary>
        public event ObjectEventHandler GlobalTextListCreatedManually
        {
            add
            {
                _ehGlobalTextListCreatedManually = WeakMulticastDelegate.CombineUnique(_ehGlobalTextListCreatedManually, value);
            }
            remove
            {
                _ehGlobalTextListCreatedManually = WeakMulticastDelegate.Remove(_ehGlobalTextListCreatedManually, value);
            }
        }

        /// <summary>
        /// Event that will be raised if a existing global textlist is imported.
        /// </summary>
        public event EventHandler<TextListEventArgs> GlobalTextListImported
        {
            add
            {
                _ehGlobalTextListImported = WeakMulticastDelegate.CombineUnique(_ehGlobalTextListImported, value);
            }
            remove
            {
                _ehGlobalTextListImported = WeakMulticastDelegate.Remove(_ehGlobalTextListImported, value);
            }
        }

        /// <summary>
        /// Event that will be raised on every string occurence that is replaced after <see cref="IGlobalTextListObject2.Import"/>.
        /// </summary>
        public event EventHandler<TextListReplacementEventArgs> GlobalTextListReplacementDone
        {
            add
            {
                _ehGlobalTextListReplacementDone = WeakMulticastDelegate.CombineUnique(_ehGlobalTextListReplacementDone, value);
            }
            remove
            {
                _ehGlobalTextListReplacementDone = WeakMulticastDelegate.Remove(_ehGlobalTextListReplacementDone, value);
            }
        }

        /// <summary>
        /// Event that will be raised when the text list entries for is resolving use.
        /// </summary>
        public event EventHandler<GlobalTextListCollectingUsedEntriesEventArgs> GlobalTextListCollectingUsedEntries
        {
            add
            {
                _ehGlobalTextListCollectingUsedEntries = WeakMulticastDelegate.CombineUnique(_ehGlobalTextListCollectingUsedEntries, value);
            }
            remove
            {
                _ehGlobalTextListCollectingUsedEntries = WeakMulticastDelegate.Remove(_ehGlobalTextListCollectingUsedEntries, value);
            }
        }

        /// <summary>
        /// Intern method to raise this event
        /// </summary>
        /// <param name="sender">      Sender of the event. </param>
        /// <param name="projectHandle">Container object of the text list enumeration. </param>
        /// <param name="objectGuid">   Text list enumeration object. </param>
        internal void RaiseEnumerationConvertedToTextListEnumeration(object sender, int projectHandle, Guid objectGuid)
        {
            if (_ehEnumerationConvertedToTextListEnumeration != null)
            {
                // -1 is passed as the third ObjectEventArgs value for all object events raised
                // here.
                _ehEnumerationConvertedToTextListEnumeration.Invoke(new object[] { sender, new ObjectEventArgs(projectHandle, objectGuid, -1) });
            }
        }

        /// <summary>
        /// Intern method to raise this event
        /// </summary>
        /// <param name="sender">      Sender of the event. </param>
        /// <param name="projectHandle">Container object of the text list enumeration. </param>
        /// <param name="objectGuid">   Text list enumeration object. </param>
        internal void RaiseTextListEnumerationConvertedToEnumeration(object sender, int projectHandle, Guid objectGuid)
        {
            if (_ehTextListEnumerationConvertedToEnumeration != null)
            {
                _ehTextListEnumerationConvertedToEnumeration.Invoke(new object[] { sender, new ObjectEventArgs(projectHandle, objectGuid, -1) });
            }
        }

        /// <summary>
        /// Intern method to raise this event
        /// </summary>
        /// <param name="sender">      Sender of the event. </param>
        /// <param name="projectHandle">Position of project in object manager. </param>
        /// <param name="objectGuid">   Guid of the created global text list. </param>
        internal void RaiseGlobalTextListCreatedManually(object sender, int projectHandle, Guid objectGuid)
        {
            if (_ehGlobalTextListCreatedManually != null)
            {
                _ehGlobalTextListCreatedManually.Invoke(new object[] { sender, new ObjectEventArgs(projectHandle, objectGuid, -1) });
            }
        }

        /// <summary>
        /// Intern method to raise this event
        /// </summary>
        /// <param name="sender">      Sender of the event. </param>
        /// <param name="tl">          Just imported .export file. </param>
        internal void RaiseGlobalTextListImported(object sender, ITextListObject6 tl)
        {
            if (_ehGlobalTextListImported != null)
            {
                _ehGlobalTextListImported.Invoke(new object[] { sender, new TextListEventArgs(tl) });
            }
        } 

        /// <summary>
        /// Intern method to raise this event
        /// </summary>
        /// <param name="sender">      Sender of the event. </param>
        /// <param name="tl">          The effected text list. </param>
        /// <param name="oldText">     The effected text list's old row text. </param>
        /// <param name="newText">     The new text for the oldText of <paramref name="oldText"/>. </param>
        internal void RaiseGlobalTextListReplacement(object sender, ITextListObject6 tl, string oldText, string newText)
        {
            if (_ehGlobalTextListReplacementDone != null)
            {
                _ehGlobalTextListReplacementDone.Invoke(new object[] { sender, new TextListReplacementEventArgs(tl, oldText, newText) });
            }
        }

        /// <summary>
        /// Intern method to raise this event
        /// </summary>
        /// <param name="sender">      Sender of the event. </param>
        /// <param name="tl">          Used textlist meta data. </param>
        internal void RaiseGlobalTextListCollectingUsedEntries(object sender, ITextListObject6 tl)
        {
            // The event arguments are created even without listeners, so the constructor runs on
            // every call.
            System.Diagnostics.Debug.Assert(tl is IGlobalTextListObject2, "tl is IGlobalTextListObject2");
            GlobalTextListCollectingUsedEntriesEventArgs e = new GlobalTextListCollectingUsedEntriesEventArgs(tl);
            if (_ehGlobalTextListCollectingUsedEntries != null)
            {
                _ehGlobalTextListCollectingUsedEntries.Invoke(new object[] { sender, e });
            }
        }
    }
    #endregion
}
#pragma warning restore
