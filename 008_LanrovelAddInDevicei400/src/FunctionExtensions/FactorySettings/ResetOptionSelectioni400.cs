/*
 * Holds the chosen options for the i400 reset sequence; each flag turns on one step of
 * FactorySettingsTransferi400.Execute, which runs them in a fixed order.
 */
namespace Lanrovel.AddIn.Devicei400.FunctionExtensions.FactorySettings
{
    public class ResetOptionSelectioni400
    {
        public bool LoadSavedParameterSet
        {
            get;
            set;
        }

        public bool LoadOemParameterSet
        {
            get;
            set;
        }
                
        public bool LoadFactorySetting
        {
            get;
            set;
        }

        /// <summary>
        /// Not counted when Execute splits progress into per-step shares.
        /// </summary>
        public bool SaveParameterSetAfterLoading
        {
            get;
            set;
        }

        public bool DeleteLogbook
        {
            get;
            set;
        }

        public bool DeletePLCApplication
        {
            get;
            set;
        }

        public bool Enable
        {
            get;
            set;
        }
    }
}
