/*
 * Builds the host's services over an in-memory SQLite database, creates the schema and sample
 * data, and exposes the mediator and the collected logs. Each instance gets its own uniquely named
 * database. An extra connection holds that database open until Dispose. It also has helpers to
 * build and add a sales note with fixed defaults.
 */
using System.Globalization;
using MediatR;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using MyApp.AlbaransVentaFormStd.Plugin.Commands.Add;
using MyApp.Common.Enums;
using MyApp.Example;

namespace MyApp.Tests;

/// <summary>
/// The host's services over a SQLite database in memory with the sample data; one per test.
/// </summary>
public sealed class TestDatabase : IDisposable
{
    private readonly SqliteConnection keeper;

    public TestDatabase(Action<IServiceCollection>? configure = null)
    {
        // Culture-sensitive formatting and parsing then follows invariant rules, whatever culture
        // the machine uses.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // The GUID keeps instances apart. Shared cache lets every connection opened with this name
        // reach the same in-memory database.
        ConnectionString = $"Data Source=test{Guid.NewGuid():N};Mode=Memory;Cache=Shared";
        keeper = new SqliteConnection(ConnectionString);
        // SQLite drops a shared in-memory database when its last connection closes, so this
        // connection stays open until Dispose.
        keeper.Open();
        Services = new ServiceCollection().AddHostServices(ConnectionString);
        Services.AddSingleton<ILoggerProvider>(Logs);
        // This runs after the host registrations and before the provider is built, so a test can
        // override services.
        configure?.Invoke(Services);
        Provider = Services.BuildServiceProvider();
        // Needs the built provider, so it comes last.
        HostSetup.CreateDatabase(Provider);
    }

    public string ConnectionString { get; }
    public IServiceCollection Services { get; }
    public IServiceProvider Provider { get; }
    public LogCollector Logs { get; } = new();
    public IMediator Mediator => Provider.GetRequiredService<IMediator>();

    public static AlbaraVentaAddCmd NewNote(int codiClient = 1, string codiMoneda = "EUR", decimal canvi = 1, string serie = "A") => new()
    {
        CodiEmpresa = 1, CodiCanal = 1, CodiSerie = serie, CodiExercici = 2026, CodiClient = codiClient, Referencia = "REF",
        Data = new DateTime(2026, 12, 1), CodiFormaPago = "30D", Frequencia = "M", CodiMagatzem = 1, CodiRepresentant = 1,
        CodiCreditor = 1, CodiTarifa = 1, CodiMoneda = codiMoneda, CanviDivisa = canvi, Ports = PortsEnum.Pagats,
        CodiAdreca = 1, NomEnvio = "Mobles Garrotxa SL", PaisEnvio = "ES", CodiModalitatIva = 1, Notes = string.Empty,
        DocumentRectificatiu = string.Empty
    };

    /// <summary>
    /// Returns the KeyDoc of the new note, using NewNote's defaults when no command is given.
    /// </summary>
    public async Task<int> AddNoteAsync(AlbaraVentaAddCmd? cmd = null) =>
        (await Mediator.Send(cmd ?? NewNote())).Data.AlbaraVentaPkeysDto!.KeyDoc;

    public void Dispose()
    {
        (Provider as IDisposable)?.Dispose();
        // This is disposed after the provider, and closing it removes the database.
        keeper.Dispose();
    }
}

/// <summary>
/// Acts as both provider and logger, so every category writes to one list. Only the level and
/// exception are kept; messages are never formatted.
/// </summary>
public sealed class LogCollector : ILoggerProvider, ILogger
{
    public List<(LogLevel Level, Exception? Exception)> Entries { get; } = [];
    public ILogger CreateLogger(string categoryName) => this;
    public IDisposable? BeginScope<TState>(TState state) where TState : notnull => null;
    public bool IsEnabled(LogLevel logLevel) => true;
    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter) =>
        Entries.Add((logLevel, exception));
    public void Dispose() { }
}
