/*
 * Registers what the host provides to the plugin: a SQLite context factory, data access, mediator
 * handlers, form state, localization, logging, a per-scope session for company 1, toasts and the
 * host's own tab and report plugins, and then calls the plugin's own registration. CreateDatabase
 * runs once the provider is built and needs only the context factory from it.
 */
using Dotnetsvcs.DbCtx.Abstractions;
using Microsoft.EntityFrameworkCore;
using MyApp.AlbaransVentaFormStd.Plugin;
using MyApp.Application.Features.SessioFeatures.Projections;
using MyApp.Common.Services;
using MyApp.CommonPlugin;
using MyApp.FormTabPlugin.Abstractions;
using MyApp.ReportPlugin.Abstractions;
using MyApp.Application.Features.FacturaVentaFeatures.Services;
using MyApp.Persistence;
using MyApp.UiInteractions.UiStates.FormStates.Contract;

namespace MyApp.Example;

/// <summary>
/// What the host supplies to the plugin, in one call that the program and the tests make.
/// </summary>
public static class HostSetup
{
    public static IServiceCollection AddHostServices(this IServiceCollection services, string connectionString)
    {
        // A factory instead of a scoped context, so each user creates and disposes its own
        // context; lazy-loading proxies load navigation properties when they are first read.
        services.AddDbContextFactory<AppDbContext>(o => o.UseLazyLoadingProxies().UseSqlite(connectionString));
        services.AddScoped<IDbCtxWrapperFactory, DbCtxWrapperFactory<AppDbContext>>();
        services.AddTransient<IFacturarAlbaransVentaSvc, FacturarAlbaransVentaSvc>();
        services.AddMediatR(cfg => cfg.RegisterServicesFromAssembly(typeof(AppDbContext).Assembly));
        services.AddTransient<IFormStateWrapperFactory, FormStateWrapperFactory>();
        services.AddLocalization();
        services.AddLogging();
        services.AddAlbaransVentaFormStdPlugin();
        // DateTime.Today is read when a scope first resolves the session, so a long-lived scope
        // keeps that day.
        services.AddScoped(_ => new SessioDto { CodiEmpresa = 1, DataTreball = DateTime.Today });
        services.AddTransient(typeof(GenericPluginProvider<>));
        services.AddScoped<ToastService>();
        // Forwards to the scoped ToastService, so both types give the same instance within a scope
        // instead of two.
        services.AddScoped<IAdsToastService>(sp => sp.GetRequiredService<ToastService>());
        services.AddTransient<IAlbaraVentaFormTabPlugin, HostFormTabPlugin>();
        services.AddTransient<IAlbaraVentaReportPlugin, HostAlbaraVentaReportPlugin>();
        services.AddTransient<IFacturaVentaReportPlugin, HostFacturaVentaReportPlugin>();
        return services;
    }

    /// <summary>
    /// Creates the schema and the sample data when the database is new.
    /// </summary>
    public static void CreateDatabase(IServiceProvider services)
    {
        using var ctx = services.GetRequiredService<IDbContextFactory<AppDbContext>>().CreateDbContext();
        // EnsureCreated returns true only when it created the database, so an existing file is
        // never seeded again.
        if (ctx.Database.EnsureCreated()) SampleData.Seed(ctx);
    }
}
