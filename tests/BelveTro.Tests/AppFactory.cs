/*
 * Gives each test class a running app and an SMS gateway of its own. ConfigureWebHost feeds the
 * temporary database path and the gateway's bound address to Program before the host is built. The
 * helpers create clients lazily through CreateClient: Db runs a query in a fresh scope, Upload
 * posts one file as multipart form data under the field name "file", and Post sends a URL-encoded
 * form and parses the reply as JSON. The assembly attribute runs the test classes one after
 * another, not in parallel.
 */
using BelveTro.DBContext;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using System.Net.Http.Json;
using System.Text.Json;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BelveTro.Tests
{
    /// <summary>
    /// The app as Program joins it, on its own SQLite file, with its SMS gateway setting pointed at
    /// a listener on 127.0.0.1 that keeps the XML bodies it gets.
    /// </summary>
    public class AppFactory : WebApplicationFactory<Program>
    {
        private readonly string _database = Path.Combine(Path.GetTempPath(), $"belvetro-{Guid.NewGuid():N}.db");
        private readonly WebApplication _gateway = WebApplication.Create();
        public List<string> Sms { get; } = new List<string>();

        public AppFactory()
        {
            // Port 0 lets the system pick a free port; once the gateway has started, Urls holds
            // the address actually bound, which ConfigureWebHost reads.
            _gateway.Urls.Add("http://127.0.0.1:0");
            _gateway.MapPost("/", async (HttpRequest request) => Sms.Add(await new StreamReader(request.Body).ReadToEndAsync()));
            // The gateway is started synchronously in the constructor, so it is already listening
            // before the app is built and sends its first SMS.
            _gateway.StartAsync().GetAwaiter().GetResult();
        }

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            builder.UseSetting("ConnectionStrings:DefaultConnection", $"Data Source={_database}");
            builder.UseSetting("SmsGateway:Url", _gateway.Urls.First());
        }

        /// <summary>
        /// Each call uses a new scope and so a new context, so a query reads what is saved in the
        /// database and not entities tracked by an earlier call.
        /// </summary>
        public T Db<T>(Func<ApplicationDBContext, T> query)
        {
            using var scope = Services.CreateScope();
            return query(scope.ServiceProvider.GetRequiredService<ApplicationDBContext>());
        }

        public async Task<HttpResponseMessage> Upload(string url, string fileName, string text)
        {
            var form = new MultipartFormDataContent { { new StringContent(text), "file", fileName } };
            return await CreateClient().PostAsync(url, form);
        }

        public async Task<JsonElement> Post(string url, params (string Key, string Value)[] form)
        {
            var response = await CreateClient().PostAsync(url, new FormUrlEncodedContent(form.Select(field => KeyValuePair.Create(field.Key, field.Value))));
            // The reply must be JSON; a body that is not JSON makes ReadFromJsonAsync throw, and
            // the calling test fails.
            return await response.Content.ReadFromJsonAsync<JsonElement>();
        }

        protected override void Dispose(bool disposing)
        {
            // The app host is disposed first so that nothing posts to the gateway or uses the
            // database file while they are removed.
            base.Dispose(disposing);
            _gateway.StopAsync().GetAwaiter().GetResult();
            File.Delete(_database);
        }
    }
}
