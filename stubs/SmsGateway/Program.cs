// Stand-in for the SMS gateway: it takes the XML that SMSHelper posts, prints the number and the
// message of its submit_sm (so a person reads the OTP here) and answers 200; any other body gets 400.
using System.Xml.Linq;

var app = WebApplication.Create(args);
app.MapPost("/{**path}", async (HttpRequest request) =>
{
    try
    {
        var submit = XDocument.Parse(await new StreamReader(request.Body).ReadToEndAsync()).Descendants("submit_sm").Single();
        string number = (string)submit.Element("b_number");
        if (string.IsNullOrWhiteSpace(number))
        {
            return Results.BadRequest();
        }
        Console.WriteLine($"SMS to {number}: {(string)submit.Element("message")}");
        return Results.Ok();
    }
    catch (Exception)
    {
        return Results.BadRequest();
    }
});
app.Run();
