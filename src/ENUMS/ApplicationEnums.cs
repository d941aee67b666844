/*
 * Defines response codes with HTTP-like numbers and the two statement-log actions.
 */
namespace BelveTro.ENUMS
{
	public class ApplicationEnums
	{
		public enum ResponseEnum
		{
			Success = 200,
			Failed = 201,
			Internal_server_error = 500,

		}
		public enum SearchLogType
		{
			Download,
			View
		}
	}
}
