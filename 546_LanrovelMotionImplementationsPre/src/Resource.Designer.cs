namespace Lanrovel.Motion.Implementations.Presenter {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resource {

        private static global::System.Resources.ResourceManager resourceManager;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager Manager {
            get {
                if (object.ReferenceEquals(resourceManager, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(ResourceStringLoader.GetString(10022), typeof(Resource).Assembly);
                    resourceManager = temp;
                }
                return resourceManager;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string ResourceString01 {
            get {
                return Manager.GetString("_BoS_TheTargetPositionIsOutsideTheBounds", resourceCulture);
            }
        }

        internal static string ResourceString02 {
            get {
                return Manager.GetString("_BoS_VerticalMotionNotSupportedOnClosedTracks", resourceCulture);
            }
        }

        internal static string ResourceString03 {
            get {
                return Manager.GetString("_CC_CurveDetailsDoesNotMatchTheTappetsTrack", resourceCulture);
            }
        }

        internal static string ResourceString04 {
            get {
                return Manager.GetString("_CTrL_2DModeTappetsCannotChangeTheirTrack", resourceCulture);
            }
        }

        internal static string ResourceString05 {
            get {
                return Manager.GetString("_СС_TheTappetIndexIsOutOfRange", resourceCulture);
            }
        }

        internal static string ResourceString06 {
            get {
                return Manager.GetString("_СС_TheTappetNameIdIsNotValid", resourceCulture);
            }
        }

        internal static string ResourceString07 {
            get {
                return Manager.GetString("_СС_TheTappetsTrackIdIsNotValid", resourceCulture);
            }
        }

        internal static string ResourceString08 {
            get {
                return Manager.GetString("_TrL_theClosedTrackCannotContainAMapping", resourceCulture);
            }
        }

        internal static string ResourceString09 {
            get {
                return Manager.GetString("_TrL_theOpenTrackCannotContainACurve", resourceCulture);
            }
        }

        internal static string ResourceString10 {
            get {
                return Manager.GetString("_TrL_theOpenTrackCannotContainVerticalMotions", resourceCulture);
            }
        }

        internal static string ResourceString11 {
            get {
                return Manager.GetString("_TrL_TheTappetDoesNotBelongTo2DMode", resourceCulture);
            }
        }

        internal static string ResourceString12 {
            get {
                return Manager.GetString("_TrL_TheTappetNameIdIsNotValid", resourceCulture);
            }
        }

        internal static string ResourceString13 {
            get {
                return Manager.GetString("_TrL_TheTrackNameIdIsNotValid", resourceCulture);
            }
        }

        internal static string ResourceString14 {
            get {
                return Manager.GetString("_TrL_TheVerticalMotionDoestNotHaveVerticalTracks", resourceCulture);
            }
        }

        internal static string ResourceString15 {
            get {
                return Manager.GetString("_TrL_TheVerticalMotionDoestNotHaveVerticalTracks2D", resourceCulture);
            }
        }

        internal static string ResourceString16 {
            get {
                return Manager.GetString("CD_ActualRigVelocity", resourceCulture);
            }
        }

        internal static string ResourceString17 {
            get {
                return Manager.GetString("CD_PositionInMotionSection", resourceCulture);
            }
        }

        internal static string ResourceString18 {
            get {
                return Manager.GetString("CD_TrackPositionPercent", resourceCulture);
            }
        }

        internal static string ResourceString19 {
            get {
                return Manager.GetString("CD_TrackPositionSegment", resourceCulture);
            }
        }

        internal static string ResourceString20 {
            get {
                return Manager.GetString("CD_TrackPositionSegmentType", resourceCulture);
            }
        }

        internal static string ResourceString21 {
            get {
                return Manager.GetString("CD_TrackPositionSegmentTypeTotal", resourceCulture);
            }
        }

        internal static string ResourceString22 {
            get {
                return Manager.GetString("CD_TrackPositionSegmentTotal", resourceCulture);
            }
        }

        internal static string ResourceString23 {
            get {
                return Manager.GetString("CD_TrackPositionX", resourceCulture);
            }
        }

        internal static string ResourceString24 {
            get {
                return Manager.GetString("CD_TrackPositionY", resourceCulture);
            }
        }

        internal static string ResourceString25 {
            get {
                return Manager.GetString("TLM_MappingDataOrder", resourceCulture);
            }
        }

        internal static string ResourceString26 {
            get {
                return Manager.GetString("TLM_MappingType", resourceCulture);
            }
        }

        internal static string ResourceString27 {
            get {
                return Manager.GetString("TLM_MappingVerticalLowerRadius", resourceCulture);
            }
        }

        internal static string ResourceString28 {
            get {
                return Manager.GetString("TLM_MappingVerticalUpperRadius", resourceCulture);
            }
        }

        internal static string ResourceString29 {
            get {
                return Manager.GetString("TLM_TrackLength", resourceCulture);
            }
        }

        internal static string ResourceString30 {
            get {
                return Manager.GetString("TLM_TrackMode", resourceCulture);
            }
        }

        internal static string ResourceString31 {
            get {
                return Manager.GetString("TLM_TrackType", resourceCulture);
            }
        }

        internal static string ResourceString32 {
            get {
                return Manager.GetString("TLM_WorkingDirection", resourceCulture);
            }
        }

        internal static string ResourceString33 {
            get {
                return Manager.GetString("TLM_X", resourceCulture);
            }
        }

        internal static string ResourceString34 {
            get {
                return Manager.GetString("TrL_TappetMotionIsOutOfBounds", resourceCulture);
            }
        }

        internal static string ResourceString35 {
            get {
                return Manager.GetString("TrL_TheFirstCurveRhsMustBeZero", resourceCulture);
            }
        }

        internal static string ResourceString36 {
            get {
                return Manager.GetString("TrL_TheLastCurveLhsMustBeZero", resourceCulture);
            }
        }

        internal static string ResourceString37 {
            get {
                return Manager.GetString("TrL_TheTrackCurveIndexIsOutOfRange", resourceCulture);
            }
        }

        internal static string ResourceString38 {
            get {
                return Manager.GetString("TrL_TheTrackCurveNameIsNotValid", resourceCulture);
            }
        }

        internal static string ResourceString39 {
            get {
                return Manager.GetString(ResourceStringLoader.GetString(14119), resourceCulture);
            }
        }

        internal static string ResourceString40 {
            get {
                return Manager.GetString(ResourceStringLoader.GetString(14280), resourceCulture);
            }
        }

        internal static string ResourceString41 {
            get {
                return Manager.GetString(ResourceStringLoader.GetString(14314), resourceCulture);
            }
        }

        internal static string ResourceString42 {
            get {
                return Manager.GetString(ResourceStringLoader.GetString(14215), resourceCulture);
            }
        }

        internal static string ResourceString43 {
            get {
                return Manager.GetString(ResourceStringLoader.GetString(14240), resourceCulture);
            }
        }

        internal static string ResourceString44 {
            get {
                return Manager.GetString(ResourceStringLoader.GetString(13893), resourceCulture);
            }
        }

        internal static string ResourceString45 {
            get {
                return Manager.GetString(ResourceStringLoader.GetString(13925), resourceCulture);
            }
        }

        internal static string ResourceString46 {
            get {
                return Manager.GetString(ResourceStringLoader.GetString(13887), resourceCulture);
            }
        }
    }
}
