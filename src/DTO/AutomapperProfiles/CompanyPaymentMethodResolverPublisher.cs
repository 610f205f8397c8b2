/*
 * Resolves PaymentMethod for the publisher company view from the company's IdPaymentMethod through
 * the injected IPaymentMethodService. CompanyProfile wires it into the Company-to-publisher-result
 * map, so each mapped company causes at most one service call.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class CompanyPaymentMethodResolverPublisher : IValueResolver<Company, CompanyDTO.Result.Publisher, PaymentMethodDTO.Result>
    {
        private IPaymentMethodService _paymentMethodService;

        public CompanyPaymentMethodResolverPublisher(IPaymentMethodService paymentMethodService)
        {
            _paymentMethodService = paymentMethodService;
        }

        public PaymentMethodDTO.Result Resolve(
        Company source, CompanyDTO.Result.Publisher destination,
        PaymentMethodDTO.Result destMember, ResolutionContext context)
        {
            PaymentMethodDTO.Result result = null;

            if (source != null && !string.IsNullOrEmpty(source.IdPaymentMethod))
            {
                // This line is reached only with a non-empty id, and the Result of the Get call is
                // returned unchanged.
                result = _paymentMethodService.Get(source.IdPaymentMethod).Result;
            }



            return result;
        }


    }
}
