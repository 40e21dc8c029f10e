using MyApp.Common.Services;
using MyApp.Common.Wrapper;

namespace MyApp.Common.Services
{
    public enum AdsToastLevel { Success, Error }

    /// <summary>
    /// Shows a message to the user; the host supplies it.
    /// </summary>
    public interface IAdsToastService
    {
        void ShowToast(string message, AdsToastLevel level);
    }
}

namespace MyApp.Common.Data.Models
{
    /// <summary>
    /// The toast that tells the user a result: its message, as an error when the result failed.
    /// </summary>
    public class ResultToastModel
    {
        public ResultToastModel(Result<int> result) : this(result.Succeeded, result.Data, result.Messages.FirstOrDefault() ?? string.Empty) { }

        public ResultToastModel(bool succeeded, int resultCode, string resultMessage)
        {
            ResultDescription = resultMessage;
            AdsToastLevel = succeeded ? AdsToastLevel.Success : AdsToastLevel.Error;
        }

        public string ResultDescription { get; }
        public AdsToastLevel AdsToastLevel { get; }
    }
}
