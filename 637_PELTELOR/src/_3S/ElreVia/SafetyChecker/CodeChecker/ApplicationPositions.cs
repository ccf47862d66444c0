/*
 * Holds the source positions of one application: the project handle, the application guid and one
 * position record per code object, filled through SetData after default construction.
 * ApplicationPositions.SetData checks its arguments and copies the passed list into a list of the
 * concrete CodeObjectPositions type, rejecting null entries and other implementations.
 * CodeObjectPositions.SetData checks its handle, guid and three offsets, then copies the
 * declaration position array and the call-code map, so later edits to the caller's containers do
 * not reach the stored data. Until SetData runs, all fields keep their default values.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Messages;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;


namespace _3S.ElreVia.SafetyChecker.CodeChecker
{
    /// <summary>
    /// Contains all objects of an application for which source code positions are available
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    public class ApplicationPositions : IApplicationPositions
    {
        /// <summary>
        /// Project handle; SetData only accepts zero or greater.
        /// </summary>
        internal        int                             ApplicationProject;
        internal        Guid                            Application;
        /// <summary>
        /// A list owned by this object and built by SetData; it holds the caller's element objects,
        /// but adding to or removing from the caller's list does not affect it.
        /// </summary>
        internal        IList<CodeObjectPositions>      ObjectPositions;

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationPositions"/> class.
        /// </summary>
        public ApplicationPositions ()
        {
        }

        /// <summary>
        /// Preset project handle, application guid and list of object positions
        /// </summary>
        /// <param name="handleApplicationProject"></param>
        /// <param name="guidApplication"></param>
        /// <param name="objectPositions"></param>
        public void SetData (int handleApplicationProject, Guid guidApplication, IList<ICodeObjectPositions> objectPositions)
        {
            // These three checks run before any field is written, so a rejected handle, empty guid
            // or null list leaves the previous data in place.
            if (handleApplicationProject < 0)
            {
                throw new ArgumentOutOfRangeException("handleApplicationProject");
            }
            if (guidApplication == Guid.Empty)
            {
                throw new ArgumentOutOfRangeException("guidApplication");
            }
            if (objectPositions == null)
            {
                throw new ArgumentNullException("objectPositions");
            }
            ApplicationProject  = handleApplicationProject;
            Application         = guidApplication;
            // Capacity is preset to the input count; an empty input list gives an empty list, not
            // null.
            ObjectPositions     = new List<CodeObjectPositions> (objectPositions.Count);
            foreach (ICodeObjectPositions op in objectPositions)
            {
                // A null or foreign entry found here throws after ApplicationProject, Application
                // and ObjectPositions have already been replaced, so the list is left holding only
                // the entries before it.
                if (op == null)
                {
                    throw new ArgumentException("objectPositions");
                }
                if (!(op is CodeObjectPositions))
                {   // it normally can only be CodeObjectPositions
                    throw new ArgumentException("objectPositions");
                }
                // The cast cannot fail, because the check just above has already rejected any
                // other type.
                ObjectPositions.Add ((CodeObjectPositions)op);
            }
        }
    }


    [ConditionalActivateMessages("AP.Safety")]
    public class CodeObjectPositions : ICodeObjectPositions
    {
        internal        int     ContainingProject;
        internal        Guid    ContainingObject;
        /// <summary>
        /// Offsets of the safety properties, declaration part and implementation part; SetData
        /// requires each to be zero or greater.
        /// </summary>
        internal        long    SafetyProperties;
        internal        long    Declpart;
        internal        long    Implpart;
        /// <summary>
        /// A private copy of the declaration table positions, never null after SetData.
        /// </summary>
        internal        long[]  DeclarationPositions;
        /// <summary>
        /// A copy of the caller's call-code map, or null when none was passed.
        /// </summary>
        internal        IDictionary<long, long> CallcodePositions;

        /// <summary>
        /// Initializes a new instance of the <see cref="CodeObjectPositions"/> class.
        /// </summary>
        public CodeObjectPositions()
        {
        }

        /// <summary>
        /// Set property values
        /// </summary>
        /// <param name="handleContainingProject"></param>
        /// <param name="guidContainingObject"></param>
        /// <param name="posSafetyProperties"></param>
        /// <param name="posDeclpart"></param>
        /// <param name="posImplpart"></param>
        /// <param name="declarationtablePositions"></param>
        /// <param name="callcodePositions"></param>
        public void SetData (   int             handleContainingProject, 
                                Guid            guidContainingObject, 
                                long            posSafetyProperties, 
                                long            posDeclpart, 
                                long            posImplpart, 
                                long[]          declarationtablePositions, 
                                IDictionary<long, long>  callcodePositions
                            )
        {
            // Every check comes before the first assignment, so any rejected argument leaves the
            // existing values unchanged.
            if (handleContainingProject < 0)
            {
                throw new ArgumentOutOfRangeException("handleContainingProject");
            }
            if (guidContainingObject == Guid.Empty)
            {
                throw new ArgumentOutOfRangeException("guidContainingObject");
            }
            if (posSafetyProperties < 0)
            {
                throw new ArgumentOutOfRangeException("posSafetyProperties");
            }
            if (posDeclpart < 0)
            {
                throw new ArgumentOutOfRangeException("posDeclpart");
            }
            if (posImplpart < 0)
            {
                throw new ArgumentOutOfRangeException("posImplpart");
            }
            if (declarationtablePositions == null)
            {
                throw new ArgumentNullException("declarationtablePositions");
            }
            ContainingProject       = handleContainingProject;
            ContainingObject        = guidContainingObject;
            SafetyProperties        = posSafetyProperties;
            Declpart                = posDeclpart;
            Implpart                = posImplpart;
            // Clone copies the long values themselves, so later edits to the caller's array do not
            // show here; an empty array is accepted.
            DeclarationPositions    = (long[]) declarationtablePositions.Clone();
            if (callcodePositions == null)
            {   // then there's no available source map, save us subnode.count() compute each use attempt
                CallcodePositions   = null;
            }
            else
            {
                // The Dictionary copy constructor takes all entries, and keys and values are
                // longs, so nothing is shared with the caller's map.
                CallcodePositions   = new Dictionary<long, long> (callcodePositions);
            }
        }
    }
}
