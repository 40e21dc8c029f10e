/*
 * MediatR request carrying a document key and line number; its handler answers with a Result<int>.
 */
using MediatR;
using MyApp.Application.Infrastructure.Interfaces.Commands;
using MyApp.Application.Infrastructure.Models;
using MyApp.Common.Wrapper;

namespace MyApp.AlbaransVentaFormStd.Plugin.Commands.Delete
{
    public class AlbaraVentaArticleDeleteCmd : BaseModel, IRequest<Result<int>>, IFeatureReq
    {
        public int KeyDoc { get; set; }
        public int Linia { get; set; }

        /// <summary>
        /// Values are stored unchecked, so zero or negative keys pass through.
        /// </summary>
        public AlbaraVentaArticleDeleteCmd(int keyDoc, int linia) {
            KeyDoc = keyDoc;
            Linia = linia;
        }
    }
}
