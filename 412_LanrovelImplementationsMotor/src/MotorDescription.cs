/*
 * Wraps one LXD motor document together with the package file it came from, and exposes the
 * motor's name, preview flag and library id. Every property except DescriptionFileName reads
 * through Lxd and its Motor element, so these properties need a non-null Lxd. ResolvePreview
 * replaces Lxd with a document read again from the description file, looked up by the current
 * LXD's file name, with strings for the current culture only.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Ldp;
using DorsaVo;
using Lanrovel.Engineering.Motor.Contracts.Model;


namespace Lanrovel.Implementations.Motor
{
    // ReSharper disable once InconsistentNaming
    internal class MotorDescription : IMotorDescription
    {
        /// <summary>
        /// The file is kept so that ResolvePreview can reopen it later and DescriptionFileName can
        /// report its name.
        /// </summary>
        public MotorDescription(LXD lxd, FileInfo descriptionFile)
        {
            // Tracing is obtained once per instance and is used only to record read failures in
            // ResolvePreview.
            tracing = SystemManager.GetTracing(this);
            this.descriptionFile = descriptionFile;
            Lxd = lxd;
        }

        private readonly ITracing tracing;
        private readonly FileInfo descriptionFile;

        #region MotorDescription Members

        #region IMotorDescription Members

        /// <summary>
        ///     IMotorDescription.DescriptionFileName Property
        /// </summary>
        public string DescriptionFileName
        {
            get { return descriptionFile.Name; }
        }

        /// <summary>
        ///     IMotorDescription.MotorName Property
        /// </summary>
        public string MotorName
        {
            // The localized text is chosen by CultureSettings.Language, whereas ResolvePreview
            // loads strings for CultureInfo.CurrentCulture.
            get { return LxdMotor.MotorIdentity.ProductNameElement.GetLocalizedCDATA(CultureSettings.Language); }
        }

        /// <summary>
        ///     IMotorDescription.IsPreview Property
        /// </summary>
        public bool IsPreview
        {
            get
            {
                // Reads the flag from the motor's enclosing LXD rather than from Lxd directly.
                LXDMotor motor = LxdMotor;
                LXD lxd = motor.EnclosingLXD;
                return lxd.IsPreviewOnly;
            }
        }


        /// <summary>
        ///     IMotorDescription.ResolvePreview Method
        /// </summary>
        public void ResolvePreview()
        {
            LDP lDP = new LDP();
            try
            {
                lDP.Open(descriptionFile.FullName, FileAccess.Read);
                // The file name comes from the LXD loaded before this call, and Lxd changes only
                // if GetLXD returns without throwing.
                Lxd = lDP.GetLXD(LxdMotor.EnclosingLXD.FileName, new List<CultureInfo> 
                                                                 {CultureInfo.CurrentCulture}, LDP.StringTableType.LocalizedStrings);
            }
            catch (Exception exception)
            {
                // The exception is not rethrown, so the caller is not told and Lxd keeps its
                // earlier value.
                tracing.Exception("Error reading Lxd description.", exception);
            }
            finally
            {
                // Runs on success and on failure, including when Open itself threw.
                lDP.Close();
            }
        }

        /// <summary>
        ///     IMotorDescription.LanrovelMotorIdC86 Property
        /// </summary>
        /// <value>The lanrovel motor id used in the motor library through c85 and c86.</value>
        public int LanrovelMotorIdC86
        {
            get
            {
                // When the identity element lacks the attribute, callers get 0 instead of a value
                // read from the element.
                if (LxdMotor.MotorIdentity.HasAttribute(@"LanrovelMotorIdC86"))
                {
                    return LxdMotor.MotorIdentity.LanrovelMotorIdC86;
                }
                return 0;
            }
        }

        /// <summary>
        ///     IMotorDescription.Lxd Property
        /// </summary>
        public LXD Lxd { get; private set; }

        /// <summary>
        ///     IMotorDescription.LxdMotor Property
        /// </summary>
        public LXDMotor LxdMotor
        {
            get { return Lxd.Motor; }
        }

        #endregion

        #endregion
    }
}
