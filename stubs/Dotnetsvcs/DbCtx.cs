// Stand-in for the Dotnetsvcs DbCtx and Svc abstractions (not served by any registry here), handed on to EF Core.
// A wrapper holds one DbContext; a context created while another wrapper's transaction is open on the same
// call flow joins that transaction, so a service called inside a handler works in the handler's transaction.
using System.Data;
using Dotnetsvcs.DbCtx.Abstractions.Transactions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;

namespace Dotnetsvcs.DbCtx.Abstractions
{
    public interface IDbCtxWrapperFactory
    {
        IDbCtxWrapper Create();
    }

    public interface IDbCtxWrapper : IDisposable
    {
        ITxWrapper BeginTransaction(IsolationLevel isolationLevel);
        Task AddAsync<T>(T entity) where T : class;
        Task<int> SaveChangesAsync(CancellationToken cancellationToken = default);
        Task<T?> FindAsync<T>(params object[] keyValues) where T : class;
        IQueryable<T> Set<T>() where T : class;
        IQueryable<T> SetAsNoTracking<T>() where T : class;
    }

    public class DbCtxWrapperFactory<TContext>(IDbContextFactory<TContext> contextFactory) : IDbCtxWrapperFactory
        where TContext : DbContext
    {
        private static readonly AsyncLocal<DbContext?> ambient = new();

        public IDbCtxWrapper Create()
        {
            var context = contextFactory.CreateDbContext();
            if (ambient.Value?.Database.CurrentTransaction is { } outer)
            {
                context.Database.SetDbConnection(ambient.Value.Database.GetDbConnection());
                context.Database.UseTransaction(outer.GetDbTransaction());
            }
            return new DbCtxWrapper(context, ambient);
        }
    }

    public class DbCtxWrapper(DbContext context, AsyncLocal<DbContext?> ambient) : IDbCtxWrapper
    {
        public ITxWrapper BeginTransaction(IsolationLevel isolationLevel)
        {
            if (context.Database.CurrentTransaction != null) return new TxWrapper(null, ambient);
            var tx = context.Database.BeginTransaction(isolationLevel);
            ambient.Value = context;
            return new TxWrapper(tx, ambient);
        }

        public async Task AddAsync<T>(T entity) where T : class => await context.AddAsync(entity);

        public Task<int> SaveChangesAsync(CancellationToken cancellationToken = default) => context.SaveChangesAsync(cancellationToken);

        public async Task<T?> FindAsync<T>(params object[] keyValues) where T : class => await context.FindAsync<T>(keyValues);

        public IQueryable<T> Set<T>() where T : class => context.Set<T>();

        public IQueryable<T> SetAsNoTracking<T>() where T : class => context.Set<T>().AsNoTracking();

        public void Dispose() => context.Dispose();
    }
}

namespace Dotnetsvcs.DbCtx.Abstractions.Transactions
{
    public interface ITxWrapper : IDisposable
    {
        Task CommitAsync();
        Task RollbackAsync();
    }

    /// <summary>
    /// A null transaction stands for one owned by an outer wrapper: the owner commits or rolls it back.
    /// </summary>
    public class TxWrapper(IDbContextTransaction? transaction, AsyncLocal<DbContext?> ambient) : ITxWrapper
    {
        public bool Completed { get; private set; }

        public async Task CommitAsync()
        {
            if (transaction != null && !Completed) await transaction.CommitAsync();
            Completed = true;
        }

        public async Task RollbackAsync()
        {
            if (transaction != null && !Completed) await transaction.RollbackAsync();
            Completed = true;
        }

        public void Dispose()
        {
            if (transaction == null) return;
            transaction.Dispose();
            ambient.Value = null;
        }
    }
}

namespace Dotnetsvcs.Svc.Abstractions
{
    public interface IProjectionFactory<T>
    {
        T Create();
    }

    /// <summary>
    /// Hands out the projection registered for T in the container.
    /// </summary>
    public class ProjectionFactory<T>(IServiceProvider serviceProvider) : IProjectionFactory<T> where T : notnull
    {
        public T Create() => Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<T>(serviceProvider);
    }
}
