/*
 * Contract for processing the two uploaded file kinds, each reporting success as a bool.
 */
using Microsoft.AspNetCore.Http;

namespace BelveTro.Services.Interfaces
{
    public interface IUploadService
    {
        Task<bool> UploadBDP92001PrintFileAsync(IFormFile file);
        Task<bool> ExtrtranAsync(IFormFile file);  
    }
}
