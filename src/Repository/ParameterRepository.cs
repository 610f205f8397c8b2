/*
 * Seeds the parameter row holding the dollar/euro exchange rates, writing it only when its fixed
 * Id is not stored yet.
 */
using Biding.Database.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using System;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    public class ParameterRepository : Repository<Parameter>, IParameterRepository
    {
        public ParameterRepository(BidingContext context, IDbContextFactory<BidingContext> contextFactory) : base(context, contextFactory)
        {
        }

        public async Task<Parameter> InitParameter()
        {
            // The fixed Id makes repeated calls hit the same row instead of creating duplicates.
            var parameter = new Parameter
            {
                Id = "e0e3b45c-5ecf-4408-b3b6-09a0779ab487",
                DollarToEuroExchangeRate = 0.82M,
                EuroToDollarExchangeRate= 1.22M
            };

            // If the row already exists, nothing is written and the object built above is
            // returned, so this method never reads the stored rates back.
            if (!Exist(parameter.Id))
            {
                parameter = await Save(parameter);
            }

            return parameter;
        }
    }
}
