/*
 * Builds by hand the Blazor render tree for a popup form that edits a sales delivery note, plus
 * its dialogs: an unsaved-changes prompt, a print-choice prompt, an invoice confirmation, a report
 * viewer and an extra-info flyout. Every value, visibility flag and event handler is read from or
 * routed to FormController, so this class holds almost no state of its own. BuildRenderTree nests
 * fragments through the edit form, the layout, the tabs and the buttons. AddLayoutItem and
 * AddBinding repeat the same markup for each field, and the two print prompts share one radio
 * group, so they also share one selected print option.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Blazored.FluentValidation;
using DevExpress.Blazor;
using DevExpress.XtraReports.UI;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MyApp.Application.Features.ClientFeatures.Projections;
using MyApp.Application.Features.MonedaFeatures.Projections;
using MyApp.BlazorComponents;
using MyApp.BlazorComponents.DialogsWindows;
using MyApp.BlazorComponents.Reports;
using MyApp.BlazorComponents.UtilityControls;
using MyApp.Common.Enums;

namespace MyApp.AlbaransVentaFormStd.Plugin.Components;

#pragma warning disable IDE0060, S1172, S110, S1481, S1186

/// <summary>
/// Holds no fields. Each render rebuilds the tree from FormController, so a change made by a
/// controller callback shows up on the next render.
/// </summary>
public class AlbaraVentaForm : AlbaraVentaFormBase
{
    /// <summary>
    /// Emits six sibling components at sequence blocks 0, 10, 20, 30, 40 and 50. The gaps leave
    /// room for each component's parameters while keeping every sequence number fixed per call
    /// site, which Blazor's diff needs.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Popup principal
        builder.OpenComponent<AdsFormPopup>(0);
        // Visibility is passed one way as a plain value, so a popup opens or closes only when the
        // controller's state changes and the form re-renders.
        builder.AddComponentParameter(1, "Visible", FormController.GetPopupVisible());
        builder.AddComponentParameter(2, "HeaderText", FormController.ShowTrad("Manteniment d'albarà de venta"));
        builder.AddComponentParameter(3, "CssClass", "albara-venta-popup-form");
        builder.AddComponentParameter(4, "OnClosing", EventCallback.Factory.Create<PopupClosingEventArgs>(this, FormController.PopupClosingAsync));
        builder.AddComponentParameter(5, "OnSaving", EventCallback.Factory.Create<bool>(this, FormController.HandleValidSubmitAsync));
        // A method group converts to RenderFragment here, so the whole form is built lazily inside
        // the popup's content.
        builder.AddComponentParameter(6, "ChildContent", (RenderFragment)BuildEditForm);
        builder.CloseComponent();

        // Popup per confirmar sortida amb cambios sense guardar
        builder.OpenComponent<AdsMessagePopup>(10);
        builder.AddComponentParameter(11, "Visible", FormController.GetMessagePopupVisible());
        builder.AddComponentParameter(12, "HeaderText", FormController.ShowTrad("Tancar"));
        builder.AddComponentParameter(13, "BodyText", FormController.ShowTrad("Hi han canvis sense guardar, està segur que vol sortir?"));
        builder.AddComponentParameter(14, "PrimaryText", FormController.ShowTrad("Si"));
        builder.AddComponentParameter(15, "SecondaryText", FormController.ShowTrad("No"));
        builder.AddComponentParameter(16, "OnClickPrimary", EventCallback.Factory.Create<bool>(this, FormController.OnAcceptMessagePopupClickAsync));
        builder.AddComponentParameter(17, "OnClickSecondary", EventCallback.Factory.Create<bool>(this, FormController.OnRejectMessagePopupClickAsync));
        builder.CloseComponent();

        // Popup per triar la impresió de l'albarà
        builder.OpenComponent<AdsMessagePopup>(20);
        // Unlike the other popups, this flag comes from a member of this class's base, not from
        // FormController.
        builder.AddComponentParameter(21, "Visible", GetMostrarReportAlbaraPopup());
        builder.AddComponentParameter(22, "Width", "250px");
        builder.AddComponentParameter(23, "HeaderText", FormController.ShowTrad("Info."));
        builder.AddComponentParameter(24, "PrimaryText", FormController.ShowTrad("Si"));
        builder.AddComponentParameter(25, "SecondaryText", FormController.ShowTrad("No"));
        builder.AddComponentParameter(26, "OnClickPrimary", EventCallback.Factory.Create<bool>(this, FormController.OnAcceptMostrarReportAlbaraClickAsync));
        builder.AddComponentParameter(27, "OnClickSecondary", EventCallback.Factory.Create<bool>(this, FormController.OnRejectMostrarReportAlbaraClick));
        // The body is the shared print-option radio group, so a choice made here sets
        // FormController.OpcioImpresioSel.
        builder.AddComponentParameter(28, "ChildContent", (RenderFragment)BuildMostrarReportAlbaraContent);
        builder.CloseComponent();

        // Popup confimar facturar
        builder.OpenComponent<AdsMessagePopup>(30);
        builder.AddComponentParameter(31, "Visible", FormController.GetFacturarAlbaraPopup());
        builder.AddComponentParameter(32, "Width", "250px");
        builder.AddComponentParameter(33, "HeaderText", FormController.ShowTrad("Facturar"));
        builder.AddComponentParameter(34, "PrimaryText", FormController.ShowTrad("Si"));
        builder.AddComponentParameter(35, "SecondaryText", FormController.ShowTrad("No"));
        builder.AddComponentParameter(36, "OnClickPrimary", EventCallback.Factory.Create<bool>(this, FormController.OnAcceptFacturarMessagePopupClickAsync));
        builder.AddComponentParameter(37, "OnClickSecondary", EventCallback.Factory.Create<bool>(this, FormController.OnRejectFacturarMessagePopupClick));
        // The body holds the invoice date, the show-invoice checkbox and, when that is checked,
        // the same print-option radio group.
        builder.AddComponentParameter(38, "ChildContent", (RenderFragment)BuildFacturarContent);
        builder.CloseComponent();

        // Popup imprimir avis de l'albarà/factura
        builder.OpenComponent<AdsReportPopup>(40);
        builder.AddComponentParameter(41, "Visible", FormController.MostrarReportVisible);
        // OnClosed takes a plain Func<Task> rather than an EventCallback. The delegate is created
        // against FormController.
        builder.AddComponentParameter(42, "OnClosed", new Func<Task>(FormController.OnClosedAsync));
        builder.AddComponentParameter(43, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<DocumentReportViewer>(0);
            // The viewer pulls the report on demand through GetReportAsync from the base class,
            // and it renders with the print option chosen in either prompt above.
            content.AddComponentParameter(1, "OnGetReportAsync", new Func<Task<XtraReport>>(GetReportAsync));
            content.AddComponentParameter(2, "OpcioImpresio", FormController.OpcioImpresioSel);
            content.CloseComponent();
        }));
        builder.CloseComponent();

        // Flayout extra info docs.
        builder.OpenComponent<DocumentExtraInfoFlyout>(50);
        builder.AddComponentParameter(51, "IsOpen", FormController.MostrarFlyout);
        // The flyout shows FormController.ImportsDto and opens whenever
        // FormController.MostrarFlyout is true. Its Closed callback lets the controller reset that
        // state.
        builder.AddComponentParameter(52, "DocumentExtraInfoDto", FormController.ImportsDto);
        builder.AddComponentParameter(53, "Closed", EventCallback.Factory.Create<FlyoutClosedEventArgs>(this, FormController.FlyoutExtraInfoClosed));
        builder.CloseComponent();
    }

    // Formulari
    private void BuildEditForm(RenderTreeBuilder builder)
    {
        // EditForm supplies the EditContext that the FluentValidation validator and every field's
        // ValueExpression attach to, so all field editors must be rendered inside it.
        builder.OpenComponent<EditForm>(0);
        builder.AddComponentParameter(1, "name", "albara-venta-form");
        builder.AddComponentParameter(2, "Model", FormController.EditModel);
        // A submit that passes validation goes to HandleValidSubmitAsync. One that fails goes to
        // HandleInvalidSubmitAsync.
        builder.AddComponentParameter(3, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, FormController.HandleValidSubmitAsync));
        builder.AddComponentParameter(4, "OnInvalidSubmit", EventCallback.Factory.Create<EditContext>(this, FormController.HandleInvalidSubmitAsync));
        builder.AddComponentParameter(5, "class", "ads-popup-form");
        // The EditContext argument is ignored. The lambda just returns BuildFormLayout as the
        // child fragment.
        builder.AddComponentParameter(6, "ChildContent", (RenderFragment<EditContext>)(editFormContext => BuildFormLayout));
        builder.CloseComponent();
    }

    private void BuildFormLayout(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DxFormLayout>(0);
        builder.AddComponentParameter(1, "CaptionPosition", CaptionPosition.Vertical);
        builder.AddComponentParameter(2, "CssClass", "w-100");
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)BuildFormItems);
        builder.CloseComponent();
    }

    private void BuildFormItems(RenderTreeBuilder builder)
    {
        // It must sit inside the EditForm to receive the cascaded EditContext, which is how the
        // model's FluentValidation rules run on submit.
        builder.OpenComponent<FluentValidationValidator>(0);
        builder.CloseComponent();

        // The header row's spans are 2 + 1 + 1 + 6 + 2 = 12 (number, year, series, spacer, state).
        // Each content lambda ignores its object argument and returns the item's fragment.
        AddLayoutItem(builder, 1, FormController.ShowTrad("Nº albarà"), 2, content: _ => item =>
        {
            item.OpenComponent<AdsSpinEdit<int>>(0);
            item.AddComponentParameter(1, "Id", "codiAlbara-spin-edit");
            // With the standard .NET "d7" format the number is zero-padded to seven digits, so 42
            // shows as 0000042.
            item.AddComponentParameter(2, "Format", "d7");
            item.AddComponentParameter(3, "ShowSpinButtons", false);
            item.AddComponentParameter(4, "ShowStep", false);
            item.AddComponentParameter(5, "ReadOnly", FormController.GetIsReadOnly());
            // AddBinding takes sequences 6, 7 and 8 (Value, ValueChanged, ValueExpression), so no
            // other parameter in this component may use those numbers.
            AddBinding(item, 6, "Value", FormController.EditModel.CodiAlbara, value => FormController.EditModel.CodiAlbara = value, () => FormController.EditModel.CodiAlbara);
            item.CloseComponent();
        });

        AddLayoutItem(builder, 2, FormController.ShowTrad("Exercici"), 1, content: _ => item =>
        {
            item.OpenComponent<AdsSpinEdit<int>>(0);
            item.AddComponentParameter(1, "ShowSpinButtons", false);
            item.AddComponentParameter(2, "ShowStep", false);
            item.AddComponentParameter(3, "ReadOnly", FormController.GetIsReadOnly());
            AddBinding(item, 4, "Value", FormController.EditModel.CodiExercici, value => FormController.EditModel.CodiExercici = value, () => FormController.EditModel.CodiExercici);
            item.CloseComponent();
        });

        AddLayoutItem(builder, 3, FormController.ShowTrad("Sèrie"), 1, content: _ => item =>
        {
            item.OpenComponent<AdsTextBox>(0);
            item.AddComponentParameter(1, "Enabled", false);
            item.AddComponentParameter(2, "ReadOnly", FormController.GetIsReadOnly());
            // The box is disabled, yet it still binds to CodiSerie so the EditContext can track
            // the field.
            AddBinding(item, 3, "Text", FormController.EditModel.CodiSerie, value => FormController.EditModel.CodiSerie = value, () => FormController.EditModel.CodiSerie);
            item.CloseComponent();
        });

        // An empty-string caption still sets the Caption parameter, whereas null leaves it out.
        // With no content, this item only fills six columns.
        AddLayoutItem(builder, 4, "", 6);

        AddLayoutItem(builder, 5, FormController.ShowTrad("Estat"), 2, content: _ => item =>
        {
            // The state is shown as its number and name, so an enum member with underlying value 3
            // shows as "3 - " followed by that member's name. The text is rebuilt from
            // EditModel.Estat on every render.
            var estatDesc = ((int)FormController.EditModel.Estat).ToString() + " - " + FormController.EditModel.Estat.ToString();
            item.OpenComponent<AdsTextBox>(0);
            item.AddComponentParameter(1, "Enabled", false);
            item.AddComponentParameter(2, "ReadOnly", FormController.GetIsReadOnly());
            // The setter writes only to the local estatDesc, never to EditModel, and the box is
            // disabled anyway.
            AddBinding(item, 3, "Text", estatDesc, value => estatDesc = value, () => estatDesc);
            item.CloseComponent();
        });

        builder.OpenComponent<DxFormLayoutTabPages>(6);
        // OnDemand rendering builds a tab's content only when that tab is shown, so the
        // additional-data editors do not exist until the user opens that tab.
        builder.AddComponentParameter(7, "RenderMode", TabsRenderMode.OnDemand);
        builder.AddComponentParameter(8, "ActiveTabIndex", FormController.ActiveTabIndex);
        builder.AddComponentParameter(9, "ActiveTabIndexChanged", EventCallback.Factory.Create<int>(this, value => FormController.ActiveTabIndex = value));
        builder.AddComponentParameter(10, "ChildContent", (RenderFragment)BuildTabPages);
        builder.CloseComponent();

        builder.OpenComponent<AdsEditFormButtons>(11);
        builder.AddComponentParameter(12, "IsPageForm", false);
        // Whether the save button is usable depends only on FormController.GetCanSave().
        builder.AddComponentParameter(13, "CanSave", FormController.GetCanSave());
        builder.AddComponentParameter(14, "GuardarText", FormController.ShowTrad("Guardar"));
        builder.AddComponentParameter(15, "CancelarText", FormController.ShowTrad("Cancel·lar"));
        builder.AddComponentParameter(16, "OnClickTancar", EventCallback.Factory.Create<bool>(this, FormController.OnCancelFormClickAsync));
        // The extra buttons slot is filled by BuildExtraButtons, which renders nothing for a new
        // record.
        builder.AddComponentParameter(17, "ChildContent", (RenderFragment)BuildExtraButtons);
        builder.CloseComponent();
    }

    private void BuildTabPages(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DxFormLayoutTabPage>(0);
        builder.AddComponentParameter(1, "Caption", FormController.ShowTrad("General"));
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)BuildGeneralTab);
        builder.CloseComponent();

        builder.OpenComponent<DxFormLayoutTabPage>(3);
        builder.AddComponentParameter(4, "Caption", FormController.ShowTrad("Dades adicionals"));
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)BuildDadesAdicionalsTab);
        builder.CloseComponent();

        // Permeto afegir tabs per als plugins
        foreach (var extraTab in ExtraTabs)
        {
            // Every extra tab uses the same sequence 6, which is the usual Blazor pattern for
            // content added in a loop. The tabs come after General and Dades adicionals, in the
            // order ExtraTabs yields them.
            builder.AddContent(6, extraTab);
        }
    }

    private void BuildGeneralTab(RenderTreeBuilder builder)
    {
        // Row one is date 2 + empty 4 + warehouse 6 = 12. The "required-caption" class only styles
        // the caption. Whether a value is actually required is up to the validator.
        AddLayoutItem(builder, 0, FormController.ShowTrad("Data"), 2, "required-caption", _ => item =>
        {
            item.OpenComponent<AdsDateEdit<DateTime>>(0);
            item.AddComponentParameter(1, "DisplayFormat", "dd/MM/yyyy");
            item.AddComponentParameter(2, "ReadOnly", FormController.GetIsReadOnly());
            AddBinding(item, 3, "Date", FormController.EditModel.Data, value => FormController.EditModel.Data = value, () => FormController.EditModel.Data);
            item.CloseComponent();
        });

        // A null caption leaves Caption unset, unlike the "" spacers, which pass an empty caption.
        AddLayoutItem(builder, 1, null, 4);

        AddLayoutItem(builder, 2, FormController.ShowTrad("Magatzem"), 6, "required-caption", _ => item =>
        {
            item.OpenComponent<MyApp.CBComponents.Magatzem.AdsMagatzemComboBox>(0);
            item.AddComponentParameter(1, "CodiEmpresa", FormController.SessioDto.CodiEmpresa);
            item.AddComponentParameter(2, "ReadOnly", FormController.GetIsReadOnly());
            AddBinding(item, 3, "Value", FormController.EditModel.CodiMagatzem, value => FormController.EditModel.CodiMagatzem = value, () => FormController.EditModel.CodiMagatzem);
            item.CloseComponent();
        });

        AddLayoutItem(builder, 3, FormController.ShowTrad("Client"), 6, "required-caption", _ => item =>
        {
            item.OpenComponent<MyApp.CBComponents.Client.AdsClientComboBox>(0);
            item.AddComponentParameter(1, "CodiEmpresa", FormController.SessioDto.CodiEmpresa);
            // Choosing a client calls the controller's client handler. The address combo in the
            // other tab gets CodiClient, so its options follow the client chosen here.
            item.AddComponentParameter(2, "SelectedItemChangedAsync", EventCallback.Factory.Create<ClientMinimalRes>(this, (ClientMinimalRes client) => FormController.OnSelectedClientEventHandlerAsync(client)));
            item.AddComponentParameter(3, "ReadOnly", FormController.GetIsReadOnly());
            AddBinding(item, 4, "Value", FormController.EditModel.CodiClient, value => FormController.EditModel.CodiClient = value, () => FormController.EditModel.CodiClient);
            item.CloseComponent();
        });

        // AddTextBox covers plain text fields. Its internal sequences start again at 0 inside the
        // region that AddLayoutItem opens.
        AddLayoutItem(builder, 4, FormController.ShowTrad("Referència"), 3, content: _ => item =>
            AddTextBox(item, FormController.EditModel.Referencia, value => FormController.EditModel.Referencia = value, () => FormController.EditModel.Referencia));

        AddLayoutItem(builder, 5, FormController.ShowTrad("Freqüència"), 3, content: _ => item =>
            AddTextBox(item, FormController.EditModel.Frequencia, value => FormController.EditModel.Frequencia = value, () => FormController.EditModel.Frequencia));

        AddLayoutItem(builder, 6, FormController.ShowTrad("Tarifa"), 6, content: _ => item =>
        {
            item.OpenComponent<MyApp.CBComponents.Tarifa.AdsTarifaComboBox>(0);
            item.AddComponentParameter(1, "CodiEmpresa", FormController.SessioDto.CodiEmpresa);
            item.AddComponentParameter(2, "ReadOnly", FormController.GetIsReadOnly());
            AddBinding(item, 3, "Value", FormController.EditModel.CodiTarifa, value => FormController.EditModel.CodiTarifa = value, () => FormController.EditModel.CodiTarifa);
            item.CloseComponent();
        });

        // Rows: client 6 + reference 3 + frequency 3 = 12, then tariff 6 + currency 3 + spacer 1 +
        // rate 2 = 12.
        AddLayoutItem(builder, 7, FormController.ShowTrad("Moneda"), 3, content: _ => item =>
        {
            item.OpenComponent<MyApp.CBComponents.Moneda.AdsMonedaComboBox>(0);
            // Choosing a currency calls the controller's currency handler as well as updating
            // CodiMoneda through the binding.
            item.AddComponentParameter(1, "SelectedItemChangedAsync", EventCallback.Factory.Create<MonedaMinimalRes>(this, (MonedaMinimalRes moneda) => FormController.OnSelectedMonedaEventHandlerAsync(moneda)));
            item.AddComponentParameter(2, "ReadOnly", FormController.GetIsReadOnly());
            AddBinding(item, 3, "Value", FormController.EditModel.CodiMoneda, value => FormController.EditModel.CodiMoneda = value, () => FormController.EditModel.CodiMoneda);
            item.CloseComponent();
        });

        AddLayoutItem(builder, 8, null, 1);

        AddLayoutItem(builder, 9, FormController.ShowTrad("Canvi"), 2, content: _ => item =>
        {
            item.OpenComponent<AdsSpinEdit<decimal>>(0);
            // "n8" shows the exchange rate with eight decimal places.
            item.AddComponentParameter(1, "Format", "n8");
            item.AddComponentParameter(2, "ReadOnly", FormController.GetIsReadOnly());
            AddBinding(item, 3, "Value", FormController.EditModel.CanviDivisa, value => FormController.EditModel.CanviDivisa = value, () => FormController.EditModel.CanviDivisa);
            item.CloseComponent();
        });

        AddLayoutItem(builder, 10, FormController.ShowTrad("% dte. especial"), 2, content: _ => item =>
        {
            item.OpenComponent<AdsSpinEdit<decimal>>(0);
            // With the standard .NET "P2" format a stored value is multiplied by 100 for display,
            // so 0.05 shows as 5.00 %.
            item.AddComponentParameter(1, "Format", "P2");
            item.AddComponentParameter(2, "ReadOnly", FormController.GetIsReadOnly());
            AddBinding(item, 3, "Value", FormController.EditModel.DescompteEspecial, value => FormController.EditModel.DescompteEspecial = value, () => FormController.EditModel.DescompteEspecial);
            item.CloseComponent();
        });

        AddLayoutItem(builder, 11, FormController.ShowTrad("% dte. pagament immediat"), 2, content: _ => item =>
        {
            item.OpenComponent<AdsSpinEdit<decimal>>(0);
            item.AddComponentParameter(1, "Format", "P2");
            item.AddComponentParameter(2, "ReadOnly", FormController.GetIsReadOnly());
            AddBinding(item, 3, "Value", FormController.EditModel.DescompteProntoPago, value => FormController.EditModel.DescompteProntoPago = value, () => FormController.EditModel.DescompteProntoPago);
            item.CloseComponent();
        });

        AddLayoutItem(builder, 12, FormController.ShowTrad("% IRPF"), 2, content: _ => item =>
        {
            item.OpenComponent<AdsSpinEdit<decimal>>(0);
            item.AddComponentParameter(1, "Format", "P2");
            item.AddComponentParameter(2, "ReadOnly", FormController.GetIsReadOnly());
            AddBinding(item, 3, "Value", FormController.EditModel.ImportIrpf, value => FormController.EditModel.ImportIrpf = value, () => FormController.EditModel.ImportIrpf);
            item.CloseComponent();
        });

        // Discounts 2 + 2 + IRPF 2 + this 6-span spacer = 12.
        AddLayoutItem(builder, 13, "", 6);

        AddLayoutItem(builder, 14, FormController.ShowTrad("Articles"), 12, content: _ => item =>
        {
            item.OpenComponent<AlbaraVentaArticleGrid>(0);
            // The line-item grid gets FormController.RootModel, not EditModel.
            item.AddComponentParameter(1, "RootModel", FormController.RootModel);
            item.CloseComponent();
        });

        // Spacer 11 plus the one-column link below = 12. When KeyDoc is not positive the link is
        // left out and the row holds only this spacer.
        AddLayoutItem(builder, 15, "", 11);

        // The extra-info link appears only for a document whose KeyDoc is above zero. For a key of
        // 0 nothing is rendered at sequence 16.
        if (FormController.EditModel.KeyDoc > 0)
        {
            AddLayoutItem(builder, 16, "", 1, content: _ => item =>
            {
                item.OpenElement(0, "a");
                item.AddAttribute(1, "class", "dxbl-fl-cpt dxbl-text");
                item.AddAttribute(2, "id", "extra-info");
                // A click runs OnGridShowImportsAsync through an EventCallback tied to this
                // component, so the form re-renders afterwards.
                item.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, async () => await FormController.OnGridShowImportsAsync()));
                item.AddAttribute(4, "title", "Default");
                // The javascript:void(0) href keeps the anchor looking like a link without
                // navigating away.
                item.AddAttribute(5, "href", "javascript:void(0);");
                item.AddContent(6, FormController.ShowTrad("Extra info."));
                item.CloseElement();
            });
        }
    }

    private void BuildDadesAdicionalsTab(RenderTreeBuilder builder)
    {
        // Payment method, representative and agency take 4 columns each: 4 + 4 + 4 = 12.
        AddLayoutItem(builder, 0, FormController.ShowTrad("Forma pagament"), 4, "required-caption", _ => item =>
        {
            item.OpenComponent<MyApp.CBComponents.FormaPago.AdsFormaPagoComboBox>(0);
            item.AddComponentParameter(1, "ReadOnly", FormController.GetIsReadOnly());
            AddBinding(item, 2, "Value", FormController.EditModel.CodiFormaPago, value => FormController.EditModel.CodiFormaPago = value, () => FormController.EditModel.CodiFormaPago);
            item.CloseComponent();
        });

        AddLayoutItem(builder, 1, FormController.ShowTrad("Representant"), 4, "required-caption", _ => item =>
        {
            item.OpenComponent<MyApp.CBComponents.Representant.AdsRepresentantComboBox>(0);
            item.AddComponentParameter(1, "CodiEmpresa", FormController.SessioDto.CodiEmpresa);
            item.AddComponentParameter(2, "ReadOnly", FormController.GetIsReadOnly());
            AddBinding(item, 3, "Value", FormController.EditModel.CodiRepresentant, value => FormController.EditModel.CodiRepresentant = value, () => FormController.EditModel.CodiRepresentant);
            item.CloseComponent();
        });

        AddLayoutItem(builder, 2, FormController.ShowTrad("Agència"), 4, "required-caption", _ => item =>
        {
            item.OpenComponent<MyApp.CBComponents.Creditor.AdsCreditorComboBox>(0);
            item.AddComponentParameter(1, "CodiEmpresa", FormController.SessioDto.CodiEmpresa);
            item.AddComponentParameter(2, "ReadOnly", FormController.GetIsReadOnly());
            AddBinding(item, 3, "Value", FormController.EditModel.CodiCreditor, value => FormController.EditModel.CodiCreditor = value, () => FormController.EditModel.CodiCreditor);
            item.CloseComponent();
        });

        // Packages 2 + ports 2 + port amount 2 + spacer 2 + VAT mode 4 = 12.
        AddLayoutItem(builder, 3, FormController.ShowTrad("Nº bultos"), 2, content: _ => item =>
        {
            item.OpenComponent<AdsSpinEdit<int>>(0);
            // The package count is capped at 999 by the editor.
            item.AddComponentParameter(1, "MaxValue", 999);
            item.AddComponentParameter(2, "ReadOnly", FormController.GetIsReadOnly());
            AddBinding(item, 3, "Value", FormController.EditModel.Bultos, value => FormController.EditModel.Bultos = value, () => FormController.EditModel.Bultos);
            item.CloseComponent();
        });

        AddLayoutItem(builder, 4, FormController.ShowTrad("Ports"), 2, content: _ => item =>
        {
            item.OpenComponent<AdsComboBox<PortTypeWrapper, PortsEnum>>(0);
            // Items come from FormController.PortsEnum. Each shows its DisplayText, and its Type
            // is the value written to EditModel.Ports.
            item.AddComponentParameter(1, "Data", FormController.PortsEnum);
            item.AddComponentParameter(2, "TextFieldName", "DisplayText");
            item.AddComponentParameter(3, "ValueFieldName", "Type");
            item.AddComponentParameter(4, "ReadOnly", FormController.GetIsReadOnly());
            AddBinding(item, 5, "Value", FormController.EditModel.Ports, value => FormController.EditModel.Ports = value, () => FormController.EditModel.Ports);
            item.CloseComponent();
        });

        AddLayoutItem(builder, 5, FormController.ShowTrad("Import ports"), 2, content: _ => item =>
        {
            item.OpenComponent<AdsSpinEdit<decimal>>(0);
            // The editor limits the port amount to the range 0.00 to 999.99. The display mask
            // comes from FormController.DecimalsImportMask.
            item.AddComponentParameter(1, "MinValue", 0.00M);
            item.AddComponentParameter(2, "MaxValue", 999.99M);
            item.AddComponentParameter(3, "ReadOnly", FormController.GetIsReadOnly());
            item.AddComponentParameter(4, "DisplayFormat", FormController.DecimalsImportMask);
            AddBinding(item, 5, "Value", FormController.EditModel.ImportPorts, value => FormController.EditModel.ImportPorts = value, () => FormController.EditModel.ImportPorts);
            item.CloseComponent();
        });

        AddLayoutItem(builder, 6, null, 2);

        AddLayoutItem(builder, 7, FormController.ShowTrad("Modalitat IVA"), 4, content: _ => item =>
        {
            item.OpenComponent<MyApp.CBComponents.ModalitatIva.AdsModalitatIvaComboBox>(0);
            item.AddComponentParameter(1, "ReadOnly", FormController.GetIsReadOnly());
            AddBinding(item, 2, "Value", FormController.EditModel.CodiModalitatIva, value => FormController.EditModel.CodiModalitatIva = value, () => FormController.EditModel.CodiModalitatIva);
            item.CloseComponent();
        });

        AddLayoutItem(builder, 8, FormController.ShowTrad("Nº adreça"), 6, content: _ => item =>
        {
            item.OpenComponent<MyApp.CBComponents.Client.AdsClientAdrecaComboBox>(0);
            item.AddComponentParameter(1, "CodiEmpresa", FormController.SessioDto.CodiEmpresa);
            // CodiClient is read on each render, so after a client change the next render passes
            // the new client to the address combo.
            item.AddComponentParameter(2, "CodiClient", FormController.EditModel.CodiClient);
            // Choosing an address calls the controller's address handler, and that handler can
            // fill the shipping fields below.
            item.AddComponentParameter(3, "SelectedItemChangedAsync", EventCallback.Factory.Create<ClientAdrecaMinimalRes>(this, (ClientAdrecaMinimalRes clientAdreca) => FormController.OnSelectedAdrecaEnvioEventHandlerAsync(clientAdreca)));
            item.AddComponentParameter(4, "ReadOnly", FormController.GetIsReadOnly());
            AddBinding(item, 5, "Value", FormController.EditModel.CodiAdreca, value => FormController.EditModel.CodiAdreca = value, () => FormController.EditModel.CodiAdreca);
            item.CloseComponent();
        });

        AddLayoutItem(builder, 9, null, 6);

        AddLayoutItem(builder, 10, FormController.ShowTrad("Nom envio"), 6, content: _ => item =>
            AddTextBox(item, FormController.EditModel.NomEnvio, value => FormController.EditModel.NomEnvio = value, () => FormController.EditModel.NomEnvio));

        AddLayoutItem(builder, 11, FormController.ShowTrad("Nom envio extr."), 6, content: _ => item =>
            AddTextBox(item, FormController.EditModel.Nom2Envio, value => FormController.EditModel.Nom2Envio = value, () => FormController.EditModel.Nom2Envio));

        AddLayoutItem(builder, 12, FormController.ShowTrad("Adreça envio"), 6, content: _ => item =>
            AddTextBox(item, FormController.EditModel.DirEnvio, value => FormController.EditModel.DirEnvio = value, () => FormController.EditModel.DirEnvio));

        AddLayoutItem(builder, 13, FormController.ShowTrad("Adreça extr. envio"), 6, content: _ => item =>
            AddTextBox(item, FormController.EditModel.Dir2Envio, value => FormController.EditModel.Dir2Envio = value, () => FormController.EditModel.Dir2Envio));

        // Postal code 2 + town 5 + province 5 = 12. Each other shipping row is 6 + 6.
        AddLayoutItem(builder, 14, FormController.ShowTrad("C. postal"), 2, content: _ => item =>
            AddTextBox(item, FormController.EditModel.CodiPostalEnvio, value => FormController.EditModel.CodiPostalEnvio = value, () => FormController.EditModel.CodiPostalEnvio));

        AddLayoutItem(builder, 15, FormController.ShowTrad("Població"), 5, content: _ => item =>
            AddTextBox(item, FormController.EditModel.PoblacioEnvio, value => FormController.EditModel.PoblacioEnvio = value, () => FormController.EditModel.PoblacioEnvio));

        AddLayoutItem(builder, 16, FormController.ShowTrad("Província"), 5, content: _ => item =>
            AddTextBox(item, FormController.EditModel.ProvinciaEnvio, value => FormController.EditModel.ProvinciaEnvio = value, () => FormController.EditModel.ProvinciaEnvio));

        AddLayoutItem(builder, 17, FormController.ShowTrad("País"), 6, content: _ => item =>
        {
            item.OpenComponent<MyApp.CBComponents.Pais.AdsPaisComboBox>(0);
            item.AddComponentParameter(1, "ReadOnly", FormController.GetIsReadOnly());
            AddBinding(item, 2, "Value", FormController.EditModel.PaisEnvio, value => FormController.EditModel.PaisEnvio = value, () => FormController.EditModel.PaisEnvio);
            item.CloseComponent();
        });

        AddLayoutItem(builder, 18, null, 6);

        AddLayoutItem(builder, 19, FormController.ShowTrad("Notes"), 12, content: _ => item =>
        {
            item.OpenComponent<AdsMemo>(0);
            // Four fixed rows with resizing disabled, spanning the full 12 columns.
            item.AddComponentParameter(1, "ResizeMode", MemoResizeMode.Disabled);
            item.AddComponentParameter(2, "Rows", 4);
            item.AddComponentParameter(3, "ReadOnly", FormController.GetIsReadOnly());
            AddBinding(item, 4, "Text", FormController.EditModel.Notes, value => FormController.EditModel.Notes = value, () => FormController.EditModel.Notes);
            item.CloseComponent();
        });
    }

    private void BuildExtraButtons(RenderTreeBuilder builder)
    {
        // A new record gets no extra buttons. Otherwise both slots render, using sequences 0 and 2
        // since AdsEditFormExtraButtons takes one parameter each.
        if (!FormController.EditModel.GetIsNewState())
        {
            builder.OpenComponent<AdsEditFormExtraButtons>(0);
            builder.AddComponentParameter(1, "ButtonSlot", ButtonSlot1);
            builder.CloseComponent();

            builder.OpenComponent<AdsEditFormExtraButtons>(2);
            builder.AddComponentParameter(3, "ButtonSlot", ButtonSlot2);
            builder.CloseComponent();
        }
    }

    private void BuildMostrarReportAlbaraContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DxFormLayout>(0);
        builder.AddComponentParameter(1, "CaptionPosition", CaptionPosition.Vertical);
        builder.AddComponentParameter(2, "CssClass", "w-100");
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(layout =>
            AddLayoutItem(layout, 0, FormController.ShowTrad("Selecciona tipus d'impresió"), 12, content: _ => AddOpcionsImpresioRadioGroup)));
        builder.CloseComponent();
    }

    private void BuildFacturarContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DxFormLayout>(0);
        builder.AddComponentParameter(1, "CaptionPosition", CaptionPosition.Vertical);
        builder.AddComponentParameter(2, "CssClass", "w-100");
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)BuildFacturarItems);
        builder.CloseComponent();
    }

    private void BuildFacturarItems(RenderTreeBuilder builder)
    {
        // Unlike the general tab's date, this editor never gets ReadOnly, so the invoice date
        // stays editable even when the form is read-only.
        AddLayoutItem(builder, 0, FormController.ShowTrad("Sel. data de facturació"), 12, "required-caption", _ => item =>
        {
            item.OpenComponent<AdsDateEdit<DateTime>>(0);
            item.AddComponentParameter(1, "DisplayFormat", "dd/MM/yyyy");
            AddBinding(item, 2, "Date", FormController.DataFacturacio, value => FormController.DataFacturacio = value, () => FormController.DataFacturacio);
            item.CloseComponent();
        });

        AddLayoutItem(builder, 1, FormController.ShowTrad("Mostrar factura"), 12, content: _ => item =>
        {
            item.OpenComponent<AdsCheckBox<bool>>(0);
            // Toggling the checkbox sets MostrarReportFactura through an EventCallback on this
            // component, so the re-render adds or drops the radio group below.
            AddBinding(item, 1, "Checked", FormController.MostrarReportFactura, value => FormController.MostrarReportFactura = value, () => FormController.MostrarReportFactura);
            item.CloseComponent();
        });

        // The print options appear only when the invoice is to be shown. When the box is
        // unchecked, sequence 2 stays empty.
        if (FormController.MostrarReportFactura)
        {
            AddLayoutItem(builder, 2, "", 12, content: _ => AddOpcionsImpresioRadioGroup);
        }
    }

    /// <summary>
    /// Used by both the print prompt and the invoice prompt. Both read and write
    /// FormController.OpcioImpresioSel, which the report viewer also receives.
    /// </summary>
    private void AddOpcionsImpresioRadioGroup(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DxRadioGroup<TipusImpresioEnum, TipusImpresioEnum>>(0);
        // The group's items come from FormController.OpcionsImpresio, and the selected one is
        // bound to OpcioImpresioSel through sequences 2 to 4.
        builder.AddComponentParameter(1, "Data", FormController.OpcionsImpresio);
        AddBinding(builder, 2, "Value", FormController.OpcioImpresioSel, value => FormController.OpcioImpresioSel = value, () => FormController.OpcioImpresioSel);
        builder.CloseComponent();
    }

    /// <summary>
    /// Puts the ReadOnly flag at sequence 1 and the Text binding at sequences 2 to 4, all relative
    /// to the region opened by the calling AddLayoutItem.
    /// </summary>
    private void AddTextBox(RenderTreeBuilder builder, string value, Action<string> setValue, Expression<Func<string>> expression)
    {
        builder.OpenComponent<AdsTextBox>(0);
        builder.AddComponentParameter(1, "ReadOnly", FormController.GetIsReadOnly());
        AddBinding(builder, 2, "Text", value, setValue, expression);
        builder.CloseComponent();
    }

    private void AddBinding<T>(RenderTreeBuilder builder, int sequence, string name, T value, Action<T> setValue, Expression<Func<T>> expression)
    {
        builder.AddComponentParameter(sequence, name, value);
        builder.AddComponentParameter(sequence + 1, name + "Changed", EventCallback.Factory.Create(this, setValue));
        // The expression lets the EditContext identify the bound field, which validation messages
        // and field state depend on.
        builder.AddComponentParameter(sequence + 2, name + "Expression", expression);
    }

    /// <summary>
    /// Wraps one AdsFormLayoutItem in its own region, so its sequence numbers 0 to 4 never clash
    /// with the caller's. The caller's sequence only has to be unique at its own call site.
    /// </summary>
    internal static void AddLayoutItem(RenderTreeBuilder builder, int sequence, string? caption, int colSpanMd, string? captionCssClass = null, RenderFragment<object>? content = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<AdsFormLayoutItem>(0);
        // A null caption or CSS class is left out entirely. An empty string is still passed
        // through.
        if (caption != null)
        {
            builder.AddComponentParameter(1, "Caption", caption);
        }
        builder.AddComponentParameter(2, "ColSpanMd", colSpanMd);
        if (captionCssClass != null)
        {
            builder.AddComponentParameter(3, "CaptionCssClass", captionCssClass);
        }
        // A null content gives an empty item that only takes up ColSpanMd columns.
        if (content != null)
        {
            builder.AddComponentParameter(4, "ChildContent", content);
        }
        builder.CloseComponent();
        // Closing the region restores the caller's sequence scope, so it must pair with the
        // OpenRegion above.
        builder.CloseRegion();
    }
}
