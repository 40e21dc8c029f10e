/*
 * Flat result shapes that the query handlers fill inside their LINQ Select projections or by hand,
 * so only these columns are read and no tracked entity reaches the caller. The MinimalRes types
 * pair a code with a display text for lookup lists, and they carry the company code where the
 * table is keyed per company. ClientDocumentVentaDto and ClientAdrecaDocumentVentaDto gather what
 * a sales document copies from a client and from one of its addresses. Every string property
 * starts as an empty string, so a value that is never assigned reads as empty rather than null.
 */
namespace MyApp.Application.Features.ClientFeatures.Projections
{
    /// <summary>
    /// CodiEmpresa and CodiClient together form the client key configured in AppDbContext, so a
    /// caller needs both to find the client again.
    /// </summary>
    public class ClientMinimalRes
    {
        public int CodiEmpresa { get; set; }
        public int CodiClient { get; set; }
        public string NomFiscal { get; set; } = string.Empty;
    }

    /// <summary>
    /// The three codes together are the ClientAdreca key, in the same order that FindAsync takes in
    /// the address query: company, client, address.
    /// </summary>
    public class ClientAdrecaMinimalRes
    {
        public int CodiEmpresa { get; set; }
        public int CodiClient { get; set; }
        public int CodiAdreca { get; set; }
        public string Descripcio { get; set; } = string.Empty;
    }
}

namespace MyApp.Application.Features.PaisFeatures.Projections
{
    public class PaisMinimalRes
    {
        public string CodiPais { get; set; } = string.Empty;
        public string NomPais { get; set; } = string.Empty;
    }
}

namespace MyApp.Application.Features.MonedaFeatures.Projections
{
    public class MonedaMinimalRes
    {
        public string CodiMoneda { get; set; } = string.Empty;
        public string NomMoneda { get; set; } = string.Empty;
        /// <summary>
        /// Number of decimals for amounts; the client sales-document query copies it into
        /// NumDecimalsImport.
        /// </summary>
        public int DecimalImport { get; set; }
        /// <summary>
        /// Number of decimals for prices, read from the same currency row as DecimalImport.
        /// </summary>
        public int DecimalPreu { get; set; }
    }
}

namespace MyApp.Application.Features.MagatzemFeatures.Projections
{
    public class MagatzemMinimalRes
    {
        public int CodiEmpresa { get; set; }
        public int CodiMagatzem { get; set; }
        public string NomMagatzem { get; set; } = string.Empty;
    }
}

namespace MyApp.Application.Features.TarifaFeatures.Projections
{
    public class TarifaMinimalRes
    {
        public int CodiEmpresa { get; set; }
        public int CodiTarifa { get; set; }
        public string NomTarifa { get; set; } = string.Empty;
    }
}

namespace MyApp.Application.Features.FormaPagoFeatures.Projections
{
    public class FormaPagoMinimalRes
    {
        public string CodiFormaPago { get; set; } = string.Empty;
        public string NomFormaPago { get; set; } = string.Empty;
    }
}

namespace MyApp.Application.Features.RepresentantFeatures.Projections
{
    public class RepresentantMinimalRes
    {
        public int CodiEmpresa { get; set; }
        public int CodiRepresentant { get; set; }
        public string NomFiscal { get; set; } = string.Empty;
    }
}

namespace MyApp.Application.Features.CreditorFeatures.Projections
{
    public class CreditorMinimalRes
    {
        public int CodiEmpresa { get; set; }
        public int CodiCreditor { get; set; }
        public string NomFiscal { get; set; } = string.Empty;
    }
}

namespace MyApp.Application.Features.ModalitatIvaFeatures.Projections
{
    public class ModalitatIvaMinimalRes
    {
        public int CodiModalitatIva { get; set; }
        public string Descripcio { get; set; } = string.Empty;
    }
}

namespace MyApp.Application.Features.ArticleFeatures.Projections
{
    public class ArticleMinimalRes
    {
        public int CodiEmpresa { get; set; }
        public string CodiArticle { get; set; } = string.Empty;
        public string NomArticle { get; set; } = string.Empty;
    }
}

namespace MyApp.Application.Features.ExistenciaSerieLotFeatures.Projections
{
    /// <summary>
    /// All four codes are needed to name one row, in the order of the SerieLot key configured in
    /// AppDbContext.
    /// </summary>
    public class SerieLotMinimalRes
    {
        public int CodiEmpresa { get; set; }
        public string CodiArticle { get; set; } = string.Empty;
        public int CodiMagatzem { get; set; }
        public string CodiSerieLot { get; set; } = string.Empty;
    }
}

namespace MyApp.Application.Features.TipusIvaFeatures.Projections
{
    public class TipusIvaMinimalRes
    {
        public int CodiTipusIva { get; set; }
        public string NomIva { get; set; } = string.Empty;
    }
}

namespace MyApp.Application.Features.ClientFeatures.Projections
{
    /// <summary>
    /// What a new sales document takes from its client: conditions, default shipping address and the
    /// current exchange rate of its currency.
    /// </summary>
    public class ClientDocumentVentaDto
    {
        public int CodiClient { get; set; }
        public string Frequencia { get; set; } = string.Empty;
        public string CodiMoneda { get; set; } = string.Empty;
        /// <summary>
        /// The currency's rate on the requested date, taken from GetMonedaCanviQuery, which returns
        /// 1 when no rate is dated on or before that date.
        /// </summary>
        public decimal CanviDivisa { get; set; }
        /// <summary>
        /// Copied from the client currency's DecimalImport.
        /// </summary>
        public int NumDecimalsImport { get; set; }
        public string CodiFormaPago { get; set; } = string.Empty;
        public MyApp.Common.Enums.PortsEnum Ports { get; set; }
        public int CodiModalitatIva { get; set; }
        /// <summary>
        /// The client's default address code. The shipping fields below come from the address with
        /// this code, or from a newly constructed ClientAdreca when the client has no address with
        /// this code.
        /// </summary>
        public int CodiAdreca { get; set; }
        public string NomEnvio { get; set; } = string.Empty;
        public string Nom2Envio { get; set; } = string.Empty;
        public string DirEnvio { get; set; } = string.Empty;
        public string Dir2Envio { get; set; } = string.Empty;
        public string CodiPostalEnvio { get; set; } = string.Empty;
        public string PoblacioEnvio { get; set; } = string.Empty;
        public string ProvinciaEnvio { get; set; } = string.Empty;
        /// <summary>
        /// Holds the address's country code, not a country name; ClientAdrecaDocumentVentaDto names
        /// the same value CodiPaisEnvio.
        /// </summary>
        public string PaisEnvio { get; set; } = string.Empty;
        /// <summary>
        /// Tariff, representative and creditor come from the client here, while
        /// ClientAdrecaDocumentVentaDto takes them from the chosen address.
        /// </summary>
        public int CodiTarifa { get; set; }
        public int CodiRepresentant { get; set; }
        public int CodiCreditor { get; set; }
    }

    /// <summary>
    /// What a sales document takes from a shipping address of its client.
    /// </summary>
    public class ClientAdrecaDocumentVentaDto
    {
        public string NomEnvio { get; set; } = string.Empty;
        public string Nom2Envio { get; set; } = string.Empty;
        public string DirEnvio { get; set; } = string.Empty;
        public string Dir2Envio { get; set; } = string.Empty;
        public string CodiPostalEnvio { get; set; } = string.Empty;
        public string PoblacioEnvio { get; set; } = string.Empty;
        public string ProvinciaEnvio { get; set; } = string.Empty;
        public string CodiPaisEnvio { get; set; } = string.Empty;
        /// <summary>
        /// These three are the address's own codes, so picking another address can replace the
        /// values that the client supplied.
        /// </summary>
        public int CodiTarifa { get; set; }
        public int CodiRepresentant { get; set; }
        public int CodiCreditor { get; set; }
    }
}

namespace MyApp.Application.Features.MonedaCanviFeatures.Projections
{
    public class MonedaCanviMinimalRes
    {
        public string CodiMoneda { get; set; } = string.Empty;
        /// <summary>
        /// The rate that was found, or 1 when none is dated on or before the requested date.
        /// </summary>
        public decimal Canvi { get; set; }
    }
}

namespace MyApp.Application.Features.SessioFeatures.Projections
{
    /// <summary>
    /// The user's session: the company and the work date.
    /// </summary>
    public class SessioDto
    {
        public int CodiEmpresa { get; set; }
        public DateTime DataTreball { get; set; }
    }
}

namespace MyApp.Application.Features.PortCarrecFeatures.Projections
{
    public class PortTypeWrapper
    {
        /// <summary>
        /// The port value; DisplayText holds the text shown for it.
        /// </summary>
        public MyApp.Common.Enums.PortsEnum Type { get; set; }
        public string DisplayText { get; set; } = string.Empty;
    }
}
