using MediatR;
using MyApp.Common.Wrapper;

namespace MyApp.AlbaransVentaFormStd.Plugin.Commands.Facturar;

/// <summary>
/// Request to invoice the delivery note KeyDoc, within the company, channel, series, client range and
/// frequency given, up to the FacturarFins date.
/// </summary>
public record FacturarAlbaraVentaCmd : IRequest<Result<FacturarAlbaraVentaCmdResponse>>
{
    public int CodiEmpresa { get; init; }
    public int CodiCanal { get; init; }
    public int CodiExercici { get; init; }
    public int CodiClientInicial { get; init; }
    public int CodiClientFinal { get; init; }
    public string CodiSerie { get; init; } = string.Empty;
    public string Frequencia { get; init; } = string.Empty;
    public DateTime FacturarFins { get; init; }
    public DateTime DataFactura { get; init; }
    public int KeyDoc { get; init; }
}
