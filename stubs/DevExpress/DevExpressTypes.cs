// Stand-in for DevExpress (a commercial UI and reporting suite that no registry here serves): the types the
// project's components use, rendering plain HTML. Written from the project's callers.
using Microsoft.AspNetCore.Components;

namespace DevExpress.Blazor
{
    public enum CaptionPosition { Horizontal, Vertical }
    public enum TabsRenderMode { Default, OnDemand }
    public enum MemoResizeMode { Disabled, Vertical }
    public enum ButtonRenderStyle { Primary, Info, Dark }
    public enum GridColumnSortOrder { None, Ascending, Descending }
    public enum GridSummaryItemType { None, Sum }

    public interface IGrid { }

    public class PopupClosingEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }

    public class FlyoutClosedEventArgs : EventArgs { }

    public class GridCommandColumnHeaderTemplateContext { }

    public class GridCommandColumnCellDisplayTemplateContext(object dataItem)
    {
        public object DataItem { get; } = dataItem;
    }

    public class GridDataColumnCellDisplayTemplateContext(object dataItem)
    {
        public object DataItem { get; } = dataItem;

        public object? GetRowValue(string fieldName) => DxGrid.GetFieldValue(DataItem, fieldName);
    }

    public class GridCustomizeSummaryDisplayTextEventArgs(DxGridSummaryItem item, object value, string displayText)
    {
        public DxGridSummaryItem Item { get; } = item;
        public object Value { get; } = value;
        public string DisplayText { get; set; } = displayText;
    }

    /// <summary>
    /// A column of the grid: it registers with its grid and renders its header and cells there.
    /// </summary>
    public abstract class GridColumnBase : ComponentBase
    {
        [CascadingParameter] public DxGrid Grid { get; set; } = null!;
        [Parameter] public string? Width { get; set; }

        protected override void OnInitialized() => Grid.AddColumn(this);

        public abstract RenderFragment Header { get; }

        public abstract RenderFragment Cell(object dataItem);
    }

    public class DxGridCommandColumn : GridColumnBase
    {
        [Parameter] public RenderFragment<GridCommandColumnHeaderTemplateContext>? HeaderTemplate { get; set; }
        [Parameter] public RenderFragment<GridCommandColumnCellDisplayTemplateContext>? CellDisplayTemplate { get; set; }

        public override RenderFragment Header => HeaderTemplate?.Invoke(new GridCommandColumnHeaderTemplateContext()) ?? (_ => { });

        public override RenderFragment Cell(object dataItem) => CellDisplayTemplate?.Invoke(new GridCommandColumnCellDisplayTemplateContext(dataItem)) ?? (_ => { });
    }

    public class DxGridDataColumn : GridColumnBase
    {
        [Parameter] public string Caption { get; set; } = string.Empty;
        [Parameter] public string FieldName { get; set; } = string.Empty;
        [Parameter] public int SortIndex { get; set; } = -1;
        [Parameter] public GridColumnSortOrder SortOrder { get; set; }
        [Parameter] public RenderFragment<GridDataColumnCellDisplayTemplateContext>? CellDisplayTemplate { get; set; }

        public override RenderFragment Header => b => b.AddContent(0, Caption);

        public override RenderFragment Cell(object dataItem) =>
            CellDisplayTemplate?.Invoke(new GridDataColumnCellDisplayTemplateContext(dataItem)) ?? (b => b.AddContent(0, DxGrid.GetFieldValue(dataItem, FieldName)));
    }

    public class DxGridSummaryItem : ComponentBase
    {
        [CascadingParameter] public DxGrid Grid { get; set; } = null!;
        [Parameter] public GridSummaryItemType SummaryType { get; set; }
        [Parameter] public string Name { get; set; } = string.Empty;
        [Parameter] public string FieldName { get; set; } = string.Empty;
        [Parameter] public string? ValueDisplayFormat { get; set; }

        protected override void OnInitialized() => Grid.AddSummary(this);
    }

    /// <summary>
    /// A button built as an object and placed by a button slot; its properties are the component's parameters.
    /// </summary>
    public partial class DxButton
    {
        [Parameter] public string? Text { get; set; }
        [Parameter] public string? IconCssClass { get; set; }
        [Parameter] public string? CssClass { get; set; }
        [Parameter] public ButtonRenderStyle RenderStyle { get; set; }
        [Parameter] public EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs> Click { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object>? Attributes { get; set; }
    }
}

namespace DevExpress.Data.Linq
{
    /// <summary>
    /// A data source over a query, read each time the grid shows it.
    /// </summary>
    public class EntityInstantFeedbackSource(IQueryable queryableSource)
    {
        public IQueryable QueryableSource { get; } = queryableSource;
    }
}

namespace DevExpress.XtraReports.UI
{
    /// <summary>
    /// A plain report: its name and the lines it prints.
    /// </summary>
    public class XtraReport
    {
        public string DisplayName { get; set; } = string.Empty;
        public IList<string> Lines { get; set; } = [];
    }
}
