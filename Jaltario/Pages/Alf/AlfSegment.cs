using Caliburn.Micro;

namespace Jaltario.Pages.Alf
{
    /// <summary>
    /// Категория расходов месяца: сектор диаграммы и строка списка
    /// </summary>
    public class AlfSegment : PropertyChangedBase
    {
        public string Id { get; set; }

        /// <summary>
        /// Позиция категории в списке, отсортированном по сумме
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Внутренний идентификатор категории (цвет и иконка)
        /// </summary>
        public int InnerId { get; set; }

        public string Name { get; set; }

        public string Color { get; set; }

        public string Icon { get; set; }

        private double _amount;
        /// <summary>
        /// Сумма, отрисованная на диаграмме
        /// </summary>
        public double Amount
        {
            get { return _amount; }
            set
            {
                if (_amount.Equals(value))
                    return;
                _amount = value;
                NotifyOfPropertyChange(() => Amount);
            }
        }

        private double _amountNew;
        /// <summary>
        /// Новая сумма категории, которую диаграмма переносит в Amount при перерисовке
        /// </summary>
        public double AmountNew
        {
            get { return _amountNew; }
            set
            {
                if (_amountNew.Equals(value))
                    return;
                _amountNew = value;
                NotifyOfPropertyChange(() => AmountNew);
            }
        }

        private string _amountString;
        public string AmountString
        {
            get { return _amountString; }
            set
            {
                if (string.Equals(_amountString, value))
                    return;
                _amountString = value;
                NotifyOfPropertyChange(() => AmountString);
            }
        }

        private string _percent;
        public string Percent
        {
            get { return _percent; }
            set
            {
                if (string.Equals(_percent, value))
                    return;
                _percent = value;
                NotifyOfPropertyChange(() => Percent);
            }
        }
    }
}
