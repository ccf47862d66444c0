// Stand-in for the IDE platform's functional helpers (PELTELOR.ElreVia.Utilities.Fun and
// PELTELOR.ElreVia.Controls.Common.DialogHelper; declared by no part, the platform host is not rebuilt):
// sequence functions and the remembered size and place of dialogs. Called members only.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>Functions over sequences, the function first.</summary>
    public static class Fun
    {
        public static int Count<T>(IEnumerable<T> seq) { return seq.Count(); }

        public static IEnumerable<TResult> Map<T, TResult>(Func<T, TResult> func, IEnumerable<T> seq) { return seq.Select(func).ToList(); }

        /// <summary>The first element that matches, or the default.</summary>
        public static T Find<T>(Predicate<T> pred, IEnumerable<T> seq) { return seq.FirstOrDefault(x => pred(x)); }

        /// <summary>The index of the first element that matches, or -1.</summary>
        public static int FindFirstIdx<T>(Predicate<T> pred, IEnumerable<T> seq)
        {
            int i = 0;
            foreach (T x in seq)
            {
                if (pred(x))
                    return i;
                i++;
            }
            return -1;
        }

        public static T Nth<T>(int n, IEnumerable<T> seq) { return seq.ElementAt(n); }

        public static T[] ToArr<T>(IEnumerable<T> seq) { return seq.ToArray(); }
    }
}

namespace PELTELOR.ElreVia.Controls.Common
{
    /// <summary>Keeps the size and place of dialogs by their guid, for this session.</summary>
    public static class DialogHelper
    {
        private static readonly Dictionary<Guid, Rectangle> s_states = new Dictionary<Guid, Rectangle>();

        public static void StoreState(Form form, Guid guid)
        {
            s_states[guid] = form.Bounds;
        }

        /// <summary>Puts the dialog where it was last stored; a dialog never stored keeps its place.</summary>
        public static void RestoreStateWithPosition(Form form, Guid guid)
        {
            Rectangle bounds;
            if (s_states.TryGetValue(guid, out bounds))
            {
                form.StartPosition = FormStartPosition.Manual;
                form.Bounds = bounds;
            }
        }
    }
}
