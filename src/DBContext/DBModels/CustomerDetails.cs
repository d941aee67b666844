/*
 * Defines the customer profile entity, with a Guid key and verification state. It adds these to
 * BaseModel's timestamp and IsDeleted fields.
 */
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;

namespace BelveTro.DBContext.DBModels
{
    public class CustomerDetails : BaseModel
    {
        [Key]
        public Guid Id { get; set; }
        public int Title { get; set; }
        /// <summary>
        /// With nullable annotations on, EF Core treats these non-nullable strings as required
        /// columns. ProfilePic and PhoneNumber are optional.
        /// </summary>
        public string AccountNo { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string DOB { get; set; }
        public string UserName { get; set; }
        public string IDNumber { get; set; }
        public string? ProfilePic { get; set; }
        public string? PhoneNumber { get; set; }
        public string Email { get; set; }
        public bool IsVerified { get; set; }
        /// <summary>
        /// Stored as a string, so a code such as "0427" from CommonHelper.GenerateNewOtp keeps its
        /// leading zero.
        /// </summary>
        public string OTP { get; set; }
        public bool IsTermsCondApproved { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }


    }
    public class BaseModel
    {
        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }
        public bool IsDeleted { get; set; }
    }
}
