/*
 * Result of adding an AlbaraVenta: a status code and message, plus, on success, the new document's
 * keys and its Estat; on failure the keys stay null.
 */
using MyApp.Application.Infrastructure.Interfaces.Commands;
using MyApp.AlbaransVentaSharedStd.Projections;
using MyApp.Common.Enums;

namespace MyApp.AlbaransVentaFormStd.Plugin.Commands.Add;

public record AlbaraVentaAddCmdResponse : IAltaRes
{
    public AlbaraVentaPkeysDto? AlbaraVentaPkeysDto { get; init; }
    public EstatsDocumentEnum Estat { get; init; }
    public int ResultCode { get; init; }
    public string ResultMessage { get; init; } = string.Empty;
} 
