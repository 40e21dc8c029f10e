using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MyApp.Application.App.Translations
{
    /// <summary>
    /// Marker type of the application's shared translations.
    /// </summary>
    public class AppTranslation { }
}

namespace MyApp.Application.Infrastructure.DbMessages
{
    /// <summary>
    /// Maps a database result (rows saved, nothing, or an error) to its translation key.
    /// </summary>
    public static class DbResultsMap
    {
        public const string Success = "Operació realitzada correctament";
        public const string NoChanges = "No s'ha trobat ni modificat cap registre";
        public const string DbError = "Error de base de dades";

        public static string GetDbMessageMap(int dbResult) => dbResult switch
        {
            > 0 => Success,
            0 => NoChanges,
            _ => DbError
        };
    }
}

namespace MyApp.Application.Infrastructure.Interfaces.Commands
{
    public interface IFeatureReq { }

    public interface IAltaRes
    {
        int ResultCode { get; }
        string ResultMessage { get; }
    }

    public interface IModificarRes
    {
        int ResultCode { get; }
        string ResultMessage { get; }
    }
}

namespace MyApp.Application.Infrastructure.Models
{
    /// <summary>
    /// Base of the form models: change notification and the new/clean state of the record.
    /// </summary>
    public class BaseModel : INotifyPropertyChanged
    {
        private bool isNew;

        public event PropertyChangedEventHandler? PropertyChanged;

        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }

        public void SetIsNew() => isNew = true;

        /// <summary>
        /// The model keeps no change flag of its own: the form state tracks unsaved changes.
        /// </summary>
        public void SetIsClean() { }

        public bool GetIsNewState() => isNew;
    }
}

namespace MyApp.Application.Abstractions.Dtos
{
    public interface IDtoData { }

    public interface IPksDto
    {
        object[] GetPksArray();
    }
}
