using MyApp.Application.Infrastructure.Interfaces.Commands;

namespace MyApp.AlbaransVentaFormStd.Plugin.Commands.Edit;

/// <summary>
/// Outcome of editing a line: a numeric code plus a translated message.
/// </summary>
public record AlbaraVentaArticleEditCmdResponse : IModificarRes
{
    public int ResultCode { get; init; }
    public string ResultMessage { get; init; } = string.Empty;
}
