using MyApp.Application.Infrastructure.Interfaces.Commands;

namespace MyApp.AlbaransVentaFormStd.Plugin.Commands.Edit;

/// <summary>
/// The new members hide those of IModificarRes, so callers that see only the interface get its
/// members, not these.
/// </summary>
public record AlbaraVentaArticleEditCmdResponse : IModificarRes
{
    public new int ResultCode { get; init; }
    public new string ResultMessage { get; init; } = string.Empty;
}
