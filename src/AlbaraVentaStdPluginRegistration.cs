/*
 * Registers the delivery-note form plugin's mediator handlers, mapping profiles, projections,
 * model builder and director, validators, facades, controllers and fragment plugin into the host's
 * service collection. The host calls it once from its own setup.
 */
using Dotnetsvcs.Svc.Abstractions;
using FluentValidation;
using Microsoft.Extensions.DependencyInjection;
using MyApp.AlbaransVentaFormStd.Plugin.Builders;
using MyApp.AlbaransVentaFormStd.Plugin.Controllers;
using MyApp.AlbaransVentaFormStd.Plugin.Facade;
using MyApp.AlbaransVentaFormStd.Plugin.Projections;
using MyApp.AlbaransVentaFormStd.Plugin.Validators;
using MyApp.AlbaraVentaStdFragmentPlugin.Abstractions;
using MyApp.FormPlugin.Abstractions;

namespace MyApp.AlbaransVentaFormStd.Plugin;

/// <summary>
/// The plugin's start: puts everything it offers into the host's services.
/// </summary>
public static class AlbaraVentaStdPluginRegistration
{
    public static IServiceCollection AddAlbaransVentaFormStdPlugin(this IServiceCollection services)
    {
        // Scanning is anchored to the plugin's own assembly, so its handlers and profiles are
        // found separately from the host's.
        var assembly = typeof(AlbaraVentaStdPlugin).Assembly;
        services.AddMediatR(cfg => cfg.RegisterServicesFromAssembly(assembly));
        // An empty configuration: AutoMapper takes its profiles only from the scanned assembly.
        services.AddAutoMapper(cfg => { }, assembly);
        services.AddTransient<IAlbaraVentaArticleTabularProjection, AlbaraVentaArticleTabularProjection>();
        // Open generic: any IProjectionFactory<T> resolves to ProjectionFactory<T> for the same T.
        services.AddTransient(typeof(IProjectionFactory<>), typeof(ProjectionFactory<>));
        services.AddTransient<AlbaraVentaAddEditModelBuilder>();
        services.AddTransient<AlbaraVentaAddEditModelDirector>();
        services.AddTransient<IValidator<AlbaraVentaModel>, AlbaraVentaModelValidator>();
        services.AddTransient<IValidator<AlbaraVentaArticleModel>, AlbaraVentaArticleModelValidator>();
        services.AddTransient<IAlbaraVentaFormFacade, AlbaraVentaFormFacade>();
        services.AddTransient<IAlbaraVentaArticleFormFacade, AlbaraVentaArticleFormFacade>();
        services.AddTransient<IAlbaraVentaArticleGridFacade, AlbaraVentaArticleGridFacade>();
        services.AddTransient<IAlbaraVentaFormController, AlbaraVentaFormController>();
        services.AddTransient<IAlbaraVentaArticleFormController, AlbaraVentaArticleFormController>();
        services.AddTransient<IAlbaraVentaArticleGridController, AlbaraVentaArticleGridController>();
        services.AddTransient<IAlbaraVentaFormFragmentPlugin, AlbaraVentaFormFragmentPlugin>();
        // The same class is registered under two interfaces; as transients, resolving both gives
        // two separate instances.
        services.AddTransient<IDefaultFormPlugin, AlbaraVentaFormFragmentPlugin>();
        return services;
    }
}
