/*
 * Maps an account number to an optional EasypayNo. ApplicationDBContext exposes no DbSet for it.
 */
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;

namespace BelveTro.DBContext.DBModels
{
    public class CustomersEasyPay
    {
        [Key]
        public int Id { get; set; }
        public string AccountNo { get; set; }
        public long? EasypayNo { get; set; }
    }
}
