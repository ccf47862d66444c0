using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ELREVIA.LadderEditor.Indication
{
    /// <summary>
    /// Manages message indication in a <see cref="LadderEditor"/>.
    /// </summary>
    public class MessageIndicationController
    {
        #region constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="MessageIndicationController"/> class.
        /// </summary>
        /// <param name="ladderEditor">The <see cref="LadderEditor"/> to manage the indication for.</param>
        public MessageIndicationController(LadderEditor ladderEditor)
        {
            if (ladderEditor == null)
            {
                throw new ArgumentNullException("ladderEditor");
            }

            this.LadderEditor = ladderEditor;
            this.MessageIndications = new List<MessageIndication>();
            this.Painter = new MessageIndicationPaintHelper();
        }
        #endregion

        #region public members
        /// <summary>
        /// The guid of the compile message category.
        /// </summary>
        public static readonly Guid GUID_COMPILEMESSAGECATEGORY = new Guid("{97F48D64-A2A3-4856-B640-75C046E37EA9}");
        /// <summary>
        /// The guid of the precompile message category.
        /// </summary>
        public static readonly Guid GUID_PRECOMPILEMESSAGECATEGORY = new Guid("{217bc73e-759b-4a3c-bfa1-991c938a6541}");
        /// <summary>
        /// The guid of the static analysis message category.
        /// </summary>
        public static readonly Guid GUID_STATICANALYSISMESSAGECATEGORY = new Guid("{220493A1-F49B-4416-9A3F-A545DB707CBE}");

        /// <summary>
        /// Gets the <see cref="LadderEditor"/>.
        /// </summary>
        public LadderEditor LadderEditor { get; private set; }

        /// <summary>
        /// List of message indications, that are currently available.
        /// </summary>
        public List<MessageIndication> MessageIndications { get; private set; }

        /// <summary>
        /// Gets whether the language model is during update.
        /// </summary>
        public bool DuringUpdateLanguageModel { get; private set; }

        /// <summary>
        /// Gets the indication paint helper.
        /// </summary>
        public MessageIndicationPaintHelper Painter { get; private set; }
        #endregion

        #region public methods
        /// <summary>
        /// Initializes the instance.
        /// </summary>
        public void Initialize()
        {
            // Messages that already exist are replayed first, so indications show for messages
            // raised before this editor opened. After that the events take over.
            foreach (IMessageCategory category in APEnvironment.MessageStorage.Categories)
            {
                foreach (IMessage message in APEnvironment.MessageStorage.GetMessages(category))
                {
                    OnMessageAdded(category, message);
                }
            }
            APEnvironment.MessageStorage.MessageAdded += new MessageEventHandler(OnMessageAdded);
            APEnvironment.MessageStorage.MessagesCleared += new MessageCategoryEventHandler(OnMessagesCleared);
            APEnvironment.MessageStorage.MessagesRemoved += new EventHandler<MessagesRemovedEventArgs>(OnMessagesRemoved);
            // The timer is static and shared, so every controller adds its own tick handler to it.
            s_timer.Tick += new EventHandler(OnTimerTick);
            APEnvironment.ObjectMgr.ObjectModified += OnObjectMgrObjectModified;
        }
        void OnObjectMgrObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            if (e.ProjectHandle == LadderEditor.ProjectHandle && e.ObjectGuid == LadderEditor.ObjectGuid)
            {
                // Only a change to this editor's own object clears the compile and analysis
                // markers, because their positions may no longer fit the changed implementation.
                MessageIndications.RemoveAll(p => !p.Precompile); // Precompile-Messages are removed when selection changes. All other message indications shall be removed as soon as the implementation of an editor has been changed.
            }
        }

        /// <summary>
        /// Uninitializes the instance.
        /// </summary>
        public void Uninitialize()
        {
            if (s_timer != null)
            {
                // Removing a newly constructed delegate works because delegates to the same method
                // on the same instance compare equal.
                s_timer.Tick -= new EventHandler(OnTimerTick);
            }
            APEnvironment.MessageStorage.MessageAdded -= new MessageEventHandler(OnMessageAdded);
            APEnvironment.MessageStorage.MessagesCleared -= new MessageCategoryEventHandler(OnMessagesCleared);
            APEnvironment.MessageStorage.MessagesRemoved -= new EventHandler<MessagesRemovedEventArgs>(OnMessagesRemoved);
            APEnvironment.ObjectMgr.ObjectModified -= OnObjectMgrObjectModified;
        }

        private void InvalidateEditorControl()
        {
            LadderEditor.Invalidate();
        }

        private bool Enabled => SmartCodingOptionsHelper.EnablePreCompileCheck;

        /// <summary>
        /// Returns an enumerator for the message indication list, that complies to a predicate.
        /// </summary>
        /// <param name="predicate">The <see cref="Predicate{MessageIndication}"/>, each <see cref="MessageIndication"/> must comply to.</param>
        /// <returns>An enumerator for all <see cref="MessageIndication"/>s in the list, that complies to the predicate.</returns>
        public IEnumerable<MessageIndication> GetMessageIndications(Predicate<MessageIndication> predicate)
        {
            // Indications are shown only while offline, when the pre-compile check is enabled and
            // an implementation object exists. A negative ItemId is never returned.
            if (LadderEditor.OnlineState.OnlineApplication == Guid.Empty && Enabled && LadderEditor.GetImplementationObject(false) != null)
            {
                foreach (var mi in this.MessageIndications)
                {
                    if (mi.ItemId >= 0 && predicate.Invoke(mi))
                    {
                        yield return mi;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="MessageIndication"/> with the given item id.
        /// </summary>
        /// <param name="nItemId">The Item id.</param>
        /// <returns>The wanted message indication, or null, if there is none.</returns>
        public MessageIndication GetMessageIndication(long nItemId)
        {
            if (LadderEditor.OnlineState.OnlineApplication != Guid.Empty || !Enabled)
            {
                // message indicator turned off while online is active
                return null;
            }

            var collection = GetMessageIndications(mi => mi.ItemId == nItemId);
            if (!Enumerable.Any(collection))
            {
                return null;
            }

            // Several messages can share one item. The longest text is shown, and on equal lengths
            // the first one found wins.
            MessageIndication longestOne = null;
            foreach (MessageIndication one in collection)
            {
                // find the message with the maximum length
                if (longestOne == null)
                {
                    longestOne = one;
                }
                else if (one.Message.Length > longestOne.Message.Length)
                {
                    longestOne = one;
                }
            }
            return longestOne;
        }
        #endregion

        #region private methods
        void OnMessageAdded(IMessageCategory category, IMessage message)
        {
            // Create returns null for messages that do not belong to this editor. Those are
            // ignored and do not cause a repaint.
            MessageIndication mi = MessageIndication.Create(message, category, this.LadderEditor);
            if (mi != null)
            {
                this.MessageIndications.Add(mi);
                this.InvalidateEditorControl();
            }
        }

        void OnMessagesRemoved(object sender, MessagesRemovedEventArgs args)
        {
            Guid categoryGuid = TypeGuidAttribute.FromObject(args.Category).Guid;

            if (categoryGuid == GUID_PRECOMPILEMESSAGECATEGORY)
            {
                // all messages out of precompile must be deleted completely
                this.MessageIndications.RemoveAll(p => p.Precompile && args.Match.Invoke(p.Message));
                this.InvalidateEditorControl();
            }
            else if (categoryGuid == GUID_COMPILEMESSAGECATEGORY || categoryGuid == GUID_STATICANALYSISMESSAGECATEGORY)
            {
                // Compile and analysis removals are limited to the sending category, so clearing
                // one category leaves the other's markers in place.
                this.MessageIndications.RemoveAll(p => !p.Precompile && args.Match.Invoke(p.Message) && p.CategoryGuid == categoryGuid);
                this.InvalidateEditorControl();
            }
        }

        void OnMessagesCleared(IMessageCategory category)
        {
            Guid categoryGuid = TypeGuidAttribute.FromObject(category).Guid;

            if (categoryGuid == GUID_PRECOMPILEMESSAGECATEGORY)
            {
                this.MessageIndications.RemoveAll(p => p.Precompile);
                this.InvalidateEditorControl();
            }
            else if (categoryGuid == GUID_COMPILEMESSAGECATEGORY || categoryGuid == GUID_STATICANALYSISMESSAGECATEGORY)
            {
                this.MessageIndications.RemoveAll(p => !p.Precompile && p.CategoryGuid == categoryGuid);
                this.InvalidateEditorControl();
            }
        }

        bool _requiresUpdateLanguageModel = false;
        bool _updateLanguageModelTakesTooLong = false;
        /// <summary>
        /// Sets the state, that a full update of language model is required. This happens,
        /// when an editor was closed, because the PID will be reused when another POU,Method,Transition... is opened.
        /// </summary>
        public void SetUpdateLanguageModelRequired()
        {
            _requiresUpdateLanguageModel = true;
        }

        void OnTimerTick(object sender, EventArgs e)
        {
            // The flag is reset before the work starts, so one request leads to at most one update
            // pass.
            if (this._requiresUpdateLanguageModel)
            {
                this._requiresUpdateLanguageModel = false;
                if (!this._updateLanguageModelTakesTooLong)
                {
                    const long EDITOR_TIMESPAN = MessageIndicationController.EDITOR_TIMESPAN; // time budget per editor save
                    // The time budget is one EDITOR_TIMESPAN plus one for each editor. A tick is
                    // 100 ns, so each span is 100 ms. With three editors the limit is 400 ms.
                    long currentTimeSpan = EDITOR_TIMESPAN;
                    this.DuringUpdateLanguageModel = true;
                    long nStart = DateTime.Now.Ticks;
                    foreach (IEditor editor in APEnvironment.Engine.EditorManager.GetEditors(this.LadderEditor.ProjectHandle, this.LadderEditor.ObjectGuid))
                    {
                        try
                        {
                            // Saving with the flag set forces the language model to update. One
                            // failing editor must not stop the remaining editors from being saved.
                            APEnvironment.Engine.EditorManager.SaveEditor(editor, true);
                        }
                        catch
                        {
                            // Editor wasn't saved 
                        }
                        currentTimeSpan += EDITOR_TIMESPAN;
                    }
                    long nEnd = DateTime.Now.Ticks;
                    this.DuringUpdateLanguageModel = false;

                    // Once a pass goes over its budget, no further updates run for the lifetime of
                    // this controller.
                    if (nEnd - nStart > currentTimeSpan)
                    {
                        // A full update of language model takes too long.
                        // Prevent new updates.
                        this._updateLanguageModelTakesTooLong = true;
                    }
                }
            }
        }
        #endregion
        #region static
        /// <summary>
        /// Measured in DateTime ticks: 1,000,000 × 100 ns = 100 ms.
        /// </summary>
        private const long EDITOR_TIMESPAN = 1000000/*1'000'000 */;
        private static Timer s_timer = new Timer();

        static MessageIndicationController()
        {
            // This is a Windows Forms timer, so OnTimerTick runs on the UI thread about once per
            // second.
            s_timer.Interval = 1000; // 1 second
            s_timer.Start();
        }
        #endregion
    }
}
