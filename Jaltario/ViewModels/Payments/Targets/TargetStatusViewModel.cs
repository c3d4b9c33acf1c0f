/*
 * Last screen of goal creation. It shows the Target it receives, and DoneClick goes to the menu
 * instead of back through the creation screens.
 */
using Jaltario.Common.Models;

namespace Jaltario.ViewModels.Payments.Targets
{
    /// <summary>
    /// Итог создания цели: название, сумма, дата и состояние цели; "Готово" возвращает в меню
    /// </summary>
    public class TargetStatusViewModel : ViewModelBase
    {
        private Target _parameter;

        public Target Parameter
        {
            get { return _parameter; }
            set
            {
                if (Equals(_parameter, value))
                    return;
                _parameter = value;
                NotifyOfPropertyChange(() => Parameter);
                // StatusDescription is read from Parameter, so its notice is raised here as well.
                NotifyOfPropertyChange(() => StatusDescription);
            }
        }

        public string StatusDescription
        {
            get { return Parameter?.StatusDescription; }
        }

        public void DoneClick()
        {
            NavigationService.NavigateToMenuViewModel();
        }
    }
}
