// The lists that the lookup combo boxes show, one query per table.
using Dotnetsvcs.DbCtx.Abstractions;
using MediatR;
using Microsoft.EntityFrameworkCore;
using MyApp.Domain.Entities;

namespace MyApp.Application.Features.MagatzemFeatures.Queries
{
    using MyApp.Application.Features.MagatzemFeatures.Projections;

    /// <summary>
    /// The company code is the only filter. Warehouses are keyed per company, so the same warehouse
    /// code can appear under another company.
    /// </summary>
    public record GetMagatzemsMinimalQuery(int CodiEmpresa) : IRequest<List<MagatzemMinimalRes>>;

    /// <summary>
    /// Each handler below follows the same steps: create a context, read without tracking, filter
    /// by company where the table has a company code, order by code, project into the Res type, and
    /// return an empty list when no row matches.
    /// </summary>
    internal class GetMagatzemsMinimalQueryHandler(IDbCtxWrapperFactory dbCtxWrapperFactory) : IRequestHandler<GetMagatzemsMinimalQuery, List<MagatzemMinimalRes>>
    {
        public async Task<List<MagatzemMinimalRes>> Handle(GetMagatzemsMinimalQuery query, CancellationToken cancellationToken)
        {
            // The context is disposed when Handle returns, which is after ToListAsync has read
            // every row; a query returned unexecuted would run against a disposed context.
            using var ctx = dbCtxWrapperFactory.Create();
            // Reads the same rows that GetFirstMagatzemQuery takes the first of, but returns all
            // of them.
            return await ctx.SetAsNoTracking<Magatzem>().Where(e => e.CodiEmpresa == query.CodiEmpresa).OrderBy(e => e.CodiMagatzem)
                .Select(e => new MagatzemMinimalRes { CodiEmpresa = e.CodiEmpresa, CodiMagatzem = e.CodiMagatzem, NomMagatzem = e.NomMagatzem })
                .ToListAsync(cancellationToken);
        }
    }
}

namespace MyApp.Application.Features.TarifaFeatures.Queries
{
    using MyApp.Application.Features.TarifaFeatures.Projections;

    /// <summary>
    /// Tariffs are keyed by company and code, so only this company's tariffs are listed.
    /// </summary>
    public record GetTarifesMinimalQuery(int CodiEmpresa) : IRequest<List<TarifaMinimalRes>>;

    internal class GetTarifesMinimalQueryHandler(IDbCtxWrapperFactory dbCtxWrapperFactory) : IRequestHandler<GetTarifesMinimalQuery, List<TarifaMinimalRes>>
    {
        public async Task<List<TarifaMinimalRes>> Handle(GetTarifesMinimalQuery query, CancellationToken cancellationToken)
        {
            using var ctx = dbCtxWrapperFactory.Create();
            // CodiTarifa is numeric, so tariff 9 comes before tariff 10.
            return await ctx.SetAsNoTracking<Tarifa>().Where(e => e.CodiEmpresa == query.CodiEmpresa).OrderBy(e => e.CodiTarifa)
                .Select(e => new TarifaMinimalRes { CodiEmpresa = e.CodiEmpresa, CodiTarifa = e.CodiTarifa, NomTarifa = e.NomTarifa })
                .ToListAsync(cancellationToken);
        }
    }
}

namespace MyApp.Application.Features.MonedaFeatures.Queries
{
    using MyApp.Application.Features.MonedaFeatures.Projections;

    /// <summary>
    /// Currencies have no company code, so the query takes no parameters and lists them all.
    /// </summary>
    public record GetMonedesMinimalQuery() : IRequest<List<MonedaMinimalRes>>;

    internal class GetMonedesMinimalQueryHandler(IDbCtxWrapperFactory dbCtxWrapperFactory) : IRequestHandler<GetMonedesMinimalQuery, List<MonedaMinimalRes>>
    {
        public async Task<List<MonedaMinimalRes>> Handle(GetMonedesMinimalQuery query, CancellationToken cancellationToken)
        {
            using var ctx = dbCtxWrapperFactory.Create();
            // The code is a string, so the order follows the database's text ordering for that
            // column.
            return await ctx.SetAsNoTracking<Moneda>().OrderBy(e => e.CodiMoneda)
                .Select(e => new MonedaMinimalRes { CodiMoneda = e.CodiMoneda, NomMoneda = e.NomMoneda, DecimalImport = e.DecimalImport, DecimalPreu = e.DecimalPreu })
                .ToListAsync(cancellationToken);
        }
    }
}

namespace MyApp.Application.Features.FormaPagoFeatures.Queries
{
    using MyApp.Application.Features.FormaPagoFeatures.Projections;

    /// <summary>
    /// Payment methods are not keyed per company, so every row is listed.
    /// </summary>
    public record GetFormesPagoMinimalQuery() : IRequest<List<FormaPagoMinimalRes>>;

    internal class GetFormesPagoMinimalQueryHandler(IDbCtxWrapperFactory dbCtxWrapperFactory) : IRequestHandler<GetFormesPagoMinimalQuery, List<FormaPagoMinimalRes>>
    {
        public async Task<List<FormaPagoMinimalRes>> Handle(GetFormesPagoMinimalQuery query, CancellationToken cancellationToken)
        {
            using var ctx = dbCtxWrapperFactory.Create();
            // CodiFormaPago is a string, so the order is textual: a code "10" sorts before "9".
            return await ctx.SetAsNoTracking<FormaPago>().OrderBy(e => e.CodiFormaPago)
                .Select(e => new FormaPagoMinimalRes { CodiFormaPago = e.CodiFormaPago, NomFormaPago = e.NomFormaPago })
                .ToListAsync(cancellationToken);
        }
    }
}

namespace MyApp.Application.Features.RepresentantFeatures.Queries
{
    using MyApp.Application.Features.RepresentantFeatures.Projections;

    /// <summary>
    /// Representatives are keyed per company, so only the company's own are listed.
    /// </summary>
    public record GetRepresentantsMinimalQuery(int CodiEmpresa) : IRequest<List<RepresentantMinimalRes>>;

    internal class GetRepresentantsMinimalQueryHandler(IDbCtxWrapperFactory dbCtxWrapperFactory) : IRequestHandler<GetRepresentantsMinimalQuery, List<RepresentantMinimalRes>>
    {
        public async Task<List<RepresentantMinimalRes>> Handle(GetRepresentantsMinimalQuery query, CancellationToken cancellationToken)
        {
            using var ctx = dbCtxWrapperFactory.Create();
            // Only the fiscal name is projected as the display text.
            return await ctx.SetAsNoTracking<Representant>().Where(e => e.CodiEmpresa == query.CodiEmpresa).OrderBy(e => e.CodiRepresentant)
                .Select(e => new RepresentantMinimalRes { CodiEmpresa = e.CodiEmpresa, CodiRepresentant = e.CodiRepresentant, NomFiscal = e.NomFiscal })
                .ToListAsync(cancellationToken);
        }
    }
}

namespace MyApp.Application.Features.CreditorFeatures.Queries
{
    using MyApp.Application.Features.CreditorFeatures.Projections;

    /// <summary>
    /// Creditors are keyed per company, so the filter limits the list to this company.
    /// </summary>
    public record GetCreditorsMinimalQuery(int CodiEmpresa) : IRequest<List<CreditorMinimalRes>>;

    internal class GetCreditorsMinimalQueryHandler(IDbCtxWrapperFactory dbCtxWrapperFactory) : IRequestHandler<GetCreditorsMinimalQuery, List<CreditorMinimalRes>>
    {
        public async Task<List<CreditorMinimalRes>> Handle(GetCreditorsMinimalQuery query, CancellationToken cancellationToken)
        {
            using var ctx = dbCtxWrapperFactory.Create();
            // Ordered by the numeric creditor code; a sales note links to a creditor through the
            // same company and code pair.
            return await ctx.SetAsNoTracking<Creditor>().Where(e => e.CodiEmpresa == query.CodiEmpresa).OrderBy(e => e.CodiCreditor)
                .Select(e => new CreditorMinimalRes { CodiEmpresa = e.CodiEmpresa, CodiCreditor = e.CodiCreditor, NomFiscal = e.NomFiscal })
                .ToListAsync(cancellationToken);
        }
    }
}

namespace MyApp.Application.Features.ModalitatIvaFeatures.Queries
{
    using MyApp.Application.Features.ModalitatIvaFeatures.Projections;

    /// <summary>
    /// ModalitatIva rows have no company code, so the list is shared by every company.
    /// </summary>
    public record GetModalitatsIvaMinimalQuery() : IRequest<List<ModalitatIvaMinimalRes>>;

    internal class GetModalitatsIvaMinimalQueryHandler(IDbCtxWrapperFactory dbCtxWrapperFactory) : IRequestHandler<GetModalitatsIvaMinimalQuery, List<ModalitatIvaMinimalRes>>
    {
        public async Task<List<ModalitatIvaMinimalRes>> Handle(GetModalitatsIvaMinimalQuery query, CancellationToken cancellationToken)
        {
            using var ctx = dbCtxWrapperFactory.Create();
            // Numeric order by CodiModalitatIva.
            return await ctx.SetAsNoTracking<ModalitatIva>().OrderBy(e => e.CodiModalitatIva)
                .Select(e => new ModalitatIvaMinimalRes { CodiModalitatIva = e.CodiModalitatIva, Descripcio = e.Descripcio })
                .ToListAsync(cancellationToken);
        }
    }
}

namespace MyApp.Application.Features.PaisFeatures.Queries
{
    using MyApp.Application.Features.PaisFeatures.Projections;

    /// <summary>
    /// Countries are keyed by CodiPais alone, so the list is the same for every company.
    /// </summary>
    public record GetPaisosMinimalQuery() : IRequest<List<PaisMinimalRes>>;

    internal class GetPaisosMinimalQueryHandler(IDbCtxWrapperFactory dbCtxWrapperFactory) : IRequestHandler<GetPaisosMinimalQuery, List<PaisMinimalRes>>
    {
        public async Task<List<PaisMinimalRes>> Handle(GetPaisosMinimalQuery query, CancellationToken cancellationToken)
        {
            using var ctx = dbCtxWrapperFactory.Create();
            // The country code is a string, so the order is textual.
            return await ctx.SetAsNoTracking<Pais>().OrderBy(e => e.CodiPais)
                .Select(e => new PaisMinimalRes { CodiPais = e.CodiPais, NomPais = e.NomPais })
                .ToListAsync(cancellationToken);
        }
    }
}

namespace MyApp.Application.Features.ArticleFeatures.Queries
{
    using MyApp.Application.Features.ArticleFeatures.Projections;

    /// <summary>
    /// Articles are keyed by company and a string code.
    /// </summary>
    public record GetArticlesMinimalQuery(int CodiEmpresa) : IRequest<List<ArticleMinimalRes>>;

    internal class GetArticlesMinimalQueryHandler(IDbCtxWrapperFactory dbCtxWrapperFactory) : IRequestHandler<GetArticlesMinimalQuery, List<ArticleMinimalRes>>
    {
        public async Task<List<ArticleMinimalRes>> Handle(GetArticlesMinimalQuery query, CancellationToken cancellationToken)
        {
            using var ctx = dbCtxWrapperFactory.Create();
            // Textual order on a string code: "A10" sorts before "A9".
            return await ctx.SetAsNoTracking<Article>().Where(e => e.CodiEmpresa == query.CodiEmpresa).OrderBy(e => e.CodiArticle)
                .Select(e => new ArticleMinimalRes { CodiEmpresa = e.CodiEmpresa, CodiArticle = e.CodiArticle, NomArticle = e.NomArticle })
                .ToListAsync(cancellationToken);
        }
    }
}

namespace MyApp.Application.Features.TipusIvaFeatures.Queries
{
    using MyApp.Application.Features.TipusIvaFeatures.Projections;

    /// <summary>
    /// TipusIva rows have no company code, so every row is listed.
    /// </summary>
    public record GetTipusIvesMinimalQuery() : IRequest<List<TipusIvaMinimalRes>>;

    internal class GetTipusIvesMinimalQueryHandler(IDbCtxWrapperFactory dbCtxWrapperFactory) : IRequestHandler<GetTipusIvesMinimalQuery, List<TipusIvaMinimalRes>>
    {
        public async Task<List<TipusIvaMinimalRes>> Handle(GetTipusIvesMinimalQuery query, CancellationToken cancellationToken)
        {
            using var ctx = dbCtxWrapperFactory.Create();
            // Sales note lines reference these rows by CodiTipusIva through the foreign key
            // configured in AppDbContext.
            return await ctx.SetAsNoTracking<TipusIva>().OrderBy(e => e.CodiTipusIva)
                .Select(e => new TipusIvaMinimalRes { CodiTipusIva = e.CodiTipusIva, NomIva = e.NomIva })
                .ToListAsync(cancellationToken);
        }
    }
}
