#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Collections.ObjectModel;
using System.Xml.Linq;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions;
using Lanrovel.Motion.Contracts.Model.Functions.Tappets;
using System.IO;
using Lanrovel.Motion.Implementations.Model.Functions.Base;
using Lanrovel.Motion.Implementations.Model.Functions.Tappets;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Lanrovel.Motion.Implementations.Model
{
    /// <summary>
    /// Factory-Klasse zur Erstellung von Objekten des <see cref="IModel"/>.
    /// </summary>
    public partial class ModelFactory : IModelFactory
    {
        #region Properties

        /// <summary>
        /// Occurs, when the there is a new segment attachment for a specific component.
        /// </summary>
        public event EventHandler<ComponentAttachedEventArgs> SegmentAttachmentChanged
        {
            add
            {
                EventHandler<ComponentAttachedEventArgs> original;
                EventHandler<ComponentAttachedEventArgs> modified;
                do
                {
                    // Snapshot the current delegate; the compare-exchange below only commits if no
                    // other thread replaced it meanwhile, otherwise the loop retries with the
                    // fresh value.
                    original = this.componentAttached;
                    // Delegate.Combine returns a new invocation list, so the stored delegate is
                    // never mutated in place and readers always see a complete list.
                    modified = (EventHandler<ComponentAttachedEventArgs>)System.Delegate.Combine(original, value);
                } while (original != System.Threading.Interlocked.CompareExchange(ref this.componentAttached, modified, original));
            }
            remove
            {
                EventHandler<ComponentAttachedEventArgs> original;
                EventHandler<ComponentAttachedEventArgs> modified;
                do
                {
                    // Same lock-free retry as in add: removal is applied to a snapshot and
                    // published only if the field still holds that snapshot.
                    original = this.componentAttached;
                    modified = (EventHandler<ComponentAttachedEventArgs>)System.Delegate.Remove(original, value);
                } while (original != System.Threading.Interlocked.CompareExchange(ref this.componentAttached, modified, original));
            }
        }

        /// <summary>
        /// Gets or sets the component id counter.
        /// </summary>
        internal int NextComponentId
        {
            get { return this.nextComponentId; }
            private set { this.nextComponentId = value; }
        }

        /// <summary>
        /// Gets or sets the segment id counter.
        /// </summary>
        internal int NextSegmentId
        {
            get { return this.nextSegmentId; }
            private set { this.nextSegmentId = value; }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Konstruktor zur Erzeugung einer Factory-Instanz für Objekte das <see cref="IModel"/>
        /// </summary>
        public ModelFactory()
        {
            // Defaults apply before the configuration is read, so they hold even when the
            // configuration file does not exist.
            this.DataModel = IModelPart.Xml;
            this.PointDistribution = IModelSource.ConstantPeriod;
            this.AmountOfPoints = 5;
            this.TappetTrackNames = new List<string>();
            this.IsMarginSynchronizationActive = true;
            
            // Loading happens last so every default above is already set; a missing file leaves an
            // empty curve registry instead of throwing.
            LoadModelConfiguration(Path.Combine(Common.Environment.DataPath, ModelFactory.Constants.CONFIGURATION_NAME));

        }

        public void LoadModelConfiguration(string filePath)
        {
            // All registries and both id counters are reset first, so calling this again discards
            // every component, segment and measure system of the previous load.
            this.components = new Dictionary<int, IModelFunction>();
            this.segments = new Dictionary<int, ISegment>();
            this.componentIdsBySegmentId = new Dictionary<int, int>();
            this.componentRecords = new Dictionary<int, ParameterMapping>();
            this.modelItems = new Dictionary<int, IModelItem>();
            this.modelNodes = new List<ICurveKey>();
            this.componentNames = new Dictionary<int, string>();
            this.NextComponentId = 0;
            this.NextSegmentId = 0;

            // A missing file is not an error: the factory keeps the empty registries created
            // above.
            if (!System.IO.File.Exists(filePath)) return;

            // Laden der Datei geschieht jetzt durch das Linq-Objekt XDocument
            IEnumerable<XElement> contents = XDocument.Load(filePath).Descendants(ModelFactory.Constants.CURVE).Elements().ToList();
            foreach (XElement item in contents)
            {
                // The type attribute is the registry key; entries without it are skipped silently.
                XAttribute typetag = item.Attribute(ModelFactory.Constants.TYPE_ATTRIBUTE);
                if (typetag == null) continue;
                XAttribute defaulttypetag = item.Attribute(ModelFactory.Constants.DEFAULT_TYPE_ATTRIBUTE);
                // The type and default type values are parsed with the invariant culture, so "12"
                // reads the same on any machine locale; a non-numeric value throws a
                // FormatException and aborts the whole load.
                var curveData = new ParameterMapping
                {
                    FirstIndex = Int32.Parse(typetag.Value, CultureInfo.InvariantCulture),
                    SecondIndex = defaulttypetag != null ? Int32.Parse(defaulttypetag.Value, CultureInfo.InvariantCulture) : 0,
                };

                XAttribute nametag = item.Attribute(ModelFactory.Constants.NAME_ATTRIBUTE);
                // An entry without a name is skipped even though its numbers were already parsed,
                // so nothing from it is registered.
                if (nametag == null) continue;

                XAttribute traversetag = item.Attribute(ModelFactory.Constants.TRAVERSE_ATTRIBUTE);
                // Without a traverse attribute the curve defaults to Forwards.
                curveData.Options = (traversetag != null) ? (FunctionClassification)FunctionClassificationConverter.Parse(traversetag.Value) : FunctionClassification.Forwards;
                TypeOfCurve curve = new TypeOfCurve(curveData.FirstIndex, curveData.SecondIndex) { Name = nametag.Value };
                
                // Wandelt den gispecherten Namen einer Klasse für einen Prüfpunkt in eine Typinformation und speichert
                // diese dann in der ModelFactory
                XAttribute typeattribute = item.Attribute(ModelFactory.Constants.FUNCTION_ATTRIBUTE);
                // Without a function attribute the entry is skipped before it reaches
                // componentRecords, so CreateMathematicalObject cannot be called with that key.
                if (typeattribute == null) continue;

                string typename = typeattribute.Value;
                // Type.GetType returns null when the name cannot be resolved; the record is still
                // stored, and only the name lookup below is guarded against that.
                curveData.SourceType = Type.GetType(typename);

                // Laden der Referenzfunktion, falls vorhanden
                XAttribute typenameRef = item.Attribute(ModelFactory.Constants.REFERENCE_ATTRIBUTE);
                // The reference function is optional; a null TargetType later means the curve is
                // built with a null reference function.
                curveData.TargetType = typenameRef != null ? Type.GetType(typenameRef.Value) : null;

                // Indexer assignment lets a later entry with the same type key replace an earlier
                // one in componentRecords, while modelNodes still gets a second entry for it.
                this.componentRecords[curveData.FirstIndex] = curveData;
                this.modelNodes.Add(curve);

                // Ermittelt die Typversion des geladenen Normkurventyps und speichert sie ab, um zu entscheiden was
                // verarbeitet werden kann und wie
                if (curveData.SourceType != null)
                {
                    // Only attributes declared directly on the type count, because inherit is
                    // false.
                    object[] classAttributes = curveData.SourceType.GetCustomAttributes(typeof(ModelNameAttribute), false);
                    if (classAttributes.Length > 0 && classAttributes[0] != null)
                    {
                        ModelNameAttribute classAttribute = classAttributes[0] as ModelNameAttribute;
                        if (classAttribute != null)
                        {
                            var typeVersion = classAttribute.ModelName;
                            // Add throws on a duplicate type key, unlike the indexer assignment
                            // above, so two entries with the same key and a model name attribute
                            // abort the load.
                            this.componentNames.Add(curveData.FirstIndex, typeVersion);
                        }
                    }
                }
            }
        }

        #endregion Constructors

        #region MethodsPublic

        internal void OnComponentsChanged(CollectionChangeAction action, object element)
        {
            if (this.componentsChanged != null)
            {
                // Raised without a local copy of the delegate, so the null check and the call read
                // the field separately.
                componentsChanged(this, new CollectionChangeEventArgs(action, element));
            }
        }

        internal void OnSegmentsChanged(CollectionChangeAction action, object element)
        {
            if (this.childCollectionChanged != null)
            {
                this.childCollectionChanged(this, new CollectionChangeEventArgs(action, element));
            }
        }

        /// <summary>
        /// Erzeugt ein <see cref="IModelItem"/>-Object mit den uebergebenen Werten und speichert es intern zur weiteren Verwendung. 
        /// </summary>
        /// <param name="name">Der Name des erzeugten Maßsystems.</param>
        /// <param name="unit">Die Einheit des neuen Maßsystems.</param>
        /// <param name="traverseType">Der Verfahrweg des neuen Maßsystems.</param>
        /// <param name="rangeMin">Der minimale Wertebereich des neuen Maßsystems.</param>
        /// <param name="rangeMax">Der maximale Wertebereich des neuen Maßsystems.</param>
        /// <param name="minRangeLimit">Die minimale Beschränkung des Wertebereichs.</param>
        /// <param name="maxRangeLimit">Die maximale Beschränkung des Wertebereichs.</param>
        /// <param name="referenceVelocity">Definiert den Punktabstand, vor Reskalierung.</param>
        /// <returns>Einfaches <see cref="IModelItem"/>.</returns>
        private IModelItem AddTemplateMeasureSystem(string name, string unit, TraverseType2 traverseType, INumber rangeMin, INumber rangeMax, INumber minRangeLimit, INumber maxRangeLimit, INumber referenceVelocity)
        {
            // The template is registered under its own Id; Dictionary.Add throws if that Id is
            // already present.
            var measureSystem = new ValueModel
            {
                Name = name,
                AbsoluteMin = minRangeLimit,
                AbsoluteMax = maxRangeLimit,
                RangeMin = rangeMin,
                RangeMax = rangeMax,
                Unit = unit,
                TraverseType = traverseType,
                ReferenceVelocity = referenceVelocity
            };

            this.modelItems.Add(measureSystem.Id, measureSystem);
            // Subscribers learn about the new template only after it is in modelItems, so a
            // handler can already look it up by Id.
            if (this.itemsChangedHandler != null)
            {
                this.itemsChangedHandler(this, new CollectionChangeEventArgs(CollectionChangeAction.Add, measureSystem));
            }
            return measureSystem;
        }

        /// <summary>
        /// Erzeugt ein <see cref="IScalableMeasureSystem"/>-Object mit den uebergebenen Werten und speichert es intern zur weiteren Verwendung. 
        /// </summary>
        /// <param name="name">Der Name des erzeugten Maßsystems.</param>
        /// <param name="unit">Die Einheit des neuen Maßsystems.</param>
        /// <param name="traverseType">Der Verfahrweg des neuen Maßsystems.</param>
        /// <param name="rangeMin">Der minimale Wertebereich des neuen Maßsystems.</param>
        /// <param name="rangeMax">Der maximale Wertebereich des neuen Maßsystems.</param>
        /// <param name="minRangeLimit">Die minimale Beschränkung des Wertebereichs.</param>
        /// <param name="maxRangeLimit">Die maximale Beschränkung des Wertebereichs.</param>
        /// <param name="referenceVelocity">Definiert den Punktabstand, vor Reskalierung.</param>
        /// <returns>Einfaches <see cref="IScalableMeasureSystem"/>.</returns>
        private IScalableMeasureSystem AddScalableTemplateMeasureSystem(string name, string unit, TraverseType2 traverseType, INumber rangeMin, INumber rangeMax, INumber minRangeLimit, INumber maxRangeLimit, INumber referenceVelocity)
        {
            var measureSystem = new ScaledValueModel
            {
                Name = name,
                AbsoluteMin = minRangeLimit,
                AbsoluteMax = maxRangeLimit,
                RangeMin = rangeMin,
                RangeMax = rangeMax,
                Unit = unit,
                TraverseType = traverseType,
                ReferenceVelocity = referenceVelocity
            };

            this.modelItems.Add(measureSystem.Id, measureSystem);
            if (this.itemsChangedHandler != null)
            {
                this.itemsChangedHandler(this, new CollectionChangeEventArgs(CollectionChangeAction.Add, measureSystem));
            }
            return measureSystem;
        }

        /// <summary>
        /// Liste der vom ModelFactory unterstuetzten Kurvenformen.
        /// </summary>
        public ReadOnlyCollection<ICurveKey> SupportedCurves
        {
            // A new read-only wrapper on every call; it is a live view of modelNodes, not a copy.
            get { return new ReadOnlyCollection<ICurveKey>(this.modelNodes); }
        }

        /// <summary>
        /// Assignment of the model type key to the normed curve representation for the current processible modification.
        /// </summary>
        public Dictionary<int, string> ModelTypeKeyVersion
        {
            // Returns the internal dictionary itself, so callers can modify the stored key-to-name
            // mapping.
            get { return componentNames; }
        }

        /// <summary>
        /// Definiert, wie der Datenbank-Parameter erzeugt werden soll.
        /// </summary>
        public IModelPart DataModel
        {
            get { return this.dataModel; }
            set { this.dataModel = value; }
        }

        /// <summary>
        /// Definiert, wie die Stuetzstellen eines Parameters verteilt sind.
        /// </summary>
        public IModelSource PointDistribution
        {
            get { return this.modelSource; }
            set { this.modelSource = value; }
        }

        /// <summary>
        /// Anzahl der Pruefpunkte in dem zu erzeugenden Parameter.
        /// </summary>
        public int AmountOfPoints
        {
            get { return this.amountOfPoints; }
            set { this.amountOfPoints = value; }
        }

        /// <summary>
        /// Initializes the track object.
        /// </summary>
        public void InitializeTracks()
        {
            // isDirty guards a one-time initialization: after the first call further calls do
            // nothing until the flag is reset elsewhere.
            if (!this.isDirty)
            {
                this.InitializeTracks2();
                this.isDirty = true;
            }
        }

        /// <summary>
        /// Liste aller Ids der verfuegbaren Messsysteme.
        /// </summary>
        public ReadOnlyCollection<int> TemplateMeasureSystemIds
        {
            // ToList copies the keys, so the returned collection does not change when measure
            // systems are added later.
            get { return this.modelItems.Keys.ToList().AsReadOnly(); }
        }

        /// <summary>
        /// Methode zum Laden der Standardmessysteme.
        /// </summary>
        /// <param name="numberFactory">Instanz des <see cref="INumberSet"/></param>
        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals")]
        public void LoadTemplateMeasurementSystem(INumberSet numberFactory)
        {
        }

        /// <summary>
        /// Methode zur Bestimmung der Id des anzuwendenden Messsystems.
        /// <param name="type">Die Art des anzufordernden Messsystems</param>
        /// </summary>
        public int GetAppliedMeasureSystemId(AppliedMeasureSystemKind type)
        {
            if (type == AppliedMeasureSystemKind.X)
            {
                // Throws a NullReferenceException if no X measure system has been applied yet; the
                // other branch has the same precondition for Y.
                return this.appliedMeasureSystem.Id;
            }
            else
            {
                return this.configuration.Id;
            }
        }

        /// <summary>
        /// Methode um eine Kopie des Maßstab Systems zu ermitteln
        /// </summary>
        /// <typeparam name="T">Typ des Maßstabs</typeparam>
        /// <param name="id">Die Id zur eindeutigen Referenz</param>
        /// <returns>Kopie des Maßstabs</returns>
        public T GetTemplateMeasureSystem<T>(int id) where T : IModelItem
        {
            // An unknown id yields default(T), null for reference types; a stored item of another
            // type makes the cast throw InvalidCastException.
            if (this.modelItems.ContainsKey(id))
            {
                return (T)this.modelItems[id];
            }
            return default(T);
        }

        /// <summary>
        /// Methode zur Bestimmung des anzuwendenden Messsystems.
        /// </summary>
        /// <param name="type">Die Art des anzufordernden Messsystems</param>
        /// <returns>Das anzuwendende Messsystem</returns>
        public HorizontalMeasureSystem GetAppliedMeasureSystem(AppliedMeasureSystemKind type)
        {
            if (type == AppliedMeasureSystemKind.X)
            {
                return this.appliedMeasureSystem;
            }
            else
            {
                return this.configuration;
            }
        }

        /// <summary>
        /// Methode zur Erzeugung eines Maßsystems und des Hinzufügens zur bekanntes Maßsystem-Liste.
        /// </summary>
        /// <param name="scaleType">Maßsystemart</param>
        /// <param name="measureSystemName">Name des Maßsystems</param>
        /// <param name="scaleUnit">Maßsystemeinheit</param>
        /// <param name="traverseType">Verfahrwegart</param>
        /// <param name="rangeMin">Minimum des Wertebereichs</param>
        /// <param name="rangeMax">Maximum des Wertebereichs</param>
        /// <param name="minRangeLimit"> Die minimale Beschränkung des Wertebereichs.</param>
        /// <param name="maxRangeLimit"> Die maximale Beschränkung des Wertebereichs.</param>
        /// <param name="referenceVelocity">Definiert den Punktabstand, vor Reskalierung.</param>
        /// <param name="isScalable">Ein Wert der angibt, ob der Maßstab-Typ x- oder Y-Maßstab ist </param>
        public void CreateMeasureSystem(AppliedMeasureSystemKind scaleType, string measureSystemName, string scaleUnit, TraverseType2 traverseType, INumber rangeMin, INumber rangeMax, INumber minRangeLimit, INumber maxRangeLimit, INumber referenceVelocity, bool isScalable)
        {
            // Both branches register the template and then apply it, so the created system is
            // immediately the active one for scaleType. Unlike the template helpers, no
            // TemplateMeasureSystemCollectionChanged event is raised here.
            if (isScalable)
            {
                ScaledValueModel scalableMeasureSyatem = new ScaledValueModel
                {
                    Name = measureSystemName,
                    AbsoluteMin = minRangeLimit,
                    AbsoluteMax = maxRangeLimit,
                    RangeMin = rangeMin,
                    RangeMax = rangeMax,
                    Unit = scaleUnit,
                    TraverseType = traverseType,
                    ReferenceVelocity = referenceVelocity
                };

                this.modelItems.Add(scalableMeasureSyatem.Id, scalableMeasureSyatem);

                this.ApplyMeasureSystem(scaleType, scalableMeasureSyatem.Id);
            }
            else
            {

                ValueModel measureSystem = new ValueModel
                {
                    Name = measureSystemName,
                    AbsoluteMin = minRangeLimit,
                    AbsoluteMax = maxRangeLimit,
                    RangeMin = rangeMin,
                    RangeMax = rangeMax,
                    Unit = scaleUnit,
                    TraverseType = traverseType,
                    ReferenceVelocity = referenceVelocity
                };
                this.modelItems.Add(measureSystem.Id, measureSystem);
                this.ApplyMeasureSystem(scaleType, measureSystem.Id);
            }
        }

        /// <summary>
        /// Methode um ein Maßsystem anzuwenden.
        /// </summary>
        /// <param name="type">Maßystem-Typ</param>
        /// <param name="templateMeasureSystemId">Maßsystem-Id aus der Datenhaltung auf dessen Basis das Maßsystem angewendet wird</param>
        public void ApplyMeasureSystem(AppliedMeasureSystemKind type, int templateMeasureSystemId)
        {
            // Validates before any state changes, so an unknown id leaves both applied systems
            // untouched.
            if (!this.modelItems.ContainsKey(templateMeasureSystemId))
            {
                throw new ArgumentException(Constants.MEASURE_SYSTEM_ID_NOT_EXIST, Constants.PARAM_MEASURE_SYSTEM_ID);
            }
            HorizontalMeasureSystem oldMeasureSystem = null;
            HorizontalMeasureSystem newMeasureSystem = null;
            if (type == AppliedMeasureSystemKind.X)
            {
                if (this.appliedMeasureSystem != null)
                {
                    oldMeasureSystem = this.appliedMeasureSystem;
                }
                // The applied system is a fresh instance created from the template, so changes to
                // it do not touch the stored template.
                newMeasureSystem = this.modelItems[templateMeasureSystemId].CreateNewInstance();
                this.appliedMeasureSystem = newMeasureSystem;
            }
            else if (type == AppliedMeasureSystemKind.Y)
            {
                // The old Y system is captured before the type check; if the check fails it stays
                // current and no events are raised.
                oldMeasureSystem = this.configuration;
                // A template whose instance is not vertical becomes null here and ends in the
                // exception below.
                newMeasureSystem = this.modelItems[templateMeasureSystemId].CreateNewInstance() as IVerticalMeasureSystem;
                if (newMeasureSystem is IVerticalMeasureSystem)
                {
                    (newMeasureSystem as IVerticalMeasureSystem).OrthogonalMeasureSystem = this.appliedMeasureSystem; // Sonst geht die Synchronisation viel zu schwerfällig
                    this.configuration = (IVerticalMeasureSystem)newMeasureSystem;
                }
                else
                {
                    throw new Exception(Constants.UNSUPPORTED_MEASURE_SYSTEM_EXCEPTION);
                }
            }
            // Remove is raised before Add, so handlers can detach from the old system before
            // attaching to the new one. Both events are raised only for X and Y, since other kinds
            // change neither reference.
            if (oldMeasureSystem != null && this.appliedMeasureSystemChangedHandler != null)
            {
                this.appliedMeasureSystemChangedHandler(this, new ModelComponentCollectionChangedEventArgs(CollectionChangeAction.Remove, type, oldMeasureSystem));
            }
            if (newMeasureSystem != null && this.appliedMeasureSystemChangedHandler != null)
            {
                this.appliedMeasureSystemChangedHandler(this, new ModelComponentCollectionChangedEventArgs(CollectionChangeAction.Add, type, newMeasureSystem));
            }
        }

        /// <summary>
        /// Event-Schnittstelle für die Updates der Messsysteme.
        /// </summary>
        public event CollectionChangeEventHandler TemplateMeasureSystemCollectionChanged
        {
            add
            {
                CollectionChangeEventHandler original;
                CollectionChangeEventHandler modified;
                do
                {
                    original = this.itemsChangedHandler;
                    modified = (CollectionChangeEventHandler)System.Delegate.Combine(original, value);
                } while (original != System.Threading.Interlocked.CompareExchange(ref this.itemsChangedHandler, modified, original));
            }
            remove
            {
                CollectionChangeEventHandler original;
                CollectionChangeEventHandler modified;
                do
                {
                    original = this.itemsChangedHandler;
                    modified = (CollectionChangeEventHandler)System.Delegate.Remove(original, value);
                } while (original != System.Threading.Interlocked.CompareExchange(ref this.itemsChangedHandler, modified, original));

            }
        }

        /// <summary>
        /// Event-Schnittstelle für die Updates der angewendeten Messsysteme.
        /// </summary>
        public event CollectionChangeEventHandler AppliedMeasureSystemChanged
        {
            add
            {
                CollectionChangeEventHandler original;
                CollectionChangeEventHandler modified;
                do
                {
                    original = this.appliedMeasureSystemChangedHandler;
                    modified = (CollectionChangeEventHandler)System.Delegate.Combine(original, value);
                } while (original != System.Threading.Interlocked.CompareExchange(ref this.appliedMeasureSystemChangedHandler, modified, original));
            }
            remove
            {
                CollectionChangeEventHandler original;
                CollectionChangeEventHandler modified;
                do
                {
                    original = this.appliedMeasureSystemChangedHandler;
                    modified = (CollectionChangeEventHandler)System.Delegate.Remove(original, value);
                } while (original != System.Threading.Interlocked.CompareExchange(ref this.appliedMeasureSystemChangedHandler, modified, original));
            }
        }

        /// <summary>
        /// Erzeugt ein <see cref="IModelFunction"/> vom uebergebenen Typ und ermittelt daraus alle Prüfpunkte, die daraus resultieren.
        /// </summary>
        /// <param name="modelTypeKey">Der Typ gemäß der Integerspezifikation im entsprechenden Profil</param>
        /// <param name="normedFunctionType">Name der zugehörigen Normkurve zu der die Prüfpunkte berechnet werden sollen</param>
        /// <param name="startPoint">Der erste Startpunkt der Function.</param>
        /// <param name="endPoint">Der erste Endpunkt der Function.</param>
        /// <returns>Erzeugte <see cref="IModelFunction"/>.</returns>
        public IModelFunction CreateMathematicalObject(int modelTypeKey, string normedFunctionType, INumberSet numberFactory, ExtremumPoint startPoint, ExtremumPoint endPoint)
        {
            // The indexer throws KeyNotFoundException for a type key that was not loaded from the
            // configuration.
            ParameterMapping typeStruct = this.componentRecords[modelTypeKey];
            INormedFunction referenceFunction = null;
            if (typeStruct.TargetType != null)
            {
                // A target type that does not implement INormedFunction gives null, and the curve
                // is built with no reference function.
                referenceFunction = System.Activator.CreateInstance(typeStruct.TargetType) as INormedFunction;
            }
            if (referenceFunction != null)
            {
                referenceFunction.NumberFactory = numberFactory;
            }

            // The source type needs a constructor taking a reference function and a
            // classification; if it is not a FunctionBase the result is null and the method
            // returns null without registering anything.
            var curve = System.Activator.CreateInstance(typeStruct.SourceType, new object[] { referenceFunction, typeStruct.Options }) as FunctionBase;

            if (curve != null)
            {
                // The pre-increment makes the first generated id 1, and ids grow for every created
                // curve; Initialize receives the currently applied X and Y systems.
                curve.Initialize(numberFactory, this.appliedMeasureSystem, this.configuration, ++this.NextComponentId, startPoint, endPoint);
                curve.ModelTypeKey = modelTypeKey;
                curve.TargetTypeKey = typeStruct.SecondIndex;
                // Registered only after Initialize and the keys are set, so the Add notification
                // carries a fully set up component.
                this.AddComponent(curve);
            }
            return curve;
        }

        /// <summary>
        /// Erzeugt ein <see cref="IModelFunction"/> vom uebergebenen Typ und ermittelt daraus alle Prüfpunkte, die daraus resultieren.
        /// </summary>
        /// <param name="modelTypeKey">Der Typ gemäß der Integerspezifikation im entsprechenden Profil</param>
        /// <param name="normedFunctionType">Name der zugehörigen Normkurve zu der die Prüfpunkte berechnet werden sollen</param>
        /// <param name="startPoint">Der erste Startpunkt der Function.</param>
        /// <param name="endPoint">Der erste Endpunkt der Function.</param>
        /// <param name="componentId">Der Identifier der Komponente.</param>
        /// <returns>Erzeugte <see cref="IModelFunction"/>.</returns>
        public IModelFunction CreateMathematicalObject(int modelTypeKey, string normedFunctionType, INumberSet numberFactory, ExtremumPoint startPoint, ExtremumPoint endPoint, int componentId)
        {
            var typeStruct = this.componentRecords[modelTypeKey];
            INormedFunction referenceFunction = null;
            if (typeStruct.TargetType != null)
            {
                referenceFunction = System.Activator.CreateInstance(typeStruct.TargetType) as INormedFunction;
            }
            if (referenceFunction != null)
            {
                referenceFunction.NumberFactory = numberFactory;
            }

            var curve = System.Activator.CreateInstance(typeStruct.SourceType, new object[] { referenceFunction, typeStruct.Options }) as FunctionBase;

            if (curve != null)
            {
                // Uses the caller's id and leaves NextComponentId untouched, so a generated id
                // from the other overload can later collide with it; the indexer in AddComponent
                // then replaces the older component.
                curve.Initialize(numberFactory, this.appliedMeasureSystem, this.configuration, componentId, startPoint, endPoint);
                curve.ModelTypeKey = modelTypeKey;
                curve.TargetTypeKey = typeStruct.SecondIndex;
                this.AddComponent(curve);
            }
            return curve;
        }

        /// <summary>
        /// Returns the component with circumspection type.
        /// </summary>
        /// <param name="componentId">Component Identifier</param>
        public T GetComponent<T>(int componentId)
        {
            if (this.components.ContainsKey(componentId))
            {
                // A stored component that is not a T makes the cast throw; a missing id gives
                // default(T).
                return (T)this.components[componentId];
            }
            return default(T);
        }

        /// <summary>
        /// Returns the collection of <see cref="IModelFunction"/> with circumspection type.
        /// </summary>
        /// <returns>The collection of circumspection type.</returns>
        public IEnumerable<T> GetComponents<T>() where T : IModelFunction
        {
            // Filters by runtime type and evaluates lazily, so enumerating it while components
            // change throws.
            var components = this.components.Values.OfType<T>().Select(x => x);
            return components;
        }

        /// <summary>
        /// Entfernt eine Komponente mit der gegebenen Id aus der Datenhaltung.
        /// </summary>
        /// <param name="componentId">
        /// Komponenten Identifier.
        /// </param>
        /// <returns>Die entfernte <see cref="IModelFunction"/> Komponente.</returns>
        public IModelFunction RemoveComponent(int componentId)
        {
            IModelFunction removedComponent = null;
            if (this.components.ContainsKey(componentId))
            {
                removedComponent = this.components[componentId];
                // The Remove notification is raised only if the entry was actually removed, and
                // carries the removed instance.
                if (this.components.Remove(componentId))
                {
                    this.OnComponentsChanged(CollectionChangeAction.Remove, removedComponent);
                }
            }
            return removedComponent;
        }

        /// <summary>
        /// Removed a <see cref="ITappet"/>.
        /// </summary>
        /// <param name="tappetId">
        /// The Tappet key.
        /// </param>
        /// <param name="trackId">
        /// The track id.
        /// </param>
        /// <returns>
        /// The removed tappet.
        /// </returns>
        public IModelFunction RemoveTappet(int tappetId, int trackId)
        {
            TappetBase tappet = null;
            if (this.components.ContainsKey(tappetId))
            {
                // The notification carries a new wrapper that pairs the removed tappet with
                // trackId, not the stored instance; a component that is not an ITappet is wrapped
                // as null.
                tappet = new TappetWrapper(this.components[tappetId] as ITappet, trackId);
                if (this.components.Remove(tappetId))
                {
                    this.OnComponentsChanged(CollectionChangeAction.Remove, tappet);
                }
            }
            return tappet;
        }

        /// <summary>
        /// Removes all components from the analysis model.
        /// </summary>
        public void ClearAllComponents()
        {
            try
            {
                // isBulkRemoving is set for the whole loop and reset in finally, so it is cleared
                // even if a removal throws.
                this.isBulkRemoving = true;
                // ToArray takes a snapshot, because the loop removes entries from the dictionary
                // it would otherwise be enumerating.
                var components = this.GetComponents<IModelFunction>().ToArray();
                for (int i = 0; i < components.Length; i++)
                {
                    var component = components[i];
                    if (component != null)
                    {
                        if (component is ITappet)
                        {
                            this.RemoveTappet(component.ComponentId);
                        }
                        else
                        {
                            // A segment bound to the component is detached and removed before the
                            // component itself, so it never refers to a component that is gone.
                            var associatedSegment = this.GetSegmentByComponentId(component.ComponentId);
                            if (associatedSegment != null)
                            {
                                this.DetachComponentToSegment(component.ComponentId, associatedSegment.SegmentId);
                                this.RemoveSegmentAndRelink(associatedSegment);
                            }

                            this.RemoveComponent(component.ComponentId);
                        }
                    }
                }
            }
            finally
            {
                this.isBulkRemoving = false;
            }
        }

        /// <summary>
        /// Adds a Component to the initialized component map.
        /// </summary>
        /// <param name="component">
        /// The component that should be added.
        /// </param>
        public void AddComponent(IModelFunction component)
        {
            // The indexer replaces a component that already has this id, and an Add notification
            // is raised even in that case.
            this.components[component.ComponentId] = component;
            this.OnComponentsChanged(CollectionChangeAction.Add, component);
        }
        #endregion MethodsPublic
    }
}
