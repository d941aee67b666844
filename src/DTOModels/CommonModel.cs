/*
 * Groups small response and lookup DTOs as classes nested under CommonModel.
 */
using BelveTro.DBContext.DBModels;
using static System.Net.Mime.MediaTypeNames;

namespace BelveTro.DTOModels
{
    public class CommonModel
    {
        public class ApiResponse
        {
            public int Code { get; set; }
            public string Message { get; set; }
        }

        /// <summary>
        /// Same shape as ApiResponse, but the text field is named Msg. TermsConditionModel extends
        /// this class with an account and a contact.
        /// </summary>
        public class ResponseModel
        {

            public int Code { get; set; }
            public string Msg { get; set; }
        }
        public class TermsConditionModel : ResponseModel
        {
            public string Account { get; set; }
            public string Contact { get; set; }
            
        }

        /// <summary>
        /// One code-to-text row. GetDescription compares Name after trimming and ignoring case,
        /// then returns DescriptionName.
        /// </summary>
        public class Description
        {
            public string DescriptionName { get; set; } = string.Empty;
            public string Name { get; set; } = string.Empty;
        }
    }
}
