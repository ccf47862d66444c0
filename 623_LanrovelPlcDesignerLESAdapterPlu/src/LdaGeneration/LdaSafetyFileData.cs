/*
 * Holds safety data, a safety parameter set and its hash as one read-only value, plus the names of
 * the safety parameter and password files. An instance can only be built with all three values
 * present and both byte arrays non-empty.
 */
namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.LdaGeneration
{
    using System;

    using Lanrovel.PlcDesigner.SafetyParameterList.Contracts;

    internal sealed class LdaSafetyFileData
    {
        /// <summary>
        /// Null checks come before emptiness checks, so a null array raises ArgumentNullException
        /// and a zero-length array raises ArgumentException, each naming the offending parameter.
        /// </summary>
        public LdaSafetyFileData(ISafetyData safetyData, byte[] safetyParameterSet, byte[] hashSafetyParameterSet)
        {
            if (safetyData == null)
            {
                throw new ArgumentNullException("safetyData");
            }

            if (safetyParameterSet == null)
            {
                throw new ArgumentNullException("safetyParameterSet");
            }

            if (hashSafetyParameterSet == null)
            {
                throw new ArgumentNullException("hashSafetyParameterSet");
            }

            if (safetyParameterSet.Length == 0)
            {
                throw new ArgumentException("Value cannot be empty.", "safetyParameterSet");
            }

            if (hashSafetyParameterSet.Length == 0)
            {
                throw new ArgumentException("Value cannot be empty.", "hashSafetyParameterSet");
            }

            this.SafetyData = safetyData;
            this.SafetyParameterSet = safetyParameterSet;
            this.HashSafetyParameterSet = hashSafetyParameterSet;
        }

        public ISafetyData SafetyData
        {
            get;
        }

        public byte[] SafetyParameterSet
        {
            get;
        }

        public byte[] HashSafetyParameterSet
        {
            get;
        }

        /// <summary>
        /// Fixed file names; because they are const, their values are compiled into the code that
        /// uses them.
        /// </summary>
        public const string SafetyParameterFileName = "SafetyParameters.bin";

        public const string SafetyPasswordFileName = "SafePWD.pwd";
    }
}
