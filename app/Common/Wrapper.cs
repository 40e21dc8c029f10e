namespace MyApp.Common.Wrapper;

/// <summary>
/// Outcome of a request: success flag, messages and data, which a failure carries too.
/// </summary>
public class Result<T>
{
    public bool Succeeded { get; set; }
    public List<string> Messages { get; set; } = [];
    public T Data { get; set; }

    public static Task<Result<T>> FailAsync(T data, string message) =>
        Task.FromResult(new Result<T> { Succeeded = false, Data = data, Messages = [message] });

    public static Task<Result<T>> SuccessAsync(T data, string message) =>
        Task.FromResult(new Result<T> { Succeeded = true, Data = data, Messages = [message] });
}
