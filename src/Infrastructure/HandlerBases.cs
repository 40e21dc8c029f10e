using System.Data;
using Dotnetsvcs.DbCtx.Abstractions;
using Dotnetsvcs.DbCtx.Abstractions.Transactions;
using MyApp.Common.Wrapper;

namespace MyApp.AlbaransVentaFormStd.Plugin.Infrastructure;

/// <summary>
/// Runs a handler's main delegate with its own context and a transaction at the isolation level asked.
/// An exception is logged and becomes a failed result; the transaction is rolled back unless the
/// delegate, or this base after a successful delegate, committed it.
/// </summary>
public abstract class HandlerBase<TRequest, TData>
{
    private readonly IDbCtxWrapperFactory _dbCtxWrapperFactory;

    protected HandlerBase(IDbCtxWrapperFactory dbCtxWrapperFactory)
    {
        _dbCtxWrapperFactory = dbCtxWrapperFactory;
    }

    public Func<TRequest, IDbCtxWrapper, ITxWrapper, CancellationToken, Task<Result<TData>>> MainHandleDelegate { get; set; } = null!;

    public string MethodInvoker { get; set; } = string.Empty;

    /// <summary>
    /// The last database result: rows saved, 0 for nothing found or changed, negative for an error.
    /// </summary>
    public int DbIResult { get; set; }

    /// <summary>
    /// A queryable result is enumerated after the handler returns, so its context stays open.
    /// </summary>
    protected virtual bool KeepContextOpen => false;

    public bool IsDbSuccess(int dbResult) => dbResult > 0;

    public abstract string GetTranslation(int dbResult);

    public abstract void LogError(Exception ex, string message);

    public abstract Task<Result<TData>> FailedResponseAsync(int dbResult);

    public async Task<Result<TData>> ExecuteHandlerAsync(TRequest command, IsolationLevel isolationLevel,
        Func<TRequest, IDbCtxWrapper, ITxWrapper, CancellationToken, Task<Result<TData>>> mainHandleDelegate,
        CancellationToken cancellationToken)
    {
        var ctx = _dbCtxWrapperFactory.Create();
        try
        {
            using var tx = ctx.BeginTransaction(isolationLevel);
            try
            {
                var result = await mainHandleDelegate(command, ctx, tx, cancellationToken);
                if (result.Succeeded) await tx.CommitAsync();
                return result;
            }
            catch (Exception ex)
            {
                await tx.RollbackAsync();
                LogError(ex, $"{MethodInvoker}: {ex.Message}");
                DbIResult = -1;
                return await FailedResponseAsync(DbIResult);
            }
        }
        finally
        {
            if (!KeepContextOpen) ctx.Dispose();
        }
    }
}

/// <summary>
/// Base of the commands whose response type builds its own success and failure records.
/// </summary>
public abstract class ResponseCmdHandlerBase<TEntity, TCmd, TRes> : HandlerBase<TCmd, TRes>
{
    protected ResponseCmdHandlerBase(IDbCtxWrapperFactory dbCtxWrapperFactory) : base(dbCtxWrapperFactory) { }

    public abstract TRes CreateSuccedResponse(string message);

    public abstract TRes CreateFailedResponse(string message);

    public async Task<Result<TRes>> SuccedResponseAsync()
    {
        var message = GetTranslation(DbIResult);
        return await Result<TRes>.SuccessAsync(CreateSuccedResponse(message), message);
    }

    public override async Task<Result<TRes>> FailedResponseAsync(int dbResult)
    {
        var message = GetTranslation(dbResult);
        return await Result<TRes>.FailAsync(CreateFailedResponse(message), message);
    }
}

public abstract class AddCmdHandlerBase<TEntity, TCmd, TRes> : ResponseCmdHandlerBase<TEntity, TCmd, TRes>
{
    protected AddCmdHandlerBase(IDbCtxWrapperFactory dbCtxWrapperFactory) : base(dbCtxWrapperFactory) { }
}

public abstract class EditCmdHandlerBase<TEntity, TCmd, TRes> : ResponseCmdHandlerBase<TEntity, TCmd, TRes>
{
    protected EditCmdHandlerBase(IDbCtxWrapperFactory dbCtxWrapperFactory) : base(dbCtxWrapperFactory) { }
}

/// <summary>
/// Delete commands answer with the database result itself.
/// </summary>
public abstract class DeleteCmdHandlerBase<TEntity, TCmd> : HandlerBase<TCmd, int>
{
    protected DeleteCmdHandlerBase(IDbCtxWrapperFactory dbCtxWrapperFactory) : base(dbCtxWrapperFactory) { }

    public async Task<Result<int>> SuccedResponseAsync() => await Result<int>.SuccessAsync(DbIResult, GetTranslation(DbIResult));

    public override async Task<Result<int>> FailedResponseAsync(int dbResult) => await Result<int>.FailAsync(dbResult, GetTranslation(dbResult));
}

public abstract class SingleRequestHandlerBase<TQuery, TDto> : HandlerBase<TQuery, TDto>
{
    protected SingleRequestHandlerBase(IDbCtxWrapperFactory dbCtxWrapperFactory) : base(dbCtxWrapperFactory) { }

    public async Task<Result<TDto>> SuccedResponseAsync(TDto dto) => await Result<TDto>.SuccessAsync(dto, GetTranslation(1));

    public override async Task<Result<TDto>> FailedResponseAsync(int dbResult) => await Result<TDto>.FailAsync(default!, GetTranslation(dbResult));
}

public abstract class QueryableRequestHandlerBase<TQuery, TDto> : HandlerBase<TQuery, IQueryable<TDto>>
{
    protected QueryableRequestHandlerBase(IDbCtxWrapperFactory dbCtxWrapperFactory) : base(dbCtxWrapperFactory) { }

    protected override bool KeepContextOpen => true;

    public async Task<Result<IQueryable<TDto>>> SuccedResponseAsync(IQueryable<TDto> data) =>
        await Result<IQueryable<TDto>>.SuccessAsync(data, GetTranslation(1));

    public override async Task<Result<IQueryable<TDto>>> FailedResponseAsync(int dbResult) =>
        await Result<IQueryable<TDto>>.FailAsync(default!, GetTranslation(dbResult));
}
