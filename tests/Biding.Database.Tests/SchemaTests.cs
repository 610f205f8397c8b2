/*
 * Checks that the migrated schema refuses a second Size with the same width and height. One
 * 300x250 row is made sure to exist, then a copy is added, and SaveChanges must fail with an inner
 * error that names IndexSize.
 */
using Biding.Database.Models;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace Biding.Database.Tests
{
    public class SchemaTests
    {
        [Fact]
        public void MigratedSchemaRefusesASecondSizeOfTheSameDimensions()
        {
            using var scope = TestDatabase.Scope();
            var context = scope.Get<BidingContext>();
            Size Size300x250() => new Size { Width = 300, Height = 250, CreationDate = DateTime.Now, ModificationDate = DateTime.Now };
            // The row is only added when missing, so the Add that follows is always the second
            // 300x250 row, however the database started.
            if (!context.Sizes.Any(s => s.Width == 300 && s.Height == 250))
            {
                context.Sizes.Add(Size300x250());
                context.SaveChanges();
            }
            context.Sizes.Add(Size300x250());
            var error = Assert.Throws<DbUpdateException>(() => context.SaveChanges());
            Assert.Contains("IndexSize", error.InnerException.Message);
        }
    }
}
