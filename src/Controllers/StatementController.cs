using BelveTro.Services.Interfaces;
using Microsoft.AspNetCore.Mvc;

namespace BelveTro.Controllers
{
    public class StatementController : Controller
    {
        private readonly IStatementService _statementService;
        public StatementController(IStatementService statementService)
        {
            _statementService = statementService;
        }
        public IActionResult Statement(string accountNumber, int billMonth)
        {
            // Check the input account number
            if (string.IsNullOrEmpty(accountNumber) || billMonth <=0)
            {
                return BadRequest("Invalid account number or billing month.");
            }
            // Fetch the statement data for the given account number
            var eAccount = _statementService.StatementDataAsync(accountNumber, billMonth.ToString()).GetAwaiter().GetResult();
            if (eAccount == null)
            {
                return NotFound("Account data not found.");
            }

            // Return the statement view
            return View(eAccount);
        }
    }
}
