/*
 * Exposes plugin-wide services as static properties, each read through one shared dependency bag
 * that is created on first access and then reused.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using Lanrovel.PlcDesigner.Essential.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.Utilities.Contracts;

namespace Lanrovel.PlcDesigner.CamEditor.Plugin
{
  public static class APEnvironment
  {
    /// <summary>
    /// Default Lazy mode builds the bag only once, even when several threads read it first at the
    /// same time, and later reads return that same instance.
    /// </summary>
    private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

    public static IMessageStorage2 MessageStorage => s_bag.Value.MessageStorageProvider.Value;

    public static ILanrovelUtilities LanrovelUtilities => s_bag.Value.LanrovelUtilities.Value;

    public static ILanrovelLesAdapter LanrovelLesAdapter => s_bag.Value.LanrovelLesAdapter.Value;

    public static ILanrovelEssential LanrovelEssential => s_bag.Value.LanrovelEssential.Value;

    public static IEngine5 Engine => s_bag.Value.EngineProvider.Value;
  }
}
