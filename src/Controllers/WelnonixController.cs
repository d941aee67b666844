/*
 * Receives uploads of two file kinds and hands each IFormFile to IUploadService. The GET actions
 * only show the upload pages. UploadBDP92001PrintFile renders a view with a bool that an exception
 * or an empty file leaves false. Extrtran999 returns Ok or BadRequest objects.
 */
using BelveTro.Services.Interfaces;
using Microsoft.AspNetCore.Mvc;

namespace BelveTro.Controllers
{
    public class WelnonixController : Controller
    {
        #region Private Fields
        /// <summary>
        /// The only dependency; all file processing happens in this service.
        /// </summary>
        private readonly IUploadService _uploadService;
        #endregion // Private Fields
        #region Constructor

        public WelnonixController(IUploadService uploadService)
        {
            _uploadService = uploadService;
        }
        #endregion // Constructor
        #region Action Methods
        public IActionResult UploadBDP92001File()
        {
            return View();
        }

        [HttpPost]
        [RequestSizeLimit(int.MaxValue)]
        public async Task<IActionResult> UploadBDP92001PrintFile(IFormFile file)
        {
            bool success = false;

            try
            {
                // A null or zero-length file skips the service call, so the view gets false.
                if (file != null && file.Length > 0)
                {
                    success = await _uploadService.UploadBDP92001PrintFileAsync(file);
                }

            }
            catch (Exception ex)
            {
            }


            // The bool itself is the view's model.
            return View(success);
        }

        public IActionResult UploadExtrtran999File()
        {
            return View();
        }

        /// <summary>
        /// Limits the multipart body and the whole request to 524288000 bytes.
        /// </summary>
        [HttpPost]
	    [DisableRequestSizeLimit]
	    [RequestFormLimits(MultipartBodyLengthLimit = 524288000)]
        [RequestSizeLimit(524288000)] // Set a size limit of 500 MB
        public async Task<IActionResult> Extrtran999(IFormFile file)
        {
            // Only null is rejected here; an empty file still goes to ExtrtranAsync.
            if (file == null)
            {
                return BadRequest("No file uploaded");
            }

            // The service's bool alone chooses between Ok and BadRequest.
            bool success = await _uploadService.ExtrtranAsync(file);

            if (success)
            {
                return Ok(new { success = true, message = "File processed successfully" });
            }
            else
            {
                return BadRequest(new { success = false, message = "Error processing file" });
            }
        }
        #endregion // Action Methods
    }
}
