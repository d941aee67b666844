using BelveTro.Services.Interfaces;
using Microsoft.AspNetCore.Mvc;

namespace BelveTro.Controllers
{
    /// <summary>
    /// Offers the same statement checks as HomeController.Statement, but the calls block and no
    /// view log is written.
    /// </summary>
    public class StatementController : Controller
    {
        private readonly IStatementService _statementService;
        public StatementController(IStatementService statementService)
        {
            _statementService = statementService;
        }
        public IActionResult Statement(string accountNumber, int billMonth, string contactDetails)
        {
            // Check the input account number
            if (string.IsNullOrEmpty(accountNumber) || billMonth <=0)
            {
                return BadRequest("Invalid account number or billing month.");
            }
            // Only the verified holder of the account, by its cell number, sees the statement
            if (!_statementService.GetUserDetails(accountNumber, contactDetails).GetAwaiter().GetResult())
            {
                return Unauthorized("No verified user has this account and cell number.");
            }
            // Fetch the statement data for the given account number
            var statement = _statementService.StatementDataAsync(accountNumber, billMonth.ToString()).GetAwaiter().GetResult();
            if (statement == null)
            {
                return NotFound("Account data not found.");
            }

            // Return the statement view
            return View(statement);
        }
    }
}
