/*
 * Reads billing statement data and customer records through one injected ApplicationDBContext, and
 * counts views and downloads for each bill month. StatementDataAsync pairs one Bdp92001s balance
 * row with that account's Extrtran999 rows for the month. GetBillMonth lists up to five bill
 * months, and GetUserDetails checks for a verified customer matching an account and phone. Every
 * method catches exceptions and returns its default result instead of throwing: an empty
 * Statement, false, or the list built so far. Only InsertUpdateCustomerLogs writes, committing
 * through SaveChangesAsync.
 */
using BelveTro.DBContext;
using BelveTro.DBContext.DBModels;
using static BelveTro.DTOModels.CommonModel;
using static BelveTro.DTOModels.StatementDTO;
using static BelveTro.ENUMS.ApplicationEnums;
using BelveTro.Services.Interfaces;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BelveTro.Services
{
    /// <summary>
    /// Statement service class for statement data.
    /// </summary>
    public class StatementService : IStatementService
    {
        private readonly ApplicationDBContext _dbContext;

        /// <summary>
        /// Statement service constructor.
        /// </summary>
        /// <param name="dbContext"></param>
        public StatementService(ApplicationDBContext dbContext)
        {
            _dbContext = dbContext;
        }

        /// <summary>
        /// Get statement data.
        /// </summary>
        /// <param name="AccountNumber"></param>
        /// <param name="BillMonth"></param>
        /// <returns></returns>
        public async Task<Statement> StatementDataAsync(string AccountNumber, string BillMonth)
        {
            // Created before the try so that every early exit and the catch return this same
            // instance; its two fields are set only after both queries succeed.
            Statement statement = new Statement();
            try
            {
                Bdp92001s? account = await _dbContext.Bdp92001s.Where(x => x.AccountNo == AccountNumber).FirstOrDefaultAsync();
                // Derives the YYYYMM key from BillMonth: the last four characters, then the
                // leading one or two characters padded to two. "32024" gives "202403" and "112024"
                // gives "202411". A value shorter than four characters makes Substring throw, and
                // the catch then returns the empty statement.
                string lastFourChars = BillMonth.Substring(BillMonth.Length - 4, 4);
                string firstTwo = BillMonth.Length == 5 ? "0" + BillMonth.Substring(0, 1) : BillMonth.Substring(0, 2);

                // Without a balance row for this exact account and bill month, no transactions are
                // loaded.
                Bdp92001s? balance = await _dbContext.Bdp92001s.Where(x => x.AccountNo == AccountNumber && x.BillMonth == BillMonth).FirstOrDefaultAsync();
                if (balance == null)
                {
                    //if you reach here, that mean some or all data is missing.
                    return statement;
                }

                // Transactions must match the account, the bill month and the derived key, and
                // they come back oldest transaction date first.
                List<Extrtran999> extrtran999s = await _dbContext.Extrtran999s.Where(x => x.AccountNumber == AccountNumber && x.BillMonth == BillMonth && x.YYYYMM == lastFourChars + firstTwo).OrderBy(x => x.TransactionDate).ToListAsync();

                statement.extrtran999 = extrtran999s;
                statement.bdp92001s = balance;
                return statement;
            }
            catch (Exception)
            {
                return statement;
            }
        }

        /// <summary>
        /// Get User details based on account number and phone number.
        /// </summary>
        /// <param name="accountNumber"></param>
        /// <param name="contactDetails"></param>
        /// <returns></returns>
        public async Task<bool> GetUserDetails(string accountNumber, string contactDetails)
        {
            bool isAvailable = false;
            try
            {
                // Only a verified row counts, so a registered but unverified customer gets false,
                // as does any query exception.
                bool user = await _dbContext.CustomerDetails.Where(x => x.AccountNo == accountNumber && x.PhoneNumber == contactDetails && x.IsVerified == true).AnyAsync();
                if (user)
                {
                    isAvailable = true;
                }
            }
            catch
            {
                return isAvailable;
            }

            return isAvailable;
        }

        /// <summary>
        /// Get latest 5 bill months of the customer account number.
        /// </summary>
        /// <param name="accountNumber"></param>
        /// <returns></returns>
        public async Task<List<double>> GetBillMonth(string accountNumber)
        {
            List<double> billMonths = new List<double>();
            try
            {
                // Selects up to five rows by latest UpdatedDate, so the list follows update time
                // rather than bill month order.
                List<Bdp92001s> bdps = await _dbContext.Bdp92001s.Where(x => x.AccountNo == accountNumber).OrderByDescending(x => x.UpdatedDate).Take(5).ToListAsync();

                if (bdps != null && bdps.Any())
                {
                    foreach (Bdp92001s bdp in bdps)
                    {
                        // Parsing drops leading zeros, so "032024" becomes 32024. A non-numeric
                        // value throws, and the catch returns the months parsed before it.
                        billMonths.Add(Convert.ToDouble(bdp.BillMonth));
                    }

                }
            }
            catch
            {
                return billMonths;
            }

            return billMonths;
        }

        /// <summary>
        /// Insert and update customer logs
        /// </summary>
        /// <param name="accountNumber"></param>
        /// <param name="searchLogType">0->download, 1->view</param>
        /// <param name="billMonth"></param>
        /// <returns></returns>
        public async Task<bool> InsertUpdateCustomerLogs(string accountNumber, int searchLogType, string billMonth)
        {
            bool IsUpdated = false;
            try
            {
                // At most one log row per account and bill month is touched: the first match is
                // incremented, otherwise a new row is inserted.
                CustomerLog? customerLog = await _dbContext.CustomerLogs.Where(x => x.AccountNo == accountNumber && x.BillMonth == billMonth).FirstOrDefaultAsync();
                if (customerLog != null)
                {
                    //update Date
                    customerLog.UpdateDate = DateTime.Now;
                    //update Account Nu
                    customerLog.AccountNo = accountNumber;
                    //update Bill month
                    customerLog.BillMonth = billMonth;
                    // Any other searchLogType refreshes UpdateDate on an existing row but changes
                    // neither counter.
                    if (searchLogType == (int)SearchLogType.View)
                        customerLog.ViewCount = customerLog.ViewCount + 1;
                    else if (searchLogType == (int)SearchLogType.Download)
                        customerLog.DownloadCount = customerLog.DownloadCount + 1;

                    _dbContext.CustomerLogs.Update(customerLog);
                    IsUpdated = true;
                }
                else
                {
                    CustomerLog _customerLog = new CustomerLog();
                    //update Account Nu
                    _customerLog.AccountNo = accountNumber;
                    //update Bill month
                    _customerLog.BillMonth = billMonth;
                    _customerLog.UpdateDate = DateTime.Now;
                    // A new row starts with one count for the matching type; an unrecognised type
                    // stores zero in both.
                    _customerLog.ViewCount = searchLogType == (int)SearchLogType.View ? 1 : 0;
                    _customerLog.DownloadCount = searchLogType == (int)SearchLogType.Download ? 1 : 0;

                    _dbContext.CustomerLogs.Add(_customerLog);
                    IsUpdated = true;
                }
                // One save commits either branch. Since both branches set IsUpdated, false comes
                // back only when the lookup or the save throws.
                await _dbContext.SaveChangesAsync();
            }
            catch
            {
                return false;
            }

            return IsUpdated;
        }
    }
}
