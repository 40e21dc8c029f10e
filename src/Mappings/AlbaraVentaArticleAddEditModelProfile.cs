/*
 * AutoMapper profile for sales document lines, following the same pattern as the header profile.
 * Line entity and add/edit commands map both ways, and entity maps to model and model to commands.
 * It also maps ArticleDocumentVentaDto onto AlbaraVentaArticleResponse, so members sharing a name
 * are copied across.
 */
using AutoMapper;
using MyApp.AlbaransVentaFormStd.Plugin.Commands.Add;
using MyApp.AlbaransVentaFormStd.Plugin.Commands.Edit;
using MyApp.AlbaransVentaFormStd.Plugin.Projections;
using MyApp.Domain.Entities;

namespace MyApp.AlbaransVentaFormStd.Plugin.Mappings;

public class AlbaraVentaArticleAddEditModelProfile : Profile
{
    public AlbaraVentaArticleAddEditModelProfile()
    {
        // Each ReverseMap adds the opposite direction, so commands can be mapped back onto an
        // AlbaraVentaArticle entity.
        CreateMap<AlbaraVentaArticle, AlbaraVentaArticleAddCmd>().ReverseMap();
        CreateMap<AlbaraVentaArticle, AlbaraVentaArticleEditCmd>().ReverseMap();

        //Domain -> Model
        CreateMap<AlbaraVentaArticle, AlbaraVentaArticleModel>();

        // Model -> Cmd
        CreateMap<AlbaraVentaArticleModel, AlbaraVentaArticleAddCmd>();
        CreateMap<AlbaraVentaArticleModel, AlbaraVentaArticleEditCmd>();

        // Article data -> Model (AssignaDadesArticle)
        CreateMap<ArticleDocumentVentaDto, AlbaraVentaArticleResponse>();
    }
}
