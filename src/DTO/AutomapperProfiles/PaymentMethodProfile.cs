/*
 * Builds two-way name-based maps between PaymentMethod and its request and result DTOs. The result
 * DTO is the type that the Company payment-method resolvers return.
 */
using AutoMapper;
using Biding.Database.Models;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class PaymentMethodProfile : Profile
    {
        public PaymentMethodProfile()
        {
            CreateMap<PaymentMethod, PaymentMethodDTO.Request>().ReverseMap();
            CreateMap<PaymentMethod, PaymentMethodDTO.Result>().ReverseMap();
        }
    }
}
