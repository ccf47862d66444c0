using _3S.ELREVIA.LadderObjectAP;

namespace _3S.ELREVIA.LadderEditor.Paint
{
    /// <summary>
    /// Klasse welche alle Konstanten des Referenz-Produkts enthält
    /// </summary>
    internal static class Constants
    {
        #region allgemeine Pen-/Brushnamen -------------------------------------------------------
        /// <summary>
        /// Stift Default
        /// Hintergrundfarbe usw., vergleiche auch BlockEditor-Stiftverwendungskonzept
        /// </summary>
        internal const string Default_Border = "__defaultborder";

        /// <summary>
        /// Text-Farbe Default
        /// </summary>
        internal const string Default_Text = "__defaulttext";

        /// <summary>
        /// Text-Farbe Default Semitransparent
        /// Halbtransparenter Text für gleichzeitige Variablen und Kommentaranzeige
        /// </summary>
        internal const string Default_TextSemiOpaque = "defaulttextsemiopaque";

        /// <summary>
        /// Back-Farbe Default
        /// </summary>
        internal const string Default_Background = "__defaultbackground";

        /// <summary>
        /// Background-Farbe Default:
        /// Die zweite halbtransparent verwenden!
        /// </summary>
        internal const string Default_BackgroundOpaque = "defaultbackgroundopaque";

        /// <summary>
        /// Text-Element-Hintergrund (0)
        /// </summary>
        internal const string TextElementShadedBackground = "__textelementshadedbackground";

        /// <summary>
        /// Leerzeichen-Element-Hintergrund (0)
        /// </summary>
        internal const string EmptyPlaceholderBackground = "__emptyplaceholderbackground";

        /// <summary>
        /// Kommentartext
        /// </summary>
        internal const string CommentText = "__commenttext";

        /// <summary>
        /// Trennlinie Netzwerk
        /// </summary>
        internal const string NetworkSeparator = "networkseparator";

        /// <summary>
        /// Trennlinie Symbolbereich
        /// </summary>
        internal const string SymbolAreaSeparator = "symbolareaseparator";

        /// <summary>
        /// Blockvordergrund
        /// </summary>
        internal const string StandardItem_Foreground = "standarditemforeground";

        /// <summary>
        /// Blockhintergrund
        /// </summary>
        internal const string StandardItem_Background = "standarditembackground";

        /// <summary>
        /// Schatten für Verbindungslinien
        /// </summary>
        internal const string Connection_Shadow = "connectionshadow";

        /// <summary>
        /// Verbindungslinie
        /// </summary>
        internal const string Connection_Line = "connectionline";
        #endregion

        #region LD-Stiftnamen (Ziel "LadderEditor") -------------------------------------------------
        /// <summary>
        /// Hintergrund Positionen
        /// </summary>
        internal const string PositionBackground = "positionbackground";

        /// <summary>
        /// Hintergrund Positionen in Tracking-Modus
        /// </summary>
        internal const string PositionBackground_Highlighted = "positionbackgroundhighlighted";

        /// <summary>
        /// Hintergrund einer selektierten Position
        /// </summary>
        internal const string Selection_Background = "selectionbackground";

        /// <summary>
        /// Vordergrund einer selektierten Position
        /// </summary>
        internal const string Selection_Foreground = "selectionforeground";

        /// <summary>
        /// Augen einer selektierten Position
        /// </summary>
        internal const string Selection_PrimaryForeground = "selectionprimaryforeground";

        /// <summary>
        /// Hintergrund des markierten Netzwerkes
        /// </summary>
        internal const string Selection_ActiveNetwork = "activenetwork";

        /// <summary>
        /// Monitoring-Vordergrund
        /// </summary>
        internal const string Monitoring_Foreground = "monitoringforeground";

        /// <summary>
        /// Monitoring-Hintergrund
        /// </summary>
        internal const string Monitoring_Background = "monitoringbackground";

        /// <summary>
        /// Stiftfarbe für Boolsche Variablen mit dem Wert wahr
        /// </summary>
        internal const string Monitoring_Bool_True = "monitoringbooltrue";

        /// <summary>
        /// Stiftfarbe für Boolsche Variablen mit dem Wert falsch
        /// </summary>
        internal const string Monitoring_Bool_False = "monitoringboolfalse";

        /// <summary>
        /// Farbengebung für Breakpoints
        /// </summary>
        internal const string Monitoring_BP_Transparent = "monitoringbptransparent";

        /// <summary>
        /// Background Monitoringmodus
        /// </summary>
        internal const string Monitoring_Background_Dark = "monitoringbackgrounddark";

        #region Modification
        /// <summary>
        /// Modification: changed item
        /// </summary>
        internal const string Modification_ChangedForeground = "mod_changed_foregnd";
        /// <summary>
        /// Modification: added item
        /// </summary>
        internal const string Modification_AddedForeground = "mod_added_foregnd";
        /// <summary>
        /// Modification: deleted items
        /// </summary>
        internal const string Modification_DeletedForeground = "mod_deleted_foregnd";

        /// <summary>
        /// Modification: accepted correctedbackground
        /// </summary>
        internal const string Modification_AcceptedBackground = "mod_accepted_bck";
        /// <summary>
        /// Modification: not equal background
        /// </summary>
        internal const string Modification_NotEqualBackground = "mod_notequal_bck";
        #endregion

        /// <summary>
        /// Stiftfarbe für Reaktionen auf das Aufforderung Vom Anwender
        /// </summary>
        internal const string Attention_Required = "attention";

        #endregion
    }
}
