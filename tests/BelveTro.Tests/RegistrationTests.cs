/*
 * Runs the registration flow over HTTP. Register takes an account and a cell number and sends an
 * OTP by SMS. AcceptTerms records the terms as approved. Verify checks the OTP and the optional
 * email. The OTP is read back from the XML bodies caught by the fake gateway, and rows are checked
 * through AppFactory.Db. All tests in the class share one database, so each uses its own account
 * and cell number. The order LoadAccount, Register, AcceptTerms, Verify is needed: Verify refuses
 * before the terms are accepted.
 */
using BelveTro.DBContext.DBModels;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace BelveTro.Tests
{
    public class RegistrationTests : IClassFixture<AppFactory>
    {
        private readonly AppFactory _app;

        public RegistrationTests(AppFactory app)
        {
            _app = app;
        }

        /// <summary>Puts a balance row and a transaction for the account in the tables.</summary>
        private void LoadAccount(string account)
        {
            _app.Db(db =>
            {
                // Both a balance row and a transaction row are seeded for the account; R599 in the
                // refusal test has neither and is reported as an unknown account.
                db.Bdp92001s.Add(new Bdp92001s { AccountNo = account });
                db.Extrtran999s.Add(new Extrtran999 { AccountNumber = account });
                // The count from SaveChanges is returned only because Db needs a result.
                return db.SaveChanges();
            });
        }

        private Task<JsonElement> Register(string account, string cell) =>
            _app.Post("/Home/GenerateOtpAndSendOtp", ("accountNumber", account), ("contactDetails", cell));

        private Task<JsonElement> AcceptTerms(string account, string cell) =>
            _app.Post("/Home/VerifyTC", ("accountNumber", account), ("contactDetails", cell));

        private Task<JsonElement> Verify(string account, string cell, string otp, string email = "") =>
            _app.Post("/Home/VerifyAndRegisterUser", ("accountNumber", account), ("contactDetails", cell), ("otp", otp), ("email", email));

        /// <summary>The message of the last SMS the gateway got for the number.</summary>
        private string LastSms(string cell) => _app.Sms.Select(body => XDocument.Parse(body).Descendants("submit_sm").Single())
            .Last(sms => (string)sms.Element("b_number") == cell).Element("message").Value;

        /// <summary>
        /// Takes the four digits that end the message, so "Your registration OTP is 4821" gives
        /// "4821". A message that ends otherwise gives an empty string.
        /// </summary>
        private string Otp(string cell) => Regex.Match(LastSms(cell), @"\d{4}$").Value;

        /// <summary>
        /// The replies are ignored here; the method only leaves a registered, verified user for
        /// tests that need one.
        /// </summary>
        private async Task RegisterAndVerify(string account, string cell)
        {
            LoadAccount(account);
            await Register(account, cell);
            await AcceptTerms(account, cell);
            await Verify(account, cell, Otp(cell));
        }

        /// <summary>
        /// Single throws unless exactly one CustomerDetails row exists for the account.
        /// </summary>
        private CustomerDetails User(string account) => _app.Db(db => db.CustomerDetails.Single(x => x.AccountNo == account));

        [Fact]
        public async Task RegisterSendsA4DigitOtpToTheCellNumber()
        {
            LoadAccount("R100");

            var result = await Register("R100", "0820000100");

            Assert.Equal(200, result.GetProperty("code").GetInt32());
            Assert.Matches(@"^Your registration OTP is \d{4}$", LastSms("0820000100"));
            // The OTP stored on the user row is compared with the text of the SMS, digit for
            // digit.
            Assert.Equal(Otp("0820000100"), User("R100").OTP);
        }

        [Fact]
        public async Task TermsPageAgreesToTheTerms()
        {
            LoadAccount("R200");
            await Register("R200", "0820000200");

            // The page is fetched after Register and before AcceptTerms, and the account number is
            // expected in an input value.
            string page = await _app.CreateClient().GetStringAsync("/Home/TermsAndConditions?AccountNumber=R200&ContactDetails=0820000200");
            var result = await AcceptTerms("R200", "0820000200");

            Assert.Contains("value=\"R200\"", page);
            Assert.Equal(200, result.GetProperty("code").GetInt32());
            Assert.True(User("R200").IsTermsCondApproved);
        }

        [Fact]
        public async Task VerifyWithTheOtpKeepsTheEmail()
        {
            LoadAccount("R300");
            await Register("R300", "0820000300");
            await AcceptTerms("R300", "0820000300");

            var result = await Verify("R300", "0820000300", Otp("0820000300"), "holder@example.com");

            Assert.Equal(200, result.GetProperty("code").GetInt32());
            Assert.True(User("R300").IsVerified);
            Assert.Equal("holder@example.com", User("R300").Email);
        }

        [Fact]
        public async Task VerifiedUserSignsIn()
        {
            await RegisterAndVerify("R400", "0820000400");

            var result = await _app.Post("/Home/VerifyUser", ("accountNumber", "R400"), ("contactDetails", "0820000400"));

            // VerifyUser replies with a bare JSON number, not an object with a code property.
            Assert.Equal(200, result.GetInt32());
        }

        [Fact]
        public async Task RegisterRefusesAnUnknownAccountABadCellNumberAndAVerifiedAccount()
        {
            await RegisterAndVerify("R500", "0820000500");

            Assert.Equal("Please enter the correct account Number", (await Register("R599", "0820000599")).GetProperty("message").GetString());
            // "082000050" has nine digits, one short of the ten-digit numbers used elsewhere, and
            // gets the message about filling in all details.
            Assert.Equal("Please fill all the details", (await Register("R500", "082000050")).GetProperty("message").GetString());
            // A second registration for an account that is already verified gives code 500.
            var again = await Register("R500", "0820000500");
            Assert.Equal(500, again.GetProperty("code").GetInt32());
            Assert.Equal("Already register the account number", again.GetProperty("message").GetString());
        }

        [Fact]
        public async Task VerifyRefusesBeforeTheTermsAWrongOtpAndAnInvalidEmail()
        {
            LoadAccount("R600");
            await Register("R600", "0820000600");
            string otp = Otp("0820000600");

            // Verify replies carry their text under "msg", whereas Register uses "message".
            Assert.Equal("Kindly verify the T&C.", (await Verify("R600", "0820000600", otp)).GetProperty("msg").GetString());
            await AcceptTerms("R600", "0820000600");
            // The wrong OTP is picked so that it differs from the real one: "0000", or "1111" when
            // the real OTP is "0000".
            Assert.Equal("Invalid OTP", (await Verify("R600", "0820000600", otp == "0000" ? "1111" : "0000")).GetProperty("msg").GetString());
            Assert.Equal("Entered email is not valid", (await Verify("R600", "0820000600", otp, "not-an-email")).GetProperty("msg").GetString());
            // None of the three refused attempts leaves the user verified.
            Assert.False(User("R600").IsVerified);
        }
    }
}
