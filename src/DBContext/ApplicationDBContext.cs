/*
 * EF Core context that exposes four entity sets. Tables and keys are mapped by convention and by
 * the models' [Key] attributes.
 */
using BelveTro.DBContext.DBModels;
using Microsoft.EntityFrameworkCore;

namespace BelveTro.DBContext
{
    public class ApplicationDBContext : DbContext
    {
        /// <summary>
        /// The provider and connection come only from the options passed in.
        /// </summary>
        public ApplicationDBContext(DbContextOptions<ApplicationDBContext> options) : base(options)
        {
        }
        public DbSet<CustomerDetails> CustomerDetails { get; set; }
        public DbSet<Bdp92001s> Bdp92001s { get; set; }
        public DbSet<Extrtran999> Extrtran999s { get; set; }
		public DbSet<CustomerLog> CustomerLogs { get; set; }
    }
}
