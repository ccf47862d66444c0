/*
 * Counter-based id generator that starts at 1000 and is saved and restored as an invariant-culture
 * decimal string.
 */
namespace Lanrovel.PlcDesigner.CamEditor.Plugin.Model
{
    #region Using Directives

    using System;
    using System.Globalization;

    using global::PELTELOR.ElreVia.Core.Objects;

    #endregion

    internal class LocalUniqueIdGenerator : IUniqueIdGenerator 
    {
        private Int64 _id = 1000;

        public void Reset()
        {
            _id = 1000;
        }

        public Int64 GetNext(Boolean bMarkAsUsed)
        {
            if (bMarkAsUsed)
            {
                return _id++;
            }
            return _id;
        }

        /// <summary>
        /// Moves the counter past the given id. For example, with the counter at 1000, Use(1500)
        /// sets it to 1501 and Use(10) sets it to 1001.
        /// </summary>
        public void Use(Int64 nId)
        {
            _id = Math.Max(nId, _id) + 1;
        }

        public bool IsUsed(Int64 nId)
        {
            return nId <= _id;
        }

        public void RestoreFromString(string st)
        {
            _id = Int64.Parse(st, CultureInfo.InvariantCulture);
        }

        public string StoreToString()
        {
            return _id.ToString(CultureInfo.InvariantCulture);
        }
    }
}
