/*
 * Flat, settable row of an albarà line for tabular display. The price and the line amount each
 * appear twice, as a decimal and as a companion AmbMask string, and the caller sets both
 * independently.
 */
using MyApp.Application.Abstractions.Dtos;

namespace MyApp.AlbaransVentaFormStd.Plugin.Projections
{
    public class AlbaraVentaArticleTabularDto : IDtoData
    {
        public int CodiAlbara { get; set; }
        public int KeyDoc { get; set; }
        public int Linia { get; set; }
        public string CodiArticle { get; set; }
        public string Descripcio { get; set; }
        public string TipoUnitat { get; set; }
        public decimal Quantitat2 { get; set; }
        public decimal PreuDivisa { get; set; }
        public string PreuDivisaAmbMask { get; set; }
        public decimal ImportLiniaDivisa { get; set; }
        public string ImportLiniaDivisaAmbMask { get; set; }
    }
}
