/*
 * Maps PublisherPayment to and from an administrator request DTO and result DTOs for the
 * administrator, commercial and publisher roles. Each pair is declared as two explicit CreateMap
 * calls, so both directions use plain member-name matching with no custom rules.
 */
using AutoMapper;
using Biding.Database.Models;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class PublisherPaymentProfile : Profile
    {
        public PublisherPaymentProfile()
        {
            CreateMap<PublisherPayment, PublisherPaymentDTO.Request.Administrator>();
            CreateMap<PublisherPaymentDTO.Request.Administrator, PublisherPayment>();
            CreateMap<PublisherPayment, PublisherPaymentDTO.Result.Administrator>();
            CreateMap<PublisherPaymentDTO.Result.Administrator, PublisherPayment>();
            CreateMap<PublisherPayment, PublisherPaymentDTO.Result.Commercial>();
            CreateMap<PublisherPaymentDTO.Result.Commercial, PublisherPayment>();
            CreateMap<PublisherPayment, PublisherPaymentDTO.Result.Publisher>();
            CreateMap<PublisherPaymentDTO.Result.Publisher, PublisherPayment>();
        }
    }
}
