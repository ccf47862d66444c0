using System;
using System.Globalization;
using System.Resources;

namespace Lanrovel.Motion.Contracts.Presenter
{
    /// <summary>
    /// <see cref="WorkingDirection"/> Converter
    /// </summary>
    public static class WorkingDirectionConverter
    {
        /// <summary>
        /// Convert to string.
        /// </summary>
        /// <param name="val">The value.</param>
        /// <returns>value as string in the first letter is captial.</returns>
        public static string ToString(
            WorkingDirection val)
        {
            // Only the three named members map to tokens. Any other value, such as one cast from
            // an integer, throws ArgumentOutOfRangeException.
            switch (val)
            {
                case WorkingDirection.Positive: return xxystehysyibiopqt.plaqlvxkwifabcd;
                case WorkingDirection.Negative: return xxystehysyibiopqt.dyvkrpgkoedfovbf;
                case WorkingDirection.Both: return xxystehysyibiopqt.njyjfpzketxcrdmn;
                default: throw new ArgumentOutOfRangeException(xxystehysyibiopqt.tfzirdhdlzgbkcbw); 
            }
        }

        /// <summary>
        /// Parse a string token and convert to WorkingDirection. 
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns>If the toke is valid returns the <see cref="WorkingDirection"/>, other wise would 
        /// throw an exception.</returns>
        /// <exception cref="ArgumentOutOfRangeException">Invalid string token.</exception>
        public static WorkingDirection Parse(string token)
        {
            // The switch matches tokens by exact ordinal comparison, so case and surrounding
            // whitespace must match. A null or unknown token falls to the default branch and
            // throws.
            switch (token)
            {
                // The tokens matched here are separate constants from those that ToString returns.
                // A round trip only works if each pair holds the same text.
                case xxystehysyibiopqt.dmzqdojuvmtyoufz: return WorkingDirection.Positive;
                case xxystehysyibiopqt.uqskyvvfpovqqulr: return WorkingDirection.Negative;
                case xxystehysyibiopqt.lgmzfordcdofgvdf: return WorkingDirection.Both;
                default: throw new ArgumentOutOfRangeException(xxystehysyibiopqt.zbrvhfiidsosvhcv); 
            }
        }
    }

    /// <summary>
    /// <see cref="TrackModeKind"/> converter.
    /// </summary>
    public static class TrackModeConverter
    {
        /// <summary>
        /// Convert to string.
        /// </summary>
        /// <param name="val">The value.</param>
        /// <returns>Value as string where first letter is capital.</returns>
        public static string ToString(
            TrackModeKind val)
        {
            // Only ConstantFrequency and ConstantVelocity are mapped. Adding a member to
            // TrackModeKind needs a case here and in Parse, or it throws.
            switch (val)
            {
                case TrackModeKind.ConstantFrequency: return xxystehysyibiopqt.rdmjlztdgubkofwk;
                case TrackModeKind.ConstantVelocity: return xxystehysyibiopqt.wcqmrrnwfiwrpjzg;
                default: throw new ArgumentOutOfRangeException(xxystehysyibiopqt.cnezweebrhiglabe); 
            }
        }

        /// <summary>
        /// Parse the string token to <see cref="TrackModeKind"/>. 
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns><see cref="TrackModeKind"/> if the passed token is valid, other wise would throw an <see cref="ArgumentOutOfRangeException"/>.</returns>
        public static TrackModeKind Parse(string token)
        {
            // Matching is exact and case-sensitive. Null or an unmatched token throws
            // ArgumentOutOfRangeException.
            switch (token)
            {
                case xxystehysyibiopqt.enxgaslsdaiezsml: return TrackModeKind.ConstantFrequency;
                case xxystehysyibiopqt.owhkzsvubdikmxkq: return TrackModeKind.ConstantVelocity;
                default: throw new ArgumentOutOfRangeException(xxystehysyibiopqt.iisfwpwdfrrmaswj); 
            }
        }
    }

    /// <summary>
    /// <see cref="SourceKind"/> converter.
    /// </summary>
    public static class PTraverseTypeConverter
    {
        /// <summary>
        /// Convert to string.
        /// </summary>
        /// <param name="val">The value.</param>
        /// <returns>Value as string.</returns>
        public static string ToString(
            SourceKind val)
        {
            // Internal, External and Imported are the only values with a token. Any other value
            // throws.
            switch (val)
            {
                case SourceKind.Internal: return xxystehysyibiopqt.lohkqsnwochglnzz;
                case SourceKind.External: return xxystehysyibiopqt.mcmezmduitbkzqjl;
                case SourceKind.Imported: return xxystehysyibiopqt.yxpilyjtrvlghfbf;
                default:throw new ArgumentOutOfRangeException(xxystehysyibiopqt.pkobwyloomusstgu);   
            }
        }

        /// <summary>
        /// Parses the specified token.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns><see cref="SourceKind"/> if the token is valid, other wise would throw an <see cref="ArgumentOutOfRangeException"/>.</returns>
        public static SourceKind Parse(string token)
        {
            // Parse must accept every token that ToString produces, or saved values will not read
            // back.
            switch (token)
            {
                case xxystehysyibiopqt.szhgehcrmgtkgkna: return SourceKind.Internal;
                case xxystehysyibiopqt.rtkhyeolhuieakix: return SourceKind.External;
                case xxystehysyibiopqt.ekweuxwaqjhexlcs: return SourceKind.Imported;
                default:
                    throw new ArgumentOutOfRangeException(xxystehysyibiopqt.lkhyxmkelevkpthz);
            }
        }
    }

    /// <summary>
    /// <see cref="AxisScale"/> converter.
    /// </summary>
    public static class PScaleTypeConverter
    {
        /// <summary>
        /// Convert to string.
        /// </summary>
        /// <param name="val">The value.</param>
        /// <returns>Value as string.</returns>
        public static string ToString(
            AxisScale val)
        {
            // Only Modulo and MaxMinPosition are mapped. Any other AxisScale value throws.
            switch (val)
            {
                case AxisScale.Modulo: return xxystehysyibiopqt.ztwcytytotmrhxbg;
                case AxisScale.MaxMinPosition: return xxystehysyibiopqt.ovoxwweubnngbhmi;
                default: throw new ArgumentOutOfRangeException(xxystehysyibiopqt.mfokdxzhqwrmcbpy);   
            }
        }


        /// <summary>
        /// Parses the specified token.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns><see cref="AxisScale"/> if the token is valid, other wise would result in an <see cref="ArgumentOutOfRangeException"/>. </returns>
        public static AxisScale Parse(string token)
        {
            // A null or unmatched token throws instead of falling back to a default scale.
            switch (token)
            {
                case xxystehysyibiopqt.szsuaecigyfiaojj: return AxisScale.Modulo;
                case xxystehysyibiopqt.oomplxharyhdhhnu: return AxisScale.MaxMinPosition;
                default: throw new ArgumentOutOfRangeException(xxystehysyibiopqt.kjmmzvfzsfdkjwsz);   
            }
        }
    }

    /// <summary>
    /// <see cref="PResizeMode"/> converter.
    /// </summary>
    public static class PResizeModeConverter
    {
        /// <summary>
        /// Convert to string.
        /// </summary>
        /// <param name="val">The value.</param>
        /// <returns>Value as string.</returns>
        public static string ToString(PResizeMode val)
        {
            // Both resize modes are mapped. Any other value throws ArgumentOutOfRangeException.
            switch (val)
            {
                case PResizeMode.Resizable: return xxystehysyibiopqt.xgqncalbagrbpkvw;
                case PResizeMode.NonResizable: return xxystehysyibiopqt.xgqybgithqlkyaon;
                default: throw new ArgumentOutOfRangeException(xxystehysyibiopqt.pngmfyfaugerlkyt); 
            }
        }

        /// <summary>
        /// Parses the specified token.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns><see cref="PResizeMode"/> if the token is valid, other wise results in an <see cref="ArgumentOutOfRangeException"/>.</returns>
        /// <exception cref="ArgumentOutOfRangeException">Invalid string token.</exception>
        public static PResizeMode Parse(string token)
        {
            // Tokens must match exactly. Null or unknown text throws.
            switch (token)
            {
                case xxystehysyibiopqt.txjziwnhwawcxsuf: return
                        PResizeMode.Resizable;
                case xxystehysyibiopqt.xsshsuzsjhafowzu: return
                        PResizeMode.NonResizable;
                default: throw new ArgumentOutOfRangeException(xxystehysyibiopqt.faucwtbhlvvlrayc); 
            }
        }
    }
}
