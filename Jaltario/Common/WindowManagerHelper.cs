/*
 * Fluent builder that records property assignments for a dialog view model, then resolves the
 * model from IoC, applies the assignments by name through reflection, and shows it with the
 * Caliburn.Micro window manager. WithParam calls must come before ShowAsync, and recorded settings
 * stay in the list, so a second ShowAsync applies them to the newly resolved instance.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.ViewModels;

namespace Jaltario.Common
{
    public class WindowManagerHelper<TViewModel> where TViewModel : ViewModelBase, IDialogViewModel
    {
        private readonly IWindowManager _windowManager;

        private readonly List<KeyValuePair<string, object>> _settings;

        public WindowManagerHelper(IWindowManager windowManager)
        {
            _windowManager = windowManager;
            _settings = new List<KeyValuePair<string, object>>();
        }

        public WindowManagerHelper<TViewModel> WithParam<TValue>(Expression<Func<TViewModel, TValue>> property, TValue value)
        {
            // The cast accepts only member-access lambdas such as x => x.Title, and any other body
            // throws InvalidCastException. Only the final member name is kept, so x => x.A.B
            // records "B".
            var member = (MemberExpression)property.Body;
            _settings.Add(new KeyValuePair<string, object>(member.Member.Name, value));

            return this;
        }

        public Task<TViewModel> ShowAsync()
        {
            return ShowAsync(CancellationToken.None);
        }

        public Task<TViewModel> ShowAsync(CancellationToken cancellationToken)
        {
            var viewModel = IoC.Get<TViewModel>();

            if (_settings.Count > 0)
            {
                ApplySettings(viewModel, _settings);
            }

            return _windowManager.ShowViewModelAsync(viewModel, cancellationToken);
        }

        private void ApplySettings(object target, List<KeyValuePair<string, object>> settings)
        {
            var type = target.GetType();

            foreach (var setting in settings)
            {
                // The lookup ignores case, and a name with no matching property is skipped
                // silently.
                var property = ConventionManager.GetPropertyCaseInsensitive(type, setting.Key);

                property?.SetValue(target, setting.Value, null);
            }
        }
    }
}
