/*
 * Sends one SMS by posting an XML submit request to GatewayUrl and reports whether the HTTP call
 * succeeded. GatewayUrl is static state read on every call, so it has to be set before the first
 * send.
 */
using System.Net.Http;
using System.Security;

namespace BelveTro.Helper
{
public class SMSHelper
{
	/// <summary>
	/// The gateway's address, set at start from the SmsGateway:Url setting.
	/// </summary>
	public static string GatewayUrl { get; set; }

	public static async Task<bool> SendSMS(string aNumber, string bNumber, string message)
	{
		bool isSmsSent = false;
        try
        {

            string url = GatewayUrl;


            // SecurityElement.Escape turns &, <, >, quotes and apostrophes into XML entities, so
            // "A & B" is sent as "A &amp; B" and cannot break the XML.
            string requestXml = $@"
				<usareq NODE=""YOUR_NODE"" USERNAME=""YOUR_USERNAME"" PASSWORD=""YOUR_PASSWORD"" TRANSFORM=""SUBMIT_SM"">
					<command>
						<submit_sm>
							<a_number>{SecurityElement.Escape(aNumber)}</a_number>
							<b_number>{SecurityElement.Escape(bNumber)}</b_number>
							<service_type/>
							<message>{SecurityElement.Escape(message)}</message>
							<registered_delivery/>
						</submit_sm>
					</command>
				</usareq>";


            using (var client = new HttpClient())
            {
                var content = new StringContent(requestXml, System.Text.Encoding.UTF8, "application/xml");


                var response = await client.PostAsync(url, content);


                // Only a 2xx status counts as sent; the response body is never read.
                if (response.IsSuccessStatusCode)
                {
                    Console.WriteLine("SMS sent successfully.");
					isSmsSent = true;
                }
                else
                {
                    Console.WriteLine($"Failed to send SMS. Status code: {response.StatusCode}");
                }
            }
        }
        catch (Exception ex)
        {
            // Any exception while building or posting the request is logged to the console and
            // reported as false.
            Console.WriteLine("An error occurred: " + ex.Message);
			return isSmsSent;
        }
		return isSmsSent;
    }
}
}
