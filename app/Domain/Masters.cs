/*
 * Master-data entities that the delivery note refers to: company, currency and its exchange rates,
 * client with addresses and special prices, article, serial or lot stock, VAT type, warehouse,
 * creditor, sales representative, tariff, country, payment method and VAT scheme. Unlike
 * AlbaraVenta they have public setters and no behaviour. Most carry CodiEmpresa beside their own
 * code; Moneda, MonedaCanvi, TipusIva, Pais, FormaPago and ModalitatIva carry no company code.
 */
using MyApp.Common.Enums;

namespace MyApp.Domain.Entities;

public class Empresa
{
    public int CodiEmpresa { get; set; }
    public string CodiMoneda { get; set; } = string.Empty;
}

public class Moneda
{
    public string CodiMoneda { get; set; } = string.Empty;
    public string NomMoneda { get; set; } = string.Empty;
    /// <summary>
    /// Two separate decimal counts per currency, one for amounts and one for prices.
    /// </summary>
    public int DecimalImport { get; set; }
    public int DecimalPreu { get; set; }
}

/// <summary>
/// Exchange rate of a currency from a date on.
/// </summary>
public class MonedaCanvi
{
    public string CodiMoneda { get; set; } = string.Empty;
    public DateTime Data { get; set; }
    public decimal Canvi { get; set; }
}

public class Client
{
    public int CodiEmpresa { get; set; }
    public int CodiClient { get; set; }
    public string NomFiscal { get; set; } = string.Empty;
    /// <summary>
    /// Frequencia through CodiCreditor have counterparts of the same name and type on the
    /// AlbaraVenta header.
    /// </summary>
    public string Frequencia { get; set; } = string.Empty;
    public string CodiMoneda { get; set; } = string.Empty;
    public string CodiFormaPago { get; set; } = string.Empty;
    public PortsEnum Ports { get; set; }
    public int CodiModalitatIva { get; set; }
    public int CodiTarifa { get; set; }
    public int CodiRepresentant { get; set; }
    public int CodiCreditor { get; set; }
    /// <summary>
    /// The shipping address a new document takes.
    /// </summary>
    public int CodiAdreca { get; set; }
    /// <summary>
    /// Each ClientAdreca repeats CodiEmpresa and CodiClient and adds its own CodiAdreca, the code
    /// that Client.CodiAdreca refers to.
    /// </summary>
    public virtual List<ClientAdreca> Adreces { get; set; } = [];
    public virtual List<ClientPreuEspecial> PreusEspecials { get; set; } = [];
}

public class ClientAdreca
{
    public int CodiEmpresa { get; set; }
    public int CodiClient { get; set; }
    public int CodiAdreca { get; set; }
    public string Descripcio { get; set; } = string.Empty;
    public string Nom { get; set; } = string.Empty;
    public string Nom2 { get; set; } = string.Empty;
    public string Direccio { get; set; } = string.Empty;
    public string Direccio2 { get; set; } = string.Empty;
    public string CodiPostal { get; set; } = string.Empty;
    public string Poblacio { get; set; } = string.Empty;
    public string Provincia { get; set; } = string.Empty;
    public string CodiPais { get; set; } = string.Empty;
    /// <summary>
    /// An address carries its own tariff, sales representative and creditor codes, under the same
    /// names as the client's.
    /// </summary>
    public int CodiTarifa { get; set; }
    public int CodiRepresentant { get; set; }
    public int CodiCreditor { get; set; }
}

/// <summary>
/// A client's price for an article in a currency, valid from DataIni to DataFin.
/// </summary>
public class ClientPreuEspecial
{
    public int Id { get; set; }
    public int CodiEmpresa { get; set; }
    public int CodiClient { get; set; }
    public string CodiArticle { get; set; } = string.Empty;
    public string CodiMoneda { get; set; } = string.Empty;
    public DateTime DataIni { get; set; }
    public DateTime DataFin { get; set; }
    public decimal Preu { get; set; }
    public decimal DteUnit { get; set; }
    public decimal PorDte1 { get; set; }
    public decimal PorDte2 { get; set; }
    public decimal PorComis { get; set; }
}

public class Article
{
    public int CodiEmpresa { get; set; }
    public string CodiArticle { get; set; } = string.Empty;
    public string NomArticle { get; set; } = string.Empty;
    public string CodiFamilia { get; set; } = string.Empty;
    public string CodiUnitatArticle { get; set; } = string.Empty;
    /// <summary>
    /// AssignaDadesArticle copies this, CodiFamilia and CodiUnitatArticle (as TipoUnitat) into a
    /// line; a null article gives 0 and empty strings instead.
    /// </summary>
    public decimal PreuCostMig { get; set; }
    public int CodiTipusIva { get; set; }
    /// <summary>
    /// The same enum as AlbaraVentaArticle.TipusSerial: None, Serie or Lot.
    /// </summary>
    public TipusSerialEnum CodiTipusSerial { get; set; }
}

/// <summary>
/// A serial or lot code of an article in one warehouse of a company; a line's ExistenciaSerieLot
/// navigation points to one of these.
/// </summary>
public class SerieLot
{
    public int CodiEmpresa { get; set; }
    public string CodiArticle { get; set; } = string.Empty;
    public int CodiMagatzem { get; set; }
    public string CodiSerieLot { get; set; } = string.Empty;
}

public class TipusIva
{
    public int CodiTipusIva { get; set; }
    public string NomIva { get; set; } = string.Empty;
    /// <summary>
    /// Percentages (21 means 21 %), not fractions: AssignaDadesArticle copies both into the line,
    /// and CalculaTotals divides them by 100.
    /// </summary>
    public decimal PercentIva { get; set; }
    public decimal PercentRecarrec { get; set; }
}

public class Magatzem
{
    public int CodiEmpresa { get; set; }
    public int CodiMagatzem { get; set; }
    public string NomMagatzem { get; set; } = string.Empty;
}

public class Creditor
{
    public int CodiEmpresa { get; set; }
    public int CodiCreditor { get; set; }
    public string NomFiscal { get; set; } = string.Empty;
}

public class Representant
{
    public int CodiEmpresa { get; set; }
    public int CodiRepresentant { get; set; }
    public string NomFiscal { get; set; } = string.Empty;
}

public class Tarifa
{
    public int CodiEmpresa { get; set; }
    public int CodiTarifa { get; set; }
    public string NomTarifa { get; set; } = string.Empty;
}

public class Pais
{
    public string CodiPais { get; set; } = string.Empty;
    public string NomPais { get; set; } = string.Empty;
}

public class FormaPago
{
    public string CodiFormaPago { get; set; } = string.Empty;
    public string NomFormaPago { get; set; } = string.Empty;
}

public class ModalitatIva
{
    public int CodiModalitatIva { get; set; }
    public string Descripcio { get; set; } = string.Empty;
}
