/*
 * Wraps an AdsComboBox around rows that a subclass supplies through LoadAsync. The rows are read
 * on the first parameter set, and again only when Filter no longer equals the filter of the last
 * load. Each pick goes through OnValueChangedAsync, which passes the value on through ValueChanged
 * and then raises SelectedItemChangedAsync with the matching row.
 */
using System.Linq.Expressions;
using DevExpress.Blazor;
using MediatR;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MyApp.BlazorComponents.UtilityControls;

namespace MyApp.CBComponents;

/// <summary>
/// A combo box over a table's rows, read through a query; it reads them again when its filter changes, binds
/// Value and raises SelectedItemChangedAsync with the row chosen.
/// </summary>
public abstract class AdsLookupComboBox<TItem, TValue>(string textFieldName, string valueFieldName) : ComponentBase
{
    private List<TItem> items = [];
    /// <summary>
    /// The Filter of the last load, compared with object.Equals, so a filter type without value
    /// equality, rebuilt as a new instance on each render, reloads every time.
    /// </summary>
    private object? loadedFilter;
    /// <summary>
    /// Needed because a null Filter already equals the initial null loadedFilter, yet the rows must
    /// still load once.
    /// </summary>
    private bool loaded;

    [Inject] public ISender Mediator { get; set; } = null!;
    [Parameter] public bool ReadOnly { get; set; }
    [Parameter] public TValue? Value { get; set; }
    [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
    [Parameter] public Expression<Func<TValue>>? ValueExpression { get; set; }
    [Parameter] public EventCallback<TItem> SelectedItemChangedAsync { get; set; }

    /// <summary>
    /// The parameters that select the rows, such as the company or the client.
    /// </summary>
    protected virtual object? Filter => null;

    protected abstract Task<List<TItem>> LoadAsync();

    protected override async Task OnParametersSetAsync()
    {
        if (loaded && Equals(Filter, loadedFilter)) return;
        loadedFilter = Filter;
        loaded = true;
        items = await LoadAsync();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<AdsComboBox<TItem, TValue>>(0);
        builder.AddComponentParameter(1, "Data", items);
        builder.AddComponentParameter(2, "TextFieldName", textFieldName);
        builder.AddComponentParameter(3, "ValueFieldName", valueFieldName);
        builder.AddComponentParameter(4, "ReadOnly", ReadOnly);
        builder.AddComponentParameter(5, "Value", Value);
        builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<TValue>(this, OnValueChangedAsync));
        builder.AddComponentParameter(7, "ValueExpression", ValueExpression);
        builder.CloseComponent();
    }

    private async Task OnValueChangedAsync(TValue value)
    {
        Value = value;
        await ValueChanged.InvokeAsync(value);
        // The row is matched by its value field; when no row holds the chosen value,
        // SelectedItemChangedAsync is not raised.
        var item = items.FirstOrDefault(i => Equals(DxGrid.GetFieldValue(i!, valueFieldName), value));
        if (item != null) await SelectedItemChangedAsync.InvokeAsync(item);
    }
}
