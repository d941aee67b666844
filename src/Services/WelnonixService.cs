/*
 * Checks accounts, registers customers for an account number and phone pair, and logs views and
 * downloads for each bill month, all through one injected ApplicationDBContext. Registration takes
 * three calls. RegisterUserData stores an OTP on a new or unverified CustomerDetails row.
 * VerifyUserTC sets the terms approval. VerifyUserData then requires that approval and a matching
 * OTP before marking the row verified. CheckAccount and UserDetailsExists are read-only checks
 * that return false on error, while the three registration methods report through a ResponseModel
 * code and message and let database exceptions reach the caller.
 */
using BelveTro.DBContext.DBModels;
using BelveTro.DBContext;
using static BelveTro.DTOModels.CommonModel;
using static BelveTro.ENUMS.ApplicationEnums;
using BelveTro.Services.Interfaces;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System;

namespace BelveTro.Services
{
    public class WelnonixService : IWelnonixService
    {
        private readonly ApplicationDBContext _dbContext;
        public WelnonixService(ApplicationDBContext dbContext)
        {
            _dbContext = dbContext;
        }
        /// <summary>
        /// Returns true only when the account has a Bdp92001s row and at least one Extrtran999 row;
        /// exceptions are swallowed and give false.
        /// </summary>
        public async Task<bool> CheckAccount(string accountNumber)
        {
            bool IsValid = false;
            try
            {
                Bdp92001s balance = await _dbContext.Bdp92001s.Where(x => x.AccountNo == accountNumber).FirstOrDefaultAsync();
                // Loads every transaction row for the account into memory, of which only the count
                // is used.
                List<Extrtran999> transactions = await _dbContext.Extrtran999s.Where(x => x.AccountNumber == accountNumber).ToListAsync();
                if (transactions.Count > 0 && balance != null)
                {
                    IsValid = true;
                    return true;
                }
            }
            catch
            {
                // ignored
            }

            return IsValid;
        }

        public async Task<ResponseModel> RegisterUserData(string accountNumber, string contactDetails, string otp)
        {
            ResponseModel response = new ResponseModel();
            // Defaults to Failed with "User already exist"; this pair is returned unchanged if the
            // final insert saves no rows.
            response.Code = (int)ResponseEnum.Failed;
            response.Msg = "User already exist";

            CustomerDetails userDetail = await _dbContext.CustomerDetails.Where(x => x.AccountNo == accountNumber && x.PhoneNumber == contactDetails).FirstOrDefaultAsync();
            // An unverified row gets a fresh OTP and timestamp instead of a second row, and a
            // verified row is refused. If the update saves zero rows, control falls through to the
            // insert below.
            if (userDetail != null && userDetail.IsVerified == false)
            {
                userDetail.OTP = otp;
                userDetail.UpdatedAt = DateTime.UtcNow;
                int updated = await _dbContext.SaveChangesAsync();
                if (updated > 0)
                {
                    response.Code = (int)ResponseEnum.Success;
                    response.Msg = "Already register but not verified.";
                    return response;
                }
            }
            else if (userDetail != null && userDetail.IsVerified == true)
            {
                response.Code = (int)ResponseEnum.Failed;
                response.Msg = "Already register the account number";
                return response;
            }

            // Reached when no row matches the account and phone pair. New rows start with terms
            // unapproved and unverified, so VerifyUserTC must run before VerifyUserData can
            // succeed.
            CustomerDetails newUser = new CustomerDetails();
            newUser.AccountNo = accountNumber;
            newUser.PhoneNumber = contactDetails;
            newUser.UpdatedAt = DateTime.UtcNow;
            newUser.CreatedAt = DateTime.UtcNow;
            newUser.OTP = otp;
            newUser.IsTermsCondApproved = false;
            newUser.IsVerified = false;
            _dbContext.CustomerDetails.Add(newUser);
            int result = await _dbContext.SaveChangesAsync();
            if (result > 0)
            {
                response.Code = (int)ResponseEnum.Success;
                response.Msg = "Successfully done";

                return response;
            }
            return response;
        }

        public async Task<ResponseModel> VerifyUserData(string accountNumber, string contactDetails, string otp,string email)
        {
            ResponseModel response = new ResponseModel();
            response.Code = (int)ResponseEnum.Failed;
            response.Msg = "Something went wrong , Please try again";
            // Only unverified rows qualify, so repeating the call after a success returns the
            // generic failure message.
            CustomerDetails userData = _dbContext.CustomerDetails.Where(x => x.AccountNo == accountNumber && x.PhoneNumber == contactDetails && x.IsVerified == false).FirstOrDefault();
            if (userData == null)
            {
                return response;
            }
            // Terms approval is checked before the OTP, and the OTP must equal the stored string
            // exactly under ordinal, case-sensitive comparison.
            if(userData.IsTermsCondApproved == false)
            {
                response.Msg = "Kindly verify the T&C.";
                return response;
            }
            if (userData.OTP != otp)
            {
                response.Msg = "Invalid OTP";
                return response;
            }
            userData.IsVerified = true;
            // A null or empty email leaves any stored email unchanged.
            if (!string.IsNullOrEmpty(email))
            {
                userData.Email = email;
            }
            _dbContext.CustomerDetails.Update(userData);
            int result = await _dbContext.SaveChangesAsync();
            // Success is reported only when the save writes at least one row; otherwise the
            // default failure stays.
            if (result > 0)
            {
                response.Code = (int)ResponseEnum.Success;
                response.Msg = "Successfully Verified";
            }
            return response;
        }

        public async Task<ResponseModel> VerifyUserTC(string accountNumber, string contactDetails)
        {
            ResponseModel response = new ResponseModel();
            response.Code = (int)ResponseEnum.Failed;
            response.Msg = "Something went wrong , Please try again";
            // Matches the row whatever its IsVerified state.
            CustomerDetails userData = await _dbContext.CustomerDetails.Where(x => x.AccountNo == accountNumber && x.PhoneNumber == contactDetails).FirstOrDefaultAsync();
            if (userData == null)
            {
                return response;
            }

            // A repeat approval returns the Internal_server_error code with its own message, which
            // differs from the Failed code used when no row is found.
            if(userData.IsTermsCondApproved)
            {
                response.Code = (int)ResponseEnum.Internal_server_error;
                response.Msg = "T&C already verified";
                return response;
            }

            userData.IsTermsCondApproved = true;
            userData.UpdatedAt = DateTime.UtcNow;
            _dbContext.CustomerDetails.Update(userData);
            int result = await _dbContext.SaveChangesAsync();
            if (result > 0)
            {
                response.Code = (int)ResponseEnum.Success;
                response.Msg = "Successfully Verified";
            }
            return response;
        }


        public async Task<bool> UserDetailsExists(string accountNumber, string contactDetails)
        {
            bool result = false;
            try
            {
                // Only a verified row for the exact account and phone pair yields true, and a
                // query exception yields false, the same rule as StatementService.GetUserDetails.
                CustomerDetails? userData = await _dbContext.CustomerDetails.Where(x => x.AccountNo == accountNumber && x.PhoneNumber == contactDetails && x.IsVerified == true).FirstOrDefaultAsync();
                if (userData != null)
                {
                    result = true;
                }
            }
            catch
            {
                return result;
            }

            return result;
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
                    // Any other searchLogType only refreshes UpdateDate on an existing row.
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
                    _customerLog.ViewCount = searchLogType == (int)SearchLogType.View ? 1 : 0;
                    // A new row starts with one count for the matching type; an unrecognised type
                    // stores zero in both.
                    _customerLog.DownloadCount = searchLogType == (int)SearchLogType.Download ? 1 : 0;

                    _dbContext.CustomerLogs.Add(_customerLog);
                    IsUpdated = true;
                }
                // One save commits either branch. Because both branches set IsUpdated, false is
                // returned only when the lookup or the save throws.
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
