/*
 * Renders a closable side panel that lists a document's totals twice: in the document's currency
 * and in the company's. All values come from DocumentExtraInfoDto. Each amount is formatted with
 * an "N" mask built from its currency's decimal count, and AddRow writes each row inside its own
 * region. The close button raises Closed, and IsOpen decides whether the panel is rendered at all.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace MyApp.AlbaransVentaFormStd.Plugin.Components;

public class DocumentExtraInfoFlyout : DocumentExtraInfoFlyoutBase
{
    /// <summary>
    /// A side panel with the document's totals: its currency beside the company's, each with its own decimals.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Nothing is rendered while the panel is closed or has no data, so no element stays in the
        // page.
        if (!IsOpen || DocumentExtraInfoDto is null) return;
        var dto = DocumentExtraInfoDto;
        // A currency with 2 decimals gives "N2", so 1234.5 shows as 1,234.50 under an English
        // culture; 0 decimals gives "N0" and rounds to whole units.
        var maskDocument = $"N{dto.DecimalImportDocument}";
        var maskEmpresa = $"N{dto.DecimalImportEmpresa}";

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "ads-flyout document-extra-info");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "ads-popup-header");
        builder.AddContent(4, AppTrad["Extra info."]);
        builder.OpenElement(5, "button");
        builder.AddAttribute(6, "type", "button");
        builder.AddAttribute(7, "class", "btn-close");
        builder.AddAttribute(8, "title", "close");
        // The button only raises Closed; this component changes none of its own state.
        builder.AddAttribute(9, "onclick", EventCallback.Factory.Create(this, () => Closed.InvokeAsync(new FlyoutClosedEventArgs())));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(10, "table");
        builder.AddAttribute(11, "class", "table table-sm");
        builder.OpenElement(12, "thead");
        AddRow(builder, 13, string.Empty, dto.CodiMonedaDocument, dto.CodiMonedaEmpresa, "th");
        builder.CloseElement();
        builder.OpenElement(14, "tbody");
        var rows = new (string Caption, decimal Document, decimal Empresa)[]
        {
            ("Import brut", dto.ImportBrutDocument, dto.ImportBrutEmpresa),
            ("Ports", dto.PortsDocument, dto.PortsEmpresa),
            ("Dte. especial", dto.DescompteEspecialDocument, dto.DescompteEspecialEmpresa),
            ("Dte. pagament immediat", dto.DescompteProntoPagoDocument, dto.DescompteProntoPagoEmpresa),
            ("Base imposable", dto.SumaBasesDocument, dto.SumaBasesEmpresa),
            ("IVA", dto.SumaIvaDocument, dto.SumaIvaEmpresa),
            ("Recàrrec", dto.SumaRecarrecDocument, dto.SumaRecarrecEmpresa),
            ("IRPF", dto.IrpfDocument, dto.IrpfEmpresa),
            ("Total", dto.TotalDocument, dto.TotalEmpresa)
        };
        foreach (var row in rows)
        {
            // Every row reuses sequence 15 inside the loop. That is allowed because AddRow opens a
            // region, and the numbers inside a region start again at 0. The row captions go
            // through Trad, while the header text uses AppTrad.
            AddRow(builder, 15, Trad[row.Caption], row.Document.ToString(maskDocument), row.Empresa.ToString(maskEmpresa), "td");
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    private static void AddRow(RenderTreeBuilder builder, int sequence, string caption, string document, string empresa, string cell)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "tr");
        builder.OpenElement(1, cell);
        builder.AddContent(2, caption);
        builder.CloseElement();
        builder.OpenElement(3, cell);
        builder.AddAttribute(4, "class", "text-end");
        builder.AddContent(5, document);
        builder.CloseElement();
        builder.OpenElement(6, cell);
        builder.AddAttribute(7, "class", "text-end");
        builder.AddContent(8, empresa);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }
}
