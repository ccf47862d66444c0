// Stand-in for AutoMapper.Extensions.EnumMapping (not served by any registry here): the enum map
// by member name that the Ld2 server's profile (515) configures, handed on to the served AutoMapper
// as a converter. Called members only.
using System;
using System.Collections.Generic;
using System.Linq;

namespace AutoMapper.Extensions.EnumMapping
{
    public interface IEnumConfigurationExpression<TSource, TDestination>
    {
        /// <summary>Each source member maps to the destination member of the same name.</summary>
        IEnumConfigurationExpression<TSource, TDestination> MapByName();
    }

    public static class EnumMappingExpressionExtensions
    {
        public static IMappingExpression<TSource, TDestination> ConvertUsingEnumMapping<TSource, TDestination>(this IMappingExpression<TSource, TDestination> mappingExpression, Action<IEnumConfigurationExpression<TSource, TDestination>> options)
            where TSource : struct, Enum
            where TDestination : struct, Enum
        {
            var configuration = new EnumConfiguration<TSource, TDestination>();
            options(configuration);
            var map = configuration.Map;
            mappingExpression.ConvertUsing((source, _) => map.TryGetValue(source, out var destination)
                ? destination
                : throw new AutoMapperMappingException($"{typeof(TSource).Name}.{source} has no member of that name in {typeof(TDestination).Name}."));
            return mappingExpression;
        }

        private class EnumConfiguration<TSource, TDestination> : IEnumConfigurationExpression<TSource, TDestination>
            where TSource : struct, Enum
            where TDestination : struct, Enum
        {
            public Dictionary<TSource, TDestination> Map { get; } = new Dictionary<TSource, TDestination>();

            public IEnumConfigurationExpression<TSource, TDestination> MapByName()
            {
                foreach (var name in Enum.GetNames(typeof(TSource)).Where(name => Enum.IsDefined(typeof(TDestination), name)))
                    Map[(TSource)Enum.Parse(typeof(TSource), name)] = (TDestination)Enum.Parse(typeof(TDestination), name);
                return this;
            }
        }
    }
}
