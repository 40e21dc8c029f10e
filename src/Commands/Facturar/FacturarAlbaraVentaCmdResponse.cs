using MyApp.Application.Infrastructure.Interfaces.Commands;

namespace MyApp.AlbaransVentaFormStd.Plugin.Commands.Facturar;

/// <summary>
/// Outcome of invoicing a note: a numeric code plus a translated message.
/// </summary>
public record FacturarAlbaraVentaCmdResponse    : IAltaRes
{
    public int ResultCode { get; init; }
    public string ResultMessage { get; init; } = string.Empty;
}
