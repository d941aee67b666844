/*
 * Provides helpers that keep no state between calls: a four-digit one-time code, an email format
 * check, and a lookup that turns billing codes into printable descriptions. GetDescription
 * rebuilds its table of Description rows on every call and searches it in order. When the
 * description is "NA" it first searches by transaction type, and then it searches by the
 * description itself.
 */
using BelveTro.DTOModels;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using static BelveTro.DTOModels.CommonModel;

namespace BelveTro.Helper
{
	public class CommonHelper
	{
		/// <summary>
		/// Each of the four characters is drawn uniformly from the ten digits by the cryptographic
		/// RNG (the upper bound 10 is exclusive). That gives 10,000 possible codes, and because the
		/// result is built as a string, values like "0427" keep their leading zero.
		/// </summary>
		public string GenerateNewOtp()
		{
			string value = string.Empty;
			string[] array = new string[10] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0" };
			for (int i = 0; i < 4; i++)
			{
				value += array[RandomNumberGenerator.GetInt32(0, array.Length)];
			}
			return value;
		}
		public static bool IsValidEmail(string email)
		{
			// Regex for validating email address
			string pattern = "^[\\w-\\.]+@([\\w-]+\\.)+[\\w-]{2,}$";
			// Create a new Regex object
			Regex regex = new Regex(pattern);
			// Check if the email address matches the pattern
			return regex.IsMatch(email);
		}

		/// <summary>
		/// Turns a billing code into text. A null or empty description gives "". The description
		/// "NA" means the real code is in transactionType, and a type of RB also appends the
		/// reference after a colon. Any other description is looked up directly, and an unknown
		/// code gives "". Matching covers the whole code, ignores case and ignores surrounding
		/// spaces, so "va " finds VA but "VA2011" finds nothing.
		/// </summary>
		public static string GetDescription(string description, string transactionType, string transactionReference)
		{
			// Each code appears once, so the first match is the only match. Several codes share
			// the same text; IN, INZERO and IN0001 all give "INTEREST ON ARREARS".
			List<Description> descriptions = new List<Description>
			{
				new Description { Name = "BEESKO", DescriptionName = "ESKOM LEVY" },
				new Description { Name = "BS", DescriptionName = "BAS SEWERAGE" },
				new Description { Name = "BSSACK", DescriptionName = "SEWER AVAILABILITY" },
				new Description { Name = "BW", DescriptionName = "BASIC WATER" },
				new Description { Name = "BWFLAT", DescriptionName = "RURAL WATER CONSUMPTION" },
				new Description { Name = "BWWAAV", DescriptionName = "WATER AVAILABILITY CHARGE" },
				new Description { Name = "DE", DescriptionName = "CONSUMER DEPOSIT" },
				new Description { Name = "IN", DescriptionName = "INTEREST ON ARREARS" },
				new Description { Name = "IN9999", DescriptionName = "ZERO INTEREST" },
				new Description { Name = "INBS", DescriptionName = "INTEREST ON BASIC SEWERAGE ARREARS" },
				new Description { Name = "INBW", DescriptionName = "INTEREST ON BASIC WATER ARREARS" },
				new Description { Name = "INWA", DescriptionName = "INTEREST ON WATER ARREARS" },
				new Description { Name = "INZERO", DescriptionName = "INTEREST ON ARREARS" },
				new Description { Name = "SU", DescriptionName = "SUNDRY DEBTORS" },
				new Description { Name = "SUARBF", DescriptionName = "SU ARRANGEMENT B/F" },
				new Description { Name = "SUBAD", DescriptionName = "BAD DEBTS WRITTEN OFF" },
				new Description { Name = "SUCLY2", DescriptionName = "CLY2" },
				new Description { Name = "SUCONN", DescriptionName = "WATER CONNECTIONS - GOV PROPS" },
				new Description { Name = "SUDA", DescriptionName = "SU NOR-ABEY B/F" },
				new Description { Name = "SUDI", DescriptionName = "SU IND-ABEY B/F" },
				new Description { Name = "SUIR80", DescriptionName = "IR80 REVERSAL SERVICE" },
				new Description { Name = "SULEGA", DescriptionName = "LEGAL FEES" },
				new Description { Name = "SUOH", DescriptionName = "RECEIPT TRANSFER/REVERSAL" },
				new Description { Name = "SUPEN", DescriptionName = "WATER/SANITATION CONNECTION PENALTY" },
				new Description { Name = "SURECO", DescriptionName = "RECONNECTION FEE" },
				new Description { Name = "SUTAMP", DescriptionName = "ILLEGAL CONNECTIONS" },
				new Description { Name = "SUWOFF", DescriptionName = "amnesty write-off - 12% Discount" },
				new Description { Name = "VA", DescriptionName = "ASSESSMENT RATES" },
				new Description { Name = "WA", DescriptionName = "WATER INTERIM READING" },
				new Description { Name = "WADF1", DescriptionName = "MUNICIPAL WATER CONSUMPTION" },
				new Description { Name = "WAWADF", DescriptionName = "CONSUMPTION - DWAF" },
				new Description { Name = "WAWADL", DescriptionName = "CONSUMPTION DWAF LMS" },
				new Description { Name = "WAWARL", DescriptionName = "WATER RESEARCH LEVY" },
				new Description { Name = "RB", DescriptionName = "PAYMENTS RECEIVED" },
				new Description { Name = "EX", DescriptionName = "INCENTIVE PAYMENT" },
				new Description { Name = "JB", DescriptionName = "JOURNAL" },
				new Description { Name = "L", DescriptionName = "LEVY" },
				new Description { Name = "LF", DescriptionName = "FINAL LEVY" },
				new Description { Name = "VB", DescriptionName = "REFUND" },
				new Description { Name = "BE", DescriptionName = "BAS ELECTRICITY" },
				new Description { Name = "BR", DescriptionName = "BAS REFUSE RESIDENTIAL" },
				new Description { Name = "DEWE", DescriptionName = "DEPOSIT WATER AND ELECTRICITY" },
				new Description { Name = "EL", DescriptionName = "ELECTRICITY CONSUMPTION" },
				new Description { Name = "IN0001", DescriptionName = "INTEREST ON ARREARS" },
				new Description { Name = "INBE", DescriptionName = "INTEREST ON BASIC ELEC ARREARS" },
				new Description { Name = "INBR", DescriptionName = "INTEREST ON BASIC REFUSE ARREARS" },
				new Description { Name = "INEL", DescriptionName = "INTEREST ON ELEC ARREARS" },
				new Description { Name = "INRF", DescriptionName = "INTEREST ON REFUSE ARREARS" },
				new Description { Name = "INSE", DescriptionName = "INTEREST ON SEWERAGE ARREARS" },
				new Description { Name = "INSU", DescriptionName = "INTEREST ON SUNDRY ARREARS" },
				new Description { Name = "INVA", DescriptionName = "INTEREST ON RATES ARREARS" },
				new Description { Name = "RF", DescriptionName = "ADDITIONAL REFUSE" },
				new Description { Name = "SE", DescriptionName = "SEWERAGE ADDITIONAL" },
				new Description { Name = "SU01", DescriptionName = "DOG LICENCES" },
				new Description { Name = "SU10", DescriptionName = "HOUSE RENTALS" },
				new Description { Name = "SU11", DescriptionName = "CRU LERATO PARK" },
				new Description { Name = "SU15", DescriptionName = "SUNDRY DEBTORS (VAT)" },
				new Description { Name = "SU50", DescriptionName = "MISCELLANEOUS" },
				new Description { Name = "SU60", DescriptionName = "INFORMAL HOUSING" },
				new Description { Name = "SU70", DescriptionName = "ARREARS SP MAGIC" },
				new Description { Name = "SUCOMM", DescriptionName = "SUNDRY COMMISSION" },
				new Description { Name = "SUEASY", DescriptionName = "SUNDRY COMMISSION PICK AND PAY" },
				new Description { Name = "VA2010", DescriptionName = "ASSESSMENT RATES 2010" },
				new Description { Name = "VABCOM", DescriptionName = "PROPERTY RATES: BUSINESS AND COMMERCIAL PROPERTIES" },
				new Description { Name = "VAFAAG", DescriptionName = "PROPERTY RATES: FARM PROPERTIES - AGRI PURPOSE" },
				new Description { Name = "VAFABC", DescriptionName = "PROPERTY RATES: FARM PROPERTIES - BUSS AND COMM" },
				new Description { Name = "VAFARE", DescriptionName = "PROPERTY RATES: FARM PROPERTIES - RESIDENTIAL PROP" },
				new Description { Name = "VAIND", DescriptionName = "PROPERTY RATES: INDUSTRIAL PROPERTIES" },
				new Description { Name = "VARESD", DescriptionName = "RATES RESIDENTIAL" },
				new Description { Name = "VARESV", DescriptionName = "PROPERTY RATES: RESIDENTIAL PROPERTIES - VACANT" },
				new Description { Name = "VASRA", DescriptionName = "PROPERTY RATES: SPECIAL RATING AREA" },
				new Description { Name = "BEN", DescriptionName = "ELEC AVAILABILITY" },
				new Description { Name = "BRN", DescriptionName = "BAS REFUSE RESIDENTIAL AVAILABILITY" },
				new Description { Name = "BSN", DescriptionName = "BAS SEWERAGE AVAILABILITY" },
				new Description { Name = "BWN", DescriptionName = "WATER AVAILABILITY" }
			};
			// Stays empty until a code matches. The catch returns whatever it holds at that point.
			string finalDescription = string.Empty;
			try
			{
				if (string.IsNullOrEmpty(description))
				{
					return finalDescription;
				}
				else if (description == "NA")
				{
					foreach (Description desc in descriptions)
					{
						// Lowercasing and trimming both sides lets " Rb" match RB. A null
						// transactionType throws here, and the catch then returns "".
						if (transactionType.ToLower().Trim() == desc.Name.ToLower().Trim())
						{
							if (desc.Name.ToLower().Trim() == "rb")
							{
								// For example, type RB with reference 12345 gives "PAYMENTS
								// RECEIVED:12345".
								finalDescription = desc.DescriptionName + ":" + transactionReference;
								break;
							}
							finalDescription = desc.DescriptionName;
							break;
						}
					}
				}
				// This loop also runs for "NA", but no code in the table is NA, so the
				// transaction-type result stays in place. For any other description it sets the
				// result or leaves it empty.
				foreach (Description desc in descriptions)
				{
					if (description.ToLower().Trim() == desc.Name.ToLower().Trim())
					{
						finalDescription = desc.DescriptionName;
						break;
					}
				}
				return finalDescription;
			}
			catch
			{
				// Returns the partial result instead of rethrowing, so callers always get a
				// non-null string.
				return finalDescription;
			}
		}
	}
}
