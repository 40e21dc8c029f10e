/*
 * Result of adding a document line: a status code, a message and, on success, the line's KeyDoc
 * and Linia keys.
 */
using MyApp.Application.Infrastructure.Interfaces.Commands;
using MyApp.AlbaransVentaFormStd.Plugin.Projections;

namespace MyApp.AlbaransVentaFormStd.Plugin.Commands.Add;

public record AlbaraVentaArticleAddCmdResponse : IAltaRes
{
    public AlbaraVentaArticlePkeysDto? AlbaraVentaArticlePkeysDto { get; init; }
    public int ResultCode { get; set; }
    public string ResultMessage { get; init; } = string.Empty;
}
