/*
 * Renders the popup that edits one delivery-note line, building the render tree in code. Every
 * value, caption, flag and handler comes from FormController: the fields bind two ways to its
 * EditModel, the read-only state and the save button follow its getters, and closing, saving,
 * cancelling and the discard prompt's buttons call back into it. BuildRenderTree nests
 * BuildEditForm, BuildFormLayout and BuildFormItems as render fragments. The helpers at the end
 * add the text boxes, the spin edits and the three-parameter binding that every field shares.
 */
using System.Linq.Expressions;
using Blazored.FluentValidation;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using MyApp.Application.Features.ArticleFeatures.Projections;
using MyApp.Application.Features.TipusIvaFeatures.Projections;
using MyApp.BlazorComponents;
using MyApp.BlazorComponents.DialogsWindows;
using MyApp.BlazorComponents.UtilityControls;

namespace MyApp.AlbaransVentaFormStd.Plugin.Components;

/// <summary>
/// FormController is inherited from AlbaraVentaArticleAddEditBase; this class adds only the
/// rendering.
/// </summary>
public class AlbaraVentaArticleForm : AlbaraVentaArticleAddEditBase
{
    /// <summary>
    /// The popup of one line and, beside it, the discard-changes prompt; as in AlbaraVentaForm, each block
    /// starts its sequence numbers at the next multiple of ten.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Both components are always in the tree, and their Visible parameters decide which one
        // shows.
        builder.OpenComponent<AdsFormPopup>(0);
        builder.AddComponentParameter(1, "Visible", FormController.GetPopupVisible());
        builder.AddComponentParameter(2, "HeaderText", FormController.ShowTrad("Línia d'albarà de venta"));
        builder.AddComponentParameter(3, "CssClass", "albara-venta-article-popup-form");
        // Closing and saving from the popup's own controls go to the controller. OnSaving uses the
        // overload of HandleValidSubmitAsync that takes a bool, and the EditForm below uses the
        // one that takes the EditContext.
        builder.AddComponentParameter(4, "OnClosing", EventCallback.Factory.Create<PopupClosingEventArgs>(this, FormController.PopupClosingAsync));
        builder.AddComponentParameter(5, "OnSaving", EventCallback.Factory.Create<bool>(this, FormController.HandleValidSubmitAsync));
        // The method group converts to a RenderFragment, so the form body is rebuilt each time the
        // popup renders its content.
        builder.AddComponentParameter(6, "ChildContent", (RenderFragment)BuildEditForm);
        builder.CloseComponent();

        builder.OpenComponent<AdsMessagePopup>(10);
        builder.AddComponentParameter(11, "Visible", FormController.GetMessagePopupVisible());
        builder.AddComponentParameter(12, "HeaderText", FormController.ShowTrad("Tancar"));
        builder.AddComponentParameter(13, "BodyText", FormController.ShowTrad("Hi han canvis sense guardar, està segur que vol sortir?"));
        builder.AddComponentParameter(14, "PrimaryText", FormController.ShowTrad("Si"));
        builder.AddComponentParameter(15, "SecondaryText", FormController.ShowTrad("No"));
        builder.AddComponentParameter(16, "OnClickPrimary", EventCallback.Factory.Create<bool>(this, FormController.OnAcceptMessagePopupClickAsync));
        builder.AddComponentParameter(17, "OnClickSecondary", EventCallback.Factory.Create<bool>(this, FormController.OnRejectMessagePopupClickAsync));
        builder.CloseComponent();
    }

    /// <summary>
    /// Sequence numbers start again at 0 here because each render fragment is a separate sequence
    /// of frames.
    /// </summary>
    private void BuildEditForm(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditForm>(0);
        builder.AddComponentParameter(1, "name", "albara-venta-article-form");
        builder.AddComponentParameter(2, "Model", FormController.EditModel);
        // The EditForm validates on submit and calls one of these two handlers with its
        // EditContext, depending on the outcome.
        builder.AddComponentParameter(3, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, FormController.HandleValidSubmitAsync));
        builder.AddComponentParameter(4, "OnInvalidSubmit", EventCallback.Factory.Create<EditContext>(this, FormController.HandleInvalidSubmitAsync));
        builder.AddComponentParameter(5, "class", "ads-popup-form");
        // The fragment ignores its EditContext argument; the validator inside still receives the
        // context through the cascade that EditForm provides.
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
        // It sits inside the EditForm so that it attaches to the form's EditContext.
        // Blazored.FluentValidation then looks up an IValidator for the model's type among the
        // services, such as the ones the plugin registers.
        builder.OpenComponent<FluentValidationValidator>(0);
        builder.CloseComponent();

        // Each layout item gets its own sequence number, 1 to 14, on this builder, so the items
        // stay distinct when the renderer compares renders.
        AlbaraVentaForm.AddLayoutItem(builder, 1, FormController.ShowTrad("Article"), 6, "required-caption", _ => item =>
        {
            item.OpenComponent<MyApp.CBComponents.Article.AdsArticleComboBox>(0);
            // The company code comes from FormController.RootModel, not from the line's EditModel.
            item.AddComponentParameter(1, "CodiEmpresa", FormController.RootModel.CodiEmpresa);
            // Choosing an article fills description, unit, price, discounts and VAT type through the controller.
            item.AddComponentParameter(2, "SelectedItemChangedAsync", EventCallback.Factory.Create<ArticleMinimalRes>(this, (ArticleMinimalRes article) => FormController.OnSelectedArticleEventHandlerAsync(article)));
            item.AddComponentParameter(3, "ReadOnly", FormController.GetIsReadOnly());
            // This binding takes sequences 4, 5 and 6, because AddBinding uses the number it is
            // given and the next two.
            AddBinding(item, 4, "Value", FormController.EditModel.CodiArticle, value => FormController.EditModel.CodiArticle = value, () => FormController.EditModel.CodiArticle);
            item.CloseComponent();
        });

        AlbaraVentaForm.AddLayoutItem(builder, 2, FormController.ShowTrad("Descripció"), 6, "required-caption", _ => item =>
            AddTextBox(item, FormController.EditModel.Descripcio, value => FormController.EditModel.Descripcio = value, () => FormController.EditModel.Descripcio));

        AlbaraVentaForm.AddLayoutItem(builder, 3, FormController.ShowTrad("Unitat"), 2, content: _ => item =>
        {
            item.OpenComponent<AdsTextBox>(0);
            // The unit is always disabled, whatever GetIsReadOnly returns, so it can't be edited
            // here.
            item.AddComponentParameter(1, "Enabled", false);
            AddBinding(item, 2, "Text", FormController.EditModel.TipoUnitat, value => FormController.EditModel.TipoUnitat = value, () => FormController.EditModel.TipoUnitat);
            item.CloseComponent();
        });

        AlbaraVentaForm.AddLayoutItem(builder, 4, FormController.ShowTrad("Quantitat 1"), 2, content: _ => item =>
            AddSpinEdit(item, "N2", FormController.EditModel.Quantitat1, value => FormController.EditModel.Quantitat1 = value, () => FormController.EditModel.Quantitat1));

        AlbaraVentaForm.AddLayoutItem(builder, 5, FormController.ShowTrad("Quantitat"), 2, "required-caption", _ => item =>
            AddSpinEdit(item, "N2", FormController.EditModel.Quantitat2, value => FormController.EditModel.Quantitat2 = value, () => FormController.EditModel.Quantitat2));

        // The serial or lot number only for articles that track one.
        if (FormController.GetArticleTeNSerieLot())
        {
            // The two branches use different sequences, 6 and 7. When GetArticleTeNSerieLot
            // changes, the renderer replaces the item instead of patching one item into the other.
            AlbaraVentaForm.AddLayoutItem(builder, 6, FormController.ShowTrad("Nº sèrie/lot"), 6, "required-caption", _ => item =>
                AddTextBox(item, FormController.EditModel.NumSerieLot, value => FormController.EditModel.NumSerieLot = value, () => FormController.EditModel.NumSerieLot));
        }
        else
        {
            // An item with no caption and no content, given the same span argument as the serial
            // item, fills the slot that item would take.
            AlbaraVentaForm.AddLayoutItem(builder, 7, null, 6);
        }

        // Price and unit discount use the controller's DecimalsPreuMask, while quantities and
        // percentages are fixed at two decimals with "N2".
        AlbaraVentaForm.AddLayoutItem(builder, 8, FormController.ShowTrad("Preu"), 3, content: _ => item =>
            AddSpinEdit(item, FormController.DecimalsPreuMask, FormController.EditModel.PreuDivisa, value => FormController.EditModel.PreuDivisa = value, () => FormController.EditModel.PreuDivisa));

        AlbaraVentaForm.AddLayoutItem(builder, 9, FormController.ShowTrad("Dte. unitat"), 3, content: _ => item =>
            AddSpinEdit(item, FormController.DecimalsPreuMask, FormController.EditModel.DescompteUnitat, value => FormController.EditModel.DescompteUnitat = value, () => FormController.EditModel.DescompteUnitat));

        AlbaraVentaForm.AddLayoutItem(builder, 10, FormController.ShowTrad("% dte. 1"), 2, content: _ => item =>
            AddSpinEdit(item, "N2", FormController.EditModel.PercentDescompte1, value => FormController.EditModel.PercentDescompte1 = value, () => FormController.EditModel.PercentDescompte1));

        AlbaraVentaForm.AddLayoutItem(builder, 11, FormController.ShowTrad("% dte. 2"), 2, content: _ => item =>
            AddSpinEdit(item, "N2", FormController.EditModel.PercentDescompte2, value => FormController.EditModel.PercentDescompte2 = value, () => FormController.EditModel.PercentDescompte2));

        AlbaraVentaForm.AddLayoutItem(builder, 12, FormController.ShowTrad("% comissió"), 2, content: _ => item =>
            AddSpinEdit(item, "N2", FormController.EditModel.PercentComissio, value => FormController.EditModel.PercentComissio = value, () => FormController.EditModel.PercentComissio));

        AlbaraVentaForm.AddLayoutItem(builder, 13, FormController.ShowTrad("Tipus IVA"), 6, "required-caption", _ => item =>
        {
            item.OpenComponent<MyApp.CBComponents.TipusIva.AdsTipusIvaComboBox>(0);
            item.AddComponentParameter(1, "SelectedItemChangedAsync", EventCallback.Factory.Create<TipusIvaMinimalRes>(this, (TipusIvaMinimalRes tipusIva) => FormController.OnSelectedTipusIvaEventHandler(tipusIva)));
            item.AddComponentParameter(2, "ReadOnly", FormController.GetIsReadOnly());
            AddBinding(item, 3, "Value", FormController.EditModel.CodiTipusIva, value => FormController.EditModel.CodiTipusIva = value, () => FormController.EditModel.CodiTipusIva);
            item.CloseComponent();
        });

        AlbaraVentaForm.AddLayoutItem(builder, 14, FormController.ShowTrad("Observació"), 12, content: _ => item =>
        {
            item.OpenComponent<AdsMemo>(0);
            item.AddComponentParameter(1, "ResizeMode", MemoResizeMode.Disabled);
            item.AddComponentParameter(2, "Rows", 2);
            item.AddComponentParameter(3, "ReadOnly", FormController.GetIsReadOnly());
            AddBinding(item, 4, "Text", FormController.EditModel.Observacio, value => FormController.EditModel.Observacio = value, () => FormController.EditModel.Observacio);
            item.CloseComponent();
        });

        // The buttons are on the same builder as the items, so they take sequences 15 to 20, after
        // the last item's 14.
        builder.OpenComponent<AdsEditFormButtons>(15);
        builder.AddComponentParameter(16, "IsPageForm", false);
        builder.AddComponentParameter(17, "CanSave", FormController.GetCanSave());
        builder.AddComponentParameter(18, "GuardarText", FormController.ShowTrad("Guardar"));
        builder.AddComponentParameter(19, "CancelarText", FormController.ShowTrad("Cancel·lar"));
        builder.AddComponentParameter(20, "OnClickTancar", EventCallback.Factory.Create<bool>(this, FormController.OnCancelFormClickAsync));
        builder.CloseComponent();
    }

    /// <summary>
    /// A text box bound two ways to one string field; in the item it fills, it uses sequences 0 to
    /// 4.
    /// </summary>
    private void AddTextBox(RenderTreeBuilder builder, string value, Action<string> setValue, Expression<Func<string>> expression)
    {
        builder.OpenComponent<AdsTextBox>(0);
        builder.AddComponentParameter(1, "ReadOnly", FormController.GetIsReadOnly());
        AddBinding(builder, 2, "Text", value, setValue, expression);
        builder.CloseComponent();
    }

    /// <summary>
    /// A decimal spin edit with a display mask such as "N2"; its binding takes sequences 3 to 5.
    /// </summary>
    private void AddSpinEdit(RenderTreeBuilder builder, string displayFormat, decimal value, Action<decimal> setValue, Expression<Func<decimal>> expression)
    {
        builder.OpenComponent<AdsSpinEdit<decimal>>(0);
        builder.AddComponentParameter(1, "DisplayFormat", displayFormat);
        builder.AddComponentParameter(2, "ReadOnly", FormController.GetIsReadOnly());
        AddBinding(builder, 3, "Value", value, setValue, expression);
        builder.CloseComponent();
    }

    /// <summary>
    /// Adds the two-way binding triple: the value, a Changed callback that writes the new value
    /// through setValue and re-renders this component, and an Expression that lets the EditForm and
    /// the validator identify the field. It uses sequence, sequence + 1 and sequence + 2, so the
    /// caller must leave those numbers free. With sequence 2 it writes Text at 2, TextChanged at 3
    /// and TextExpression at 4.
    /// </summary>
    private void AddBinding<T>(RenderTreeBuilder builder, int sequence, string name, T value, Action<T> setValue, Expression<Func<T>> expression)
    {
        builder.AddComponentParameter(sequence, name, value);
        builder.AddComponentParameter(sequence + 1, name + "Changed", EventCallback.Factory.Create(this, setValue));
        builder.AddComponentParameter(sequence + 2, name + "Expression", expression);
    }
}
