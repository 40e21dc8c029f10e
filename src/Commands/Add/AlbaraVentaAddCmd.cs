/*
 * Immutable request that carries every field needed to create a sales delivery note: the company,
 * channel, series and year that place it, plus the customer, pricing, currency, shipping address,
 * VAT mode and notes. MediatR routes it to its handler, which answers with a Result wrapping an
 * AlbaraVentaAddCmdResponse.
 */
using MyApp.Application.Infrastructure.Interfaces.Commands;
using MyApp.Common.Enums;
using MyApp.Common.Wrapper;
using MediatR;

namespace MyApp.AlbaransVentaFormStd.Plugin.Commands.Add;

/// <summary>
/// Properties are init-only, so values can be set only at construction and cannot change while the
/// request passes through the pipeline.
/// </summary>
public record AlbaraVentaAddCmd : IFeatureReq, IRequest<Result<AlbaraVentaAddCmdResponse>>
{
    //Aquí se detallan todas las propiedades que contiene del comando, para trasladarse a los handlers
    //y se pueda ejecutar el comando correctamente
    public int CodiEmpresa { get; init; }
    public int CodiCanal { get; init; }
    /// <summary>
    /// Unset string properties stay null, because no defaults are assigned here.
    /// </summary>
    public string CodiSerie { get; init; }
    public int CodiExercici { get; init; }
    public int CodiClient { get; init; }
    public string Referencia { get; init; }
    /// <summary>
    /// An unset Data stays at DateTime.MinValue.
    /// </summary>
    public DateTime Data { get; init; }
    public string CodiFormaPago { get; init; }
    public string Frequencia { get; init; }
    public int Bultos { get; init; }
    public int CodiMagatzem { get; init; }
    public int CodiRepresentant { get; init; }
    public int CodiCreditor { get; init; }
    public int CodiTarifa { get; init; }
    public string CodiMoneda { get; init; }
    public decimal CanviDivisa { get; init; }
    public PortsEnum Ports { get; init; }
    public decimal ImportPorts { get; init; }
    public int CodiAdreca { get; init; }
    public string NomEnvio { get; init; }
    public string Nom2Envio { get; init; }
    public string DirEnvio { get; init; }
    public string Dir2Envio { get; init; }
    public string PaisEnvio { get; init; }
    public string CodiPostalEnvio { get; init; }
    public string PoblacioEnvio { get; init; }
    public string ProvinciaEnvio { get; init; }
    public int CodiModalitatIva { get; init; }
    public string Notes { get; init; }
    public string DocumentRectificatiu { get; init; }
}
