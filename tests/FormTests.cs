/*
 * Renders the delivery note form with bUnit the way the host opens it, through
 * IAlbaraVentaFormFragmentPlugin. The tests drive it by changing fields, submitting and clicking,
 * then check the markup, the toasts and the stored note read back through the mediator. Each test
 * copies its TestDatabase's services into bUnit's container, so the form and the assertions share
 * one database. Helpers find a field by its label and a button by its text or title, and save the
 * line popup with Ctrl+S. Select values are positions in their list, so "0" is the first client or
 * article.
 */
using AngleSharp.Dom;
using Bunit;
using Bunit.Rendering;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using MyApp.AlbaransVentaFormStd.Plugin.Queries.AlbaransVenta;
using MyApp.AlbaransVentaSharedStd.Projections;
using MyApp.AlbaraVentaStdFragmentPlugin.Abstractions;
using MyApp.Common.Enums;
using MyApp.Common.Services;
using MyApp.Example;
using Xunit;

namespace MyApp.Tests;

/// <summary>
/// The form as the host opens it through the fragment plugin, with the example's services.
/// </summary>
public class FormTests : IDisposable
{
    private readonly TestDatabase db = new();
    private readonly BunitContext bunit = new();
    private bool closed;

    public FormTests()
    {
        // The form's plugin and mediator resolve from these registrations, so they work on the
        // same database the assertions read.
        foreach (var service in db.Services) bunit.Services.Add(service);
    }

    public void Dispose()
    {
        // The renderer is disposed first, before the database its services came from.
        bunit.Dispose();
        db.Dispose();
    }

    /// <summary>
    /// Each toast the form shows is recorded here with its message and level.
    /// </summary>
    private List<(string Message, AdsToastLevel Level)> Toasts => bunit.Services.GetRequiredService<ToastService>().Toasts;

    /// <summary>
    /// Builds the fragment for the given key and action, with a series A 2026 filter and a close
    /// callback that sets closed. It blocks on the task with .Result, then renders the fragment.
    /// </summary>
    private IRenderedComponent<ContainerFragment> Open(FormAction action, int keyDoc = 0)
    {
        var plugin = bunit.Services.GetRequiredService<IAlbaraVentaFormFragmentPlugin>();
        var fragment = plugin.GetFragmentContentAsync(new AlbaraVentaPkeysDto(keyDoc), true, action,
            new AlbaraVentaTabularFilterDto { CodiExercici = 2026, CodiSerie = "A" }, () => { closed = true; return Task.CompletedTask; }).Result;
        return bunit.Render(fragment);
    }

    /// <summary>
    /// Takes the last layout item whose label text equals the caption, so when the header and the
    /// line popup share a caption, the later one in the markup wins. It returns that item's input,
    /// select or textarea.
    /// </summary>
    private static IElement Field(IRenderedComponent<ContainerFragment> form, string caption) =>
        form.FindAll(".ads-fl-item").Last(i => i.QuerySelector("label")?.TextContent == caption).QuerySelector("input, select, textarea")!;

    /// <summary>
    /// Matches on trimmed text or on the title attribute, so icon buttons such as Facturar or
    /// Imprimir are found by their tooltip. The first match is clicked.
    /// </summary>
    private static void Click(IRenderedComponent<ContainerFragment> form, string text) =>
        form.FindAll("button, a").First(b => b.TextContent.Trim() == text || b.GetAttribute("title") == text).Click();

    /// <summary>
    /// The line popup's form sits inside the header's, which an HTML parser drops: Ctrl+S saves it.
    /// </summary>
    private static void SaveLine(IRenderedComponent<ContainerFragment> form) =>
        form.Find(".albara-venta-article-popup-form").KeyDown(new Microsoft.AspNetCore.Components.Web.KeyboardEventArgs { CtrlKey = true, Key = "s" });

    private async Task<MyApp.AlbaransVentaFormStd.Plugin.Projections.AlbaraVentaModel> StoredAsync(int keyDoc) =>
        (await db.Mediator.Send(new GetAlbaraVentaEditQuery(keyDoc))).Data;

    [Fact]
    public async Task New_FillAndSave_GetsANumberAndSwitchesToEdit()
    {
        var form = Open(FormAction.New);

        Field(form, "Client").Change("0");
        Field(form, "Referència").Change("Comanda 1");
        form.Find("form").Submit();

        // After the first save, the form shows the assigned number 1 padded to seven digits. The
        // stored note holds a payment method and a warehouse the test never set, and it is in the
        // open state.
        form.WaitForAssertion(() => Assert.Equal("0000001", Field(form, "Nº albarà").GetAttribute("value")));
        Assert.Equal(AdsToastLevel.Success, Toasts.Single().Level);
        var stored = await StoredAsync(1);
        Assert.Equal((1, "Comanda 1", "30D", 1, EstatsDocumentEnum.Oberts), (stored.CodiClient, stored.Referencia, stored.CodiFormaPago, stored.CodiMagatzem, stored.Estat));
        // The Facturar button is present after the save because the form is now editing.
        Assert.NotNull(form.Find("button[title=Facturar]"));

        // A second submit updates note 1 rather than adding another note.
        Field(form, "Referència").Change("Comanda 2");
        form.Find("form").Submit();
        form.WaitForAssertion(() => Assert.Equal("Comanda 2", StoredAsync(1).Result.Referencia));
    }

    [Fact]
    public async Task Edit_ChangeAFieldAndSave_StoresIt()
    {
        var keyDoc = await db.AddNoteAsync();
        var plugin = bunit.Services.GetRequiredService<IAlbaraVentaFormFragmentPlugin>();
        var form = bunit.Render(plugin.GetFragmentWithParamsContentAsync((new AlbaraVentaPkeysDto(keyDoc), true, FormAction.Edit,
            new AlbaraVentaTabularFilterDto(), () => Task.CompletedTask)));

        // Each of the two submits stores its change and shows its own toast.
        Field(form, "Referència").Change("Canviada");
        form.Find("form").Submit();
        Field(form, "Freqüència").Change("S");
        form.Find("form").Submit();

        form.WaitForAssertion(() => Assert.Equal(2, Toasts.Count));
        Assert.Equal(("Canviada", "S"), ((await StoredAsync(keyDoc)).Referencia, (await StoredAsync(keyDoc)).Frequencia));
    }

    [Fact]
    public async Task Clone_SavesANewNoteOfTheSameClient()
    {
        var keyDoc = await db.AddNoteAsync(TestDatabase.NewNote(codiClient: 2, codiMoneda: "USD", canvi: 0.85m));
        var form = Open(FormAction.Clone, keyDoc);

        // A clone starts unnumbered as 0000000. On save it gets number 2 and is stored under the
        // next key.
        Assert.Equal("0000000", Field(form, "Nº albarà").GetAttribute("value"));
        Field(form, "Referència").Change("Clon");
        form.Find("form").Submit();

        form.WaitForAssertion(() => Assert.Equal("0000002", Field(form, "Nº albarà").GetAttribute("value")));
        var clone = await StoredAsync(keyDoc + 1);
        // The clone keeps the source's client, currency and rate, together with the new reference.
        Assert.Equal((2, "USD", 0.85m, "Clon"), (clone.CodiClient, clone.CodiMoneda, clone.CanviDivisa, clone.Referencia));
    }

    [Fact]
    public void ChoosingClientCurrencyAndAddress_FillsTheHeader()
    {
        var form = Open(FormAction.New);

        // Picking the second client brings in its currency rate, shown with eight decimals, and
        // its frequency.
        Field(form, "Client").Change("1");
        form.WaitForAssertion(() => Assert.Equal("0.85000000", Field(form, "Canvi").GetAttribute("value")));
        Assert.Equal("S", Field(form, "Freqüència").GetAttribute("value"));

        // Picking the first currency resets the rate to 1.
        Field(form, "Moneda").Change("0");
        form.WaitForAssertion(() => Assert.Equal("1.00000000", Field(form, "Canvi").GetAttribute("value")));

        Field(form, "Client").Change("0");
        // The address fields sit on the Dades adicionals tab, which must be opened before Field
        // can find them. Choosing the second address fills the town, the address line and the
        // representative.
        Click(form, "Dades adicionals");
        Field(form, "Nº adreça").Change("1");
        form.WaitForAssertion(() => Assert.Equal("Perpignan", Field(form, "Població").GetAttribute("value")));
        // address 2 comes with representative 2, the second of the list
        Assert.Equal(("Rue de la République, 5", "1"), (Field(form, "Adreça envio").GetAttribute("value"), Field(form, "Representant").GetAttribute("value")));
    }

    [Fact]
    public async Task Lines_AddEditAndDeleteAfterConfirming_WithTheGridsTotal()
    {
        var keyDoc = await db.AddNoteAsync();
        var form = Open(FormAction.Edit, keyDoc);

        // The toolbar button named tt-new-model opens the line popup.
        form.Find("[name=tt-new-model]").Click();
        Field(form, "Article").Change("0");   // CAD01, with the client's special price
        form.WaitForAssertion(() => Assert.Equal("45.000", Field(form, "Preu").GetAttribute("value")));
        Assert.Equal(("Cadira de fusta", "UN", "5.000"), (Field(form, "Descripció").GetAttribute("value"), Field(form, "Unitat").GetAttribute("value"), Field(form, "Dte. unitat").GetAttribute("value")));
        Field(form, "Quantitat").Change("2");
        SaveLine(form);

        // 2 × (45 − 5) × 0.90 × 0.95 = 68.40, shown both in the row and as the grid's footer
        // total.
        form.WaitForAssertion(() => Assert.Contains("68.40", form.Find("tbody tr").TextContent));
        Assert.Equal("Total: 68.40", form.Find("tfoot").TextContent.Trim());

        // Editing loads the line back with quantity 2. Raising it to 3 gives 3 × 40 × 0.855 =
        // 102.60.
        form.Find("[name=tt-edit-model]").Click();
        form.WaitForAssertion(() => Assert.Equal("2.00", Field(form, "Quantitat").GetAttribute("value")));
        Field(form, "Quantitat").Change("3");
        SaveLine(form);
        form.WaitForAssertion(() => Assert.Equal("Total: 102.60", form.Find("tfoot").TextContent.Trim()));

        // Delete asks for confirmation first. After Si, the grid is empty and the stored gross is
        // back to 0.
        form.Find("[name=tt-delete-model]").Click();
        Assert.Contains("Vol eliminar aquest registre?", form.Markup);
        Click(form, "Si");
        form.WaitForAssertion(() => Assert.Empty(form.FindAll("tbody tr")));
        Assert.Equal(0m, (await StoredAsync(keyDoc)).ImportBrutAmbDivisa);
    }

    [Fact]
    public async Task ExtraInfo_ShowsTheTotalsInBothCurrencies()
    {
        var keyDoc = await db.AddNoteAsync(TestDatabase.NewNote(codiClient: 2, codiMoneda: "USD", canvi: 0.85m));
        // The line goes in directly through the mediator: 2 × 320 with 5% off is a 608 gross.
        await db.Mediator.Send(new MyApp.AlbaransVentaFormStd.Plugin.Commands.Add.AlbaraVentaArticleAddCmd
        {
            KeyDoc = keyDoc, CodiArticle = "TAU01", Descripcio = "Taula", Quantitat2 = 2, PreuDivisa = 320, PercentDescompte1 = 5, CodiTipusIva = 1
        });
        var form = Open(FormAction.Edit, keyDoc);

        // Each table row's cells are joined with |. The first row is a header with an empty label
        // cell, and the amounts follow in USD and EUR with two decimals, so 767.296 shows as
        // 767.30 and 652.2016 as 652.20.
        form.Find("#extra-info").Click();

        var rows = form.FindAll(".document-extra-info tr").Select(r => string.Join("|", r.Children.Select(c => c.TextContent))).ToList();
        Assert.Equal("|USD|EUR", rows[0]);
        Assert.Contains("Import brut|608.00|516.80", rows);
        Assert.Contains("Total|767.30|652.20", rows);
    }

    [Fact]
    public async Task Print_AsksTheDeliveryNoteReportForThisNote()
    {
        var keyDoc = await db.AddNoteAsync();
        var form = Open(FormAction.Edit, keyDoc);

        // Printing asks for confirmation, then shows the delivery note report, whose line starts
        // with the series and the padded number.
        form.Find("button[title=Imprimir]").Click();
        Click(form, "Si");

        form.WaitForAssertion(() => Assert.Equal("Albarà de venta", form.Find(".ads-report-title").TextContent));
        Assert.StartsWith("A-0000001", form.Find(".ads-report-line").TextContent);
    }

    [Fact]
    public async Task Facturar_MakesTheNoteInvoicedAndReadOnly()
    {
        var keyDoc = await db.AddNoteAsync();
        var form = Open(FormAction.Edit, keyDoc);

        // With Mostrar factura ticked, confirming stores the note as invoiced and shows the
        // invoice report. The header turns read-only and the new-line button disappears.
        form.Find("button[title=Facturar]").Click();
        Field(form, "Mostrar factura").Change(true);
        Click(form, "Si");

        form.WaitForAssertion(() => Assert.Equal(EstatsDocumentEnum.Facturat, StoredAsync(keyDoc).Result.Estat));
        form.WaitForAssertion(() => Assert.True(Field(form, "Referència").HasAttribute("readonly")));
        Assert.Equal(AdsToastLevel.Success, Toasts.Last().Level);
        Assert.Equal("Factura de venta", form.Find(".ads-report-title").TextContent);
        Assert.Empty(form.FindAll("[name=tt-new-model]"));
    }

    [Fact]
    public async Task ClosingWithUnsavedChanges_AsksFirst()
    {
        var keyDoc = await db.AddNoteAsync();
        var form = Open(FormAction.Edit, keyDoc);

        // Changing a field makes the form dirty, so closing shows the unsaved-changes question,
        // and the host's close callback does not run until Si.
        Field(form, "Referència").Change("Sense desar");
        form.Find(".albara-venta-popup-form .btn-close").Click();

        Assert.Contains("Hi han canvis sense guardar", form.Markup);
        Assert.False(closed);
        Click(form, "Si");
        Assert.True(closed);
    }

    [Fact]
    public void SavingWithoutClient_ShowsTheInvalidRecordToast()
    {
        // Without a client the record fails validation, and the submit shows exactly one toast:
        // the invalid-record error.
        var form = Open(FormAction.New);

        Field(form, "Referència").Change("Sense client");
        form.Find("form").Submit();

        Assert.Equal(("Registre invàlid, revisa els camps!", AdsToastLevel.Error), Toasts.Single());
    }
}
