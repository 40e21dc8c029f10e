/*
 * Carries the two-part key of an albarà line, fixed at construction, and exposes it through
 * GetPksArray as an object array ordered KeyDoc, then Linia.
 */
using MyApp.Application.Abstractions.Dtos;

namespace MyApp.AlbaransVentaFormStd.Plugin.Projections
{
    public class AlbaraVentaArticlePkeysDto : IDtoData, IPksDto
    {
        public int KeyDoc { get; private set; }
        public int Linia { get; private set; }

        public AlbaraVentaArticlePkeysDto(int keyDoc, int linia)
        {
            KeyDoc = keyDoc;
            Linia = linia;
        }

        public object[] GetPksArray()
        {
            return new object[] { KeyDoc, Linia };
        }
    }
}
