/*
 * Contract for account checks, OTP registration and verification, terms status and
 * account-and-contact lookups; HomeController calls CheckAccount before RegisterUserData and
 * before UserDetailsExists.
 */
using static BelveTro.DTOModels.CommonModel;

namespace BelveTro.Services.Interfaces
{
    public interface IWelnonixService
    {
        Task<ResponseModel> RegisterUserData(string accountNumber, string contactDetails, string otp);
        Task<bool> CheckAccount(string accountNumber);
        Task<ResponseModel> VerifyUserData(string accountNumber, string contactDetails, string otp, string email);
        Task<ResponseModel> VerifyUserTC(string accountNumber, string contactDetails);
        Task<bool> UserDetailsExists(string accountNumber, string contactDetails);
    }
}
