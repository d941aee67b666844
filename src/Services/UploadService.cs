/*
 * Reads pipe-delimited .txt uploads and bulk-inserts one database row per line into two tables.
 * UploadBDP92001PrintFileAsync saves the upload under the web root's UploadFiles folder and maps
 * 68 fields per line to a Bdp92001s row, using "NA" for blank fields and stamping the previous
 * month as BillMonth. ExtrtranAsync copies the upload to a temporary file that is removed after
 * reading. It then skips an optional header and any line with fewer than 20 fields, and stamps the
 * current UTC month. Both methods share the injected context, report the outcome only as a bool,
 * and turn exceptions into false.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using EFCore.BulkExtensions;
using BelveTro.DBContext;
using BelveTro.DBContext.DBModels;
using BelveTro.Services.Interfaces;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
namespace BelveTro.Services
{
    public class UploadService : IUploadService
    {
        /// <summary>
        /// _dbContext is the target of both bulk inserts, and _hosting supplies the WebRootPath
        /// under which print files are saved.
        /// </summary>
        private readonly ApplicationDBContext _dbContext;
        private readonly IWebHostEnvironment _hosting;
        #region Constructor
        public UploadService(ApplicationDBContext dbContext, IWebHostEnvironment webHost)
        {
            _dbContext = dbContext;
            _hosting = webHost;
        }
        #endregion
        /// <summary>
        /// this method is used to upload the BDP92001 Print balance for debtors available in the billing system
        /// </summary>
        public async Task<bool> UploadBDP92001PrintFileAsync(IFormFile file)
        {
            // Rows for the whole file are collected in memory and written in one bulk insert, so a
            // failure on any line means no row from that file is inserted.
            List<Bdp92001s> printbalances = new List<Bdp92001s>();
            bool result = false;
            try
            {
                // A null or empty upload, or one without a .txt extension, skips all work and
                // leaves result false.
                if (file != null && file.Length > 0)
                {
                    // Lower-casing makes the check case-insensitive, so "DATA.TXT" passes, but the
                    // saved name below keeps the original casing of the extension.
                    var fileExtension = Path.GetExtension(file.FileName).ToLower();
                    if (fileExtension == ".txt")
                    {
                        // The stored name is a GUID in format N (32 hex digits, no hyphens) plus
                        // the extension, so uploads with the same file name do not overwrite each
                        // other. The UploadFiles folder must already exist under the web root,
                        // otherwise opening the stream throws and the method returns false.
                        var uniqueFileName = $"{Guid.NewGuid():N}{Path.GetExtension(file.FileName)}";
                        var filePath = Path.Combine(_hosting.WebRootPath, "UploadFiles", uniqueFileName);
                        using var filestream = new FileStream(filePath, FileMode.Create);
                        await file.CopyToAsync(filestream);
                        // The stream is disposed here rather than at the end of the using scope,
                        // so the data is flushed and the handle released before ReadAllLines opens
                        // the same path.
                        await filestream.DisposeAsync();
                        // The saved copy is left in UploadFiles after reading, whatever the
                        // outcome of the parse and insert.
                        var lines = System.IO.File.ReadAllLines(filePath);
                        foreach (var item in lines)
                        {
                            // Each line must split into at least 68 fields (indexes 0 to 67). A
                            // shorter line throws IndexOutOfRangeException, which the outer catch
                            // turns into false with nothing inserted.
                            var items = item.Split('|');
                            // Every field is trimmed, and an empty result becomes the literal
                            // "NA", so balance columns such as CurrBal are text and may hold "NA".
                            // BillMonth joins the previous month's number, unpadded and in local
                            // time, with its four-digit year; int plus string here concatenates
                            // rather than adds. A single-digit month therefore gives five
                            // characters and months 10 to 12 give six.
                            printbalances.Add(new Bdp92001s
                            {
                                AccountNo = string.IsNullOrEmpty(items[0].Trim()) ? "NA" : items[0].Trim(),
                                UnitNo = string.IsNullOrEmpty(items[1].Trim()) ? "NA" : items[1].Trim(),
                                StUnitNo = string.IsNullOrEmpty(items[2].Trim()) ? "NA" : items[2].Trim(),
                                Name = string.IsNullOrEmpty(items[3].Trim()) ? "NA" : items[3].Trim(),
                                BillingCycle = string.IsNullOrEmpty(items[4].Trim()) ? "NA" : items[4].Trim(),
                                DebtorType = string.IsNullOrEmpty(items[5].Trim()) ? "NA" : items[5].Trim(),
                                GroupDebtorType = string.IsNullOrEmpty(items[6].Trim()) ? "NA" : items[6].Trim(),
                                OwnerTenant = string.IsNullOrEmpty(items[7].Trim()) ? "NA" : items[7].Trim(),
                                VenusMunicipalId = string.IsNullOrEmpty(items[8].Trim()) ? "NA" : items[8].Trim(),
                                CreditCategoryCode = string.IsNullOrEmpty(items[9].Trim()) ? "NA" : items[9].Trim(),
                                LegalActionStatus = string.IsNullOrEmpty(items[10].Trim()) ? "NA" : items[10].Trim(),
                                IndigentStatus = string.IsNullOrEmpty(items[11].Trim()) ? "NA" : items[11].Trim(),
                                IndigentExpireDate = string.IsNullOrEmpty(items[12].Trim()) ? "NA" : items[12].Trim(),
                                AccountType = string.IsNullOrEmpty(items[13].Trim()) ? "NA" : items[13].Trim(),
                                Ward = string.IsNullOrEmpty(items[14].Trim()) ? "NA" : items[14].Trim(),
                                ActInactiveInd = string.IsNullOrEmpty(items[15].Trim()) ? "NA" : items[15].Trim(),
                                CurrBal = string.IsNullOrEmpty(items[16].Trim()) ? "NA" : items[16].Trim(),
                                PrevBal = string.IsNullOrEmpty(items[17].Trim()) ? "NA" : items[17].Trim(),
                                _30daysBal = string.IsNullOrEmpty(items[18].Trim()) ? "NA" : items[18].Trim(),
                                _60daysBal = string.IsNullOrEmpty(items[19].Trim()) ? "NA" : items[19].Trim(),
                                _90DaysBal = string.IsNullOrEmpty(items[20].Trim()) ? "NA" : items[20].Trim(),
                                _120DaysBal = string.IsNullOrEmpty(items[21].Trim()) ? "NA" : items[21].Trim(),
                                _150DaysBal = string.IsNullOrEmpty(items[22].Trim()) ? "NA" : items[22].Trim(),
                                _180DaysBal = string.IsNullOrEmpty(items[23].Trim()) ? "NA" : items[23].Trim(),
                                _210DaysBal = string.IsNullOrEmpty(items[24].Trim()) ? "NA" : items[24].Trim(),
                                _240DaysBal = string.IsNullOrEmpty(items[25].Trim()) ? "NA" : items[25].Trim(),
                                _270DaysPlusBal = string.IsNullOrEmpty(items[26].Trim()) ? "NA" : items[26].Trim(),
                                AdvanceAmount = string.IsNullOrEmpty(items[27].Trim()) ? "NA" : items[27].Trim(),
                                WaWater = string.IsNullOrEmpty(items[28].Trim()) ? "NA" : items[28].Trim(),
                                ElElectricity = string.IsNullOrEmpty(items[29].Trim()) ? "NA" : items[29].Trim(),
                                DeDeposit = string.IsNullOrEmpty(items[30].Trim()) ? "NA" : items[30].Trim(),
                                DsDepSundry = string.IsNullOrEmpty(items[31].Trim()) ? "NA" : items[31].Trim(),
                                SeSewerage = string.IsNullOrEmpty(items[32].Trim()) ? "NA" : items[32].Trim(),
                                RfRefuseAdd = string.IsNullOrEmpty(items[33].Trim()) ? "NA" : items[33].Trim(),
                                VaRates = string.IsNullOrEmpty(items[34].Trim()) ? "NA" : items[34].Trim(),
                                HoHousing = string.IsNullOrEmpty(items[35].Trim()) ? "NA" : items[35].Trim(),
                                ReRental = string.IsNullOrEmpty(items[36].Trim()) ? "NA" : items[36].Trim(),
                                SuSundries = string.IsNullOrEmpty(items[37].Trim()) ? "NA" : items[37].Trim(),
                                LoLoans = string.IsNullOrEmpty(items[38].Trim()) ? "NA" : items[38].Trim(),
                                BeBasicElec = string.IsNullOrEmpty(items[39].Trim()) ? "NA" : items[39].Trim(),
                                BwBasicWater = string.IsNullOrEmpty(items[40].Trim()) ? "NA" : items[40].Trim(),
                                BsBasicSewer = string.IsNullOrEmpty(items[41].Trim()) ? "NA" : items[41].Trim(),
                                BrRefuse = string.IsNullOrEmpty(items[42].Trim()) ? "NA" : items[42].Trim(),
                                InInterest = string.IsNullOrEmpty(items[43].Trim()) ? "NA" : items[43].Trim(),
                                VbAddRates = string.IsNullOrEmpty(items[44].Trim()) ? "NA" : items[44].Trim(),
                                GaGas = string.IsNullOrEmpty(items[45].Trim()) ? "NA" : items[45].Trim(),
                                BgBasicGas = string.IsNullOrEmpty(items[46].Trim()) ? "NA" : items[46].Trim(),
                                Vat = string.IsNullOrEmpty(items[47].Trim()) ? "NA" : items[47].Trim(),
                                ConsolidatedBalance = string.IsNullOrEmpty(items[48].Trim()) ? "NA" : items[48].Trim(),
                                Address = string.IsNullOrEmpty(items[49].Trim()) ? "NA" : items[49].Trim(),
                                Idnumber = string.IsNullOrEmpty(items[50].Trim()) ? "NA" : items[50].Trim(),
                                MasterAcctNo = string.IsNullOrEmpty(items[51].Trim()) ? "NA" : items[51].Trim(),
                                CollCode = string.IsNullOrEmpty(items[52].Trim()) ? "NA" : items[52].Trim(),
                                TeamCode = string.IsNullOrEmpty(items[53].Trim()) ? "NA" : items[53].Trim(),
                                MegaCode = string.IsNullOrEmpty(items[54].Trim()) ? "NA" : items[54].Trim(),
                                MlcCode = string.IsNullOrEmpty(items[55].Trim()) ? "NA" : items[55].Trim(),
                                DeemIndigQual = string.IsNullOrEmpty(items[56].Trim()) ? "NA" : items[56].Trim(),
                                PoAdd1 = string.IsNullOrEmpty(items[57].Trim()) ? "NA" : items[57].Trim(),
                                PoAdd2 = string.IsNullOrEmpty(items[58].Trim()) ? "NA" : items[58].Trim(),
                                PoAdd3 = string.IsNullOrEmpty(items[59].Trim()) ? "NA" : items[59].Trim(),
                                PoAdd4 = string.IsNullOrEmpty(items[60].Trim()) ? "NA" : items[60].Trim(),
                                PoCode = string.IsNullOrEmpty(items[61].Trim()) ? "NA" : items[61].Trim(),
                                SuburbDesc = string.IsNullOrEmpty(items[62].Trim()) ? "NA" : items[62].Trim(),
                                CelNo = string.IsNullOrEmpty(items[63].Trim()) ? "NA" : items[63].Trim(),
                                HomeAreaCode = string.IsNullOrEmpty(items[64].Trim()) ? "NA" : items[64].Trim(),
                                HomeTelNo = string.IsNullOrEmpty(items[65].Trim()) ? "NA" : items[65].Trim(),
                                GenComm = string.IsNullOrEmpty(items[66].Trim()) ? "NA" : items[66].Trim(),
                                LastReceiptDate = string.IsNullOrEmpty(items[67].Trim()) ? "NA" : items[67].Trim(),
                                BillMonth = DateTime.Now.AddMonths(-1).Month + DateTime.Now.AddMonths(-1).Year.ToString(),
                                UpdatedDate = DateTime.UtcNow
                            });
                        }
                        // One bulk call writes every parsed row. result becomes true only after it
                        // returns, so a database error leaves it false.
                        await _dbContext.BulkInsertAsync(printbalances);
                        result = true;
                    }
                }
            }
            catch (Exception)
            { }
            // Returns false for a missing, empty or non-.txt upload and for any exception, because
            // the empty catch discards it.
            return result;
        }
        /// <summary>
        /// this method is used to upload all the transactions for the debtors that are available in the system.
        /// </summary>
        public async Task<bool> ExtrtranAsync(IFormFile file)
        {
            // Transactions accumulate for the whole file and are written together in a single bulk
            // insert at the end.
            var transactions = new List<Extrtran999>();
            bool result = false;
            try
            {
                // Validate the file type and size
                if (file == null || file.Length == 0)
                {
                    return false;
                }
                // Lower-casing lets ".TXT" pass the extension check below.
                var fileExtension = Path.GetExtension(file.FileName).ToLower();
                if (fileExtension != ".txt")
                {
                    return false;
                }
                // Create a temporary file path
                var tempFilePath = Path.GetTempFileName();
                // GetTempFileName has already created an empty file at this path; FileMode.Create
                // truncates it, and the using block closes the stream before the file is read.
                using (var stream = new FileStream(tempFilePath, FileMode.Create))
                {
                    await file.CopyToAsync(stream);
                }
                // Read the file line by line
                var lines = await File.ReadAllLinesAsync(tempFilePath);
                // The temporary file is deleted as soon as its lines are in memory, so parsing
                // works only on the array.
                File.Delete(tempFilePath);
                // Skip the header if present
                var startIndex = lines[0].StartsWith("Unit Number") ? 1 : 0;
                // The header test is case-sensitive and looks only at the first line's prefix, so
                // any other first line is parsed as data.
                for (int i = startIndex; i < lines.Length; i++)
                {
                    var values = lines[i].Split('|');
                    // Lines with fewer than 20 fields, including blank lines that split into a
                    // single field, are skipped without error, and fields past index 19 are
                    // ignored.
                    if (values.Length >= 20)
                    {
                        try
                        {
                            // Unlike the print upload, blank or whitespace-only fields become
                            // empty strings through SafeTrim rather than "NA". BillMonth here is
                            // the current month in UTC, written as the unpadded month number
                            // followed by the four-digit year.
                            var transaction = new Extrtran999
                            {
                                UnitNumber = SafeTrim(values[0]),
                                AccountNumber = SafeTrim(values[1]),
                                Cycle = SafeTrim(values[2]),
                                YYYYMM = SafeTrim(values[3]),
                                TransactionDate = SafeTrim(values[4]),
                                TransactionType = SafeTrim(values[5]),
                                ServiceCode = SafeTrim(values[6]),
                                ServiceBase = SafeTrim(values[7]),
                                TransactionReference = SafeTrim(values[8]),
                                TransactionTariffCode = SafeTrim(values[9]),
                                TransactionAmount = SafeTrim(values[10]),
                                VATAmount = SafeTrim(values[11]),
                                StartReading = SafeTrim(values[12]),
                                EndReading = SafeTrim(values[13]),
                                Units = SafeTrim(values[14]),
                                GroundValuation = SafeTrim(values[15]),
                                ImproveValuation = SafeTrim(values[16]),
                                GroundExemption = SafeTrim(values[17]),
                                ImproveExemption = SafeTrim(values[18]),
                                Ward = SafeTrim(values[19]),
                                BillMonth = $"{DateTime.UtcNow.Month}{DateTime.UtcNow.Year}"
                            };
                            transactions.Add(transaction);
                        }
                        catch (Exception)
                        {
                            //We skip the lines where the data hs not been uploaded correctly
                            continue;
                        }
                    }
                }
                // Save the transactions to the database
                await _dbContext.BulkInsertAsync(transactions);
                // result is set only after the bulk insert returns, so a database failure falls to
                // the catch below instead.
                result = true;
            }
            catch (Exception)
            {
                // Any exception from file access, parsing outside the per-line catch, or the
                // database is reported only as false, and its details are not kept.
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Maps null, empty or whitespace-only input to an empty string and otherwise trims both
        /// ends, so " 42 " becomes "42" and "   " becomes "".
        /// </summary>
        private string SafeTrim(string value)
        {
            return string.IsNullOrWhiteSpace(value) ? string.Empty : value.Trim();
        }
    }
}
