/*
 * Holds one account's billing snapshot as an EF Core entity: identity and address fields, status
 * flags, an aged balance breakdown and per-service balances. Every field except the int key and
 * UpdatedDate is a nullable string, so readers must parse amounts and dates themselves.
 * StatementDTO.Statement pairs one of these rows with Extrtran999 transaction lines.
 */
using System.ComponentModel.DataAnnotations;

namespace BelveTro.DBContext.DBModels
{
    public class Bdp92001s
    {
        /// <summary>
        /// Under EF Core conventions the database generates this int key on insert, so new rows can
        /// leave it at zero.
        /// </summary>
        [Key]
        public int Id { get; set; }

        public string? AccountNo { get; set; }

        public string? UnitNo { get; set; }

        public string? StUnitNo { get; set; }

        public string? Name { get; set; }

        public string? BillingCycle { get; set; }

        public string? DebtorType { get; set; }

        public string? GroupDebtorType { get; set; }

        public string? OwnerTenant { get; set; }

        public string? VenusMunicipalId { get; set; }

        public string? CreditCategoryCode { get; set; }

        public string? LegalActionStatus { get; set; }

        public string? IndigentStatus { get; set; }

        public string? IndigentExpireDate { get; set; }

        public string? AccountType { get; set; }

        public string? Ward { get; set; }

        public string? ActInactiveInd { get; set; }

        /// <summary>
        /// Balances are text, such as "1234.56". Compared as strings they do not sort by amount
        /// ("900" sorts after "1234.56"), so parse them before summing or sorting.
        /// </summary>
        public string? CurrBal { get; set; }

        public string? PrevBal { get; set; }

        /// <summary>
        /// The aged buckets run from 30 to 240 days in 30-day steps and end with the open-ended
        /// _270DaysPlusBal. The leading underscore is needed because an identifier cannot start
        /// with a digit.
        /// </summary>
        public string? _30daysBal { get; set; }

        public string? _60daysBal { get; set; }

        public string? _90DaysBal { get; set; }

        public string? _120DaysBal { get; set; }

        public string? _150DaysBal { get; set; }

        public string? _180DaysBal { get; set; }

        public string? _210DaysBal { get; set; }

        public string? _240DaysBal { get; set; }

        public string? _270DaysPlusBal { get; set; }

        public string? AdvanceAmount { get; set; }

        /// <summary>
        /// Per-service balances start here. Most of their two-letter prefixes (WA, EL, DE, SE, RF,
        /// VA, SU, IN, BE, BW, BS, BR) also appear as codes in CommonHelper.GetDescription's table.
        /// </summary>
        public string? WaWater { get; set; }

        public string? ElElectricity { get; set; }

        public string? DeDeposit { get; set; }

        public string? DsDepSundry { get; set; }

        public string? SeSewerage { get; set; }

        public string? RfRefuseAdd { get; set; }

        public string? VaRates { get; set; }

        public string? HoHousing { get; set; }

        public string? ReRental { get; set; }

        public string? SuSundries { get; set; }

        public string? LoLoans { get; set; }

        public string? BeBasicElec { get; set; }

        public string? BwBasicWater { get; set; }

        public string? BsBasicSewer { get; set; }

        public string? BrRefuse { get; set; }

        public string? InInterest { get; set; }

        public string? VbAddRates { get; set; }

        public string? GaGas { get; set; }

        public string? BgBasicGas { get; set; }

        public string? Vat { get; set; }

        public string? ConsolidatedBalance { get; set; }

        public string? Address { get; set; }

        public string? Idnumber { get; set; }

        public string? MasterAcctNo { get; set; }

        public string? CollCode { get; set; }

        public string? TeamCode { get; set; }

        public string? MegaCode { get; set; }

        public string? MlcCode { get; set; }

        public string? DeemIndigQual { get; set; }

        public string? PoAdd1 { get; set; }

        public string? PoAdd2 { get; set; }

        public string? PoAdd3 { get; set; }

        public string? PoAdd4 { get; set; }

        public string? PoCode { get; set; }

        public string? SuburbDesc { get; set; }

        public string? CelNo { get; set; }

        public string? HomeAreaCode { get; set; }

        public string? HomeTelNo { get; set; }

        public string? GenComm { get; set; }

        /// <summary>
        /// These dates are strings, unlike UpdatedDate, so comparing them depends on their text
        /// format.
        /// </summary>
        public string? LastReceiptDate { get; set; }

        public string? BillMonth { get; set; }

        public DateTime? UpdatedDate { get; set; }

        public string? IndexCode { get; set; }

    }
}
