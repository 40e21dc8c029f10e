/*
 * Exercises the form state machine built by FormStateWrapperFactory. Each delegate is replaced by
 * one that appends its name to calls, so the tests see which actions reached the form and in what
 * order. Loading a model puts it in the new or edit state, and marking it dirty allows saving. A
 * save's result decides whether the state moves to edit or stays dirty, and closing a dirty form
 * asks first.
 */
using MyApp.Common.Wrapper;
using MyApp.UiInteractions.UiStates.FormStates.Contract;
using MyApp.UiInteractions.UiStates.FormStates.States;
using Xunit;

namespace MyApp.Tests;

public class FormStatesTests
{
    /// <summary>
    /// calls logs the recorded delegates in order, and changes counts OnChange notifications.
    /// </summary>
    private readonly List<string> calls = [];
    private readonly IFormStateContext context = new FormStateWrapperFactory().Create();
    private int changes;

    public FormStatesTests()
    {
        context.NouModelDelegate = () => { calls.Add("nou"); return Task.CompletedTask; };
        context.EditModelDelegate = pkeys => { calls.Add($"edit {pkeys[0]}"); return Task.CompletedTask; };
        context.CloneModelDelegate = () => { calls.Add("clone"); return Task.CompletedTask; };
        context.DisplayToastDelegate = result => calls.Add($"toast {result.Messages[0]}");
        context.CloseAsyncDelegate = () => { calls.Add("close"); return Task.CompletedTask; };
        context.OnChange += () => changes++;
    }

    [Fact]
    public async Task NewEditAndClone_LoadTheModelAndStartClean()
    {
        // Each load runs its delegate and leaves CanSave false until the model is marked dirty. A
        // clone counts as a new model.
        await context.NouModelActionAsync();
        Assert.Equal((true, false), (context.IsNewModel, context.CanSave));
        Assert.IsType<NewFormState>(context.GetState());

        await context.EditModelActionAsync([7]);
        Assert.Equal((false, false), (context.IsNewModel, context.CanSave));
        Assert.IsType<EditFormState>(context.GetState());

        await context.CloneModelActionAsync();
        Assert.True(context.IsNewModel);
        Assert.Equal(["nou", "edit 7", "clone"], calls);
        // Three loads raise three change notifications in total.
        Assert.Equal(3, changes);
    }

    [Fact]
    public async Task Save_OnlyADirtyModel_AndGoesToEditOnSuccess()
    {
        context.SaveModelAsyncDelegate = () => Result<int>.SuccessAsync(1, "desat");
        await context.NouModelActionAsync();

        // Saving a clean model shows no toast and does not move the state.
        await context.SaveModelActionAsync();
        Assert.Equal(["nou"], calls);

        await context.ModelDirtyActionAsync();
        Assert.True(context.CanSave);
        // A successful save shows its message as a toast, moves to the edit state and clears both
        // IsNewModel and CanSave.
        await context.SaveModelActionAsync();

        Assert.Equal(["nou", "toast desat"], calls);
        Assert.IsType<EditFormState>(context.GetState());
        Assert.Equal((false, false), (context.IsNewModel, context.CanSave));
    }

    [Fact]
    public async Task FailedSave_StaysDirty()
    {
        context.SaveModelAsyncDelegate = () => Result<int>.FailAsync(0, "error");
        await context.NouModelActionAsync();
        await context.ModelDirtyActionAsync();

        // A failed save also shows its message, but it keeps the dirty state and the new-model
        // flag so the save can be retried.
        await context.SaveModelActionAsync();

        Assert.Equal(["nou", "toast error"], calls);
        Assert.IsType<DirtyModelState>(context.GetState());
        Assert.True(context.IsNewModel);
    }

    [Fact]
    public async Task Close_AsksFirstWhenDirty_AndRejectingKeepsTheChanges()
    {
        await context.EditModelActionAsync([7]);
        await context.ModelDirtyActionAsync();

        // Closing while dirty opens the message popup instead of calling the close delegate.
        // Rejecting the popup hides it and keeps the changes.
        await context.CloseFormActionAsync();
        Assert.True(context.MessagePopupVisible);
        Assert.DoesNotContain("close", calls);

        await context.RejectMessagePopupActionAsync();
        Assert.False(context.MessagePopupVisible);
        Assert.IsType<DirtyModelState>(context.GetState());

        // Reloading the model makes it clean again, so this close calls the close delegate at
        // once.
        await context.EditModelActionAsync([7]);
        await context.CloseFormActionAsync();
        Assert.Equal("close", calls[^1]);
    }
}
