/*
 * Hands out numeric IDs from a range that a bit mask defines. The constructor finds the first run
 * of set bits in the mask, makes its lowest bit the step size, and offsets the whole range by a
 * start value. NextId then walks from the range minimum in steps of that size until it reaches the
 * maximum. The five fields carry serialization attributes, so the counter's position is stored
 * along with the range.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    [TypeGuid("{2E25EBE8-BD76-4922-82A8-9E4B7CA5F741}")]
    [StorageVersion("3.4.0.0")]
    public class IdCalculationHelper : GenericObject2
    {
        [DefaultSerialization("IdMin")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private long _lIdMin;

        [DefaultSerialization("IdMax")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private long _lIdMax;

        /// <summary>
        /// Stored under the key "Id". It holds the value the next NextId call returns, and each
        /// call moves it up by _lIdStep.
        /// </summary>
        [DefaultSerialization("Id")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private long _lIdNext;

        /// <summary>
        /// Holds the mask plus the start offset. This class only stores it and exposes it through
        /// RangeMask.
        /// </summary>
        [DefaultSerialization("IdMask")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private long _lRangeMask;

        [DefaultSerialization("IdStep")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private long _lIdStep;


        /// <summary>
        /// Worked example: lStart 0 and lMask 0x0000FF00 give min 256, max 65535 and step 256.
        /// NextId then returns 256, 512 and so on, up to 65280.
        /// </summary>
        public IdCalculationHelper(long lStart, long lMask)
        {
            long lRangeStart, lRangeEnd;

            // check mask
            FindRangeBounds(lMask, out lRangeStart, out lRangeEnd);

            _lRangeMask = lMask + lStart;
            _lIdNext = _lIdMin = lStart + lRangeStart;
            _lIdMax = lStart + lRangeEnd;
            _lIdStep = lRangeStart;
        } // IdCalculationHelper()


        /// <summary>
        /// Leaves every field at zero, so NextId throws InvalidOperationException until the range
        /// is filled in, for example through the internal setters.
        /// </summary>
        public IdCalculationHelper()
        {
        } // IdCalculationHelper()


        /// <summary>
        /// Only checks the bounds. It does not check that lId sits on a step boundary.
        /// </summary>
        public bool IsValidId(long lId)
        {
            return (lId >= _lIdMin) && (lId <= _lIdMax);
        } // IsValidId()


        public long NextId()
        {
            // A zero mask fails here. It gives lRangeStart 1 and lRangeEnd 0, so with lStart 0
            // _lIdMax is 0.
            if ((_lIdMin == _lIdMax) || (_lIdMin == 0) || (_lIdMax == 0) || (_lIdStep == 0))
                throw new System.InvalidOperationException("The ID-Range is not initialized correctly");

            long lId = _lIdNext;
            // The value equal to _lIdMax is never handed out, even though IsValidId accepts it.
            if (lId >= _lIdMax)
				throw new IdsExceededException();

            _lIdNext += _lIdStep;
            return lId;
        } // NextId()

        #region Internal

        internal long IdMin
        {
            get
            {
                return _lIdMin;
            }
            set
            {
                _lIdMin = value;
            }
        }

        internal long IdMax
        {
            get
            {
                return _lIdMax;
            }
            set 
            { 
                _lIdMax = value; 
            }
        }

        internal long IdStep
        {
            get 
            { 
                return _lIdStep; 
            }
            set 
            {
                _lIdStep = value; 
            }
        }

        internal long IdNext
        {
            get
            {
                return _lIdNext; 
            }
            set 
            {
               _lIdNext = value; 
            }
        }

        internal long RangeMask
        {
            get
            {
                return _lRangeMask; 
            }
            set {
               _lRangeMask = value; 
            }
        }

        #endregion


        #region HelperMethods

        /// <summary>
        /// The first loop counts trailing zero bits, and lRangeStart becomes the lowest set bit.
        /// The second loop keeps counting through the next run of ones, so lRangeEnd becomes all
        /// bits below the top of that run. Any set bits above the first run are ignored.
        /// </summary>
        private void FindRangeBounds(long lRange, out long lRangeStart, out long lRangeEnd)
        {
            // check mask for reserved ids
            int nCount = 0;
            while ((lRange != 0) && (lRange & 0x1) == 0)
            {
                lRange >>= 1;
                nCount++;
            }
            lRangeStart = 1L << nCount;

            while ((lRange != 0) && (lRange & 0x1) != 0)
            {
                lRange >>= 1;
                nCount++;
            }
            lRangeEnd = (1L << nCount) - 1;
        } // FindRangeBounds()

        #endregion

    } // Class
} // Namespace
