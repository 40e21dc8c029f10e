/*
 * AutoMapper profile for the sales document header. Domain entity and add/edit commands map both
 * ways, and the entity maps one way into the form model, which then maps on to either command by
 * matching member names.
 */
using AutoMapper;
using MyApp.AlbaransVentaFormStd.Plugin.Commands.Add;
using MyApp.AlbaransVentaFormStd.Plugin.Commands.Edit;
using MyApp.AlbaransVentaFormStd.Plugin.Projections;
using MyApp.Domain.Entities;

namespace MyApp.AlbaransVentaFormStd.Plugin.Mappings;

public class AlbaraVentaAddEditModelProfile : Profile
{
    public AlbaraVentaAddEditModelProfile()
    {
        // ReverseMap also registers command-to-entity, so a command can be applied back onto an
        // AlbaraVenta without a second CreateMap line.
        CreateMap<AlbaraVenta, AlbaraVentaAddCmd>().ReverseMap();
        CreateMap<AlbaraVenta, AlbaraVentaEditCmd>().ReverseMap();

        // Domanin -> Model
        CreateMap<AlbaraVenta, AlbaraVentaModel>();

        // Model -> Cmd
        CreateMap<AlbaraVentaModel, AlbaraVentaAddCmd>();
        CreateMap<AlbaraVentaModel, AlbaraVentaEditCmd>();
    }
}
