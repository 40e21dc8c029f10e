/*
 * Read-only client queries served through MediatR: a company's client list, a client's addresses,
 * and the data that a sales document copies from a client or from one of its addresses. Each
 * handler creates its own context from the factory and disposes it when Handle returns. Only the
 * sales-document query reaches beyond one table. It loads the client by key, then sends two more
 * requests through ISender, one for the currency's decimals and one for its rate on the document
 * date, and it fills the shipping fields from the client's default address.
 */
using Dotnetsvcs.DbCtx.Abstractions;
using MediatR;
using Microsoft.EntityFrameworkCore;
using MyApp.Application.Features.ClientFeatures.Projections;
using MyApp.Application.Features.MonedaCanviFeatures.Queries;
using MyApp.Application.Features.MonedaFeatures.Queries;
using MyApp.Domain.Entities;

namespace MyApp.Application.Features.ClientFeatures.Queries.GetPaginatedClientsMinimal
{
    /// <summary>
    /// The clients of a company, by code.
    /// </summary>
    public record GetPaginatedClientsMinimalQuery(int CodiEmpresa) : IRequest<List<ClientMinimalRes>>;

    /// <summary>
    /// Returns every client of the company in one list, ordered by client code; a company with no
    /// clients yields an empty list.
    /// </summary>
    internal class GetPaginatedClientsMinimalQueryHandler(IDbCtxWrapperFactory dbCtxWrapperFactory)
        : IRequestHandler<GetPaginatedClientsMinimalQuery, List<ClientMinimalRes>>
    {
        public async Task<List<ClientMinimalRes>> Handle(GetPaginatedClientsMinimalQuery query, CancellationToken cancellationToken)
        {
            using var ctx = dbCtxWrapperFactory.Create();
            // The no-tracking read with a Select projection fetches only three columns, and the
            // list is materialised before the context is disposed.
            return await ctx.SetAsNoTracking<Client>().Where(c => c.CodiEmpresa == query.CodiEmpresa).OrderBy(c => c.CodiClient)
                .Select(c => new ClientMinimalRes { CodiEmpresa = c.CodiEmpresa, CodiClient = c.CodiClient, NomFiscal = c.NomFiscal })
                .ToListAsync(cancellationToken);
        }
    }
}

namespace MyApp.Application.Features.ClientFeatures.Queries
{
    /// <summary>
    /// The shipping addresses of one client.
    /// </summary>
    public record GetClientAdrecesMinimalQuery(int CodiEmpresa, int CodiClient) : IRequest<List<ClientAdrecaMinimalRes>>;

    /// <summary>
    /// A client's defaults for a new sales document.
    /// </summary>
    public record GetClientDocumentVentaQuery(int CodiEmpresa, int CodiClient, DateTime Data) : IRequest<ClientDocumentVentaDto>;

    /// <summary>
    /// What a sales document takes from one shipping address of a client.
    /// </summary>
    public record GetClientAdrecaDocumentVentaQuery(int CodiEmpresa, int CodiClient, int CodiAdreca) : IRequest<ClientAdrecaDocumentVentaDto>;

    /// <summary>
    /// One class answers three request types; only the sales-document handler uses the injected
    /// ISender.
    /// </summary>
    internal class ClientQueriesHandler(IDbCtxWrapperFactory dbCtxWrapperFactory, ISender sender) :
        IRequestHandler<GetClientAdrecesMinimalQuery, List<ClientAdrecaMinimalRes>>,
        IRequestHandler<GetClientDocumentVentaQuery, ClientDocumentVentaDto>,
        IRequestHandler<GetClientAdrecaDocumentVentaQuery, ClientAdrecaDocumentVentaDto>
    {
        public async Task<List<ClientAdrecaMinimalRes>> Handle(GetClientAdrecesMinimalQuery query, CancellationToken cancellationToken)
        {
            using var ctx = dbCtxWrapperFactory.Create();
            // Ordered by address code. An unknown client or a client with no addresses gives an
            // empty list rather than an error.
            return await ctx.SetAsNoTracking<ClientAdreca>()
                .Where(a => a.CodiEmpresa == query.CodiEmpresa && a.CodiClient == query.CodiClient).OrderBy(a => a.CodiAdreca)
                .Select(a => new ClientAdrecaMinimalRes { CodiEmpresa = a.CodiEmpresa, CodiClient = a.CodiClient, CodiAdreca = a.CodiAdreca, Descripcio = a.Descripcio })
                .ToListAsync(cancellationToken);
        }

        /// <summary>
        /// The exchange rate is the currency's last one dated up to Data, and the shipping data come from the
        /// client's default address.
        /// </summary>
        public async Task<ClientDocumentVentaDto> Handle(GetClientDocumentVentaQuery query, CancellationToken cancellationToken)
        {
            using var ctx = dbCtxWrapperFactory.Create();
            // FindAsync takes the key values in HasKey order, company first and then client. A
            // missing client throws KeyNotFoundException, and the message names only the client
            // code.
            var client = await ctx.FindAsync<Client>(query.CodiEmpresa, query.CodiClient) ?? throw new KeyNotFoundException($"Client {query.CodiClient}");
            // A client whose currency code has no Moneda row makes GetMonedaMinimalQuery throw,
            // and that failure ends this whole query.
            var moneda = await sender.Send(new GetMonedaMinimalQuery(client.CodiMoneda), cancellationToken);
            // Example: with rates dated the 1st and the 15th and Data the 10th, the rate of the
            // 1st is used; with no rate before Data, the rate is 1.
            var canvi = await sender.Send(new GetMonedaCanviQuery(client.CodiMoneda, query.Data), cancellationToken);
            // Picks the address whose code equals the client's default CodiAdreca; when none
            // matches, a new ClientAdreca supplies the shipping fields instead of an exception.
            var adreca = client.Adreces.FirstOrDefault(a => a.CodiAdreca == client.CodiAdreca) ?? new ClientAdreca();
            return new ClientDocumentVentaDto
            {
                CodiClient = client.CodiClient, Frequencia = client.Frequencia, CodiMoneda = client.CodiMoneda,
                CanviDivisa = canvi.Canvi, NumDecimalsImport = moneda.DecimalImport, CodiFormaPago = client.CodiFormaPago,
                Ports = client.Ports, CodiModalitatIva = client.CodiModalitatIva, CodiAdreca = client.CodiAdreca,
                NomEnvio = adreca.Nom, Nom2Envio = adreca.Nom2, DirEnvio = adreca.Direccio, Dir2Envio = adreca.Direccio2,
                CodiPostalEnvio = adreca.CodiPostal, PoblacioEnvio = adreca.Poblacio, ProvinciaEnvio = adreca.Provincia,
                PaisEnvio = adreca.CodiPais, CodiTarifa = client.CodiTarifa, CodiRepresentant = client.CodiRepresentant,
                CodiCreditor = client.CodiCreditor
            };
        }

        public async Task<ClientAdrecaDocumentVentaDto> Handle(GetClientAdrecaDocumentVentaQuery query, CancellationToken cancellationToken)
        {
            using var ctx = dbCtxWrapperFactory.Create();
            // Looks the address up by its full three-part key. Unlike the default-address lookup
            // above, a missing address throws.
            var adreca = await ctx.FindAsync<ClientAdreca>(query.CodiEmpresa, query.CodiClient, query.CodiAdreca)
                         ?? throw new KeyNotFoundException($"Adreça {query.CodiClient}/{query.CodiAdreca}");
            // Tariff, representative and creditor are taken from the address, so they may differ
            // from the client's own values.
            return new ClientAdrecaDocumentVentaDto
            {
                NomEnvio = adreca.Nom, Nom2Envio = adreca.Nom2, DirEnvio = adreca.Direccio, Dir2Envio = adreca.Direccio2,
                CodiPostalEnvio = adreca.CodiPostal, PoblacioEnvio = adreca.Poblacio, ProvinciaEnvio = adreca.Provincia,
                CodiPaisEnvio = adreca.CodiPais, CodiTarifa = adreca.CodiTarifa, CodiRepresentant = adreca.CodiRepresentant,
                CodiCreditor = adreca.CodiCreditor
            };
        }
    }
}
