/*
 * Declares the request for editing one sales delivery note by its integer key; it is answered with
 * a Result wrapping AlbaraVentaModel.
 */
using AutoMapper;
using Dotnetsvcs.DbCtx.Abstractions;
using Dotnetsvcs.DbCtx.Abstractions.Transactions;
using MediatR;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using MyApp.AlbaransVentaFormStd.Plugin.Infrastructure;
using MyApp.AlbaransVentaFormStd.Plugin.Projections;
using MyApp.Application.App.Translations;
using MyApp.Application.Infrastructure.DbMessages;
using MyApp.Common.Wrapper;
using MyApp.Domain.Entities;

namespace MyApp.AlbaransVentaFormStd.Plugin.Queries.AlbaransVenta
{
    /// <summary>
    /// Because the positional parameter is lower-case, the generated property is also named keyDoc.
    /// </summary>
    public record GetAlbaraVentaEditQuery(int keyDoc) : IRequest<Result<AlbaraVentaModel>>;

}
