/*
 * Builds the web app with MVC controllers and views, a SQLite ApplicationDBContext from the
 * DefaultConnection string and three scoped services. It creates the database schema before
 * serving, copies the SMS gateway URL from configuration into SMSHelper, and maps static files and
 * the default route.
 */
using BelveTro.DBContext;
using BelveTro.Helper;
using BelveTro.Services;
using BelveTro.Services.Interfaces;
using Microsoft.EntityFrameworkCore;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddControllersWithViews();
builder.Services.AddDbContext<ApplicationDBContext>(options => options.UseSqlite(builder.Configuration.GetConnectionString("DefaultConnection")));
builder.Services.AddScoped<IWelnonixService, WelnonixService>();
builder.Services.AddScoped<IStatementService, StatementService>();
builder.Services.AddScoped<IUploadService, UploadService>();

var app = builder.Build();
using (var scope = app.Services.CreateScope())
{
    // EnsureCreated builds the tables from the model only when the database is missing; it does
    // not migrate an existing one.
    scope.ServiceProvider.GetRequiredService<ApplicationDBContext>().Database.EnsureCreated();
}
SMSHelper.GatewayUrl = app.Configuration["SmsGateway:Url"];

app.UseStaticFiles();
app.MapControllerRoute("default", "{controller=Home}/{action=Index}/{id?}");
app.Run();
