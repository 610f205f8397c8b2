/*
 * Fills the administrator company view's PaymentMethod by looking IdPaymentMethod up through the
 * injected IPaymentMethodService. CompanyProfile attaches it to the
 * Company-to-administrator-result map, so each mapped company triggers at most one lookup.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class CompanyPaymentMethodResolverAdministrator : IValueResolver<Company, CompanyDTO.Result.Administrator, PaymentMethodDTO.Result>
    {
        private IPaymentMethodService _paymentMethodService;

        public CompanyPaymentMethodResolverAdministrator(IPaymentMethodService paymentMethodService)
        {
            _paymentMethodService = paymentMethodService;
        }

        public PaymentMethodDTO.Result Resolve(
        Company source, CompanyDTO.Result.Administrator destination,
        PaymentMethodDTO.Result destMember, ResolutionContext context)
        {
            PaymentMethodDTO.Result result = null;

            // A null source, or an IdPaymentMethod that is null or empty such as "", skips the
            // service and leaves PaymentMethod null.
            if (source != null && !string.IsNullOrEmpty(source.IdPaymentMethod))
            {
                result = _paymentMethodService.Get(source.IdPaymentMethod).Result;
            }



            return result;
        }


    }
}
