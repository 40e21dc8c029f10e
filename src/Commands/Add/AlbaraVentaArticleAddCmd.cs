/*
 * Request to add one line to an existing AlbaraVenta, sent through MediatR and handled by
 * AlbaraVentaArticleAddCmdHandler. KeyDoc selects the parent document, and the other values are
 * passed in this order to AfegirArticle.
 */
using MediatR;
using MyApp.Application.Infrastructure.Interfaces.Commands;
using MyApp.Common.Enums;
using MyApp.Common.Wrapper;

namespace MyApp.AlbaransVentaFormStd.Plugin.Commands.Add;

public record AlbaraVentaArticleAddCmd: IRequest<Result<AlbaraVentaArticleAddCmdResponse>>, IFeatureReq
{
    /// <summary>
    /// Looked up with FindAsync; if no document has this key, the handler returns a failure without
    /// saving.
    /// </summary>
    public int KeyDoc { get; init; }
    public string? CodiArticle { get; init; }
    public string? Descripcio { get; init; }
    public TipusSerialEnum TipusSerial { get; init; }
    public string? NumSerieLot { get; init; }
    public decimal Quantitat1 { get; init; }
    public decimal Quantitat2 { get; init; }
    public decimal PreuDivisa { get; init; }
    public decimal DescompteUnitat { get; init; }
    public decimal PercentDescompte1 { get; init; }
    public decimal PercentDescompte2 { get; init; }
    public decimal PercentComissio { get; init; }
    public int CodiTipusIva { get; init; }
    public string? Observacio { get; init; }
}
