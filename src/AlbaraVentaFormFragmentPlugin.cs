/*
 * Builds Blazor render fragments that mount the AlbaraVentaForm component. Each fragment passes
 * the component a record's primary keys, the popup visibility, the form action, a tabular filter
 * and a close callback. Two entry points produce the same component tree. The async method
 * captures its arguments in a closure, while the templated property receives them as one named
 * tuple. Both use the same sequence numbers, 0 through 5.
 */
using Microsoft.AspNetCore.Components;
using MyApp.AlbaraVentaStdFragmentPlugin.Abstractions;
using MyApp.AlbaransVentaSharedStd.Projections;
using MyApp.Common.Enums;
using MyApp.FormPlugin.Abstractions;

namespace MyApp.AlbaransVentaFormStd.Plugin;

public class AlbaraVentaFormFragmentPlugin : IAlbaraVentaFormFragmentPlugin, IDefaultFormPlugin
{
    /// <summary>
    /// Completes synchronously. The fragment only captures the arguments, and nothing renders until
    /// Blazor invokes the delegate.
    /// </summary>
    public Task<RenderFragment> GetFragmentContentAsync(
       AlbaraVentaPkeysDto albaraVentaPkeys,
       bool showPopupForm,
       FormAction popupFormAction,
       AlbaraVentaTabularFilterDto filterDto,
       Func<Task> popupFormIsClosed)
    {
        RenderFragment renderFragment = builder =>
        {
            builder.OpenComponent<
                Components.AlbaraVentaForm
            >(0);

            // Sequence numbers stay fixed per position so Blazor's diff can match attributes
            // across renders. Using nameof means a renamed or removed parameter fails the build.
            builder.AddAttribute(1, nameof(Components.AlbaraVentaForm.AlbaraVentaPkeys), albaraVentaPkeys);
            builder.AddAttribute(2, nameof(Components.AlbaraVentaForm.ShowPopupForm), showPopupForm);
            builder.AddAttribute(3, nameof(Components.AlbaraVentaForm.PopupFormAction), popupFormAction);
            builder.AddAttribute(4, nameof(Components.AlbaraVentaForm.FilterDto), filterDto);
            builder.AddAttribute(5, nameof(Components.AlbaraVentaForm.PopupFormIsClosed), popupFormIsClosed);

            builder.CloseComponent();
        };

        return Task.FromResult(renderFragment);
    }

    /// <summary>
    /// Despite the Async name, this returns a RenderFragment&lt;T&gt; directly. The caller supplies
    /// the tuple each time the template is rendered.
    /// </summary>
    public RenderFragment<(AlbaraVentaPkeysDto AlbaraVentaPkeys,
        bool ShowPopupForm, FormAction PopupFormAction,
        AlbaraVentaTabularFilterDto FilterDto, Func<Task> PopupFormIsClosed
    )> GetFragmentWithParamsContentAsync =>
                  (value) => builder =>
                  {
                      builder.OpenComponent<
                          Components.AlbaraVentaForm
                      >(0);

                      builder.AddAttribute(1, nameof(Components.AlbaraVentaForm.AlbaraVentaPkeys), value.AlbaraVentaPkeys);
                      builder.AddAttribute(2, nameof(Components.AlbaraVentaForm.ShowPopupForm), value.ShowPopupForm);
                      builder.AddAttribute(3, nameof(Components.AlbaraVentaForm.PopupFormAction), value.PopupFormAction);
                      builder.AddAttribute(4, nameof(Components.AlbaraVentaForm.FilterDto), value.FilterDto);
                      builder.AddAttribute(5, nameof(Components.AlbaraVentaForm.PopupFormIsClosed), value.PopupFormIsClosed);

                      builder.CloseComponent();
                  };
}
