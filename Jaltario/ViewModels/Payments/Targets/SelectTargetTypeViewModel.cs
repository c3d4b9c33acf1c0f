using System.Collections.Generic;
using Jaltario.Api.Common.Managers;
using Jaltario.Common.Models;

namespace Jaltario.ViewModels.Payments.Targets
{
    /// <summary>
    /// Выбор типа новой цели; выбранный тип открывает экран создания цели
    /// </summary>
    public class SelectTargetTypeViewModel : ViewModelBase
    {
        private readonly ITargetsManager _targetsManager;

        public SelectTargetTypeViewModel(ITargetsManager targetsManager)
        {
            _targetsManager = targetsManager;
            TargetTypes = _targetsManager.GetTargetsDictionary();
        }

        /// <summary>
        /// Параметр аналитики: откуда открыт экран
        /// </summary>
        public string Parameter { get; set; }

        public List<TargetClass> TargetTypes { get; private set; }

        protected override void OnActivate()
        {
            base.OnActivate();
            AnalyticsManager.WithParam("From", Parameter ?? string.Empty).SendEvent("Goals New Type Show");
        }

        public void TargetTypeClick(TargetClass targetType)
        {
            if (targetType == null)
                return;

            DemoService.CheckDemoMode();

            // A new goal has no id, which puts the creating screen into create mode.
            NavigationService.NavigateToViewModel<TargetCreatingViewModel>(new Target
            {
                Type = targetType.Type,
                CategoryName = targetType.Description
            });
        }
    }
}
