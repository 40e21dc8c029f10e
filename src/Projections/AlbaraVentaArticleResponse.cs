/*
 * Plain data holder whose values AlbaraVentaArticleModel.AssignaDadesArticle copies one for one
 * into the line model. Every setter is internal, so only code in this assembly can fill it after
 * the public parameterless constructor.
 */
using MyApp.Common.Enums;

namespace MyApp.AlbaransVentaFormStd.Plugin.Projections
{
    /// <summary>
    /// Response d'extensió principal (afegir camps propis de la taula Domain.Entities directament)
    /// </summary>
    public class AlbaraVentaArticleResponse
    {
        /// <summary>
        /// The string properties have no initializer, so they hold null until assigned, unlike the
        /// model's fields, which start empty.
        /// </summary>
        public DateTime Data { get; internal set; }
        public int CodiMagatzem { get; internal set; }
        public string CodiFamilia { get; internal set; }
        public string TipoUnitat { get; internal set; }
        public string Descripcio { get; internal set; }
        public decimal PreuDivisa { get; internal set; }
        public decimal DescompteUnitat { get; internal set; }
        public decimal PercentDescompte1 { get; internal set; }
        public decimal PercentDescompte2 { get; internal set; }
        public decimal PercentComissio { get; internal set; }
        public decimal PreuCostMig { get; internal set; }
        public decimal DescompteEspecial { get; internal set; }
        public decimal DescompteProntoPago { get; internal set; }
        public int CodiTipusIva { get; internal set; }
        public TipusSerialEnum TipusSerial { get; internal set; }

        public AlbaraVentaArticleResponse() { }
    }
}
