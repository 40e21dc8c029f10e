using DevExpress.Blazor;

namespace MyApp.BlazorComponents;

/// <summary>
/// The grid of a document's lines.
/// </summary>
public class AdsGridLinies : DxGrid { }
