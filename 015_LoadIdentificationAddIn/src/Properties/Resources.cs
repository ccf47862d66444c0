/*
 * Gives typed access to the add-in's localized strings and images, stored in an embedded resource
 * table. Every property looks up its entry by name through one shared ResourceManager, which is
 * created on first use, using the culture held in Culture. Each property reads its entry again on
 * every access, so a changed Culture takes effect on the next read.
 */
namespace LoadIdentificationAddIn.Properties
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The add-in's strings (Resources.resx), looked up for the current UI culture.
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// Null until ResourceManager is first read; afterwards every lookup reuses this instance.
        /// </summary>
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("LoadIdentificationAddIn.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        /// <summary>
        /// When null, ResourceManager uses the thread's current UI culture. Setting it forces one
        /// culture for every property below. Entries missing in that culture fall back toward the
        /// neutral resources.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// GetString returns null for a key that is absent from every culture, so code displaying
        /// this text must cope with null.
        /// </summary>
        internal static string ErrorStopMeasurement => ResourceManager.GetString("ErrorStopMeasurement", Culture);
        internal static string MethodeWarnung => ResourceManager.GetString("MethodeWarnung", Culture);
        internal static string NichtZugeordnet => ResourceManager.GetString("NichtZugeordnet", Culture);
        internal static string ScopeDelayWarnung => ResourceManager.GetString("ScopeDelayWarnung", Culture);
        internal static string ScopeStartWarnung => ResourceManager.GetString("ScopeStartWarnung", Culture);
        internal static string Titel_Hauptseite => ResourceManager.GetString("Titel_Hauptseite", Culture);
        internal static string TriggerNichtErkannt => ResourceManager.GetString("TriggerNichtErkannt", Culture);
        internal static string Als_Vielfaches => ResourceManager.GetString("Als_Vielfaches", Culture);
        internal static string BelegterMessplatzFehler => ResourceManager.GetString("BelegterMessplatzFehler", Culture);
        internal static string DateiLesenFehler => ResourceManager.GetString("DateiLesenFehler", Culture);
        internal static string DateiSpeichernFehler => ResourceManager.GetString("DateiSpeichernFehler", Culture);
        internal static string DateiVersionHinweis => ResourceManager.GetString("DateiVersionHinweis", Culture);
        /// <summary>
        /// Every string key is case-sensitive and must match its resource entry exactly. Renaming
        /// either the property's key or the entry without the other makes the property return null.
        /// </summary>
        internal static string Drehmoment => ResourceManager.GetString("Drehmoment", Culture);
        internal static string FalscheZeichenFehler => ResourceManager.GetString("FalscheZeichenFehler", Culture);
        internal static string FehlerDatenmengeNichtUnterstuetzt => ResourceManager.GetString("FehlerDatenmengeNichtUnterstuetzt", Culture);
        internal static string FreierMessplatzFehler => ResourceManager.GetString("FreierMessplatzFehler", Culture);
        internal static string Frequenz => ResourceManager.GetString("Frequenz", Culture);
        internal static string Hilfedatei => ResourceManager.GetString("Hilfedatei", Culture);
        /// <summary>
        /// These two entries are separate keys, each looked up on its own.
        /// </summary>
        internal static string InitialeMotorumdrehungen_333 => ResourceManager.GetString("InitialeMotorumdrehungen_333", Culture);
        internal static string InitialeMotorumdrehungen_500 => ResourceManager.GetString("InitialeMotorumdrehungen_500", Culture);
        /// <summary>
        /// Each numbered entry, including MessungXX, is a distinct key with its own lookup.
        /// </summary>
        internal static string Messung01 => ResourceManager.GetString("Messung01", Culture);
        internal static string Messung02 => ResourceManager.GetString("Messung02", Culture);
        internal static string Messung03 => ResourceManager.GetString("Messung03", Culture);
        internal static string Messung04 => ResourceManager.GetString("Messung04", Culture);
        internal static string Messung05 => ResourceManager.GetString("Messung05", Culture);
        internal static string Messung06 => ResourceManager.GetString("Messung06", Culture);
        internal static string Messung07 => ResourceManager.GetString("Messung07", Culture);
        internal static string Messung08 => ResourceManager.GetString("Messung08", Culture);
        internal static string Messung09 => ResourceManager.GetString("Messung09", Culture);
        internal static string Messung10 => ResourceManager.GetString("Messung10", Culture);
        internal static string MessungXX => ResourceManager.GetString("MessungXX", Culture);
        internal static string Motordrehzahl => ResourceManager.GetString("Motordrehzahl", Culture);
        internal static string Motorgeschwindigkeit_rpm => ResourceManager.GetString("Motorgeschwindigkeit_rpm", Culture);
        internal static string Motorstrom => ResourceManager.GetString("Motorstrom", Culture);
        internal static string Motorstrom_lang => ResourceManager.GetString("Motorstrom_lang", Culture);
        internal static string Motorumdrehungen => ResourceManager.GetString("Motorumdrehungen", Culture);
        internal static string PDO_abschalten => ResourceManager.GetString("PDO_abschalten", Culture);
        internal static string ParaAenderungHinweis => ResourceManager.GetString("ParaAenderungHinweis", Culture);
        internal static string PdfViewerFehlt => ResourceManager.GetString("PdfViewerFehlt", Culture);
        internal static string Reibmoment => ResourceManager.GetString("Reibmoment", Culture);
        internal static string Titel_Drehzahl => ResourceManager.GetString("Titel_Drehzahl", Culture);
        internal static string Titel_FFT_SA => ResourceManager.GetString("Titel_FFT_SA", Culture);
        internal static string Ueberschrift_Bode => ResourceManager.GetString("Ueberschrift_Bode", Culture);
        internal static string Ueberschrift_Moment => ResourceManager.GetString("Ueberschrift_Moment", Culture);
        internal static string Ueberschrift_Strom => ResourceManager.GetString("Ueberschrift_Strom", Culture);
        internal static string Zeit_ms => ResourceManager.GetString("Zeit_ms", Culture);
        internal static string Zeit_s => ResourceManager.GetString("Zeit_s", Culture);
        /// <summary>
        /// Same lookup as above. The culture in effect when the property is read decides which
        /// translation is returned.
        /// </summary>
        internal static string Identschritt_SO => ResourceManager.GetString("Identschritt_SO", Culture);
        internal static string Identschritt_DO => ResourceManager.GetString("Identschritt_DO", Culture);
        internal static string Identschritt_RK => ResourceManager.GetString("Identschritt_RK", Culture);
        internal static string Identschritt_SA => ResourceManager.GetString("Identschritt_SA", Culture);
        internal static string Identschritt_SP => ResourceManager.GetString("Identschritt_SP", Culture);
        internal static string Bodeplot_StromRK => ResourceManager.GetString("Bodeplot_StromRK", Culture);
        internal static string Bodeplot_DrehzahlRK => ResourceManager.GetString("Bodeplot_DrehzahlRK", Culture);
        internal static string Bodeplot_PositionRK => ResourceManager.GetString("Bodeplot_PositionRK", Culture);
        /// <summary>
        /// Looked up lazily on each read, so text shown before and after a Culture change can
        /// differ.
        /// </summary>
        internal static string ErgebnisseBestimmen => ResourceManager.GetString("ErgebnisseBestimmen", Culture);
        internal static string ZustandWarnung => ResourceManager.GetString("ZustandWarnung", Culture);
        internal static string OsziWirdBenutzt => ResourceManager.GetString("OsziWirdBenutzt", Culture);
        internal static string IdentifikationAktiv => ResourceManager.GetString("IdentifikationAktiv", Culture);
        internal static string FreigabeNichtMoeglich => ResourceManager.GetString("FreigabeNichtMoeglich", Culture);
        internal static string KonfigurationFehlerhaftWarnung => ResourceManager.GetString("KonfigurationFehlerhaftWarnung", Culture);
        internal static string ApplikationUnbekanntWarnung => ResourceManager.GetString("ApplikationUnbekanntWarnung", Culture);
        internal static string ApplikationWarnung => ResourceManager.GetString("ApplikationWarnung", Culture);
        internal static string ApplikationWarnung2 => ResourceManager.GetString("ApplikationWarnung2", Culture);
        internal static string ReglerfreigabeHinweis => ResourceManager.GetString("ReglerfreigabeHinweis", Culture);
        internal static string Uebernehmen => ResourceManager.GetString("Uebernehmen", Culture);
        internal static string Phasenreserve => ResourceManager.GetString("Phasenreserve", Culture);
        internal static string Durchtrittsfrequenz => ResourceManager.GetString("Durchtrittsfrequenz", Culture);
        internal static string Traegheit => ResourceManager.GetString("Traegheit", Culture);
        internal static string Beschleunigung => ResourceManager.GetString("Beschleunigung", Culture);
        /// <summary>
        /// Two separate keys for the two amplitude labels; both follow the same culture rules as
        /// the other strings.
        /// </summary>
        internal static string PrbsAmplitudeDrz => ResourceManager.GetString("PrbsAmplitudeDrz", Culture);
        internal static string PrbsAmplitudePos => ResourceManager.GetString("PrbsAmplitudePos", Culture);
        /// <summary>
        /// Image entries go through GetObject and a cast to Bitmap. An entry of another type raises
        /// InvalidCastException, while a missing entry yields null, because casting null succeeds.
        /// </summary>
        internal static System.Drawing.Bitmap Achtung => (System.Drawing.Bitmap)ResourceManager.GetObject("Achtung", Culture);
        internal static System.Drawing.Bitmap Ok => (System.Drawing.Bitmap)ResourceManager.GetObject("Ok", Culture);
        /// <summary>
        /// Images are looked up with the same Culture as the strings, so a culture-specific image
        /// takes precedence over the neutral one when it exists.
        /// </summary>
        internal static System.Drawing.Bitmap DMS_Fit_Example => (System.Drawing.Bitmap)ResourceManager.GetObject("DMS_Fit_Example", Culture);
        internal static System.Drawing.Bitmap EMS_Fit_Example => (System.Drawing.Bitmap)ResourceManager.GetObject("EMS_Fit_Example", Culture);
        internal static System.Drawing.Bitmap KA_Fit_Example => (System.Drawing.Bitmap)ResourceManager.GetObject("KA_Fit_Example", Culture);
        internal static System.Drawing.Bitmap STR_Fit_Example => (System.Drawing.Bitmap)ResourceManager.GetObject("STR_Fit_Example", Culture);
        internal static System.Drawing.Bitmap ZMS_Fit_Example => (System.Drawing.Bitmap)ResourceManager.GetObject("ZMS_Fit_Example", Culture);
        /// <summary>
        /// Each read calls GetObject again rather than keeping the image in a field of this class.
        /// </summary>
        internal static System.Drawing.Bitmap Dreieck => (System.Drawing.Bitmap)ResourceManager.GetObject("Dreieck", Culture);
        internal static System.Drawing.Bitmap Sprung => (System.Drawing.Bitmap)ResourceManager.GetObject("Sprung", Culture);
        internal static System.Drawing.Bitmap Trapez => (System.Drawing.Bitmap)ResourceManager.GetObject("Trapez", Culture);
        internal static System.Drawing.Bitmap PRBS => (System.Drawing.Bitmap)ResourceManager.GetObject("PRBS", Culture);
    }
}
