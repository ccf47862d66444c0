/*
 * Pins a span, given as a start position and a length, inside one object and renders it as text
 * for display. Equality and hashing cover the object id, the position and the length, while the
 * text is computed once through the breakpoint and object managers and then cached.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Breakpoints
{
    sealed class PositionData : IEquatable<PositionData>
    {
        /// <summary>
        /// Filled on the first ToString call and reused afterwards, including the fallback value.
        /// </summary>
        private string _cachedToString;

        public PositionData(ObjectId oid, long nPosition, int nLength)
        {
            this.ObjectId = oid ?? throw new ArgumentNullException("oid");
            this.Position = nPosition;
            this.Length = nLength;
        }

        private ObjectId ObjectId { get; }

        public long Position { get; }
        public int Length { get; }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as PositionData);
        }

        public bool Equals(PositionData other)
        {
            if (this == other)
            {
                return true;
            }
            if (other == null)
            {
                return false;
            }

            return other.ObjectId.Equals(this.ObjectId)
                && (other.Position == this.Position)
                && (other.Length == this.Length);
        }

        public override int GetHashCode()
        {
            return this.ObjectId.GetHashCode() ^ this.Position.GetHashCode() ^ this.Length.GetHashCode();
        }

        public override string ToString()
        {
            return this._cachedToString ?? (this._cachedToString = this.ComputeToString());
        }

        private string ComputeToString()
        {
            try
            {
                long lReturnPos;
                int ignored;
                // A position equal to the object's implicit return position is shown as RETURN
                // instead of its text; the length returned through the out parameter is not used.
                if (APEnvironment.BPMgr.GetImplicitReturnPosition(this.ObjectId.ProjectHandle, this.ObjectId.ObjectGuid, out lReturnPos, out ignored))
                {
                    if (this.Position == lReturnPos)
                    {
                        return "RETURN";
                    }
                }

                var metaObject = APEnvironment.ObjectMgr.GetObjectToRead(this.ObjectId.ProjectHandle, this.ObjectId.ObjectGuid);
                Debug.Assert(metaObject != null);

                return metaObject.Object.GetPositionText(this.Position);
            }
            catch
            {
                return "???";
            }
        }
    }


}
