/*
 * Stores one statement transaction line for an account and billing period. Every value, including
 * amounts and meter readings, is kept as nullable text.
 */
using System.ComponentModel.DataAnnotations;


namespace BelveTro.DBContext.DBModels
{
    public class Extrtran999
    {
        [Key]
        public int Id { get; set; }
        public string? UnitNumber { get; set; }

        public string? AccountNumber { get; set; }

        public string? Cycle { get; set; }

        /// <summary>
        /// YYYYMM and BillMonth both hold the period as strings, and neither is parsed or checked
        /// here.
        /// </summary>
        public string? YYYYMM { get; set; }

        public string? TransactionDate { get; set; }

        public string? TransactionType { get; set; }

        public string? ServiceCode { get; set; }

        public string? ServiceBase { get; set; }

        public string? TransactionReference { get; set; }

        public string? TransactionTariffCode { get; set; }

        public string? TransactionAmount { get; set; }

        public string? VATAmount { get; set; }

        public string? StartReading { get; set; }

        public string? EndReading { get; set; }

        public string? Units { get; set; }

        public string? GroundValuation { get; set; }

        public string? ImproveValuation { get; set; }

        public string? GroundExemption { get; set; }

        public string? ImproveExemption { get; set; }

        public string? Ward { get; set; }

        public string? BillMonth { get; set; }
		/// <summary>
		/// Defaults to DateTime.UtcNow when the object is constructed, so rows created in code get
		/// a UTC time. Rows that EF Core loads take the stored value instead.
		/// </summary>
		public DateTime CreatedDate { get; set; } = DateTime.UtcNow;
    }
}
