using MyApp.Example;
using MyApp.Example.Components;

var builder = WebApplication.CreateBuilder(args);
// Serves the framework's and the libraries' static files when run from the build output.
builder.WebHost.UseStaticWebAssets();
builder.Services.AddRazorComponents().AddInteractiveServerComponents();
builder.Services.AddHostServices(builder.Configuration.GetConnectionString("Albarans") ?? "Data Source=albarans.db");

var app = builder.Build();
HostSetup.CreateDatabase(app.Services);
app.UseAntiforgery();
app.MapStaticAssets();
app.MapRazorComponents<App>().AddInteractiveServerRenderMode();
app.Run();
