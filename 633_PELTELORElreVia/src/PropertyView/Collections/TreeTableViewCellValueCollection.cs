    /*
     * Holds a list of cell values addressed by model column index and raises Changed whenever the
     * contents or the Placeholder flag change. Edits through Add, the indexer or the inherited
     * Clear and RemoveAt go through CollectionBase's List, whose completion hooks call OnChanged.
     * ReplacementValues swaps the whole contents for another list and later restores them. It
     * works on InnerList directly, so a swap or restore raises no Changed event.
     */
    using System;
    using System.Collections;

    namespace PELTELOR.ElreVia.PropertyView.Collections
    {
        public class TreeTableViewCellValueCollection : CollectionBase
        {
            private bool _placeholder = false;
            /// <summary>
            /// Snapshot of the values from before the first replacement; null means no replacement
            /// is active.
            /// </summary>
            private ArrayList _replacementBackup = null;
            
            #region Public Members
            public event EventHandler Changed;

            internal bool Placeholder
            {
                get
                {
                    return _placeholder;
                }
                set
                {
                    // Changed fires only on a real flip, so setting the same value twice raises no
                    // event.
                    if (value != _placeholder)
                    {
                        _placeholder = value;
                        OnChanged();
                    }
                }
            }

            public IList ReplacementValues
            {
                set
                {
                    if (value != null)
                    {
                        // Only the first replacement takes a backup, so a chain still restores the
                        // originals: with [a, b], setting [x], then [y], then null leaves [a, b]
                        // again.
                        if (_replacementBackup == null)
                        {
                            _replacementBackup = new ArrayList();
                            _replacementBackup.AddRange(InnerList);
                        }

                        InnerList.Clear();
                        InnerList.AddRange(value);
                    }
                    else
                    {
                        // Setting null without an earlier replacement leaves the current values
                        // in place.
                        if (_replacementBackup == null)
                            return;
                        InnerList.Clear();
                        InnerList.AddRange(_replacementBackup);
                        _replacementBackup = null;
                    }
                }
            }


            /// <summary>
            /// Goes through List, so setting fires OnSetComplete and Changed, and an index outside
            /// 0..Count-1 throws ArgumentOutOfRangeException.
            /// </summary>
            public object this[int nModelColumnIndex]
            {
                get
                {
                    return List[nModelColumnIndex];
                }
                set
                {
                    List[nModelColumnIndex] = value;
                }
            }

            public int Add(object value)
            {
                return List.Add(value);
            }
            #endregion

            #region Protected Members
            /// <summary>
            /// Raises Changed with this collection as sender and empty arguments, and does nothing
            /// when no handler is attached.
            /// </summary>
            protected virtual void OnChanged()
            {
                if (Changed != null)
                    Changed(this, EventArgs.Empty);
            }

            protected override void OnClearComplete()
            {
                OnChanged();
            }

            protected override void OnInsertComplete(int nIndex, object value)
            {
                OnChanged();
            }

            protected override void OnRemoveComplete(int nIndex, object value)
            {
                OnChanged();
            }

            protected override void OnSetComplete(int nIndex, object oldValue, object newValue)
            {
                OnChanged();
            }
            #endregion
        }
    }
