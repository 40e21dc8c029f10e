/*
 * Seeds a fresh database with one consistent set of reference data for company 1, so the
 * delivery-note form has currencies, exchange rates, countries, payment forms, VAT modes and
 * types, a warehouse, creditors, representatives, tariffs, articles and two clients to choose
 * from. Seed runs only right after the schema is created, and one SaveChanges writes everything.
 * The clients and articles point at the other rows by code: currency, payment form, VAT mode,
 * tariff, representative, creditor, country and VAT type. Those codes must match the rows added
 * here.
 */
using MyApp.Common.Enums;
using MyApp.Domain.Entities;
using MyApp.Persistence;

namespace MyApp.Example;

/// <summary>
/// The sample data of the host's database: company 1 working in euros.
/// </summary>
public static class SampleData
{
    /// <summary>
    /// Expects a database without these rows; the caller owns and disposes the context. Client 1
    /// works in EUR with VAT mode 1 and has two addresses, the second in another country with
    /// tariff 2, representative 2 and creditor 2. Client 2 works in USD with VAT mode 2. Each
    /// client has one special price for one article.
    /// </summary>
    public static void Seed(AppDbContext ctx)
    {
        // AddRange marks each entity as added, including the addresses and special prices nested
        // in the clients; EF Core orders the inserts by their relationships, not by this list.
        // EUR, the company currency, has rate 1, and USD has two dated rates, 0.9 and then 0.85.
        // Both currencies keep 2 decimals for amounts, but prices take 3 in EUR and 4 in USD.
        // TRB01 is the only article with a serial type, and its two SerieLot rows are in warehouse
        // 1.
        ctx.AddRange(
            new Empresa { CodiEmpresa = 1, CodiMoneda = "EUR" },
            new Moneda { CodiMoneda = "EUR", NomMoneda = "Euro", DecimalImport = 2, DecimalPreu = 3 },
            new Moneda { CodiMoneda = "USD", NomMoneda = "Dòlar EUA", DecimalImport = 2, DecimalPreu = 4 },
            new MonedaCanvi { CodiMoneda = "EUR", Data = new DateTime(2020, 1, 1), Canvi = 1 },
            new MonedaCanvi { CodiMoneda = "USD", Data = new DateTime(2020, 1, 1), Canvi = 0.9m },
            new MonedaCanvi { CodiMoneda = "USD", Data = new DateTime(2026, 1, 1), Canvi = 0.85m },
            new Pais { CodiPais = "ES", NomPais = "Espanya" },
            new Pais { CodiPais = "FR", NomPais = "França" },
            new Pais { CodiPais = "US", NomPais = "Estats Units" },
            new FormaPago { CodiFormaPago = "CON", NomFormaPago = "Comptat" },
            new FormaPago { CodiFormaPago = "30D", NomFormaPago = "Rebut a 30 dies" },
            new ModalitatIva { CodiModalitatIva = 1, Descripcio = "Règim general" },
            new ModalitatIva { CodiModalitatIva = 2, Descripcio = "Exportació" },
            new TipusIva { CodiTipusIva = 1, NomIva = "General 21%", PercentIva = 21, PercentRecarrec = 5.2m },
            new TipusIva { CodiTipusIva = 2, NomIva = "Reduït 10%", PercentIva = 10, PercentRecarrec = 1.4m },
            new TipusIva { CodiTipusIva = 3, NomIva = "Exempt", PercentIva = 0, PercentRecarrec = 0 },
            new Magatzem { CodiEmpresa = 1, CodiMagatzem = 1, NomMagatzem = "Magatzem central" },
            new Creditor { CodiEmpresa = 1, CodiCreditor = 1, NomFiscal = "Transports Ràpids SL" },
            new Creditor { CodiEmpresa = 1, CodiCreditor = 2, NomFiscal = "Ocean Freight Ltd" },
            new Representant { CodiEmpresa = 1, CodiRepresentant = 1, NomFiscal = "Marta Puig" },
            new Representant { CodiEmpresa = 1, CodiRepresentant = 2, NomFiscal = "Joan Serra" },
            new Tarifa { CodiEmpresa = 1, CodiTarifa = 1, NomTarifa = "Tarifa general" },
            new Tarifa { CodiEmpresa = 1, CodiTarifa = 2, NomTarifa = "Tarifa exportació" },
            new Article { CodiEmpresa = 1, CodiArticle = "CAD01", NomArticle = "Cadira de fusta", CodiFamilia = "MOB", CodiUnitatArticle = "UN", PreuCostMig = 20, CodiTipusIva = 1 },
            new Article { CodiEmpresa = 1, CodiArticle = "TAU01", NomArticle = "Taula de roure", CodiFamilia = "MOB", CodiUnitatArticle = "UN", PreuCostMig = 110, CodiTipusIva = 1 },
            new Article { CodiEmpresa = 1, CodiArticle = "LLI01", NomArticle = "Llibre de catàleg", CodiFamilia = "PAP", CodiUnitatArticle = "UN", PreuCostMig = 4, CodiTipusIva = 2 },
            new Article { CodiEmpresa = 1, CodiArticle = "TRB01", NomArticle = "Trepant elèctric", CodiFamilia = "EINA", CodiUnitatArticle = "UN", PreuCostMig = 60, CodiTipusIva = 1, CodiTipusSerial = TipusSerialEnum.Serie },
            new SerieLot { CodiEmpresa = 1, CodiArticle = "TRB01", CodiMagatzem = 1, CodiSerieLot = "SN-0001" },
            new SerieLot { CodiEmpresa = 1, CodiArticle = "TRB01", CodiMagatzem = 1, CodiSerieLot = "SN-0002" },
            new Client
            {
                CodiEmpresa = 1, CodiClient = 1, NomFiscal = "Mobles Garrotxa SL", Frequencia = "M", CodiMoneda = "EUR",
                CodiFormaPago = "30D", Ports = PortsEnum.Pagats, CodiModalitatIva = 1, CodiTarifa = 1, CodiRepresentant = 1,
                CodiCreditor = 1, CodiAdreca = 1,
                Adreces =
                [
                    new ClientAdreca { CodiEmpresa = 1, CodiClient = 1, CodiAdreca = 1, Descripcio = "Seu central", Nom = "Mobles Garrotxa SL", Direccio = "Carrer Major, 12", CodiPostal = "17800", Poblacio = "Olot", Provincia = "Girona", CodiPais = "ES", CodiTarifa = 1, CodiRepresentant = 1, CodiCreditor = 1 },
                    new ClientAdreca { CodiEmpresa = 1, CodiClient = 1, CodiAdreca = 2, Descripcio = "Botiga Perpinyà", Nom = "Mobles Garrotxa - Perpignan", Direccio = "Rue de la République, 5", CodiPostal = "66000", Poblacio = "Perpignan", Provincia = "Pyrénées-Orientales", CodiPais = "FR", CodiTarifa = 2, CodiRepresentant = 2, CodiCreditor = 2 }
                ],
                PreusEspecials =
                [
                    new ClientPreuEspecial { CodiEmpresa = 1, CodiClient = 1, CodiArticle = "CAD01", CodiMoneda = "EUR", DataIni = new DateTime(2020, 1, 1), DataFin = new DateTime(2099, 12, 31), Preu = 45, DteUnit = 5, PorDte1 = 10, PorDte2 = 5, PorComis = 3 }
                ]
            },
            new Client
            {
                CodiEmpresa = 1, CodiClient = 2, NomFiscal = "Pacific Home Inc", Frequencia = "S", CodiMoneda = "USD",
                CodiFormaPago = "CON", Ports = PortsEnum.Deguts, CodiModalitatIva = 2, CodiTarifa = 2, CodiRepresentant = 2,
                CodiCreditor = 2, CodiAdreca = 1,
                Adreces =
                [
                    new ClientAdreca { CodiEmpresa = 1, CodiClient = 2, CodiAdreca = 1, Descripcio = "Warehouse Oakland", Nom = "Pacific Home Inc", Direccio = "200 Harbor Way", CodiPostal = "94607", Poblacio = "Oakland", Provincia = "California", CodiPais = "US", CodiTarifa = 2, CodiRepresentant = 2, CodiCreditor = 2 }
                ],
                PreusEspecials =
                [
                    new ClientPreuEspecial { CodiEmpresa = 1, CodiClient = 2, CodiArticle = "TAU01", CodiMoneda = "USD", DataIni = new DateTime(2020, 1, 1), DataFin = new DateTime(2099, 12, 31), Preu = 320, DteUnit = 0, PorDte1 = 5, PorDte2 = 0, PorComis = 2 }
                ]
            });
        // A single SaveChanges writes all rows; with a relational provider it runs in one
        // transaction, so a failing row leaves none of the seed behind.
        ctx.SaveChanges();
    }
}
