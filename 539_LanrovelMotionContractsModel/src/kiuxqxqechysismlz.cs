/*
 * Declares the contracts of a motion model: a factory interface for tracks and tappets, measure
 * systems, mathematical components and segments, each with its own change event, plus the enums
 * and interfaces that curves and polynomial terms implement. Nothing here holds state or behavior.
 * Every implementation supplies both. Components, segments, tracks and tappets are all addressed
 * by integer ids, and the factory's methods take and return the curve and measure-system
 * interfaces declared below.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Lanrovel.Motion.Contracts.Math;
using System.Diagnostics.CodeAnalysis;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Model.Functions.Tappets;

namespace Lanrovel.Motion.Contracts.Model {
/// <summary>
/// Gathers every model operation behind one interface: track and tappet management, template and
/// applied measure systems, component storage and sliding, and segment lookup and attachment.
/// </summary>
public interface IModelFactory {
void InitializeTracks();
void LoadModelConfiguration(string modelConfigurationPath);
bool IsMarginSynchronizationActive { get; set; }
ReadOnlyCollection<ICurveDescriptor> SupportedCurves { get; }
Dictionary<int, string> ModelTypeKeyVersion { get; }
DataModelKind DataModel { get; set; }
PointDistributionKind PointDistribution { get; set; }
int AmountOfPoints { get; set; }
int GetTappetCount(int trackId);
int NoOfTracks { get; set; }
List<int> MaxAllowedTappets { get; set; }
int MaxAllowedSegments { get; set; }
List<string> TappetTrackNames { get; set; }
string CamTrackName { get; set; }
/// <summary>
/// Tappets are created per track id with a start and end number, and the caller supplies the
/// INumberSet that the new object uses to build numbers.
/// </summary>
ITappet CreateTappet(int trackId, int index, INumber startPosition, INumber endPosition, INumberSet numberFactory);
bool RemoveTappet(int trackId);
ITrack GetTrack(int trackId);
ReadOnlyCollection<ITappet> GetTappets(int trackId);
void AttachedTappetToTrack(int trackId, ITappet tappet);
int GetTrackIdOfTappet(int tappetId);
/// <summary>
/// Uses the generic EventHandler form while the other collection events use
/// CollectionChangeEventHandler, so subscribers need different delegate types even though all
/// receive CollectionChangeEventArgs.
/// </summary>
event EventHandler<CollectionChangeEventArgs> TrackCollectionChanged;
void LoadTemplateMeasurementSystem(INumberSet numberFactory);
ReadOnlyCollection<int> TemplateMeasureSystemIds { get; }
/// <summary>
/// The constraint lets a caller request a concrete template type directly, instead of casting an
/// IMeasureSystemTemplate.
/// </summary>
T GetTemplateMeasureSystem<T>(int measureSystemId) where T : IMeasureSystemTemplate;
int GetAppliedMeasureSystemId(MeasureSystemKind measurePurpose);
IMeasureSystem GetAppliedMeasureSystem(MeasureSystemKind measurePurpose);
void ApplyMeasureSystem(MeasureSystemKind measurePurpose, int measureSystemId);
event CollectionChangeEventHandler TemplateMeasureSystemCollectionChanged;
event CollectionChangeEventHandler AppliedMeasureSystemChanged;
IMathematicalObject CreateMathematicalObject(int id, string classIdentifier, INumberSet numberFactory, ExtremumPoint startPosition, ExtremumPoint endPosition);
/// <summary>
/// Same as the overload above, with an extra targetTypeMode that matches
/// IMathematicalObject.TargetTypeMode.
/// </summary>
IMathematicalObject CreateMathematicalObject(int id, string classIdentifier, INumberSet numberFactory, ExtremumPoint startPosition, ExtremumPoint endPosition, int targetTypeMode);
T GetComponent<T>(int id);
IEnumerable<T> GetComponents<T>() where T : IMathematicalObject;
void AddComponent(IMathematicalObject component);
void AddClonedComponent(IMathematicalObject component);
IMathematicalObject RemoveComponent(int id);
bool ContainComponent(int id);
/// <summary>
/// Only this slide method takes a SlideBoundary, so only model components say which boundary they
/// move. The velocity, acceleration and jerk variants share the rest of the parameter list.
/// </summary>
bool TrySlideModelComponents(int[] ids, INumber deltaPosition, SlideBoundary slidingDirection, INumberSet numberFactory, ConditionMode PreviousState);
bool TrySlideVelocityComponents(int[] ids, INumber deltaPosition, INumberSet numberFactory, ConditionMode PreviousState);
bool TrySlideAccelerationComponents(int[] ids, INumber deltaPosition, INumberSet numberFactory, ConditionMode PreviousState);
bool TrySlideJerkComponents(int[] ids, INumber deltaPosition, INumberSet numberFactory, ConditionMode PreviousState);
bool TryMoveControlPoint(int id, int stepSize, int pointIndex, INumber increment, INumberSet numberFactory);
event CollectionChangeEventHandler ComponentCollectionChanged;
event EventHandler<StateEventArgs> ContinuityBroken;
event PropertyChangedEventHandler CamTrackPropertyChange;
ISegment CreateSegment(INumberSet numberFactory, INumber startPosition, INumber endPosition);
void AddSegment(ISegment segment);
bool ContainSegment(int id);
/// <summary>
/// The attribute stops the code-analysis rule that suggests turning a parameterless Get method into
/// a property.
/// </summary>
[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
int GetSegmentCount();
ISegment GetSegment(int id);
/// <summary>
/// Overloads the id lookup with a lookup by position on the horizontal axis, so a caller can find a
/// segment without knowing its id.
/// </summary>
ISegment GetSegment(INumber position);
IMathematicalObject GetComponentBySegementId(int id);
ISegment GetSegmentByComponentId(int id);
/// <summary>
/// The default false is compiled into each call site through this interface. Callers that omit the
/// argument pass false even if an implementation declares a different default.
/// </summary>
ISegment RemoveSegment(int id, bool clearInternalPoints = false);
void AttachComponentToSegment(int segmentId, int componentId);
void DetachComponentToSegment(int segmentId, int componentId);
void ClearAllComponents();
event CollectionChangeEventHandler SegmentCollectionChanged;
void AppyTraverseType(TraverseDirection traverseType);
void MoveSegmentGroup(int[] segmentIds, INumber deltaValue);
event EventHandler<RangeChangedEventArgs> SegmentAttachmentChanged;
/// <summary>
/// Takes two min/max range pairs plus a distance per revolution. The modelUnchanged flag is passed
/// straight through to the implementation.
/// </summary>
void CreateMeasureSystem(MeasureSystemKind measurePurpose, string displayName, string name, TraverseDirection traverseType, INumber rangeMax, INumber rangeMin, INumber rangeMax2, INumber rangeMin2, INumber distancePerRev, bool modelUnchanged);
void RemoveTracks(int numberOfTracks);
void RenameTappetTrackNames(List<string> TappetTrackNames);
void RenameCamTrackName(string camTrackName);
}
public interface ICurveDescriptor {
int CurveId { get; }
int TargetKey { get; }
string Name { get; set; }
}
#region MathematicalObject Related
/// <summary>
/// The values are distinct powers of two, so classifications combine with bitwise OR. There is no
/// zero member, so default(CurveClassification) matches no named value.
/// </summary>
[Flags]
public enum CurveClassification {
Linear = 1,
Polynomial = 2,
Periodic = 4,
Bounded = 8,
Unbounded = 16
}
#endregion

public enum ScalingMode {
Unscaled = 0,
LinearScaled = 1,
LogarithmicScaled = 2
}
public enum BinaryOption {
Disabled = 0,
Enabled = 1
}
public enum TraverseDirection {
Forward = 0,
Backward = 1,
Bidirectional = 2
}
public enum MeasureSystemKind {
Primary = 0,
Secondary = 1
}
public enum InterpolationKind {
LinearInterpolation = 0,
CubicInterpolation = 1,
SplineInterpolation = 2,
StepInterpolation = 3
}
public enum BoundaryKind {
Open = 0,
Closed = 1,
Clamped = 2,
Mirrored = 3,
Wrapped = 4,
Custom = 5
}
public enum CurveFamily {
Standard = 0,
Extended = 1,
Compact = 2
}
public enum LimitMode {
Hard = 0,
Soft = 1
}
[Flags]
public enum ExtremumFlags {
/// <summary>
/// Because None is zero, HasFlag(ExtremumFlags.None) is true for every value. Test for it with
/// equality instead.
/// </summary>
None = 0,
Minimum = 1,
Maximum = 2,
/// <summary>
/// Inflection has its own bit, so it stays distinct from Minimum | Maximum and a flag test for
/// Minimum or Maximum is not true for Inflection.
/// </summary>
Inflection = 4
}
public enum SlideMode {
Rigid = 0,
Elastic = 1,
Damped = 2
}
public enum ContinuityKind {
Positional = 0,
Tangential = 1,
Curvature = 2
}
public enum SlideBoundary {
Lower = 0,
Upper = 1
}
public enum ConditionMode {
Fixed = 0,
Free = 1
}
public enum ModificationKind {
Added = 0,
Removed = 1
}
public enum DataModelKind {
Standard = 0,
Extended = 1
}
public enum PointDistributionKind {
Uniform = 0,
Adaptive = 1
}
/// <summary>
/// The byte passed to GetScaleUnit selects which unit to return. OrthogonalMeasureSystem is
/// settable, so the paired measure system can be swapped at run time.
/// </summary>
public interface IScaleProvider {
ScalingMode Scaling { get; set; }
string GetScaleUnit(byte dim);
IMeasureSystem OrthogonalMeasureSystem { get; set; }
}
public interface IMeasureSystemBase {
int Id { get; }
string Name { get; set; }
INumber RangeMin { get; set; }
INumber RangeMax { get; set; }
TraverseDirection TraverseType { get; set; }
string Unit { get; set; }
string UserDefinedUnit { get; set; }
INumber ReferenceVelocity { get; set; }
}
/// <summary>
/// A template carries the same range, unit and traverse settings as a measure system, raises
/// PropertyChanged, and produces measure systems through CreateNewInstance.
/// </summary>
public interface IMeasureSystemTemplate : IMeasureSystemBase, INotifyPropertyChanged {
[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
IMeasureSystem CreateNewInstance();
}
public interface IPolynomialTerm : ICloneable {
/// <summary>
/// Calculate the value of this term
/// </summary>
INumber CalculateTermValue(INumber t);
INumber Coefficient { get; set; }
IPolynomialTerm Derive();
int Exponent { get; set; }
bool IsNegativeExponent { get; }
bool IsZero { get; }
/// <summary>
/// Every class already inherits a public ToString from object, so this member is satisfied without
/// extra code. Declaring it keeps it visible on the interface.
/// </summary>
string ToString();
void Change(INumber t, int x);
}
}

namespace Lanrovel.Motion.Contracts.Model.Functions {
#region Mathematical Object Interface Definitions
public interface IConstantProvider {
INumber Constant { get; set; }
}
/// <summary>
/// ICurve already inherits ICurveSegment, IMathematicalObject, ICloneable, INotifyPropertyChanged
/// and IScalable, so repeating them adds no members. Lambda is the only addition.
/// </summary>
public interface ICamCurve : ICurve, ICurveSegment, IMathematicalObject, ICloneable, INotifyPropertyChanged, IScalable {
INumber Lambda { get; set; }
}
/// <summary>
/// This interface is implemented by mathematical objects that
/// require the ability to scale or unscale values.
/// </summary>
public interface IScalable {

/// <summary>
/// Scales a value to the corresponding dimension on the measure system.
/// </summary>
INumber Scale(byte dim, INumber argument);

/// <summary>
/// Unscales a value to the internal form.
/// </summary>
INumber Unscale(byte dim, INumber argument);
/// <summary>
/// Only the vertical direction exposes a factor and a ScalingMode. The horizontal side offers only
/// a unit string.
/// </summary>
INumber VerticalScaleFactor { get; }
ScalingMode VerticalScaling { get; set; }
string GetVerticalScaleUnit(byte dim);
string GetHorizontalScaleUnit();
}
/// <summary>
/// Each boundary-condition interface pairs a read-only adjustability flag with a settable value, so
/// a caller can check the flag before assigning. The velocity, acceleration and jerk interfaces
/// repeat this shape at start and end.
/// </summary>
public interface IVelocityStartCondition {
bool IsVelocityStartConditionAdjustable { get; }
INumber VelocityStartCondition { get; set; }
}
public interface IVelocityEndCondition {
bool IsVelocityEndConditionAdjustable { get; }
INumber VelocityEndCondition { get; set; }
}
public interface IAccelerationStartCondition {
bool IsAccelerationStartConditionAdjustable { get; }
INumber AccelerationStartCondition { get; set;}
}
public interface IAccelerationEndCondition {
bool IsAccelerationEndConditionAdjustable { get; }
INumber AccelerationEndCondition { get; set; }
}
public interface IJerkStartCondition {
bool IsJerkStartConditionAdjustable { get; }
INumber JerkStartCondition { get; set; }
}
public interface IJerkEndCondition {
bool IsJerkEndConditionAdjustable { get; }
INumber JerkEndCondition { get; set; }
}
public interface IControlPointProvider {
/// <summary>
/// Returns the control points of a mathematical object.
/// </summary>
ReadOnlyCollection<ExtremumPoint> GetControlPoints(byte dim);
}
/// <summary>
/// Link and Unlink report their outcome as a bool, while UnlinkAll returns nothing.
/// </summary>
public interface ILinkable {
bool Link(ILinkedCurve obj);
bool Unlink(ILinkedCurve obj);
void UnlinkAll();
}
/// <summary>
/// A linked curve sends changes by property name and receives them together with the sending curve.
/// The event carries the PropertyChangedEventArgs so listeners see which property was passed on.
/// </summary>
public interface ILinkedCurve {
event EventHandler<PropertyChangedEventArgs> CurveModificationsTransmittedNotification;
void TransmitModificaions(string transferedPropertyName);
void ReceiveModifications(ILinkedCurve source, PropertyChangedEventArgs transferedPropertyNames);
}
public interface IMathematicalObject : ICloneable, INotifyPropertyChanged {
int ComponentId { get; }
ExtremumPoint Position { get; set; }
int ModelTypeKey { get; }
int TargetTypeKey { get; }
int TargetTypeMode { get; set; }
IMeasureSystem HorizontalDisplacementMeasureSystem { get; }
IMeasureSystem VerticalDisplacementMeasureSystem { get; }
byte VisibilityLayer { get; }
/// <summary>
/// This flag indicates whether the mathematical object is enabled or disabled.
/// </summary>
bool Enable { get; set; }
/// <summary>
/// Update is paired with the IsModelUpdateActive and IsBoundsCheckingActive switches, which callers
/// can set on each object.
/// </summary>
void Update();
bool IsModelUpdateActive { get; set; }
bool IsBoundsCheckingActive { get; set; }
CurveClassification Classification { get; }
}
public interface ICurve : ICurveSegment, IMathematicalObject, ICloneable, INotifyPropertyChanged, IScalable {
/// <summary>
/// Calculates the value at a given position.
/// </summary>
INumber Evaluate(byte dim, INumber position);
/// <summary>
/// The caller supplies both the point increment and a function that maps one position to the next,
/// so the sampling step is decided outside the curve. GetInternalPointsForExport takes only the
/// increment.
/// </summary>
ReadOnlyCollection<ExtremumPoint> GetInternalPoints(byte dim, int increment, Func<INumber, INumber> nextPosition);
ReadOnlyCollection<ExtremumPoint> GetInternalPointsForExport(byte dim, int increment);
INumber PositionTolerance { get; }
INumber Denormalize(byte dim, INumber position);
INumber GetLocalMaximum(byte dim);
INumber GetLocalMinimum(byte dim);
}
public interface IFlippable {
void FlipHorizontally();
}
/// <summary>
/// A segment's start comes from IMathematicalObject.Position and its end from EndPosition.
/// SetPosition sets both together.
/// </summary>
public interface ICurveSegment : IMathematicalObject, ICloneable, INotifyPropertyChanged {
ExtremumPoint EndPosition { get; set; }
INumberSet NumberFactory { get; }
void SetPosition(ExtremumPoint startPoint, ExtremumPoint endPoint);
void ResetMarginValues();
INumber GetMinimum(byte dim);
INumber GetMaximum(byte dim);
ExtremumPoint[] GetAllLocalExtremumPoints(byte dim);
}
#endregion
}
