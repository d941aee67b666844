/*
 * Counts statement views and downloads per account and bill month, matching the two SearchLogType
 * values.
 */
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace BelveTro.DBContext.DBModels
{
    public class CustomerLog
    {
        [Key]
        public int Id { get; set; }
        public string AccountNo { get; set; }
        public string BillMonth { get; set; }
        /// <summary>
        /// Both counters are nullable, so a row whose counter was never set holds null rather than
        /// zero.
        /// </summary>
        public int? ViewCount { get; set; }
        public int? DownloadCount { get; set; }
        public DateTime UpdateDate { get; set; }
    }
}
