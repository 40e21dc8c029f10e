using MyApp.Application.Infrastructure.Interfaces.Commands;

namespace MyApp.AlbaransVentaFormStd.Plugin.Commands.Facturar;

/// <summary>
/// The new members hide those of IAltaRes, so callers that see only the interface get its members,
/// not these.
/// </summary>
public record FacturarAlbaraVentaCmdResponse    : IAltaRes
{
    public new int ResultCode { get; init; }
    public new string ResultMessage { get; init; } = string.Empty;
}
