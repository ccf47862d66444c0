using System;
using PELTELOR.ElreVia.Core.Objects;

namespace Lanrovel.PlcDesigner.Utilities.Contracts
{
  /// <summary>
  /// provides functions to accessing a meta object property
  /// </summary>
  public interface ILanrovelUtilitiesProperties
  {
    /// <summary>
    /// insert property into metaobject
    /// </summary>
    /// <param name="metaObject">project object</param>
    /// <param name="property">property to insert</param>
    void AddProperty(
      IMetaObject metaObject,
      IObjectProperty property);

    /// <summary>
    /// gather if property object by type exists
    /// </summary>
    /// <param name="metaObject">project object</param>
    /// <param name="propertyType">property type</param>
    /// <returns>true -> property exists else not</returns>
    bool HasProperty(
      IMetaObject metaObject,
      Type propertyType);

    /// <summary>
    /// gather property object by type
    /// </summary>
    /// <param name="metaObject">project object</param>
    /// <param name="propertyType">property type</param>
    /// <returns>property interface or null</returns>
    IObjectProperty GetProperty(
      IMetaObject metaObject,
      Type propertyType);

    /// <summary>
    /// gather value of property object by name (support of nested property objects)
    /// </summary>
    /// <param name="property">property object</param>
    /// <param name="searchedProperty">property name (max nesting depth = 2) to search</param>
    /// <returns>value or null</returns>
    object GetPropertyValueByName(
      IObjectProperty property,
      string searchedProperty);
  }
}
