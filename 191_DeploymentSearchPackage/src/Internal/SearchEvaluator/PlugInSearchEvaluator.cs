/*
 * Narrows a package search to packages whose plug-ins match the given plug-in, type and interface
 * criteria, by building a single Entity Framework query. Search walks each plug-in criterion. Each
 * reduce step builds a query of packages from one related table and intersects it with the query
 * built so far, so every criterion must hold. A null running query means no filter has been
 * applied yet. The database is queried only when the caller enumerates the result.
 */
namespace Deployment.Search.Package.Internal.SearchEvaluator;

using System;
using System.Collections.Generic;
using System.Linq;
using Deployment.Search.Internal;
using Deployment.Search.Package.Internal.Entity;
using Deployment.Search.Package.SearchCriteria;
using Microsoft.EntityFrameworkCore;

internal class PlugInSearchEvaluator : ISearchEvaluator<PackageSearchCriteria, PPackage> {
  private readonly PackageSearchDbContext _dbContext;

  public PlugInSearchEvaluator(PackageSearchDbContext dbContext) {
    if (dbContext == null) throw new ArgumentNullException(nameof(dbContext));
    _dbContext = dbContext;
  }

  /// <summary>
  /// Search reads PlugIns without a null check, so it should run only when this returns true.
  /// </summary>
  public bool IsRelevant(PackageSearchCriteria searchCriteria) => searchCriteria.PlugIns != null;

  public IEnumerable<PPackage> Search(PackageSearchCriteria searchCriteria) {
    // Null means no criterion applied yet, and each reduce method then starts from its own results
    // instead of intersecting with nothing.
    IQueryable<PPackage> qPackageMatches = null;
    foreach (var plugInCriteria in searchCriteria.PlugIns) {
      qPackageMatches = ReduceByPlugInCriteria(qPackageMatches, plugInCriteria);
      // Type criteria narrow the same running set, so they may be met by a different plug-in of
      // the same package than the one that met the plug-in criterion.
      if (plugInCriteria.Types != null) qPackageMatches = ReduceByTypeCriteria(qPackageMatches, plugInCriteria.Types);
    }

    // An empty PlugIns list leaves the query null, so every package is returned.
    var packages = qPackageMatches ?? _dbContext.Packages;

    return packages;
  }

  private IQueryable<PPackage> ReduceByPlugInCriteria(IQueryable<PPackage> qPackages, PackageSearchPlugIn plugInCriteria) {
    // The entries are joined with semicolons and compared as one string, so ["a","b"] becomes
    // "a;b" and matches only that exact stored value, in that order.
    var licenseProtectionData = plugInCriteria.LicenseProtectionData != null
      ? string.Join(";", plugInCriteria.LicenseProtectionData)
      : null;

    // Each Where passes when its criterion is null, so only set fields filter. Text fields use SQL
    // LIKE against the lower-cased columns after ConvertToSqlLikeString, and the other fields need
    // equality.
    var plugInPackages = _dbContext.PlugIns
      .Include(p => p.Package)
      .Where(p => plugInCriteria.AssemblyName == null || EF.Functions.Like(p.AssemblyNameLower, plugInCriteria.AssemblyName.ConvertToSqlLikeString()))
      .Where(p => plugInCriteria.ProcessorArchitecture == null || p.ProcessorArchitecture == plugInCriteria.ProcessorArchitecture)
      .Where(p => plugInCriteria.Title == null || EF.Functions.Like(p.TitleLower, plugInCriteria.Title.ConvertToSqlLikeString()))
      .Where(p => plugInCriteria.Description == null || EF.Functions.Like(p.DescriptionLower, plugInCriteria.Description.ConvertToSqlLikeString()))
      .Where(p => plugInCriteria.Company == null || EF.Functions.Like(p.CompanyLower, plugInCriteria.Company.ConvertToSqlLikeString()))
      .Where(p => plugInCriteria.Product == null || EF.Functions.Like(p.ProductLower, plugInCriteria.Product.ConvertToSqlLikeString()))
      .Where(p => plugInCriteria.Copyright == null || EF.Functions.Like(p.CopyrightLower, plugInCriteria.Copyright.ConvertToSqlLikeString()))
      .Where(p => plugInCriteria.Trademark == null || EF.Functions.Like(p.TrademarkLower, plugInCriteria.Trademark.ConvertToSqlLikeString()))
      .Where(p => plugInCriteria.APLayer == null || p.APLayer == plugInCriteria.APLayer.Value)
      .Where(p => plugInCriteria.Guid == null || p.Guid == plugInCriteria.Guid.Value)
      .Where(p => plugInCriteria.Version == null || p.Version == plugInCriteria.Version)
      .Where(p => licenseProtectionData == null || licenseProtectionData == p.LicenseProtectionData || licenseProtectionData == p.AlternativeLicenseProtectionData)
      .Select(p => p.Package);

    // Intersect keeps only packages found by both queries, so each further criterion can only
    // shrink the set.
    return qPackages != null ? qPackages.Intersect(plugInPackages) : plugInPackages;
  }

  private IQueryable<PPackage> ReduceByTypeCriteria(IQueryable<PPackage> qPackages, IEnumerable<PackageSearchType> multipleTypeCriteria) {
    foreach (var currTypeCriteria in multipleTypeCriteria) {
      qPackages = ReduceByTypeCriteria(qPackages, currTypeCriteria);
      if (currTypeCriteria.Interfaces == null) continue;
      foreach (var itf in currTypeCriteria.Interfaces) qPackages = ReduceByInterfaceCriteria(qPackages, itf);
    }

    return qPackages;
  }

  private IQueryable<PPackage> ReduceByTypeCriteria(IQueryable<PPackage> qPackages, PackageSearchType typeCriteria) {
    var typesPackages = _dbContext.Types
      .Include(t => t.PlugIn)
      .ThenInclude(p => p.Package)
      .Where(t => typeCriteria.FullName == null || t.Name == typeCriteria.FullName)
      .Where(t => typeCriteria.Guid == null || t.Guid == typeCriteria.Guid.Value)
      .Where(t => typeCriteria.SystemInterface == null || t.SystemItf == typeCriteria.SystemInterface)
      .Select(t => t.PlugIn.Package);

    return qPackages != null ? qPackages.Intersect(typesPackages) : typesPackages;
  }

  private IQueryable<PPackage> ReduceByInterfaceCriteria(IQueryable<PPackage> qPackages, string itfFullName) {
    var interfacesPackages = _dbContext.TypeInterfaces
      .Include(tii => tii.Type)
      .ThenInclude(ti => ti.PlugIn)
      .ThenInclude(p => p.Package)
      .Include(tti => tti.Interface)
      .Where(tti => tti.Interface.Name == itfFullName)
      .Select(tti => tti.Type.PlugIn.Package);

    return qPackages != null ? qPackages.Intersect(interfacesPackages) : interfacesPackages;
  }
}
