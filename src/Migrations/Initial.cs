using Microsoft.EntityFrameworkCore.Migrations;
namespace Biding.Database.Migrations
{
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(BidingContext))]
    [Migration("20200905170720_Initial")]
    public partial class Initial :Migration
    {
    }
}
