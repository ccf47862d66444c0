/*
 * Allocates text reference ids for error-list objects and keeps a GVL in step with those objects.
 * GetNewTextRefId picks the lowest free id in a fixed range from the ids gathered by
 * GetAllTextListIds. The object-manager handlers ObjectAdded, ObjectModified and ObjectRemoved
 * insert, rename or delete the GVL variable tied to each object's GUID. The GVL is created first
 * if it does not exist. ObjectAdded also gives a new object a fresh id when its id is 0 or is
 * shared with another object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core.Objects;

namespace Lanrovel.PlcDesigner.Fast.Plugin.LanrovelErrorList
{
    internal partial class LanrovelErrorListHelper
    {
        #region public helper

// ********************************************************************

        public static int GetNewTextRefId()
        {
            // The search starts at 15360. With used ids {15360, 15361, 15363}, the candidate moves
            // to 15361 and then to 15362, which is free and is returned. If every id from 15360 to
            // 16382 is taken, the loop ends and 16383 is returned without being checked.
            var maxId = 15360;
            var arIds = GetAllTextListIds();
            while (maxId < 16383)
            {
                var wasUsed = false;
                foreach (var i in arIds)
                {
                    if (i == maxId)
                    {
                        wasUsed = true;
                        maxId++;
                        break;
                    }
                }
                if (!wasUsed)
                {
                    return maxId;
                }
            }
            return maxId;
        }

        public static int[] GetAllTextListIds()
        {
            // SortedList drops duplicate ids and returns them in ascending order, so locations
            // with ids 5, 3, 5 give [3, 5].
            var sortList = new SortedList<int, int>();
            foreach (var textLink in GetAllTextListLocations())
            {
                if (!sortList.ContainsKey(textLink.Id))
                {
                    sortList.Add(textLink.Id, textLink.Id);
                }
            }
            return sortList.Values.ToArray();
        }

        public static bool IsOnlyMyOwnTextRefId(ILanrovelErrorListObject me)
        {
            // Checks the object's current TextRefId; the two-argument overload does the actual
            // test.
            return IsOnlyMyOwnTextRefId(me, me.TextRefId);
        }

        /// <summary>
        /// Only values with the IEC prefix 16# are converted: " 16#FF " becomes "255", and an
        /// invalid tail such as "16#XZ" gives null. Other input comes back with its spaces trimmed
        /// and nothing else changed, so "42" stays "42".
        /// </summary>
        public static string ConvertIecHexToDec(string strValue)
        {
            long longValue = 0;
            strValue = strValue.Trim(' ');
            if (strValue.StartsWith("16#"))
            {
                if (!long.TryParse(strValue.Substring(3), NumberStyles.HexNumber, null, out longValue))
                {
                    return null;
                }
                return longValue.ToString();
            }
            return strValue;
        }

        /// <summary>
        /// Immutable record of one text-list location; GetAllTextListIds reads only its Id.
        /// </summary>
        public class TextErrrorListLocationEntry
        {
            public int Id { get; }
            public string Name { get; }
            public string Location { get; }
            public bool IsTextList { get; }

            public TextErrrorListLocationEntry(int id, string name, string location, bool isTextList)
            {
                Id = id;
                Name = name;
                Location = location;
                IsTextList = isTextList;
            }
        }

        #endregion public helper

        #region Link GVL

// ********************************************************************

        public static void ObjectModified(ObjectModifiedEventArgs e)
        {
            // Only the stub is read. Objects whose type is exactly LanrovelErrorListObject are
            // handled, and subclasses are not.
            var tmp = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);

            if (tmp == null || tmp.ObjectType != typeof(LanrovelErrorListObject))
            {
                return;
            }

            var gvlObj = GvlErrorListHelper.GetGvL();
            if (gvlObj == null)
            {
                return;
            }

            // Renames the GVL variable keyed by this object GUID to the object's current name;
            // nothing happens when no GVL exists.
            GvlErrorListHelper.ChangeVariableName(gvlObj, tmp.ObjectGuid, tmp.Name);
        }

// ********************************************************************

        public static void ObjectRemoved(object sender,
                                            ObjectRemovedEventArgs e)
        {
            // Uses the meta object carried by the event args, with an interface check instead of
            // the exact type check used by the other two handlers.
            if (!(e.MetaObject.Object is ILanrovelErrorListObject))
            {
                return;
            }
            var gvlObj = GvlErrorListHelper.GetGvL();
            if (gvlObj == null)
            {
                return;
            }
            GvlErrorListHelper.DeleteVariable(gvlObj, e.MetaObject.ObjectGuid);
        }

// ********************************************************************

        public static void ObjectAdded(object sender, ObjectEventArgs e)
        {
            var me = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
            // Only objects whose runtime type is exactly LanrovelErrorListObject are handled.
            if (me == null || me.Object.GetType() != typeof(LanrovelErrorListObject))
            {
                return;
            }

            if (!GvlErrorListHelper.ExistGvl())
            {
                GvlErrorListHelper.Create();
            }

            var refId = ((LanrovelErrorListObject)me.Object).TextRefId;

            // if the new object has his own unique refId
            if (refId != 0 && IsOnlyMyOwnTextRefId((ILanrovelErrorListObject)(LanrovelErrorListObject)me.Object))
            {
                // An object with its own nonzero id keeps it, and a variable is added only when
                // the GVL has none of that name; the method ends either way.
                if (GvlErrorListHelper.ExistVariable(GvlErrorListHelper.GetGvL(),
                        me.Name) ==
                    false)
                {
                    GvlErrorListHelper.InsertVariable(GvlErrorListHelper.GetGvL(), me.ObjectGuid, me.Name, refId);
                }

                return;
            }

            if (!GvlErrorListHelper.ExistGvl())
            {
                GvlErrorListHelper.Create();
            }

            // Reached when the id is 0 or is also used by another text list; the object gets a
            // fresh id from GetNewTextRefId.
            IMetaObject metaToModify = null;
            try
            {
                metaToModify = APEnvironment.ObjectMgr.GetObjectToModify(e.ProjectHandle, e.ObjectGuid);

                ((LanrovelErrorListObject)metaToModify.Object).TextRefId = GetNewTextRefId();
            }
            finally
            {
                if (metaToModify != null) // zwingend notwendig
                {
                    // Writes the new id back before the variable is inserted with it. If assigning
                    // the id throws, the variable is still inserted, using the id the object had
                    // before.
                    APEnvironment.ObjectMgr.SetObject(metaToModify, true);

                    GvlErrorListHelper.InsertVariable(GvlErrorListHelper.GetGvL(),
                                                        metaToModify.ObjectGuid,
                                                        metaToModify.Name,
                                                        ((LanrovelErrorListObject)metaToModify.Object).TextRefId);
                }
            }
        }

        #endregion Link GVL
    }
}
