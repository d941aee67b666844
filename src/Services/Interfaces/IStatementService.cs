/*
 * Contract for statement data, the account-and-contact user check, an account's bill months as
 * doubles, and logging views or downloads.
 */
using static BelveTro.DTOModels.StatementDTO;

namespace BelveTro.Services.Interfaces
{
    public interface IStatementService
    {
        Task<Statement> StatementDataAsync(string AccountNumber, string BillMonth);
        Task<bool> GetUserDetails(string accountNumber, string contactDetails);
        Task<List<double>> GetBillMonth(string accountNumber);
        Task<bool> InsertUpdateCustomerLogs(string accountNumber, int searchLogType, string billMonth);
    }
}
