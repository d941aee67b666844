/*
 * Carries statement data to views: one account row with its transaction lines, plus the bill-month
 * choices for an account.
 */
using BelveTro.DBContext.DBModels;
using System.Collections.Generic;
using static BelveTro.DTOModels.CommonModel;

namespace BelveTro.DTOModels
{
    public class StatementDTO 
    {
        public class Statement 
        {
            /// <summary>
            /// Both members start non-null, so an empty statement has an empty list and a blank
            /// Bdp92001s rather than nulls.
            /// </summary>
            public List<Extrtran999> extrtran999 { get; set; } = new List<Extrtran999>();
            public Bdp92001s bdp92001s { get; set; } = new Bdp92001s();


        }
        public class StatementViewModel
        {
            public List<BillMonthOption> billMonth { get; set; }
            public string AccountNumber { get; set; }
            public string ContactDetails { get; set; }
        }
        public class BillMonthOption
        {
            public string  AccountNo { get; set; }
            public string Month { get; set; }
            /// <summary>
            /// The numeric form of the month, kept next to the display text in Month.
            /// </summary>
            public double billMonth { get; set; }
        }
        public class StatementPartialViewModel
        {
            /// <summary>
            /// The month values as doubles, matching BillMonthOption.billMonth.
            /// </summary>
            public List<double> BillMonth { get; set; }
            public string AccountNumber { get; set; }
            public string ContactDetails { get; set; }
        }
    }
}
