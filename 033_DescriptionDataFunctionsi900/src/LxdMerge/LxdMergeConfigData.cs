/*
 * A plain data holder with no logic. It keeps per-culture strings, each dictionary keyed by
 * CultureInfo, plus a list of extra files. Every collection starts empty rather than null.
 * LxdMergeData keeps one instance and reads SelectTextFor4000List through its
 * TaRelatedSelectTextsFor4000 property.
 */
using DorsaVo;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security;

namespace DescriptionDataFunctions.i900.LxdMerge
{
    class LxdMergeConfigData
    {
        internal String VendorName;

        internal Dictionary<CultureInfo, String> ProductNameList = new Dictionary<CultureInfo, string>();

        internal Dictionary<CultureInfo, String> ProductNameSuffixList = new Dictionary<CultureInfo, String>();

        internal Dictionary<CultureInfo, String> ProductInfoTextList = new Dictionary<CultureInfo, string>();

        internal Dictionary<CultureInfo, String> ProductInfoTextSuffixList = new Dictionary<CultureInfo, String>();

        internal Dictionary<CultureInfo, String> SelectTextFor1018Sub2List = new Dictionary<CultureInfo, string>();

        internal Dictionary<CultureInfo, String> SelectTextFor1018Sub2SuffixList = new Dictionary<CultureInfo, String>();

        internal Dictionary<CultureInfo, String> SelectTextFor4000List = new Dictionary<CultureInfo, string>();

        /// <summary>
        /// These are files named by the configuration; LxdMergeData keeps a separate list for files
        /// the caller supplies.
        /// </summary>
        internal List<FileInfo> AdditionalFilesForLxdDefinedByConfig = new List<FileInfo>();

        internal Dictionary<CultureInfo, String> SelectTextFor2013Sub1List = new Dictionary<CultureInfo, string>();
    }
}
