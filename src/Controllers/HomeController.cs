/*
 * Serves the account holder's web flow: registration by OTP, terms acceptance, user checks, and
 * viewing or downloading a statement as a PDF. Registration starts in GenerateOtpAndSendOtp, which
 * checks the account, stores the OTP through IWelnonixService and then sends it by SMS.
 * VerifyAndRegisterUser later confirms that OTP, and VerifyTC and VerifyUser query the same
 * service. The statement actions first ask IStatementService.GetUserDetails whether the account
 * and contact pair matches a user, then fetch the data and log views and downloads. The JSON
 * actions start from a failure code, which early returns and caught exceptions send back
 * unchanged.
 */
using static BelveTro.DTOModels.CommonModel;
using static BelveTro.DTOModels.StatementDTO;
using static BelveTro.ENUMS.ApplicationEnums;
using BelveTro.Helper;
using BelveTro.Services.Interfaces;
using Microsoft.AspNetCore.Mvc;

namespace BelveTro.Controllers
{
    public class HomeController : Controller
    {
        /// <summary>
        /// Handles account checks, OTP registration and verification, terms status and user lookups
        /// for the registration actions.
        /// </summary>
        private readonly IWelnonixService _welnonixService;
        /// <summary>
        /// Used for the account and contact match, statement data, bill months and view or download
        /// logs.
        /// </summary>
        private readonly IStatementService _statementService;

        // Constructor for dependency injection
        public HomeController(IWelnonixService welnonixService, IStatementService statementService)
        {
            _welnonixService = welnonixService;
            _statementService = statementService;
        }
        
        // Action to return the main view
        public IActionResult Index() => View();

        // Action to generate OTP and send it via SMS
        [HttpPost]
        public IActionResult GenerateOtpAndSendOtp(string accountNumber, string contactDetails)
        {
            var response = new ApiResponse();
            // The error code stays set unless every step below succeeds, so each early return and
            // the catch report failure.
            response.Code = (int)ResponseEnum.Internal_server_error;

            var commonHelper = new CommonHelper();
            // This one value is both stored by RegisterUserData and put into the SMS text, so the
            // user receives the same OTP that is saved.
            var otp = commonHelper.GenerateNewOtp();

            try
            {
                // The contact must be exactly 10 characters, so a 9 or 11 character value is
                // rejected here with the error code.
                if (string.IsNullOrWhiteSpace(contactDetails) || string.IsNullOrWhiteSpace(accountNumber) || contactDetails.Length != 10)
                {
                    response.Message = "Please fill all the details";
                    return Json(response);
                }

                // The account is validated before anything is stored, so an unknown account never
                // reaches RegisterUserData.
                var result = _welnonixService.CheckAccount(accountNumber).GetAwaiter().GetResult();
                if (!result)
                {
                    response.Message = "Please enter the correct account Number";
                    return Json(response);
                }

                var saveData = _welnonixService.RegisterUserData(accountNumber, contactDetails, otp).GetAwaiter().GetResult();
                // The service's Msg is passed back as the response Message, but the code stays at
                // the error default, and no SMS is sent.
                if (saveData.Code != (int)ResponseEnum.Success)
                {
                    response.Message = saveData.Msg;
                    return Json(response);
                }

                var message = $"Your registration OTP is {otp}";
                // The SMS goes out only after the OTP has been stored; a false result keeps the
                // error code and asks the user to retry.
                var smsResult = SMSHelper.SendSMS("YOUR_SMS_SENDER_ID", contactDetails, message).GetAwaiter().GetResult();
                if (smsResult)
                {
                    // Success is returned with no message, and only when the account check,
                    // storage and SMS all pass.
                    response.Code = (int)ResponseEnum.Success;
                    return Json(response);
                }
                response.Message = "Issue in sending OTP Please try later";
                return Json(response);
            }
            catch (Exception e)
            {
                // Handle exceptions and return error response
                return Json(response);
            }
        }

        // Action to display Terms and Conditions page
        public IActionResult TermsAndConditions(string AccountNumber, string ContactDetails)
        {
            var result = new TermsConditionModel();
            // Starts as Failed so the view can tell missing parameters apart from a successful
            // load.
            result.Code = (int)ResponseEnum.Failed;

            try
            {
                // If either value is blank, the view gets the Failed code with no account or
                // contact set.
                if (string.IsNullOrWhiteSpace(AccountNumber) || string.IsNullOrWhiteSpace(ContactDetails))
                {
                    // Handle case where parameters are missing
                    return View(result);
                }

                // Set values for account number and contact details in the result model
                result.Account = AccountNumber;
                result.Contact = ContactDetails;
                result.Code = (int)ResponseEnum.Success;

                return View(result);
            }
            catch (Exception ex)
            {
                // Handle exceptions and return error response
                result.Code = (int)ResponseEnum.Internal_server_error;
                // The exception text goes to the view in Msg, with the code set to
                // Internal_server_error.
                result.Msg = ex.Message;
                return View(result);
            }
        }

        // Action to verify OTP and register user
        [HttpPost]
        public IActionResult VerifyAndRegisterUser(string accountNumber, string contactDetails, string otp, string email)
        {
            var response = new ResponseModel { Code = (int)ResponseEnum.Internal_server_error }; // Default response with code 500 (error)

            try
            {
                // Account, contact and OTP are required, but email is optional.
                if (string.IsNullOrWhiteSpace(accountNumber) || string.IsNullOrWhiteSpace(contactDetails) || string.IsNullOrWhiteSpace(otp))
                {
                    response.Msg = "Please fill all the details";
                    return Json(response);
                }

                // Email is checked only when it is non-empty, so a null or empty email goes on to
                // VerifyUserData unvalidated.
                if (!string.IsNullOrEmpty(email))
                {
                    if (!CommonHelper.IsValidEmail(email))
                    {
                        response.Msg = "Entered email is not valid";
                        return Json(response);
                    }
                }

                // The whole response, code and message, becomes the service's result; an exception
                // keeps the default error instead.
                response = _welnonixService.VerifyUserData(accountNumber, contactDetails, otp, email).GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                // Handle exceptions and return error response
                return Json(response);
            }

            return Json(response);
        }

        // Action to verify Terms & Conditions agreed or not
        [HttpPost]
        public IActionResult VerifyTC(string accountNumber, string contactDetails)
        {
            var response = new ResponseModel { Code = (int)ResponseEnum.Internal_server_error }; // Default response with code 500 (error)

            try
            {
                // Only presence is checked here; whether the terms were agreed is decided entirely
                // by VerifyUserTC.
                if (string.IsNullOrWhiteSpace(accountNumber) || string.IsNullOrWhiteSpace(contactDetails))
                {
                    response.Msg = "Please fill all the details";
                    return Json(response);
                }

                response = _welnonixService.VerifyUserTC(accountNumber, contactDetails).GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                // Handle exceptions and return error response
                return Json(response);
            }

            return Json(response);
        }

        // Action to verify if a user exists
        [HttpPost]
        public IActionResult VerifyUser(string accountNumber, string contactDetails)
        {
            // Returns a bare int rather than a model: 400 for bad input, an unknown account or no
            // matching user, Success on a match, and Internal_server_error on an exception.
            var code = 400; // Code to return if the user doesn't exist or verification fails
            try
            {
                // Uses the same 10-character contact rule as GenerateOtpAndSendOtp, so the same
                // inputs pass both actions.
                if (string.IsNullOrWhiteSpace(contactDetails) || string.IsNullOrWhiteSpace(accountNumber) || contactDetails.Length != 10)
                {
                    return Json(code);
                }

                var result = _welnonixService.CheckAccount(accountNumber).GetAwaiter().GetResult();
                if (!result)
                {
                    return Json(code);
                }

                // Matches the account and contact pair, and runs only after CheckAccount accepts
                // the account.
                var userDetails = _welnonixService.UserDetailsExists(accountNumber, contactDetails).GetAwaiter().GetResult();
                if (userDetails)
                {
                    return Json((int)ResponseEnum.Success); // Return code 200 if user exists and verification successful
                }
                return Json(code);
            }
            catch (Exception e)
            {
                // Handle exceptions and return error code
                return Json((int)ResponseEnum.Internal_server_error);
            }
        }

        /// <summary>
        /// billMonth arrives as an int and goes to the service as its string form; for example 0 or
        /// -1 gives BadRequest. contactDetails is not checked for blanks here, so GetUserDetails
        /// decides.
        /// </summary>
        public async Task<IActionResult> Statement(string accountNumber, int billMonth, string contactDetails)
        {
            // Check the input account number
            if (string.IsNullOrEmpty(accountNumber) || billMonth <= 0)
            {
                return BadRequest("Invalid account number or billing month.");
            }
            // Only the verified holder of the account, by its cell number, sees the statement
            if (!await _statementService.GetUserDetails(accountNumber, contactDetails))
            {
                return Unauthorized("No verified user has this account and cell number.");
            }
            // Fetch the statement data for the given account number
            var statement = await _statementService.StatementDataAsync(accountNumber, billMonth.ToString());
            if (statement == null)
            {
                // A null statement gives a 404 before any view is rendered or any log is written.
                return NotFound("Account data not found.");
            }

            // The view is logged only after the statement was found, with the month passed as the
            // same string used for the fetch.
            await _statementService.InsertUpdateCustomerLogs(accountNumber, (int)SearchLogType.View, billMonth.ToString());

            // Return the statement view
            return View(statement);
        }

        [HttpGet]
        public async Task<IActionResult> DownloadStatement(string AccountNumber, string BillMonth, string ContactDetails)
        {
            // Unlike Statement, BillMonth is taken as a string and passed on as it is, with only a
            // blank check.
            if (string.IsNullOrWhiteSpace(AccountNumber) || string.IsNullOrWhiteSpace(BillMonth))
            {
                return BadRequest("Check the AccountNumber and BillMonth");
            }
            if (!await _statementService.GetUserDetails(AccountNumber, ContactDetails))
            {
                return Unauthorized("No verified user has this account and cell number.");
            }

            var model = await _statementService.StatementDataAsync(AccountNumber, BillMonth); // Fetching the model with account data

            // Renders the same Statement.cshtml template as the Statement action into an HTML
            // string outside the MVC view pipeline, so the PDF matches the on-screen statement.
            string renderedHtmlString = await Razor.Templating.Core.RazorTemplateEngine.RenderAsync("~/Views/Home/Statement.cshtml", model); // Render the Razor view to an HTML string

            var pdf = new SelectPdf.HtmlToPdf(); // Creating a PDF from the HTML string using SelectPdf library
            var doc = pdf.ConvertHtmlString(renderedHtmlString);
            // Save captures the PDF bytes before Close releases the document, so this order must
            // stay.
            var pdfBytes = doc.Save();
            doc.Close();

            // The download is logged only after the PDF was built, so a render or conversion
            // exception writes no log.
            await _statementService.InsertUpdateCustomerLogs(AccountNumber, (int)SearchLogType.Download, BillMonth);

            // The file is named after the account, so account 12345 downloads as 12345.pdf.
            return File(pdfBytes, "application/pdf", AccountNumber + ".pdf"); // Return the generated PDF as a file to be downloaded by the user
        }

        public IActionResult GetStatementPartialView(string accountNumber, string contactDetails)
        {
            var model = new StatementPartialViewModel();

            // Invalid input gives a 204 with an empty body, not an error message.
            if (string.IsNullOrWhiteSpace(contactDetails) || string.IsNullOrWhiteSpace(accountNumber) || contactDetails.Length != 10)
            {
                return NoContent();
            }
            var userDetails = _statementService.GetUserDetails(accountNumber, contactDetails).GetAwaiter().GetResult();
            if (!userDetails)
            {
                // TempData keeps this message for a later request that reads it, while this
                // response itself stays empty.
                TempData["Msg"] = "User doesn't exist";
                return NoContent();
            }
            var billMonth = _statementService.GetBillMonth(accountNumber).GetAwaiter().GetResult();
            model.AccountNumber = accountNumber;
            model.ContactDetails = contactDetails;
            // The service returns the account's bill months as doubles; the list is copied into
            // the model with the account and contact for the partial view.
            model.BillMonth = billMonth.ToList();
            return PartialView("_GetStatementPartialView", model);
        }
    }
}
