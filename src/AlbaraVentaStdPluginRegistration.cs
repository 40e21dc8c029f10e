using Dotnetsvcs.Svc.Abstractions;
using Microsoft.Extensions.DependencyInjection;
using MyApp.AlbaransVentaFormStd.Plugin.Builders;
using MyApp.AlbaransVentaFormStd.Plugin.Projections;

namespace MyApp.AlbaransVentaFormStd.Plugin;

/// <summary>
/// The plugin's start: puts everything it offers into the host's services.
/// </summary>
public static class AlbaraVentaStdPluginRegistration
{
    public static IServiceCollection AddAlbaransVentaFormStdPlugin(this IServiceCollection services)
    {
        var assembly = typeof(AlbaraVentaStdPlugin).Assembly;
        services.AddMediatR(cfg => cfg.RegisterServicesFromAssembly(assembly));
        services.AddAutoMapper(cfg => { }, assembly);
        services.AddTransient<IAlbaraVentaArticleTabularProjection, AlbaraVentaArticleTabularProjection>();
        services.AddTransient(typeof(IProjectionFactory<>), typeof(ProjectionFactory<>));
        services.AddTransient<IAlbaraVentaAddEditModelBuilder, AlbaraVentaAddEditModelBuilder>();
        services.AddTransient<AlbaraVentaAddEditModelDirector>();
        return services;
    }
}
