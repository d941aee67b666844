/*
 * Checks statements over HTTP: the list of bill months, one month's statement through both the
 * Home and Statement controllers, the PDF download, and the CustomerLogs counters that a view or a
 * download increases. CommonHelper.GetDescription and IStatementService are also called directly.
 * LoadStatement seeds one account for month 112026 with a levy line coded VA/RESD, an RB payment
 * with reference REC9, and a CustomerDetails row that is verified or not. The database is shared
 * across the class, so each test seeds its own account numbers.
 */
using BelveTro.DBContext.DBModels;
using BelveTro.Helper;
using BelveTro.Services.Interfaces;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using System.Net;

namespace BelveTro.Tests
{
    public class StatementTests : IClassFixture<AppFactory>
    {
        private readonly AppFactory _app;

        public StatementTests(AppFactory app)
        {
            _app = app;
        }

        /// <summary>
        /// Puts one month of an account in the tables: its balances, a rates line and an RB payment,
        /// and a registration for the cell number.
        /// </summary>
        private void LoadStatement(string account, string cell, bool verified = true)
        {
            _app.Db(db =>
            {
                // BillMonth "112026" puts the month before the year, while YYYYMM "202611" holds
                // the same month with the year first.
                db.Bdp92001s.Add(new Bdp92001s { AccountNo = account, Name = "J SMITH", CurrBal = "1500.00", BillMonth = "112026", UpdatedDate = DateTime.UtcNow });
                // The statement is expected to show RATES RESIDENTIAL for this line, which is the
                // label GetDescription gives for VARESD with type L.
                db.Extrtran999s.Add(new Extrtran999 { AccountNumber = account, BillMonth = "112026", YYYYMM = "202611", TransactionDate = "20261101", TransactionType = "L", ServiceCode = "VA", TransactionTariffCode = "RESD", TransactionAmount = "450.00" });
                // The service code is empty, and GetDescription gives "" for an empty code with
                // type RB, yet the page is expected to show PAYMENTS RECEIVED:REC9, which is the
                // label for code NA.
                db.Extrtran999s.Add(new Extrtran999 { AccountNumber = account, BillMonth = "112026", YYYYMM = "202611", TransactionDate = "20261105", TransactionType = "RB", ServiceCode = "", TransactionReference = "REC9", TransactionAmount = "-600.00" });
                // One flag sets both verification and terms approval, so an unverified row has not
                // approved the terms either.
                db.CustomerDetails.Add(new CustomerDetails { AccountNo = account, PhoneNumber = cell, IsVerified = verified, IsTermsCondApproved = verified });
                return db.SaveChanges();
            });
        }

        /// <summary>
        /// Single expects exactly one log row per account and month, so a view and a download must
        /// update the same row and not add a second one.
        /// </summary>
        private CustomerLog Log(string account) => _app.Db(db => db.CustomerLogs.Single(x => x.AccountNo == account && x.BillMonth == "112026"));

        [Fact]
        public async Task VerifiedUserSeesTheBillMonthsAndAnUnverifiedOneNothing()
        {
            LoadStatement("S100", "0830000100");
            LoadStatement("S101", "0830000101", verified: false);
            var client = _app.CreateClient();

            string months = await client.GetStringAsync("/Home/GetStatementPartialView?accountNumber=S100&contactDetails=0830000100");
            var unverified = await client.GetAsync("/Home/GetStatementPartialView?accountNumber=S101&contactDetails=0830000101");

            // The page HTML-encodes the links, so each & appears as &amp;.
            Assert.Contains("/Home/Statement?accountNumber=S100&amp;billMonth=112026&amp;contactDetails=0830000100", months);
            Assert.Contains("/Home/DownloadStatement?AccountNumber=S100&amp;BillMonth=112026&amp;ContactDetails=0830000100", months);
            // An unverified holder gets 204 No Content here, not the 401 given for the statement
            // and the download.
            Assert.Equal(HttpStatusCode.NoContent, unverified.StatusCode);
        }

        [Fact]
        public async Task StatementShowsTheLinesAndCountsAView()
        {
            LoadStatement("S200", "0830000200");

            string page = await _app.CreateClient().GetStringAsync("/Home/Statement?accountNumber=S200&billMonth=112026&contactDetails=0830000200");

            Assert.Contains("J SMITH", page);
            Assert.Contains("RATES RESIDENTIAL", page);
            Assert.Contains("PAYMENTS RECEIVED:REC9", page);
            // A single view sets ViewCount to 1 and leaves DownloadCount at 0.
            Assert.Equal(1, Log("S200").ViewCount);
            Assert.Equal(0, Log("S200").DownloadCount);
        }

        [Fact]
        public async Task StatementControllerShowsTheStatement()
        {
            LoadStatement("S300", "0830000300");

            string page = await _app.CreateClient().GetStringAsync("/Statement/Statement?accountNumber=S300&billMonth=112026&contactDetails=0830000300");

            Assert.Contains("RATES RESIDENTIAL", page);
            Assert.Contains("PAYMENTS RECEIVED:REC9", page);
        }

        [Fact]
        public async Task DownloadGivesAPdfAndCountsADownload()
        {
            LoadStatement("S400", "0830000400");

            var response = await _app.CreateClient().GetAsync("/Home/DownloadStatement?AccountNumber=S400&BillMonth=112026&ContactDetails=0830000400");

            Assert.Equal("application/pdf", response.Content.Headers.ContentType.MediaType);
            // Only the %PDF header is checked; the content of the document is not.
            Assert.StartsWith("%PDF", System.Text.Encoding.ASCII.GetString(await response.Content.ReadAsByteArrayAsync()));
            Assert.Equal(1, Log("S400").DownloadCount);
            Assert.Equal(0, Log("S400").ViewCount);
        }

        [Fact]
        public void GetDescriptionLabelsNaRbKnownAndUnknownCodes()
        {
            // An RB payment with code NA gives the label followed by the reference.
            Assert.Equal("PAYMENTS RECEIVED:REC9", CommonHelper.GetDescription("NA", "RB", "REC9"));
            // The type "l ", in lower case with a trailing space, still gives LEVY.
            Assert.Equal("LEVY", CommonHelper.GetDescription("NA", "l ", "REC9"));
            Assert.Equal("", CommonHelper.GetDescription("NA", "ZZ", "REC9"));
            Assert.Equal("RATES RESIDENTIAL", CommonHelper.GetDescription("VARESD", "L", ""));
            Assert.Equal("", CommonHelper.GetDescription("VAZZZZ", "L", ""));
            // An empty code gives "" even with type RB and a reference.
            Assert.Equal("", CommonHelper.GetDescription("", "RB", "REC9"));
        }

        [Fact]
        public async Task MonthWithNoRowsGivesTheEmptyStatement()
        {
            LoadStatement("S500", "0830000500");

            // Month 102026 has no rows, so the page shows its heading but no account details.
            string page = await _app.CreateClient().GetStringAsync("/Home/Statement?accountNumber=S500&billMonth=102026&contactDetails=0830000500");

            Assert.Contains("Account statement", page);
            Assert.DoesNotContain("S500", page);
            Assert.DoesNotContain("RATES RESIDENTIAL", page);
        }

        [Theory]
        [InlineData("/Home/Statement?accountNumber=S700&billMonth=112026&contactDetails=0830000799")]
        [InlineData("/Statement/Statement?accountNumber=S700&billMonth=112026")]
        [InlineData("/Home/DownloadStatement?AccountNumber=S701&BillMonth=112026&ContactDetails=0830000701")]
        public async Task OnlyTheVerifiedHolderGetsTheStatement(string url)
        {
            LoadStatement("S700", "0830000700");
            LoadStatement("S701", "0830000701", verified: false);

            var response = await _app.CreateClient().GetAsync(url);

            Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
            // StartsWith("S70") covers both seeded accounts, so a refused request leaves no log
            // row for either of them.
            Assert.Empty(_app.Db(db => db.CustomerLogs.Where(x => x.AccountNo.StartsWith("S70")).ToList()));
        }

        [Fact]
        public async Task ALogThatIsNotSavedIsNotReportedAsSaved()
        {
            // The SQLite trigger aborts every insert into CustomerLogs for S800, so saving the log
            // fails. The trigger stays in the shared database, but it affects no other account.
            _app.Db(db => db.Database.ExecuteSqlRaw("CREATE TRIGGER NoLogForS800 BEFORE INSERT ON CustomerLogs WHEN NEW.AccountNo = 'S800' BEGIN SELECT RAISE(ABORT, 'no room'); END"));
            using var scope = _app.Services.CreateScope();

            // The test fails if the method throws instead of returning false.
            Assert.False(await scope.ServiceProvider.GetRequiredService<IStatementService>().InsertUpdateCustomerLogs("S800", 1, "112026"));
        }

        [Theory]
        [InlineData("/Home/Statement?accountNumber=S600")]
        [InlineData("/Statement/Statement?billMonth=112026")]
        [InlineData("/Home/DownloadStatement?AccountNumber=S600")]
        public async Task MissingAccountOrMonthIsABadRequest(string url)
        {
            var response = await _app.CreateClient().GetAsync(url);

            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        }
    }
}
