// Stand-in for Blazored.FluentValidation (not served by any registry here), handed on to FluentValidation:
// on submit it runs the validator registered for the EditForm's model and reports its messages.
using FluentValidation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace Blazored.FluentValidation;

public class FluentValidationValidator : ComponentBase, IDisposable
{
    private EditContext? subscribed;
    private ValidationMessageStore? messages;

    [CascadingParameter] public EditContext? CurrentEditContext { get; set; }
    [Inject] public IServiceProvider Services { get; set; } = null!;

    protected override void OnParametersSet()
    {
        if (CurrentEditContext == subscribed) return;
        Dispose();
        subscribed = CurrentEditContext ?? throw new InvalidOperationException("FluentValidationValidator must sit inside an EditForm.");
        messages = new ValidationMessageStore(subscribed);
        // Only whole-form validation is wired here. Blazored.FluentValidation also validates a
        // single field when that field changes.
        subscribed.OnValidationRequested += Validate;
    }

    private void Validate(object? sender, ValidationRequestedEventArgs e)
    {
        messages!.Clear();
        var model = subscribed!.Model;
        if (Services.GetService(typeof(IValidator<>).MakeGenericType(model.GetType())) is IValidator validator)
        {
            foreach (var error in validator.Validate(new ValidationContext<object>(model)).Errors)
            {
                messages.Add(subscribed.Field(error.PropertyName), error.ErrorMessage);
            }
        }
        subscribed.NotifyValidationStateChanged();
    }

    public void Dispose()
    {
        if (subscribed != null) subscribed.OnValidationRequested -= Validate;
    }
}
