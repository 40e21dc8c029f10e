using System.Linq.Expressions;
using MyApp.Application.Abstractions.Dtos;
using MyApp.Domain.Entities;

namespace MyApp.AlbaransVentaSharedStd.Projections
{
    /// <summary>
    /// Primary key of a sales delivery note.
    /// </summary>
    public class AlbaraVentaPkeysDto(int keyDoc) : IDtoData, IPksDto
    {
        public int KeyDoc { get; private set; } = keyDoc;

        public object[] GetPksArray() => [KeyDoc];
    }

    /// <summary>
    /// The host's filter of the notes list: the exercise and series a new note takes.
    /// </summary>
    public class AlbaraVentaTabularFilterDto
    {
        public int CodiExercici { get; set; }
        public string CodiSerie { get; set; } = string.Empty;
    }
}

namespace MyApp.AlbaransVentaSharedStd.Specifications
{
    public class GetAlbaraVentaSpc(int keyDoc)
    {
        public Expression<Func<AlbaraVenta, bool>> ToExpression() => a => a.KeyDoc == keyDoc;
    }

    public class GetArticlesPerAlbaraVentaSpc(int keyDoc)
    {
        public Expression<Func<AlbaraVentaArticle, bool>> ToExpression() => l => l.KeyDoc == keyDoc;
    }

    public class GetArticlePerAlbaraVentaSpc(int keyDoc, int linia)
    {
        public Expression<Func<AlbaraVentaArticle, bool>> ToExpression() => l => l.KeyDoc == keyDoc && l.Linia == linia;
    }
}
