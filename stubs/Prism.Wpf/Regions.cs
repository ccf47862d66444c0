// Stand-in for Prism's regions (Prism.Regions): named places in the shell, marked with RegionManager.RegionName, whose
// active views are shown by the ContentControl or ItemsControl that holds the name.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Prism.Ioc;

namespace Prism.Regions
{
    public class Region : IRegion
    {
        private readonly List<object> views = new List<object>();

        public Region(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public IEnumerable<object> Views => views;

        public ObservableCollection<object> ActiveViews { get; } = new ObservableCollection<object>();

        IEnumerable<object> IRegion.ActiveViews => ActiveViews;

        public void Add(object view) => views.Add(view);

        /// <summary>
        /// Prism throws when a view that was never added is activated; this stub puts any view in
        /// ActiveViews.
        /// </summary>
        public void Activate(object view)
        {
            if (!ActiveViews.Contains(view))
            {
                ActiveViews.Add(view);
            }
        }

        public void Deactivate(object view) => ActiveViews.Remove(view);

        public void Remove(object view)
        {
            Deactivate(view);
            views.Remove(view);
        }

        public void RemoveAll()
        {
            ActiveViews.Clear();
            views.Clear();
        }
    }

    /// <summary>The region manager of a shell: it creates the regions that the shell's elements name and fills them.</summary>
    public class ShellRegionManager : IRegionManager
    {
        public static readonly DependencyProperty RegionNameProperty =
            DependencyProperty.RegisterAttached("RegionName", typeof(string), typeof(ShellRegionManager));

        private readonly RegionCollection regions = new RegionCollection();
        private readonly Dictionary<string, List<Type>> registeredViews = new Dictionary<string, List<Type>>();
        private readonly IContainerProvider container;

        public ShellRegionManager(IContainerProvider container)
        {
            this.container = container;
        }

        public IRegionCollection Regions => regions;

        public static string GetRegionName(DependencyObject element) => (string)element.GetValue(RegionNameProperty);

        public static void SetRegionName(DependencyObject element, string value) => element.SetValue(RegionNameProperty, value);

        public IRegionManager RegisterViewWithRegion(string regionName, Type viewType)
        {
            if (!registeredViews.TryGetValue(regionName, out var types))
            {
                registeredViews[regionName] = types = new List<Type>();
            }

            types.Add(viewType);
            if (regions.ContainsRegionWithName(regionName))
            {
                AddView(regions[regionName], viewType);
            }

            return this;
        }

        /// <summary>Creates a region for every element below the root that names one, and fills it with the views registered for it.</summary>
        public void CreateRegions(DependencyObject root)
        {
            var name = GetRegionName(root);
            // A second element naming an existing region is skipped, where Prism rejects the
            // duplicate name; only elements in the logical tree at this call are searched.
            if (!string.IsNullOrEmpty(name) && !regions.ContainsRegionWithName(name))
            {
                var region = new Region(name);
                if (root is ItemsControl items)
                {
                    items.ItemsSource = region.ActiveViews;
                }
                else if (root is ContentControl content)
                {
                    // Prism's content region shows its first view and keeps one active; here all
                    // stay active and the last one shows, so a second registered view replaces the
                    // first.
                    region.ActiveViews.CollectionChanged += (s, e) => content.Content = region.ActiveViews.LastOrDefault();
                }

                regions.Add(region);
                if (registeredViews.TryGetValue(name, out var types))
                {
                    types.ForEach(t => AddView(region, t));
                }
            }

            foreach (var child in LogicalTreeHelper.GetChildren(root).OfType<DependencyObject>())
            {
                CreateRegions(child);
            }
        }

        private void AddView(IRegion region, Type viewType)
        {
            var view = container.Resolve(viewType);
            region.Add(view);
            region.Activate(view);
        }

        private class RegionCollection : List<IRegion>, IRegionCollection
        {
            public IRegion this[string regionName] => this.First(r => r.Name == regionName);

            public bool ContainsRegionWithName(string regionName) => this.Any(r => r.Name == regionName);
        }
    }
}
