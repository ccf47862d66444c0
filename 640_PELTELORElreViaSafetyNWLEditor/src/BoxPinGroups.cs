/*
 * Keeps a box's pin groups in insertion order, starting with the primary group passed to the
 * constructor. Named groups are looked up by name, ignoring case. Sizes combine over all groups:
 * heights add up and the width is the widest group. Pin lookups search the groups in order and
 * stop at the first match.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    internal class BoxPinGroups : IEnumerable
    {
        LList<IPinGroup> _pinGroups = new LList<IPinGroup>();

        public BoxPinGroups(PrimaryPinGroup primaryPinGroup)
        {
            _pinGroups.Add(primaryPinGroup);
        }

        /// <summary>
        /// Throws InvalidOperationException when a second primary group is added, or when a named
        /// group with the same name, ignoring case, already exists. Only named groups take part in
        /// the name check.
        /// </summary>
        public void AddPinGroup(IPinGroup pinGroup)
        {
            if (pinGroup is PrimaryPinGroup && PrimaryPinGroup != null)
            {
                throw new System.InvalidOperationException("Primary box pin group exists already");
            }
            if (GetPinGroup(pinGroup.Name) != null)
            {
                throw new System.InvalidOperationException(string.Format("The {0} box pin group with exists already", pinGroup.Name));
            }
            _pinGroups.Add(pinGroup);
        }

        public IEnumerable<IPinGroup> AllPinGroups
        {
            get { return _pinGroups; }
        }

        /// <summary>
        /// Filters on the concrete type, so the primary group is left out.
        /// </summary>
        public IEnumerable<IPinGroup> NamedPinGroups
        {
            get { return _pinGroups.OfType<NamedPinGroup>(); }
        }


        public PrimaryPinGroup PrimaryPinGroup
        {
            get { return _pinGroups.OfType<PrimaryPinGroup>().FirstOrDefault(); }
        }
        public NamedPinGroup GetPinGroup(string stName)
        {
            return _pinGroups.OfType<NamedPinGroup>().FirstOrDefault(pg => pg.Name.Equals(stName, System.StringComparison.OrdinalIgnoreCase));
        }

        public int TotalHeight
        {
            get
            {
                int nHeight = 0;
                nHeight = _pinGroups.Sum(p => p.TotalHeight);
                return nHeight;
            }
        }
        public int TotalWidth
        {
            get
            {
                int nWidth = 0;
                // Enumerable.Max throws InvalidOperationException on an empty sequence, for
                // example after RemoveAllGroups.
                nWidth = _pinGroups.Max(p => p.TotalWidth);
                return nWidth;
            }
        }

        /// <summary>
        /// Removing a group that is not present leaves the list unchanged.
        /// </summary>
        public void RemovePinGroup(NamedPinGroup pinGroup)
        {
            _pinGroups.Remove(pinGroup);
        }
        public void RemovePinGroup(string stName)
        {
            NamedPinGroup pinGroup = GetPinGroup(stName);
            if (pinGroup != null)
            {
                RemovePinGroup(pinGroup);
            }
        }
        public void RemoveAllGroups()
        {
            _pinGroups.Clear();
        }

        public IPinGroup this[int n]
        {
            get
            {
                return _pinGroups[n];
            }
        }

        public IEnumerator GetEnumerator()
        {
            return _pinGroups.GetEnumerator();
        }

        public OutputPin MainOutput
        {
            // Searches the output pins group by group and returns the first pin flagged
            // MainOutputPin, or null if none is flagged.
            get { return _pinGroups.SelectMany(pg => pg.OutputPins).FirstOrDefault(p => p.MainOutputPin); }
        }

        public AbstractPin FindPinByName(string stName)
        {
            AbstractPin result = null;
            // The first group that reports the name supplies the pin; null when no group has it.
            IPinGroup group = _pinGroups.FirstOrDefault(pg => pg.HasPin(stName));
            if(group != null)
            {
                result = group.GetPin(stName);
            }
            return result;
        }
    }
}
