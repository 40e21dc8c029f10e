using MyApp.Common.Wrapper;
using MyApp.UiInteractions.UiStates.FormStates.States;

namespace MyApp.UiInteractions.UiStates.FormStates.Contract
{
    /// <summary>
    /// The state of an edit form (new, edit, or with unsaved changes) and the actions that move it; the form's
    /// controller supplies what each action does to its model.
    /// </summary>
    public interface IFormStateContext
    {
        Func<Task> NouModelDelegate { get; set; }
        Func<object[], Task> EditModelDelegate { get; set; }
        Func<Task> CloneModelDelegate { get; set; }
        Action<Result<int>> DisplayToastDelegate { get; set; }
        Func<Task> CloseAsyncDelegate { get; set; }
        Func<Task<Result<int>>> SaveModelAsyncDelegate { get; set; }

        event Action OnChange;

        bool CanSave { get; }
        bool IsNewModel { get; }
        bool MessagePopupVisible { get; }

        object GetState();
        Task NouModelActionAsync();
        Task EditModelActionAsync(object[] pkeys);
        Task CloneModelActionAsync();
        Task ModelDirtyActionAsync();
        Task SaveModelActionAsync();
        Task MessagePopupActionAsync();
        Task RejectMessagePopupActionAsync();
        Task CloseFormActionAsync();
    }

    public interface IFormStateWrapperFactory
    {
        IFormStateContext Create();
    }

    public class FormStateWrapperFactory : IFormStateWrapperFactory
    {
        public IFormStateContext Create() => new FormStateContext();
    }

    public class FormStateContext : IFormStateContext
    {
        private object state = new NewFormState();

        public Func<Task> NouModelDelegate { get; set; } = null!;
        public Func<object[], Task> EditModelDelegate { get; set; } = null!;
        public Func<Task> CloneModelDelegate { get; set; } = null!;
        public Action<Result<int>> DisplayToastDelegate { get; set; } = null!;
        public Func<Task> CloseAsyncDelegate { get; set; } = null!;
        public Func<Task<Result<int>>> SaveModelAsyncDelegate { get; set; } = null!;

        public event Action? OnChange;

        public bool CanSave => state is DirtyModelState;
        public bool IsNewModel { get; private set; }
        public bool MessagePopupVisible { get; private set; }

        public object GetState() => state;

        public async Task NouModelActionAsync()
        {
            await NouModelDelegate();
            ChangeState(new NewFormState(), isNewModel: true);
        }

        public async Task EditModelActionAsync(object[] pkeys)
        {
            await EditModelDelegate(pkeys);
            ChangeState(new EditFormState(), isNewModel: false);
        }

        public async Task CloneModelActionAsync()
        {
            await CloneModelDelegate();
            ChangeState(new NewFormState(), isNewModel: true);
        }

        public Task ModelDirtyActionAsync()
        {
            if (state is not DirtyModelState) ChangeState(new DirtyModelState(), IsNewModel);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Saves a dirty model and shows the result; a failed save keeps the model dirty.
        /// </summary>
        public async Task SaveModelActionAsync()
        {
            if (!CanSave) return;
            var result = await SaveModelAsyncDelegate();
            DisplayToastDelegate(result);
            if (result.Succeeded) ChangeState(new EditFormState(), isNewModel: false);
        }

        public Task MessagePopupActionAsync()
        {
            MessagePopupVisible = true;
            OnChange?.Invoke();
            return Task.CompletedTask;
        }

        public Task RejectMessagePopupActionAsync()
        {
            MessagePopupVisible = false;
            OnChange?.Invoke();
            return Task.CompletedTask;
        }

        /// <summary>
        /// A form with unsaved changes asks first; any other closes.
        /// </summary>
        public async Task CloseFormActionAsync()
        {
            if (state is DirtyModelState) await MessagePopupActionAsync();
            else await CloseAsyncDelegate();
        }

        private void ChangeState(object newState, bool isNewModel)
        {
            state = newState;
            IsNewModel = isNewModel;
            MessagePopupVisible = false;
            OnChange?.Invoke();
        }
    }
}

namespace MyApp.UiInteractions.UiStates.FormStates.States
{
    /// <summary>
    /// A model just created or cloned, with no changes yet.
    /// </summary>
    public class NewFormState { }

    /// <summary>
    /// A stored model with no unsaved changes.
    /// </summary>
    public class EditFormState { }

    /// <summary>
    /// A model with unsaved changes: the only state that can save.
    /// </summary>
    public class DirtyModelState { }
}
