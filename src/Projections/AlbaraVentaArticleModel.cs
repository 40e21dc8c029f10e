/*
 * Holds one albarà de venta line as bindable state: every property reads a private backing field
 * and writes through SetField inherited from BaseModel. Identification, quantity, price and
 * discount values are set property by property. AssignaDadesArticle bulk-copies looked-up article
 * data from an AlbaraVentaArticleResponse. The three AssignaRelacio methods turn a loaded entity,
 * or null, into a zero- or one-element list of minimal projections for the Articles, SerieLots and
 * TipusIves properties. Those lists stay null until their method is called.
 */
using MyApp.Application.Features.ArticleFeatures.Projections;
using MyApp.Application.Features.ExistenciaSerieLotFeatures.Projections;

using MyApp.Application.Features.TipusIvaFeatures.Projections;
using MyApp.Application.Infrastructure.Models;
using MyApp.Common.Enums;
using MyApp.Domain.Entities;

namespace MyApp.AlbaransVentaFormStd.Plugin.Projections;

/// <summary>
/// Model per a línies d'albarà de venta (extensió principal, afegir columnes directament)
/// </summary>
public class AlbaraVentaArticleModel : BaseModel
{
    /// <summary>
    /// Identification of the document and line. KeyDoc and Linia are the same pair of ints that
    /// AlbaraVentaArticlePkeysDto carries as its key array.
    /// </summary>
    private int codiEmpresa;
    private int codiCanal;
    /// <summary>
    /// String fields start as string.Empty, so a newly created model exposes empty strings rather
    /// than null until a value is assigned.
    /// </summary>
    private string codiSerie = string.Empty;
    private int codiExercici;
    private string tipoDoc = string.Empty;
    private int codiAlbara;
    private int keyDoc;
    private int linia;
    private DateTime data;
    private int codiMagatzem;
    private string codiArticle = string.Empty;
    private string descripcio = string.Empty;
    private string codiFamilia = string.Empty;
    private string tipoUnitat = string.Empty;
    private string numSerieLot = string.Empty;
    /// <summary>
    /// AssignaDadesArticle never fills the two quantities, so they must be set separately.
    /// AlbaraVentaArticleTabularDto exposes only Quantitat2.
    /// </summary>
    private decimal quantitat1;
    private decimal quantitat2;
    private decimal preuDivisa;
    private decimal descompteUnitat;
    private decimal percentDescompte1;
    private decimal percentDescompte2;
    private decimal percentComissio;
    private decimal preuCostMig;
    private decimal descompteEspecial;
    private decimal descompteProntoPago;
    private int codiTipusIva;
    /// <summary>
    /// AssignaDadesArticle copies CodiTipusIva but not PercentIva or PercentRecarrec, so these two
    /// keep whatever value they had before that call.
    /// </summary>
    private decimal percentIva;
    private decimal percentRecarrec;
    private string observacio = string.Empty;
    /// <summary>
    /// Starts at None and is overwritten by AssignaDadesArticle with the value from the response.
    /// </summary>
    private TipusSerialEnum tipusSerial = TipusSerialEnum.None;

    /// <summary>
    /// Every property in this class follows this pattern: the getter returns the backing field and
    /// the setter passes it by ref to SetField from BaseModel. Any behaviour BaseModel attaches to
    /// a change therefore applies to all of them.
    /// </summary>
    public int CodiEmpresa
    {
        get => codiEmpresa;
        set => SetField(ref codiEmpresa, value);
    }

    public int CodiCanal
    {
        get => codiCanal;
        set => SetField(ref codiCanal, value);
    }

    public string CodiSerie
    {
        get => codiSerie;
        set => SetField(ref codiSerie, value);
    }

    public int CodiExercici
    {
        get => codiExercici;
        set => SetField(ref codiExercici, value);
    }

    public string TipoDoc
    {
        get => tipoDoc;
        set => SetField(ref tipoDoc, value);
    }

    public int CodiAlbara
    {
        get => codiAlbara;
        set => SetField(ref codiAlbara, value);
    }

    public int KeyDoc
    {
        get => keyDoc;
        set => SetField(ref keyDoc, value);
    }

    public int Linia
    {
        get => linia;
        set => SetField(ref linia, value);
    }

    public DateTime Data
    {
        get => data;
        set => SetField(ref data, value);
    }

    public int CodiMagatzem
    {
        get => codiMagatzem;
        set => SetField(ref codiMagatzem, value);
    }

    public string CodiArticle
    {
        get => codiArticle;
        set => SetField(ref codiArticle, value);
    }

    public string Descripcio
    {
        get => descripcio;
        set => SetField(ref descripcio, value);
    }

    public string CodiFamilia
    {
        get => codiFamilia;
        set => SetField(ref codiFamilia, value);
    }

    public string TipoUnitat
    {
        get => tipoUnitat;
        set => SetField(ref tipoUnitat, value);
    }

    public string NumSerieLot
    {
        get => numSerieLot;
        set => SetField(ref numSerieLot, value);
    }

    public decimal Quantitat1
    {
        get => quantitat1;
        set => SetField(ref quantitat1, value);
    }

    public decimal Quantitat2
    {
        get => quantitat2;
        set => SetField(ref quantitat2, value);
    }

    public decimal PreuDivisa
    {
        get => preuDivisa;
        set => SetField(ref preuDivisa, value);
    }

    public decimal DescompteUnitat
    {
        get => descompteUnitat;
        set => SetField(ref descompteUnitat, value);
    }

    public decimal PercentDescompte1
    {
        get => percentDescompte1;
        set => SetField(ref percentDescompte1, value);
    }

    public decimal PercentDescompte2
    {
        get => percentDescompte2;
        set => SetField(ref percentDescompte2, value);
    }

    public decimal PercentComissio
    {
        get => percentComissio;
        set => SetField(ref percentComissio, value);
    }

    public decimal PreuCostMig
    {
        get => preuCostMig;
        set => SetField(ref preuCostMig, value);
    }

    public decimal DescompteEspecial
    {
        get => descompteEspecial;
        set => SetField(ref descompteEspecial, value);
    }

    public decimal DescompteProntoPago
    {
        get => descompteProntoPago;
        set => SetField(ref descompteProntoPago, value);
    }

    public int CodiTipusIva
    {
        get => codiTipusIva;
        set => SetField(ref codiTipusIva, value);
    }

    public decimal PercentIva
    {
        get => percentIva;
        set => SetField(ref percentIva, value);
    }

    public decimal PercentRecarrec
    {
        get => percentRecarrec;
        set => SetField(ref percentRecarrec, value);
    }

    public string Observacio
    {
        get => observacio;
        set => SetField(ref observacio, value);
    }

    public TipusSerialEnum TipusSerial
    {
        get => tipusSerial;
        set => SetField(ref tipusSerial, value);
    }

    // Camps carregats per consultes pròpies en afegir línia
    public void AssignaDadesArticle(AlbaraVentaArticleResponse response)
    {
        // Assigns through the public setters, not the fields, so SetField runs for each of the 15
        // values. The keys, CodiArticle, both quantities, NumSerieLot, PercentIva, PercentRecarrec
        // and Observacio are left untouched.
        Data = response.Data;
        CodiMagatzem = response.CodiMagatzem;
        CodiFamilia = response.CodiFamilia;
        TipoUnitat = response.TipoUnitat;
        Descripcio = response.Descripcio;
        PreuDivisa = response.PreuDivisa;
        DescompteUnitat = response.DescompteUnitat;
        PercentDescompte1 = response.PercentDescompte1;
        PercentDescompte2 = response.PercentDescompte2;
        PercentComissio = response.PercentComissio;
        PreuCostMig = response.PreuCostMig;
        DescompteEspecial = response.DescompteEspecial;
        DescompteProntoPago = response.DescompteProntoPago;
        CodiTipusIva = response.CodiTipusIva;
        TipusSerial = response.TipusSerial;
    }

    // Camps de relacions específics de la línia d'albarà de venta
    public IEnumerable<ArticleMinimalRes>? Articles { get; private set; }
    /// <summary>
    /// Like Articles, SerieLots and TipusIves are null until the matching AssignaRelacio method
    /// runs. Their private setters mean only those methods replace them.
    /// </summary>
    public IEnumerable<SerieLotMinimalRes>? SerieLots { get; private set; }
    public IEnumerable<TipusIvaMinimalRes>? TipusIves { get; private set; }

    /// <summary>
    /// Builds a new list on every call, replacing any earlier one. Passing null yields an empty
    /// list, so Articles is non-null after the call. The single element copies only the company,
    /// article code and name.
    /// </summary>
    public void AssignaRelacioArticle(Article? article)
    {
        if (article is not null)
        {
            Articles = new List<ArticleMinimalRes>()
            {
                new ArticleMinimalRes()
                {
                    CodiEmpresa = article.CodiEmpresa,
                    CodiArticle = article.CodiArticle,
                    NomArticle = article.NomArticle
                }
            };
        }
        else
        {
            Articles = new List<ArticleMinimalRes>();
        }
    }

    /// <summary>
    /// Same shape as AssignaRelacioArticle. A non-null entity becomes one SerieLotMinimalRes with
    /// company, article, warehouse and serie/lot code; null becomes an empty list.
    /// </summary>
    public void AssignaRelacioExistenciaSerieLot(SerieLot? existenciaSerieLot)
    {
        if (existenciaSerieLot is not null)
        {
            SerieLots = new List<SerieLotMinimalRes>()
            {
                new SerieLotMinimalRes()
                {
                    CodiEmpresa = existenciaSerieLot.CodiEmpresa,
                    CodiArticle = existenciaSerieLot.CodiArticle,
                    CodiMagatzem = existenciaSerieLot.CodiMagatzem,
                    CodiSerieLot = existenciaSerieLot.CodiSerieLot
                }
            };
        }
        else
        {
            SerieLots = new List<SerieLotMinimalRes>();
        }
    }

    /// <summary>
    /// Fills only the TipusIves list with the entity's CodiTipusIva and NomIva. The model's own
    /// CodiTipusIva property is not changed here.
    /// </summary>
    public void AssignaRelacioTipusIva(TipusIva? tipusIva)
    {
        if (tipusIva is not null)
        {
            TipusIves = new List<TipusIvaMinimalRes>()
            {
                new TipusIvaMinimalRes()
                {
                    CodiTipusIva = tipusIva.CodiTipusIva,
                    NomIva = tipusIva.NomIva
                }
            };
        }
        else
        {
            TipusIves = new List<TipusIvaMinimalRes>();
        }
    }
}
