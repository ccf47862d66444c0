/*
 * Declares read-only access to a group of optional ladder-editor colors: the rubber band,
 * connections and pins, and standard, comment, selected, monitoring and flow-control items. Every
 * getter returns a nullable Color, so an implementer can return null for any entry it leaves
 * unset.
 */
namespace PELTELOR.ELREVIA.LadderEditor
{
    using System;
    using System.Drawing;
    using System.Xml.Serialization;

    internal interface IThemeLadderGeneralColors
    {
        Nullable<Color> RubberBand
        {get;}
        Nullable<Color> ConnectionsAndPins
        {get;}
        Nullable<Color> StandardItemForeground
        {get;}
        Nullable<Color> StandardItemBackground
        {get;}
        Nullable<Color> StandardItemAlternativebackground
        {get;}
        Nullable<Color> CommentForeground
        {get;}
        Nullable<Color> CommentBackground
        {get;}
        Nullable<Color> Selectedforeground
        {get;}
        Nullable<Color> Selectedbackground
        {get;}
        Nullable<Color> SelectedAlternativebackground
        {get;}
        Nullable<Color> MonitoringBackground
        {get;}
        Nullable<Color> MonitoringForeground
        {get;}
        /// <summary>
        /// MonitoringBoolTrue and MonitoringBoolFalse are two separate entries, one for each
        /// boolean state.
        /// </summary>
        Nullable<Color> MonitoringBoolTrue
        {get;}
        Nullable<Color> MonitoringBoolFalse
        {get;}
        Nullable<Color> FlowControlBackground
        {get ;}
        Nullable<Color> FlowControlForeground
        {get;}
    }
}
