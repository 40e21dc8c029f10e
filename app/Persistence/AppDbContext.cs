/*
 * Maps the sales notes, their lines and the master tables, and hooks the asynchronous save so that
 * derived data is written in the same save. On each save, added or modified lines first take data
 * from their article and tax type, then each note not being deleted is recalculated, and a newly
 * added note also gets the next number of its company, series and exercise.
 */
using Microsoft.EntityFrameworkCore;
using MyApp.Domain.Entities;

namespace MyApp.Persistence;

/// <summary>
/// The application's EF Core context: keys and relations of the entities, and before each save the
/// numbering of new notes and the totals of the notes being saved.
/// </summary>
public class AppDbContext(DbContextOptions<AppDbContext> options) : DbContext(options)
{
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<AlbaraVenta>(e =>
        {
            e.HasKey(a => a.KeyDoc);
            // The foreign key shares CodiEmpresa with the client key, so a note can only point at
            // a client of its own company; the warehouse and creditor links work the same way.
            e.HasOne(a => a.Client).WithMany().HasForeignKey(a => new { a.CodiEmpresa, a.CodiClient });
            e.HasOne(a => a.Magatzem).WithMany().HasForeignKey(a => new { a.CodiEmpresa, a.CodiMagatzem });
            e.HasOne(a => a.Creditor).WithMany().HasForeignKey(a => new { a.CodiEmpresa, a.CodiCreditor });
            // Moneda has a single-column key, so currencies are shared across companies.
            e.HasOne(a => a.Moneda).WithMany().HasForeignKey(a => a.CodiMoneda);
            e.HasOne(a => a.Empresa).WithMany().HasForeignKey(a => a.CodiEmpresa);
            // Lines join their note through KeyDoc, which is also the first part of each line's
            // key.
            e.HasMany(a => a.Articles).WithOne(l => l.AlbaraVenta).HasForeignKey(l => l.KeyDoc);
        });
        modelBuilder.Entity<AlbaraVentaArticle>(e =>
        {
            e.HasKey(l => new { l.KeyDoc, l.Linia });
            e.HasOne(l => l.Article).WithMany().HasForeignKey(l => new { l.CodiEmpresa, l.CodiArticle });
            e.HasOne(l => l.TipusIva).WithMany().HasForeignKey(l => l.CodiTipusIva);
            e.HasOne(l => l.ExistenciaSerieLot).WithMany().HasForeignKey(l => new { l.CodiEmpresa, l.CodiArticle, l.CodiMagatzem, l.NumSerieLot });
        });
        modelBuilder.Entity<Empresa>().HasKey(e => e.CodiEmpresa);
        modelBuilder.Entity<Moneda>().HasKey(m => m.CodiMoneda);
        // A currency can have one rate per date; GetMonedaCanviQuery picks the latest rate up to a
        // given date.
        modelBuilder.Entity<MonedaCanvi>().HasKey(m => new { m.CodiMoneda, m.Data });
        modelBuilder.Entity<Client>(e =>
        {
            e.HasKey(c => new { c.CodiEmpresa, c.CodiClient });
            e.HasMany(c => c.Adreces).WithOne().HasForeignKey(a => new { a.CodiEmpresa, a.CodiClient });
            e.HasMany(c => c.PreusEspecials).WithOne().HasForeignKey(p => new { p.CodiEmpresa, p.CodiClient });
        });
        modelBuilder.Entity<ClientAdreca>().HasKey(a => new { a.CodiEmpresa, a.CodiClient, a.CodiAdreca });
        modelBuilder.Entity<ClientPreuEspecial>().HasKey(p => p.Id);
        modelBuilder.Entity<Article>().HasKey(a => new { a.CodiEmpresa, a.CodiArticle });
        modelBuilder.Entity<SerieLot>().HasKey(s => new { s.CodiEmpresa, s.CodiArticle, s.CodiMagatzem, s.CodiSerieLot });
        modelBuilder.Entity<TipusIva>().HasKey(t => t.CodiTipusIva);
        modelBuilder.Entity<Magatzem>().HasKey(m => new { m.CodiEmpresa, m.CodiMagatzem });
        modelBuilder.Entity<Creditor>().HasKey(c => new { c.CodiEmpresa, c.CodiCreditor });
        modelBuilder.Entity<Representant>().HasKey(r => new { r.CodiEmpresa, r.CodiRepresentant });
        modelBuilder.Entity<Tarifa>().HasKey(t => new { t.CodiEmpresa, t.CodiTarifa });
        modelBuilder.Entity<Pais>().HasKey(p => p.CodiPais);
        modelBuilder.Entity<FormaPago>().HasKey(f => f.CodiFormaPago);
        modelBuilder.Entity<ModalitatIva>().HasKey(m => m.CodiModalitatIva);
    }

    /// <summary>
    /// DbContext's SaveChangesAsync(CancellationToken) calls this overload with true, so both
    /// asynchronous saves run ActualitzaAlbarans first.
    /// </summary>
    public override Task<int> SaveChangesAsync(bool acceptAllChangesOnSuccess, CancellationToken cancellationToken = default)
    {
        ActualitzaAlbarans();
        return base.SaveChangesAsync(acceptAllChangesOnSuccess, cancellationToken);
    }

    private void ActualitzaAlbarans()
    {
        // Detects changes first, so entities changed by plain property sets are marked Modified
        // before the states are filtered.
        ChangeTracker.DetectChanges();
        // ToList materialises the entries before the loop, because the Find calls inside it can
        // load entities and add tracker entries while the loop runs.
        foreach (var linia in ChangeTracker.Entries<AlbaraVentaArticle>()
                     .Where(e => e.State is EntityState.Added or EntityState.Modified).Select(e => e.Entity).ToList())
        {
            // Find looks among tracked entities first and otherwise queries the database
            // synchronously. It returns null when no row matches, and that null is passed on to
            // AssignaDadesArticle.
            linia.AssignaDadesArticle(Find<Article>(linia.CodiEmpresa, linia.CodiArticle), Find<TipusIva>(linia.CodiTipusIva));
        }

        // Runs after the line loop, so each note is handled once its lines have been updated;
        // unchanged notes are included, so every tracked note not being deleted is recalculated on
        // each save.
        foreach (var albara in ChangeTracker.Entries<AlbaraVenta>().Where(e => e.State != EntityState.Deleted).ToList())
        {
            if (albara.State == EntityState.Added)
            {
                var nota = albara.Entity;
                // The cast to int? makes Max return null for a series with no notes, so numbering
                // starts at 1. Example: a highest existing number of 41 gives 42.
                var darrer = Set<AlbaraVenta>()
                    .Where(a => a.CodiEmpresa == nota.CodiEmpresa && a.CodiSerie == nota.CodiSerie && a.CodiExercici == nota.CodiExercici)
                    .Max(a => (int?)a.CodiAlbara) ?? 0;
                nota.AssignaCodiAlbara(darrer + 1);
            }
            // Applies to added, modified and unchanged notes alike.
            albara.Entity.CalculaTotals();
        }
    }
}
