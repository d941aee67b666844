/*
 * Posts text files to the two upload endpoints and checks what ends up in Bdp92001s and
 * Extrtran999s. A BDP92001 upload is all or nothing: one short line stops the whole file. An
 * EXTRTRAN999 upload skips its header and any short line and loads the rest. Both endpoints refuse
 * a file whose name does not end in .txt, but each answers in its own way.
 */
using System.Net;

namespace BelveTro.Tests
{
    public class UploadTests : IClassFixture<AppFactory>
    {
        private readonly AppFactory _app;

        public UploadTests(AppFactory app)
        {
            _app = app;
        }

        /// <summary>A BDP92001 line: 68 pipe-separated fields, all blank but the account and name.</summary>
        private static string BalanceLine(string account) => account + "|1|| J SMITH " + new string('|', 64);

        /// <summary>
        /// Has 21 pipe-separated fields: the amount 120.50 is the 11th field and the ward W1 the
        /// last.
        /// </summary>
        private static string TransactionLine(string account) => "U1|" + account + "|1|202611|20261105|L|VA|RESD|REF1|RESD|120.50|18.07||||||||W1";

        [Fact]
        public async Task Bdp92001UploadStoresEachLineWithBlankFieldsAsNA()
        {
            // The trailing newline leaves an empty last line, and the file still loads.
            var response = await _app.Upload("/Welnonix/UploadBDP92001PrintFile", "bdp.txt", BalanceLine("B100") + "\n" + BalanceLine("B101") + "\n");

            Assert.Contains("The file was loaded.", await response.Content.ReadAsStringAsync());
            var row = _app.Db(db => db.Bdp92001s.Single(x => x.AccountNo == "B100"));
            // The name is sent as " J SMITH " with surrounding spaces and is stored trimmed.
            Assert.Equal("J SMITH", row.Name);
            // Blank fields are stored as "NA", not as empty strings.
            Assert.Equal("NA", row.StUnitNo);
            Assert.Equal("NA", row.LastReceiptDate);
            Assert.Equal(1, _app.Db(db => db.Bdp92001s.Count(x => x.AccountNo == "B101")));
        }

        [Fact]
        public async Task Extrtran999UploadSkipsTheHeaderAndShortLines()
        {
            // The header has the full 21 fields, so it is skipped for what it holds rather than
            // for its length. "U2|E100|short" has three fields and is dropped.
            string file = "Unit Number|Account Number|" + new string('|', 18) + "\n" + TransactionLine("E100") + "\nU2|E100|short\n";

            var response = await _app.Upload("/Welnonix/Extrtran999", "tran.txt", file);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("File processed successfully", await response.Content.ReadAsStringAsync());
            var row = Assert.Single(_app.Db(db => db.Extrtran999s.Where(x => x.AccountNumber == "E100").ToList()));
            Assert.Equal("120.50", row.TransactionAmount);
            Assert.Equal("W1", row.Ward);
        }

        [Fact]
        public async Task Bdp92001FileWithOneShortLineLoadsNothing()
        {
            // The short B201 line also keeps the valid B200 line out of the table.
            var response = await _app.Upload("/Welnonix/UploadBDP92001PrintFile", "bdp.txt", BalanceLine("B200") + "\nB201|short\n");

            Assert.Contains("The file was not loaded.", await response.Content.ReadAsStringAsync());
            Assert.False(_app.Db(db => db.Bdp92001s.Any(x => x.AccountNo == "B200" || x.AccountNo == "B201")));
        }

        [Fact]
        public async Task BothUploadsRefuseAFileThatIsNotTxt()
        {
            var balances = await _app.Upload("/Welnonix/UploadBDP92001PrintFile", "bdp.csv", BalanceLine("B300"));
            var transactions = await _app.Upload("/Welnonix/Extrtran999", "tran.csv", TransactionLine("E300"));

            Assert.Contains("The file was not loaded.", await balances.Content.ReadAsStringAsync());
            // The EXTRTRAN999 endpoint refuses with 400. The BDP92001 endpoint replies with a
            // message, and its status is not checked.
            Assert.Equal(HttpStatusCode.BadRequest, transactions.StatusCode);
            Assert.False(_app.Db(db => db.Bdp92001s.Any(x => x.AccountNo == "B300")));
            Assert.False(_app.Db(db => db.Extrtran999s.Any(x => x.AccountNumber == "E300")));
        }
    }
}
