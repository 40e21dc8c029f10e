using MyApp.Example;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddHostServices(builder.Configuration.GetConnectionString("Albarans") ?? "Data Source=albarans.db");

var app = builder.Build();
HostSetup.CreateDatabase(app.Services);
app.Run();
