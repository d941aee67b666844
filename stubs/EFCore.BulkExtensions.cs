// Replacement for EFCore.BulkExtensions, which no registry here serves: only the BulkInsertAsync
// that UploadService calls. It hands the rows on to EF Core, which adds and saves them.
using Microsoft.EntityFrameworkCore;

namespace EFCore.BulkExtensions
{
    public static class DbContextBulkExtensions
    {
        public static async Task BulkInsertAsync<T>(this DbContext context, IList<T> entities) where T : class
        {
            context.Set<T>().AddRange(entities);
            await context.SaveChangesAsync();
        }
    }
}
