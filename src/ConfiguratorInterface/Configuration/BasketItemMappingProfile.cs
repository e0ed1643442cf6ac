/*
 * AutoMapper profile base that maps primitive source members into the Value member of
 * BasketItemDataProperty. This lets a TSource with plain string, int, bool or decimal members map
 * onto a TDestination whose matching members are BasketItemDataProperty.
 */
namespace MiveNo.Basket.ConfiguratorInterface.Configuration
{
    using AutoMapper;
    using MiveNo.Basket.ConfiguratorInterface.Common;

    public abstract class BasketItemMappingProfile<TSource, TDestination> : Profile
    {
        public BasketItemMappingProfile()
        {
            this.CreateMap<string, BasketItemDataProperty>()
                .ForMember(d => d.Value, opt => opt.MapFrom(src => src))
                .ForMember(d => d.Order, opt => opt.Ignore()); // not from string's Enumerable.Order()

            // The int, bool and decimal maps store ToString results, so bool becomes "True" or
            // "False" and decimals follow the current culture's format.
            this.CreateMap<int, BasketItemDataProperty>()
                .ForMember(d => d.Value, opt => opt.MapFrom(src => src.ToString()));

            this.CreateMap<bool, BasketItemDataProperty>()
                .ForMember(d => d.Value, opt => opt.MapFrom(src => src.ToString()));

            this.CreateMap<decimal, BasketItemDataProperty>()
                .ForMember(d => d.Value, opt => opt.MapFrom(src => src.ToString()));

            this.CreateMap<TSource, TDestination>();
        }
    }
}
