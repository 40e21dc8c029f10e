/*
 * Drives the sales delivery note commands and queries through the mediator against a TestDatabase,
 * then reads the stored state back through the same queries. xUnit makes a new instance for each
 * test, and each instance owns its database and disposes it, so every test starts from its own
 * data. Results are checked through Succeeded, Messages and Data. The failing cases assert that
 * the first message is a DbResultsMap text and that the result code is 0. AddLineAsync adds a line
 * the way the form would, from the article lookup's values.
 */
using MyApp.AlbaransVentaFormStd.Plugin.Commands.Add;
using MyApp.AlbaransVentaFormStd.Plugin.Commands.Delete;
using MyApp.AlbaransVentaFormStd.Plugin.Commands.Edit;
using MyApp.AlbaransVentaFormStd.Plugin.Commands.Facturar;
using MyApp.AlbaransVentaFormStd.Plugin.Queries;
using MyApp.AlbaransVentaFormStd.Plugin.Queries.AlbaransVenta;
using MyApp.AlbaransVentaFormStd.Plugin.Queries.AlbaraVentaArticles;
using MyApp.Application.Infrastructure.DbMessages;
using MyApp.Common.Enums;
using Microsoft.Extensions.Logging;
using Xunit;

namespace MyApp.Tests;

public class CommandsAndQueriesTests : IDisposable
{
    private readonly TestDatabase db = new();

    public void Dispose() => db.Dispose();

    /// <summary>
    /// Fetches the article's values for this note and copies the price, unit discount, both
    /// percentage discounts, commission and VAT type into the add command, with both quantities
    /// equal. Asserting success here stops a test at a failed add rather than at a later check. It
    /// returns the new line's keys.
    /// </summary>
    private async Task<AlbaraVentaArticleAddCmdResponse> AddLineAsync(int keyDoc, string codiArticle, decimal quantitat)
    {
        var article = (await db.Mediator.Send(new GetArticleForAlbaraVentaQuery(1, keyDoc, codiArticle))).Data;
        var result = await db.Mediator.Send(new AlbaraVentaArticleAddCmd
        {
            KeyDoc = keyDoc, CodiArticle = codiArticle, Descripcio = article.Descripcio, TipusSerial = article.TipusSerial,
            Quantitat1 = quantitat, Quantitat2 = quantitat, PreuDivisa = article.PreuDivisa, DescompteUnitat = article.DescompteUnitat,
            PercentDescompte1 = article.PercentDescompte1, PercentDescompte2 = article.PercentDescompte2,
            PercentComissio = article.PercentComissio, CodiTipusIva = article.CodiTipusIva
        });
        Assert.True(result.Succeeded);
        return result.Data;
    }

    [Fact]
    public async Task AddNote_GetsKeyAndNextNumberOfItsSeries()
    {
        // Notes are numbered per series: two notes in the default series get numbers 1 and 2, and
        // the first note in series B starts again at 1.
        var first = await db.Mediator.Send(TestDatabase.NewNote());
        var second = await db.Mediator.Send(TestDatabase.NewNote());
        var otherSeries = await db.Mediator.Send(TestDatabase.NewNote(serie: "B"));

        Assert.True(first.Succeeded);
        Assert.Equal(EstatsDocumentEnum.Oberts, first.Data.Estat);
        // A successful add starts the note in the open state, and its first message is the mapped
        // success text.
        Assert.Equal(DbResultsMap.Success, first.Messages[0]);
        var model = (await db.Mediator.Send(new GetAlbaraVentaEditQuery(second.Data.AlbaraVentaPkeysDto!.KeyDoc))).Data;
        Assert.Equal(2, model.CodiAlbara);
        Assert.Equal(1, (await db.Mediator.Send(new GetAlbaraVentaEditQuery(otherSeries.Data.AlbaraVentaPkeysDto!.KeyDoc))).Data.CodiAlbara);
    }

    [Fact]
    public async Task EditNote_StoresTheNewHeader()
    {
        // AddNoteAsync stores a default note and returns its KeyDoc.
        var keyDoc = await db.AddNoteAsync();

        // The command carries the whole header, and the assertion reads back a sample of it:
        // reference, payment method, package count, creditor and shipping country.
        var result = await db.Mediator.Send(new AlbaraVentaEditCmd
        {
            KeyDoc = keyDoc, CodiClient = 1, Referencia = "Comanda 77", Data = new DateTime(2026, 12, 3), CodiFormaPago = "CON",
            Frequencia = "S", Bultos = 4, CodiMagatzem = 1, CodiRepresentant = 2, CodiCreditor = 2, CodiTarifa = 2,
            CodiMoneda = "EUR", CanviDivisa = 1, CodiAdreca = 2, PaisEnvio = "FR", CodiModalitatIva = 1
        });

        Assert.True(result.Succeeded);
        var model = (await db.Mediator.Send(new GetAlbaraVentaEditQuery(keyDoc))).Data;
        Assert.Equal(("Comanda 77", "CON", 4, 2, "FR"), (model.Referencia, model.CodiFormaPago, model.Bultos, model.CodiCreditor, model.PaisEnvio));
    }

    [Fact]
    public async Task AddLine_TakesTheClientsSpecialPriceInTheNotesCurrency()
    {
        var keyDoc = await db.AddNoteAsync();

        // For this note's client, CAD01 has a special price with its discounts. TAU01 has none, so
        // its price comes back as 0 rather than as a failure.
        var article = (await db.Mediator.Send(new GetArticleForAlbaraVentaQuery(1, keyDoc, "CAD01"))).Data;
        var withoutPrice = (await db.Mediator.Send(new GetArticleForAlbaraVentaQuery(1, keyDoc, "TAU01"))).Data;
        var keys = await AddLineAsync(keyDoc, "CAD01", 2);
        await AddLineAsync(keyDoc, "LLI01", 1);

        Assert.Equal((45m, 5m, 10m, 5m, 3m, 1), (article.PreuDivisa, article.DescompteUnitat, article.PercentDescompte1, article.PercentDescompte2, article.PercentComissio, article.CodiTipusIva));
        Assert.Equal(0m, withoutPrice.PreuDivisa);
        Assert.Equal((keyDoc, 1), (keys.AlbaraVentaArticlePkeysDto!.KeyDoc, keys.AlbaraVentaArticlePkeysDto.Linia));
        // A line key is passed as an array of KeyDoc then Linia. The edit model takes the
        // description, unit and average cost from the article, and loads just the chosen article
        // and its VAT type as lookups.
        var line = (await db.Mediator.Send(new GetAlbaraVentaArticleEditQuery([keyDoc, 1]))).Data;
        Assert.Equal(("Cadira de fusta", "UN", 20m), (line.Descripcio, line.TipoUnitat, line.PreuCostMig));
        Assert.Equal("Cadira de fusta", Assert.Single(line.Articles!).NomArticle);
        Assert.Equal("General 21%", Assert.Single(line.TipusIves!).NomIva);
        var rows = (await db.Mediator.Send(new GetAlbaraVentaArticlesTabularQuery(keyDoc))).Data.ToList();
        Assert.Equal([1, 2], rows.Select(r => r.Linia));
    }

    [Fact]
    public async Task EditLine_ReplacesItsValues()
    {
        var keyDoc = await db.AddNoteAsync();
        await AddLineAsync(keyDoc, "CAD01", 2);

        var result = await db.Mediator.Send(new AlbaraVentaArticleEditCmd
        {
            KeyDoc = keyDoc, Linia = 1, CodiArticle = "TAU01", Descripcio = "Taula gran", Quantitat1 = 3, Quantitat2 = 3,
            PreuDivisa = 100, CodiTipusIva = 2, NumSerieLot = "", Observacio = "urgent"
        });

        Assert.True(result.Succeeded);
        var line = (await db.Mediator.Send(new GetAlbaraVentaArticleEditQuery([keyDoc, 1]))).Data;
        var imports = (await db.Mediator.Send(new GetAlbaraVentaImportsQuery(keyDoc))).Data;
        Assert.Equal(("TAU01", "Taula gran", 3m, 300m), (line.CodiArticle, line.Descripcio, line.Quantitat2, imports.ImportBrutDocument));
        // A line key that does not exist succeeds with null data. This differs from an unknown
        // note in the edit query, which ends in DbError.
        var missing = await db.Mediator.Send(new GetAlbaraVentaArticleEditQuery([keyDoc, 9]));
        Assert.True(missing.Succeeded);
        Assert.Null(missing.Data);
    }

    [Fact]
    public async Task DeleteLine_RemovesItAndItsAmount()
    {
        var keyDoc = await db.AddNoteAsync();
        await AddLineAsync(keyDoc, "CAD01", 2);
        await AddLineAsync(keyDoc, "LLI01", 1);

        var result = await db.Mediator.Send(new AlbaraVentaArticleDeleteCmd(keyDoc, 1));

        Assert.True(result.Succeeded);
        var rows = (await db.Mediator.Send(new GetAlbaraVentaArticlesTabularQuery(keyDoc))).Data.ToList();
        Assert.Equal(2, Assert.Single(rows).Linia);
        Assert.Equal(0m, (await db.Mediator.Send(new GetAlbaraVentaImportsQuery(keyDoc))).Data.ImportBrutDocument);
    }

    [Fact]
    public async Task TabularQuery_MasksAmountsWithTheCurrencysDecimals()
    {
        var keyDoc = await db.AddNoteAsync();
        // A quantity of 1000 is large enough to make the thousands separator appear in the masked
        // import.
        await AddLineAsync(keyDoc, "CAD01", 1000);

        var row = Assert.Single((await db.Mediator.Send(new GetAlbaraVentaArticlesTabularQuery(keyDoc))).Data.ToList());

        // 1000 × (45 − 5) × 0.90 × 0.95; EUR has 3 price and 2 import decimals
        Assert.Equal(("45.000", 34200m, "34,200.00"), (row.PreuDivisaAmbMask, row.ImportLiniaDivisa, row.ImportLiniaDivisaAmbMask));
    }

    [Fact]
    public async Task EditQuery_LoadsTheNoteWithItsLookups()
    {
        var keyDoc = await db.AddNoteAsync();

        var model = (await db.Mediator.Send(new GetAlbaraVentaEditQuery(keyDoc))).Data;

        Assert.Equal(keyDoc, model.KeyDoc);
        Assert.Equal("Mobles Garrotxa SL", Assert.Single(model.Clients).NomFiscal);
        Assert.Equal([1, 2], model.AdrecesEnvio.Select(a => a.CodiAdreca));
        Assert.Equal(2, Assert.Single(model.Monedes).DecimalImport);
        Assert.Equal("Magatzem central", Assert.Single(model.Magatzems).NomMagatzem);
        Assert.Equal("Transports Ràpids SL", Assert.Single(model.Creditors).NomFiscal);
        Assert.Equal("Espanya", Assert.Single(model.Paisos).NomPais);
        Assert.Equal("Tarifa general", Assert.Single(model.Tarifes).NomTarifa);
        Assert.Equal("Rebut a 30 dies", Assert.Single(model.FormesPago).NomFormaPago);
        Assert.Equal("Marta Puig", Assert.Single(model.Representants).NomFiscal);
        Assert.Equal("Règim general", Assert.Single(model.ModalitatIves).Descripcio);
    }

    [Fact]
    public async Task ImportsQuery_GivesTheTotalsInBothCurrencies()
    {
        // Client 2, in US dollars at rate 0.85, so each document amount also appears in the
        // company currency, EUR, multiplied by 0.85.
        var keyDoc = await db.AddNoteAsync(TestDatabase.NewNote(codiClient: 2, codiMoneda: "USD", canvi: 0.85m));
        await AddLineAsync(keyDoc, "TAU01", 2);   // 2 × 320 × 0.95 = 608, IVA 21 %, recàrrec 5.2 %
        await AddLineAsync(keyDoc, "LLI01", 10);  // no special price: 0

        var imports = (await db.Mediator.Send(new GetAlbaraVentaImportsQuery(keyDoc))).Data;

        Assert.Equal(("USD", "EUR", 2, 2), (imports.CodiMonedaDocument, imports.CodiMonedaEmpresa, imports.DecimalImportDocument, imports.DecimalImportEmpresa));
        // From the 608 gross, VAT is 608 × 0.21 = 127.68 and the surcharge is 608 × 0.052 =
        // 31.616. The bases equal the gross because LLI01 adds 0.
        Assert.Equal((608m, 608m, 127.68m, 31.616m), (imports.ImportBrutDocument, imports.SumaBasesDocument, imports.SumaIvaDocument, imports.SumaRecarrecDocument));
        // Total = 608 + 127.68 + 31.616 = 767.296, left unrounded.
        Assert.Equal(767.296m, imports.TotalDocument);
        // In the company currency, 608 × 0.85 = 516.8 and 767.296 × 0.85 = 652.2016.
        Assert.Equal((516.8m, 652.2016m), (imports.ImportBrutEmpresa, imports.TotalEmpresa));
    }

    [Fact]
    public async Task Facturar_MarksTheOpenNoteInvoicedOnce()
    {
        var keyDoc = await db.AddNoteAsync();
        // The client range and the date limits cover the default note, and KeyDoc names it. The
        // same command object is sent twice.
        var cmd = new FacturarAlbaraVentaCmd
        {
            CodiEmpresa = 1, CodiCanal = 1, CodiExercici = 2026, CodiSerie = "A", Frequencia = "M", CodiClientInicial = 1,
            CodiClientFinal = 1, FacturarFins = DateTime.Now, DataFactura = new DateTime(2026, 12, 14), KeyDoc = keyDoc
        };

        var result = await db.Mediator.Send(cmd);
        // The second run finds the note already invoiced and fails with ResultCode 0 and the
        // NoChanges message.
        var again = await db.Mediator.Send(cmd);

        Assert.True(result.Succeeded);
        Assert.Equal(EstatsDocumentEnum.Facturat, (await db.Mediator.Send(new GetAlbaraVentaEditQuery(keyDoc))).Data.Estat);
        Assert.False(again.Succeeded);
        Assert.Equal((0, DbResultsMap.NoChanges), (again.Data.ResultCode, again.Data.ResultMessage));
    }

    [Fact]
    public async Task UnknownNote_FailsWithTheMappedMessageAndSavesNothing()
    {
        // KeyDoc 99 names no note, so add, edit and delete each fail with the NoChanges message
        // and code 0. The delete result's Data is the code itself.
        var add = await db.Mediator.Send(new AlbaraVentaArticleAddCmd { KeyDoc = 99, CodiArticle = "CAD01", CodiTipusIva = 1 });
        var edit = await db.Mediator.Send(new AlbaraVentaEditCmd { KeyDoc = 99, CodiClient = 1 });
        var delete = await db.Mediator.Send(new AlbaraVentaArticleDeleteCmd(99, 1));

        Assert.Equal((false, DbResultsMap.NoChanges, 0), (add.Succeeded, add.Messages[0], add.Data.ResultCode));
        Assert.Equal((false, DbResultsMap.NoChanges, 0), (edit.Succeeded, edit.Messages[0], edit.Data.ResultCode));
        Assert.Equal((false, DbResultsMap.NoChanges, 0), (delete.Succeeded, delete.Messages[0], delete.Data));
        // No line was written for note 99.
        Assert.Empty((await db.Mediator.Send(new GetAlbaraVentaArticlesTabularQuery(99))).Data.ToList());
    }

    [Fact]
    public async Task ExceptionInAHandler_IsLoggedAndBecomesAFailedResult()
    {
        // The edit query for a missing note throws a NullReferenceException inside the handler.
        // The exception is logged at Error level into db.Logs and comes back as a failed result
        // with the DbError message instead of reaching the caller.
        var result = await db.Mediator.Send(new GetAlbaraVentaEditQuery(99));

        Assert.False(result.Succeeded);
        Assert.Equal(DbResultsMap.DbError, result.Messages[0]);
        Assert.Contains(db.Logs.Entries, e => e.Level == LogLevel.Error && e.Exception is NullReferenceException);
    }
}
