/*
 * Declares the calls the article-line popup uses to create, load and save an
 * AlbaraVentaArticleModel and to fetch article data for a document. Add and save results come back
 * wrapped in Result, each carrying its own command response type.
 */
using MyApp.AlbaransVentaFormStd.Plugin.Commands.Add;
using MyApp.AlbaransVentaFormStd.Plugin.Commands.Edit;
using MyApp.AlbaransVentaFormStd.Plugin.Projections;
using MyApp.AlbaransVentaSharedStd.Projections;
using MyApp.Common.Wrapper;
using MyApp.Facade.UI.Abstractions.Infrastructure;

namespace MyApp.AlbaransVentaFormStd.Plugin.Facade;

public interface IAlbaraVentaArticleFormFacade : IFacade
{
    /// <summary>
    /// A new line starts from its parent document's AlbaraVentaPkeysDto, while InitEditModelAsync
    /// takes the line's own key values as an object array.
    /// </summary>
    Task<AlbaraVentaArticleModel> InitNouModelAsync(AlbaraVentaPkeysDto albaraVentaPkeysDto);
    Task<AlbaraVentaArticleModel> InitEditModelAsync(object[] pkeys);
    Task<ArticleDocumentVentaDto> GetSelArticleDataForDocumentVentaAsync(int keyDoc, string codiArticle);
    Task<Result<AlbaraVentaArticleAddCmdResponse>> AltaArticleAsync(AlbaraVentaArticleModel model);
    Task<Result<AlbaraVentaArticleEditCmdResponse>> SaveExistentModelAsync(AlbaraVentaArticleModel model);
}
