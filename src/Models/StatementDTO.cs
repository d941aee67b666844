/*
 * Bundles the data for one statement. It holds the uploaded transaction rows and one balance
 * record, the bill month and dates as preformatted strings, decimal totals, a CustomersEasyPay
 * record, a QR image as base64 text and a template name. Collections, records and most strings
 * start non-null, so a view can read them before they are filled.
 */
using BelveTro.DBContext.DBModels;
namespace BelveTro.Models;

public class StatementDTO
{
    public class WelnonixStatementDTO
    {
        public List<Extrtran999> Extr999Data { get; set; } = new List<Extrtran999>();
        public Bdp92001s bdpData { get; set; } = new Bdp92001s();
        public Extrtran999 Extr999 { get; set; } = new Extrtran999();
        public string BillMonth { get; set; } = string.Empty;
        public string DueDate { get; set; } = string.Empty;
        public string StatementDate { get; set; } = string.Empty;
        public CustomersEasyPay EasyPayNumber { get; set; } = new CustomersEasyPay();
        public decimal TotalAmount { get; set; }
        public decimal CurrentAmount { get; set; }
        /// <summary>
        /// QRCodeBase64 and TotalAmountWithVat have no initializer, so they stay null until
        /// assigned, unlike the other string properties.
        /// </summary>
        public string QRCodeBase64 { get; set; }
        public string TotalAmountWithVat { get; set; }
        public string Template { get; set; } = string.Empty;
    }
}
