/*
 * A MediatR request carrying the new values for one line of a sales delivery note. The handler
 * locates the note by KeyDoc and hands every field, together with Linia, to the note entity's
 * ModificarArticle, answering with a Result that wraps the edit response.
 */
using MediatR;

using MyApp.Application.Infrastructure.Interfaces.Commands;
using MyApp.Common.Enums;
using MyApp.Common.Wrapper;

namespace MyApp.AlbaransVentaFormStd.Plugin.Commands.Edit;

public record AlbaraVentaArticleEditCmd() : IFeatureReq, IRequest<Result<AlbaraVentaArticleEditCmdResponse>>
{
    /// <summary>
    /// Primary key used to load the note; it is also forwarded to the entity's line edit.
    /// </summary>
    public int KeyDoc { get; init; }

    // AlbaraVentaArticle
    public int Linia { get; init; }
    public string CodiArticle { get; init; } = null!;
    public string Descripcio { get; init; } = null!;
    public TipusSerialEnum TipusSerial { get; init; }
    public string NumSerieLot { get; init; } = null!;

    public decimal Quantitat1 { get; init; }
    public decimal Quantitat2 { get; init; }
    public decimal PreuDivisa { get; init; }
    public decimal DescompteUnitat { get; init; }
    public decimal PercentDescompte1 { get; init; }
    public decimal PercentDescompte2 { get; init; }
    public decimal PercentComissio { get; init; }

    public int CodiTipusIva { get; init; }
    public string Observacio { get; init; } = null!;
}
