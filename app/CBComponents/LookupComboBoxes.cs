// The lookup combo boxes: each lists its table's rows, of the company or client it is given.
using Microsoft.AspNetCore.Components;
using MyApp.Application.Features.ArticleFeatures.Projections;
using MyApp.Application.Features.ArticleFeatures.Queries;
using MyApp.Application.Features.ClientFeatures.Projections;
using MyApp.Application.Features.ClientFeatures.Queries;
using MyApp.Application.Features.CreditorFeatures.Projections;
using MyApp.Application.Features.CreditorFeatures.Queries;
using MyApp.Application.Features.FormaPagoFeatures.Projections;
using MyApp.Application.Features.FormaPagoFeatures.Queries;
using MyApp.Application.Features.MagatzemFeatures.Projections;
using MyApp.Application.Features.MagatzemFeatures.Queries;
using MyApp.Application.Features.ModalitatIvaFeatures.Projections;
using MyApp.Application.Features.ModalitatIvaFeatures.Queries;
using MyApp.Application.Features.MonedaFeatures.Projections;
using MyApp.Application.Features.MonedaFeatures.Queries;
using MyApp.Application.Features.PaisFeatures.Projections;
using MyApp.Application.Features.PaisFeatures.Queries;
using MyApp.Application.Features.RepresentantFeatures.Projections;
using MyApp.Application.Features.RepresentantFeatures.Queries;
using MyApp.Application.Features.TarifaFeatures.Projections;
using MyApp.Application.Features.TarifaFeatures.Queries;
using MyApp.Application.Features.TipusIvaFeatures.Projections;
using MyApp.Application.Features.TipusIvaFeatures.Queries;
using MyApp.Application.Features.ClientFeatures.Queries.GetPaginatedClientsMinimal;

namespace MyApp.CBComponents.Magatzem
{
    /// <summary>
    /// Warehouse combo: nameof passes the NomMagatzem and CodiMagatzem property names to the base,
    /// so renaming either property breaks the build here.
    /// </summary>
    public class AdsMagatzemComboBox() : AdsLookupComboBox<MagatzemMinimalRes, int>(nameof(MagatzemMinimalRes.NomMagatzem), nameof(MagatzemMinimalRes.CodiMagatzem))
    {
        /// <summary>
        /// Company whose warehouses are listed; 0 by default until the parent sets the parameter.
        /// </summary>
        [Parameter] public int CodiEmpresa { get; set; }
        /// <summary>
        /// Boxes the company code as an object; a different CodiEmpresa gives a Filter unequal to
        /// the old one under object.Equals.
        /// </summary>
        protected override object? Filter => CodiEmpresa;
        /// <summary>
        /// Reads CodiEmpresa at call time, so the list belongs to whichever company is set when
        /// LoadAsync runs.
        /// </summary>
        protected override Task<List<MagatzemMinimalRes>> LoadAsync() => Mediator.Send(new GetMagatzemsMinimalQuery(CodiEmpresa));
    }
}

namespace MyApp.CBComponents.Client
{
    /// <summary>
    /// Client combo: names NomFiscal and CodiClient of ClientMinimalRes for the base.
    /// </summary>
    public class AdsClientComboBox() : AdsLookupComboBox<ClientMinimalRes, int>(nameof(ClientMinimalRes.NomFiscal), nameof(ClientMinimalRes.CodiClient))
    {
        [Parameter] public int CodiEmpresa { get; set; }
        protected override object? Filter => CodiEmpresa;
        /// <summary>
        /// Only the company code goes into the query; this combo passes no page number or page
        /// size.
        /// </summary>
        protected override Task<List<ClientMinimalRes>> LoadAsync() => Mediator.Send(new GetPaginatedClientsMinimalQuery(CodiEmpresa));
    }
}

namespace MyApp.CBComponents.Client
{
    /// <summary>
    /// Address combo: names Descripcio and CodiAdreca, and its list depends on two parameters
    /// instead of one.
    /// </summary>
    public class AdsClientAdrecaComboBox() : AdsLookupComboBox<ClientAdrecaMinimalRes, int>(nameof(ClientAdrecaMinimalRes.Descripcio), nameof(ClientAdrecaMinimalRes.CodiAdreca))
    {
        [Parameter] public int CodiEmpresa { get; set; }
        /// <summary>
        /// Client whose addresses are listed; like CodiEmpresa it is 0 until the parent sets it.
        /// </summary>
        [Parameter] public int CodiClient { get; set; }
        /// <summary>
        /// A value tuple boxed as object; Equals compares both elements, so (1, 7) equals another
        /// (1, 7) but not (1, 8).
        /// </summary>
        protected override object? Filter => (CodiEmpresa, CodiClient);
        /// <summary>
        /// Both codes go into the query, so the list holds only one client's addresses within one
        /// company.
        /// </summary>
        protected override Task<List<ClientAdrecaMinimalRes>> LoadAsync() => Mediator.Send(new GetClientAdrecesMinimalQuery(CodiEmpresa, CodiClient));
    }
}

namespace MyApp.CBComponents.Tarifa
{
    /// <summary>
    /// Tariff combo, scoped by company like the warehouse combo: CodiEmpresa feeds both Filter and
    /// the query.
    /// </summary>
    public class AdsTarifaComboBox() : AdsLookupComboBox<TarifaMinimalRes, int>(nameof(TarifaMinimalRes.NomTarifa), nameof(TarifaMinimalRes.CodiTarifa))
    {
        [Parameter] public int CodiEmpresa { get; set; }
        protected override object? Filter => CodiEmpresa;
        protected override Task<List<TarifaMinimalRes>> LoadAsync() => Mediator.Send(new GetTarifesMinimalQuery(CodiEmpresa));
    }
}

namespace MyApp.CBComponents.Moneda
{
    /// <summary>
    /// Currency combo: its key type argument is string rather than int, and it declares no
    /// parameters and no Filter override.
    /// </summary>
    public class AdsMonedaComboBox() : AdsLookupComboBox<MonedaMinimalRes, string>(nameof(MonedaMinimalRes.NomMoneda), nameof(MonedaMinimalRes.CodiMoneda))
    {
        /// <summary>
        /// The query takes no arguments, so every instance asks for the same list whatever company
        /// it sits in.
        /// </summary>
        protected override Task<List<MonedaMinimalRes>> LoadAsync() => Mediator.Send(new GetMonedesMinimalQuery());
    }
}

namespace MyApp.CBComponents.FormaPago
{
    /// <summary>
    /// Payment-method combo: string key, no parameters and a query without arguments, like the
    /// currency combo.
    /// </summary>
    public class AdsFormaPagoComboBox() : AdsLookupComboBox<FormaPagoMinimalRes, string>(nameof(FormaPagoMinimalRes.NomFormaPago), nameof(FormaPagoMinimalRes.CodiFormaPago))
    {
        protected override Task<List<FormaPagoMinimalRes>> LoadAsync() => Mediator.Send(new GetFormesPagoMinimalQuery());
    }
}

namespace MyApp.CBComponents.Representant
{
    /// <summary>
    /// Sales-representative combo, scoped by company: CodiEmpresa feeds both Filter and the query.
    /// </summary>
    public class AdsRepresentantComboBox() : AdsLookupComboBox<RepresentantMinimalRes, int>(nameof(RepresentantMinimalRes.NomFiscal), nameof(RepresentantMinimalRes.CodiRepresentant))
    {
        [Parameter] public int CodiEmpresa { get; set; }
        protected override object? Filter => CodiEmpresa;
        protected override Task<List<RepresentantMinimalRes>> LoadAsync() => Mediator.Send(new GetRepresentantsMinimalQuery(CodiEmpresa));
    }
}

namespace MyApp.CBComponents.Creditor
{
    /// <summary>
    /// Creditor combo with the same company scoping; like the client and sales-representative
    /// combos it names NomFiscal.
    /// </summary>
    public class AdsCreditorComboBox() : AdsLookupComboBox<CreditorMinimalRes, int>(nameof(CreditorMinimalRes.NomFiscal), nameof(CreditorMinimalRes.CodiCreditor))
    {
        [Parameter] public int CodiEmpresa { get; set; }
        protected override object? Filter => CodiEmpresa;
        protected override Task<List<CreditorMinimalRes>> LoadAsync() => Mediator.Send(new GetCreditorsMinimalQuery(CodiEmpresa));
    }
}

namespace MyApp.CBComponents.ModalitatIva
{
    /// <summary>
    /// VAT-scheme combo: int key but no company parameter, since its query takes no arguments.
    /// </summary>
    public class AdsModalitatIvaComboBox() : AdsLookupComboBox<ModalitatIvaMinimalRes, int>(nameof(ModalitatIvaMinimalRes.Descripcio), nameof(ModalitatIvaMinimalRes.CodiModalitatIva))
    {
        protected override Task<List<ModalitatIvaMinimalRes>> LoadAsync() => Mediator.Send(new GetModalitatsIvaMinimalQuery());
    }
}

namespace MyApp.CBComponents.Pais
{
    /// <summary>
    /// Country combo: string key and no parameters; every instance loads the same list.
    /// </summary>
    public class AdsPaisComboBox() : AdsLookupComboBox<PaisMinimalRes, string>(nameof(PaisMinimalRes.NomPais), nameof(PaisMinimalRes.CodiPais))
    {
        protected override Task<List<PaisMinimalRes>> LoadAsync() => Mediator.Send(new GetPaisosMinimalQuery());
    }
}

namespace MyApp.CBComponents.Article
{
    /// <summary>
    /// Article combo: its key type is string, while its Filter is still the int company code.
    /// </summary>
    public class AdsArticleComboBox() : AdsLookupComboBox<ArticleMinimalRes, string>(nameof(ArticleMinimalRes.NomArticle), nameof(ArticleMinimalRes.CodiArticle))
    {
        [Parameter] public int CodiEmpresa { get; set; }
        protected override object? Filter => CodiEmpresa;
        protected override Task<List<ArticleMinimalRes>> LoadAsync() => Mediator.Send(new GetArticlesMinimalQuery(CodiEmpresa));
    }
}

namespace MyApp.CBComponents.TipusIva
{
    /// <summary>
    /// VAT-type combo: int key, no company parameter and a query without arguments.
    /// </summary>
    public class AdsTipusIvaComboBox() : AdsLookupComboBox<TipusIvaMinimalRes, int>(nameof(TipusIvaMinimalRes.NomIva), nameof(TipusIvaMinimalRes.CodiTipusIva))
    {
        protected override Task<List<TipusIvaMinimalRes>> LoadAsync() => Mediator.Send(new GetTipusIvesMinimalQuery());
    }
}
