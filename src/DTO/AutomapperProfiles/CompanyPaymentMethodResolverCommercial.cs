/*
 * Fills a payment method member of the commercial company result with the DTO that the payment
 * method service returns for IdPaymentMethod.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class CompanyPaymentMethodResolverCommercial : IValueResolver<Company, CompanyDTO.Result.Commercial, PaymentMethodDTO.Result>
    {
        private IPaymentMethodService PaymentMethodService;

        public CompanyPaymentMethodResolverCommercial(IPaymentMethodService paymentMethodService)
        {
            PaymentMethodService = paymentMethodService;
        }

        public PaymentMethodDTO.Result Resolve(Company source, CompanyDTO.Result.Commercial destination, PaymentMethodDTO.Result destMember, ResolutionContext context)
        {
            PaymentMethodDTO.Result member = null;
            // A null source or a null or empty IdPaymentMethod skips the lookup, so the payment
            // method stays null.
            if (source != null && !string.IsNullOrEmpty(source.IdPaymentMethod))
            {
                // The service Result is used unchanged as the nested payment method.
                member = PaymentMethodService.Get(source.IdPaymentMethod).Result;
            }
            return member;
        }
    }
}
