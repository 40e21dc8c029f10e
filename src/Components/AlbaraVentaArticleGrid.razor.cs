/*
 * Renders a grid of AlbaraVentaArticle lines inside a loading panel, followed by a delete
 * confirmation popup and, when requested, an AlbaraVentaArticleForm popup. Every value and action
 * comes from GridController. The grid binds to its DataSource and KeyFieldNames. The header and
 * row buttons call NewRecord, EditRecord or DeleteRecordAsync, and the popups follow
 * ShowDeletePopup and ShowPopupForm. The grid instance is handed back through
 * GridController.GridRef so the controller can work on it after rendering. Every caption and
 * message passes through ShowTrad before it is displayed.
 */
using System;
using System.Collections.Generic;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;

namespace MyApp.AlbaransVentaFormStd.Plugin.Components;

/// <summary>
/// Holds no state or members of its own; GridController, used throughout, is not declared in this
/// class.
/// </summary>
public class AlbaraVentaArticleGrid : AlbaraVentaArticleGridBase
{
    /// <summary>
    /// The integer first argument of each builder call is a sequence number the renderer uses to
    /// match elements between renders. Numbers must stay unique and in increasing source order, so
    /// a new element needs fresh numbers rather than reusing or reordering existing ones.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<DevExpress.Blazor.DxLoadingPanel>(0);
        // While PanelLoading is true the panel overlays its child content, which here is the whole
        // grid.
        __builder.AddComponentParameter(1, "Visible", GridController.PanelLoading);
        __builder.AddComponentParameter(2, "Text", GridController.ShowTrad("Carregant..."));
        __builder.AddComponentParameter(3, "CssClass", "h-auto");
        // The grid sits inside the panel's ChildContent so the loading overlay covers it, but not
        // the popups rendered after the panel.
        __builder.AddAttribute(4, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            __builder2.OpenComponent<MyApp.BlazorComponents.AdsGridLinies>(5);
            __builder2.AddComponentParameter(6, "Data", GridController.DataSource);
            __builder2.AddComponentParameter(7, "KeyFieldNames", GridController.KeyFieldNames);
            // Key presses on the grid go to GridController.OnKeyDown; this EventCallback
            // re-renders this component after the handler runs.
            __builder2.AddComponentParameter(8, "onkeydown", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.KeyboardEventArgs>(this, (System.Action<Microsoft.AspNetCore.Components.Web.KeyboardEventArgs>)(e => GridController.OnKeyDown(e))));
            // Passed as a plain Action rather than an EventCallback, so calling it does not by
            // itself re-render this component.
            __builder2.AddComponentParameter(9, "CustomizeSummaryDisplayText", (Action<DevExpress.Blazor.GridCustomizeSummaryDisplayTextEventArgs>)(e => GridController.CustomizeSummaryDisplayText(e)));
            __builder2.AddAttribute(10, "Columns", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
            {
                __builder3.OpenComponent<DevExpress.Blazor.DxGridCommandColumn>(11);
                __builder3.AddComponentParameter(12, "Width", "70px");
                // The New button is shown only when CanNewRecord returns true, and the check runs
                // again on every render of the header.
                __builder3.AddAttribute(13, "HeaderTemplate", (Microsoft.AspNetCore.Components.RenderFragment<DevExpress.Blazor.GridCommandColumnHeaderTemplateContext>)((context) => (__builder4) =>
                {
                    if (GridController.CanNewRecord())
                    {
                        __builder4.OpenComponent<DevExpress.Blazor.DxButton>(14);
                        __builder4.AddComponentParameter(15, "name", "tt-new-model");
                        __builder4.AddComponentParameter(16, "Click", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, (System.Action)(() => GridController.NewRecord())));
                        __builder4.AddComponentParameter(17, "title", GridController.ShowTrad("Nou"));
                        __builder4.AddComponentParameter(18, "RenderStyle", DevExpress.Blazor.ButtonRenderStyle.Primary);
                        __builder4.AddComponentParameter(19, "IconCssClass", "fa-solid fa-plus ads-icon");
                        __builder4.CloseComponent();
                    }
                }));
                // Each row gets an edit link, plus a delete link when CanDeleteRecord allows it.
                // context.DataItem is captured per row, so each link acts on its own row's item.
                __builder3.AddAttribute(20, "CellDisplayTemplate", (Microsoft.AspNetCore.Components.RenderFragment<DevExpress.Blazor.GridCommandColumnCellDisplayTemplateContext>)((context) => (__builder4) =>
                {
                    __builder4.OpenElement(21, "a");
                    __builder4.AddAttribute(22, "name", "tt-edit-model");
                    __builder4.AddAttribute(23, "class", "btn-sm");
                    __builder4.AddAttribute(24, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, (System.Action)(() => GridController.EditRecord(context.DataItem))));
                    __builder4.AddAttribute(25, "title", GridController.ShowTrad("Editar"));
                    // The javascript:void(0) href keeps the anchor styled as a link without
                    // navigating when clicked.
                    __builder4.AddAttribute(26, "href", "javascript:void(0);");
                    __builder4.AddMarkupContent(27, "<i class=\"fa-solid fa-pen fa-lg ads-icon\"></i>");
                    __builder4.CloseElement();
                    if (GridController.CanDeleteRecord())
                    {
                        __builder4.OpenElement(28, "a");
                        __builder4.AddAttribute(29, "name", "tt-delete-model");
                        __builder4.AddAttribute(30, "class", "btn-sm");
                        // The async lambda is awaited, so the re-render from the EventCallback
                        // follows completion of DeleteRecordAsync.
                        __builder4.AddAttribute(31, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, (async () => await GridController.DeleteRecordAsync(context.DataItem))));
                        __builder4.AddAttribute(32, "title", GridController.ShowTrad("Eliminar"));
                        __builder4.AddAttribute(33, "href", "javascript:void(0);");
                        __builder4.AddMarkupContent(34, "<i class=\"fa-solid fa-trash fa-lg ads-icon\"></i>");
                        __builder4.CloseElement();
                    }
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(35, "\r\n\r\n            ");
                __builder3.OpenComponent<DevExpress.Blazor.DxGridDataColumn>(36);
                __builder3.AddComponentParameter(37, "Caption", GridController.ShowTrad("Linia"));
                __builder3.AddComponentParameter(38, "FieldName", "Linia");
                __builder3.AddComponentParameter(39, "Width", "70px");
                __builder3.AddComponentParameter(40, "SortIndex", 0);
                __builder3.AddComponentParameter(41, "SortOrder", DevExpress.Blazor.GridColumnSortOrder.Descending);
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(42, "\r\n            ");
                __builder3.OpenComponent<DevExpress.Blazor.DxGridDataColumn>(43);
                __builder3.AddComponentParameter(44, "Caption", GridController.ShowTrad("Codi article"));
                __builder3.AddComponentParameter(45, "FieldName", "CodiArticle");
                __builder3.AddComponentParameter(46, "Width", "120px");
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(47, "\r\n            ");
                __builder3.OpenComponent<DevExpress.Blazor.DxGridDataColumn>(48);
                __builder3.AddComponentParameter(49, "Caption", GridController.ShowTrad("Descripció"));
                __builder3.AddComponentParameter(50, "FieldName", "Descripcio");
                // The 100% width lets the description column take the space left after the
                // fixed-width columns.
                __builder3.AddComponentParameter(51, "Width", "100%");
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(52, "\r\n            ");
                __builder3.OpenComponent<DevExpress.Blazor.DxGridDataColumn>(53);
                __builder3.AddComponentParameter(54, "Caption", GridController.ShowTrad("Unitat"));
                __builder3.AddComponentParameter(55, "FieldName", "TipoUnitat");
                __builder3.AddComponentParameter(56, "Width", "100px");
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(57, "\r\n            ");
                __builder3.OpenComponent<DevExpress.Blazor.DxGridDataColumn>(58);
                __builder3.AddComponentParameter(59, "Caption", GridController.ShowTrad("Quantitat"));
                __builder3.AddComponentParameter(60, "FieldName", "Quantitat2");
                __builder3.AddComponentParameter(61, "Width", "100px");
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(62, "\r\n            ");
                __builder3.OpenComponent<DevExpress.Blazor.DxGridDataColumn>(63);
                __builder3.AddComponentParameter(64, "Caption", GridController.ShowTrad("Preu"));
                __builder3.AddComponentParameter(65, "FieldName", "PreuDivisa");
                __builder3.AddComponentParameter(66, "Width", "100px");
                // The column keeps PreuDivisa as its field for sorting and summaries, but each
                // cell shows that row's PreuDivisaAmbMask value instead. The displayed text is
                // therefore whatever that property already holds.
                __builder3.AddAttribute(67, "CellDisplayTemplate", (Microsoft.AspNetCore.Components.RenderFragment<DevExpress.Blazor.GridDataColumnCellDisplayTemplateContext>)((context) => (__builder4) =>
                {
                    __builder4.AddContent(68, context.GetRowValue("PreuDivisaAmbMask"));
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(69, "\r\n            ");
                __builder3.OpenComponent<DevExpress.Blazor.DxGridDataColumn>(70);
                __builder3.AddComponentParameter(71, "Caption", GridController.ShowTrad("Import línia"));
                __builder3.AddComponentParameter(72, "FieldName", "ImportLiniaDivisa");
                __builder3.AddComponentParameter(73, "Width", "200px");
                // As with the price column, ImportLiniaDivisa stays the data field while each cell
                // shows the same row's ImportLiniaDivisaAmbMask value.
                __builder3.AddAttribute(74, "CellDisplayTemplate", (Microsoft.AspNetCore.Components.RenderFragment<DevExpress.Blazor.GridDataColumnCellDisplayTemplateContext>)((context) => (__builder4) =>
                {
                    __builder4.AddContent(75, context.GetRowValue("ImportLiniaDivisaAmbMask"));
                }));
                __builder3.CloseComponent();
            }
            ));
            __builder2.AddAttribute(76, "TotalSummary", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
            {
                // Adds up ImportLiniaDivisa over the grid's rows and formats the total with
                // GridController.DecimalsImportMask. The sum comes from the raw field, not from
                // the masked text shown in the cells.
                __builder3.OpenComponent<DevExpress.Blazor.DxGridSummaryItem>(77);
                __builder3.AddComponentParameter(78, "SummaryType", DevExpress.Blazor.GridSummaryItemType.Sum);
                // The name "Custom" identifies this summary item to the
                // CustomizeSummaryDisplayText handler passed to the grid above.
                __builder3.AddComponentParameter(79, "Name", "Custom");
                __builder3.AddComponentParameter(80, "FieldName", "ImportLiniaDivisa");
                __builder3.AddComponentParameter(81, "ValueDisplayFormat", GridController.DecimalsImportMask);
                __builder3.CloseComponent();
            }
            ));
            // Stores the rendered AdsGridLinies instance in GridRef, so GridRef holds no grid
            // until this component has rendered at least once.
            __builder2.AddComponentReferenceCapture(82, (object __value) =>
            {
                GridController.GridRef = (MyApp.BlazorComponents.AdsGridLinies)__value;
            });
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(83, "\r\n\r\n");
        // Rendered outside the loading panel, so the confirmation stays usable while the grid is
        // covered.
        __builder.OpenComponent<MyApp.BlazorComponents.DialogsWindows.AdsDeleteMessagePopup>(84);
        __builder.AddComponentParameter(85, "Visible", GridController.ShowDeletePopup());
        __builder.AddComponentParameter(86, "HeaderText", GridController.ShowTrad("Eliminar"));
        __builder.AddComponentParameter(87, "BodyText", GridController.ShowTrad("Vol eliminar aquest registre?"));
        __builder.AddComponentParameter(88, "PrimaryText", GridController.ShowTrad("Si"));
        __builder.AddComponentParameter(89, "SecondaryText", GridController.ShowTrad("No"));
        // Both buttons report back as EventCallback<bool> to the controller's accept and reject
        // handlers, which then re-render this component.
        __builder.AddComponentParameter(90, "OnClickPrimary", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, GridController.OnAcceptMessagePopupClickAsync));
        __builder.AddComponentParameter(91, "OnClickSecondary", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, GridController.OnRejectMessagePopupClickAsync));
        __builder.CloseComponent();
        // The form exists in the render tree only while ShowPopupForm is true. Each time it opens
        // it is a new component instance, so nothing it held carries over from a previous opening.
        if (GridController.ShowPopupForm)
        {
            __builder.OpenComponent<MyApp.AlbaransVentaFormStd.Plugin.Components.AlbaraVentaArticleForm>(92);
            __builder.AddComponentParameter(93, "RootModel", GridController.RootModel);
            __builder.AddComponentParameter(94, "AlbaraVentaArticlePkeys", GridController.AlbaraVentaArticlePkeys);
            // Inside this branch ShowPopupForm is always true, so the form always receives true
            // here.
            __builder.AddComponentParameter(95, "ShowPopupForm", GridController.ShowPopupForm);
            __builder.AddComponentParameter(96, "PopupFormAction", GridController.PopupFormAction);
            // The form reports its closing through this callback. It stays rendered until
            // GridController.ShowPopupForm is false on a later render.
            __builder.AddComponentParameter(97, "PopupFormIsClosed", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, GridController.PopupFormIsClosedAsync));
            __builder.CloseComponent();
        }
    }
}
