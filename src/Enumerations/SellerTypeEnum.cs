/*
 * Seller kinds stored as ints: publisher 0, intermediary 1, both 2.
 */
namespace Biding.Database.Enumerations
{
    public enum SellerTypeEnum: int
    {
        PUBLISHER = 0,
        INTERMEDIARY = 1,
        BOTH = 2
    }
}
