/*
 * Tests that mediator queries return the sample data's defaults for a client's sales document, for
 * an address, for a currency, for an exchange rate and for the first warehouse. It also checks
 * that the client address combo box lists a client's addresses and reports the one picked. xUnit
 * builds a new instance of this class for each test, so every test gets its own fresh
 * TestDatabase. That database is disposed when the test ends.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using MyApp.Application.Features.ClientFeatures.Projections;
using MyApp.Application.Features.ClientFeatures.Queries;
using MyApp.Application.Features.MagatzemFeatures.Queries;
using MyApp.Application.Features.MonedaCanviFeatures.Queries;
using MyApp.Application.Features.MonedaFeatures.Queries;
using MyApp.CBComponents.Client;
using MyApp.Common.Enums;
using Xunit;

namespace MyApp.Tests;

public class LookupTests : IDisposable
{
    private readonly TestDatabase db = new();

    public void Dispose() => db.Dispose();

    [Fact]
    public async Task ClientDocumentVenta_GivesTheClientsDefaultsAndTheRateOnTheDate()
    {
        // The date picks the exchange rate, so the expected 0.85 below matches what
        // GetMonedaCanviQuery returns for USD on this same date.
        var dto = await db.Mediator.Send(new GetClientDocumentVentaQuery(1, 2, new DateTime(2026, 12, 14)));

        Assert.Equal(("USD", 0.85m, 2, "CON", PortsEnum.Deguts, 2), (dto.CodiMoneda, dto.CanviDivisa, dto.NumDecimalsImport, dto.CodiFormaPago, dto.Ports, dto.CodiModalitatIva));
        Assert.Equal((1, "Pacific Home Inc", "200 Harbor Way", "Oakland", "US"), (dto.CodiAdreca, dto.NomEnvio, dto.DirEnvio, dto.PoblacioEnvio, dto.PaisEnvio));
        Assert.Equal((2, 2, 2), (dto.CodiTarifa, dto.CodiRepresentant, dto.CodiCreditor));
    }

    [Fact]
    public async Task ClientAdrecaDocumentVenta_GivesTheAddressAndItsConditions()
    {
        var dto = await db.Mediator.Send(new GetClientAdrecaDocumentVentaQuery(1, 1, 2));

        Assert.Equal(("Mobles Garrotxa - Perpignan", "66000", "Perpignan", "FR"), (dto.NomEnvio, dto.CodiPostalEnvio, dto.PoblacioEnvio, dto.CodiPaisEnvio));
        Assert.Equal((2, 2, 2), (dto.CodiTarifa, dto.CodiRepresentant, dto.CodiCreditor));
    }

    [Fact]
    public async Task Moneda_GivesItsDecimals()
    {
        var moneda = await db.Mediator.Send(new GetMonedaMinimalQuery("USD"));

        Assert.Equal(("Dòlar EUA", 2, 4), (moneda.NomMoneda, moneda.DecimalImport, moneda.DecimalPreu));
    }

    [Fact]
    public async Task MonedaCanvi_IsTheLastRateUpToTheDate()
    {
        // USD gives 0.9 on the earlier date and 0.85 on the later one, and EUR gives 1.
        Assert.Equal(0.9m, (await db.Mediator.Send(new GetMonedaCanviQuery("USD", new DateTime(2025, 6, 1)))).Canvi);
        Assert.Equal(0.85m, (await db.Mediator.Send(new GetMonedaCanviQuery("USD", new DateTime(2026, 12, 14)))).Canvi);
        Assert.Equal(1m, (await db.Mediator.Send(new GetMonedaCanviQuery("EUR", new DateTime(2026, 12, 14)))).Canvi);
    }

    [Fact]
    public async Task FirstMagatzem_IsTheCompanysLowestCode()
    {
        Assert.Equal(1, (await db.Mediator.Send(new GetFirstMagatzemQuery(1))).CodiMagatzem);
    }

    [Fact]
    public void ClientAdrecaComboBox_ListsTheClientsAddresses_AndRaisesTheChosenOne()
    {
        using var bunit = new BunitContext();
        // Copying the test database's registrations lets the component resolve the same mediator
        // and in-memory SQLite database the queries use.
        foreach (var service in db.Services) bunit.Services.Add(service);
        ClientAdrecaMinimalRes? chosen = null;
        // ValueChanged writes back into this local, which stands in for a parent's two-way binding
        // of Value.
        var value = 0;

        var combo = bunit.Render<AdsClientAdrecaComboBox>(p => p
            .Add(c => c.CodiEmpresa, 1)
            .Add(c => c.CodiClient, 1)
            .Add(c => c.Value, value)
            .Add(c => c.ValueChanged, (int v) => value = v)
            .Add(c => c.SelectedItemChangedAsync, (ClientAdrecaMinimalRes a) => chosen = a));

        // The options load asynchronously, so the check is retried until it passes. The list
        // starts with one empty entry before the addresses.
        combo.WaitForAssertion(() => Assert.Equal(["", "Seu central", "Botiga Perpinyà"], combo.FindAll("option").Select(o => o.TextContent)));
        // The assertion that follows expects this change to make both callbacks report code 2.
        combo.Find("select").Change("1");

        Assert.Equal((2, 2), (value, chosen!.CodiAdreca));
        // Only CodiClient is passed again. The options must reload for the new client and list
        // just its one address.
        combo.Render(p => p.Add(c => c.CodiClient, 2));
        combo.WaitForAssertion(() => Assert.Equal(["", "Warehouse Oakland"], combo.FindAll("option").Select(o => o.TextContent)));
    }
}
