/*
 * Carries article data for a sales document line: keys, date and warehouse, family, unit and
 * description, price and discount percentages, commission, average cost, document discounts, VAT
 * type code and serial type. The article profile maps it onto AlbaraVentaArticleResponse by member
 * name.
 */
using MyApp.Application.Abstractions.Dtos;
using MyApp.Common.Enums;

namespace MyApp.AlbaransVentaFormStd.Plugin.Projections;

public class ArticleDocumentVentaDto : IDtoData
{
    public int CodiEmpresa { get; set; }
    /// <summary>
    /// These string properties have no initializer, so they stay null until set, unlike the
    /// empty-string defaults of the header model.
    /// </summary>
    public string CodiArticle { get; set; }
    public DateTime Data { get; set; }
    public int CodiMagatzem { get; set; }
    public string CodiFamilia { get; set; }
    public string TipoUnitat { get; set; }
    public string Descripcio { get; set; }

    public decimal PreuDivisa { get; set; }
    public decimal DescompteUnitat { get; set; }
    public decimal PercentDescompte1 { get; set; }
    public decimal PercentDescompte2 { get; set; }
    public decimal PercentComissio { get; set; }

    public decimal PreuCostMig { get; set; }
    public decimal DescompteEspecial { get; set; }
    public decimal DescompteProntoPago { get; set; }

    public int CodiTipusIva { get; set; }

    public TipusSerialEnum TipusSerial { get; set; }
}
