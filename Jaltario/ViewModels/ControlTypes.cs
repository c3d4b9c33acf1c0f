// Event-args and enums of the XAML controls: event-args that the controls raise and the view models handle (Caliburn binds the handlers via cal:Message.Attach
// and the $selectedContact/$selectedPayment/$itemsSourceUpdated special values), and the payments list's item. The
// controls' files do not hold these classes, so they stand here in the controls' namespaces.
using System;
using System.Collections;
using System.Collections.Generic;
using Jaltario.Contacts;
using Jaltario.Map;
using Windows.Foundation;

namespace Jaltario.Components.Controls
{
    /// <summary>
    /// Тип вводимого реквизита получателя; Auto определяется по введенному тексту
    /// </summary>
    public enum TextBoxValidationType
    {
        Auto,
        CardNumber,
        PhoneNumber,
        AccountNumber,
        Numeric
    }

    /// <summary>
    /// Контакт, выбранный (или добавленный/удаленный из избранного) в списке контактов
    /// </summary>
    public class ContactSelectedEventArgs : EventArgs
    {
        public ContactSelectedEventArgs(ContactItem contactItem)
        {
            ContactItem = contactItem;
        }

        public ContactItem ContactItem { get; }
    }

    /// <summary>
    /// Список с поиском обновил видимые элементы
    /// </summary>
    public class ListViewItemsSourceUpdatedEventArgs : EventArgs
    {
        public ListViewItemsSourceUpdatedEventArgs(object itemsSource, int itemsCount)
        {
            ItemsSource = itemsSource as IEnumerable;
            ItemsCount = itemsCount;
        }

        public IEnumerable ItemsSource { get; }

        /// <summary>
        /// Число элементов, оставшихся после фильтрации
        /// </summary>
        public int ItemsCount { get; }
    }

    /// <summary>
    /// Порядок групп списка контактов: избранное, кириллица, "#", латиница; прочие символы - в конце
    /// </summary>
    public class GroupComparer : IComparer<char>
    {
        private const string Order = "★абвгдеёжзийклмнопрстуфхцчшщъыьэюя#abcdefghijklmnopqrstuvwxyz";

        public int Compare(char x, char y)
        {
            return Rank(x).CompareTo(Rank(y));
        }

        private static int Rank(char c)
        {
            var index = Order.IndexOf(char.ToLowerInvariant(c));
            return index < 0 ? Order.Length + c : index;
        }
    }

    /// <summary>
    /// Место дополнительного темплейта TextBoxAdvanced (имена совпадают с визуальными состояниями)
    /// </summary>
    public enum AdditionalTemplatePlace
    {
        RightIn,
        RightOut,
        LeftIn,
        LeftOut
    }

    /// <summary>
    /// Пункт списка платежей: иконка, название, описание и команда, выполняемая при нажатии
    /// </summary>
    public class PaymentItem
    {
        public string ImageUrl { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// ARGB-цвет строки описания
        /// </summary>
        public string DescriptionColor { get; set; }

        /// <summary>
        /// Счетчик на иконке; null - без счетчика
        /// </summary>
        public string Count { get; set; }

        public System.Windows.Input.ICommand Command { get; set; }
    }
}

namespace Jaltario.Map
{
    /// <summary>
    /// Выбранная на карте или в списке точка (банкомат, отделение)
    /// </summary>
    public class CashpointSelectedEventArgs : EventArgs
    {
        public CashpointSelectedEventArgs(MapPushPin selectedPin)
        {
            SelectedPin = selectedPin;
        }

        public MapPushPin SelectedPin { get; }
    }

    /// <summary>
    /// Выбранная в списке точка партнера
    /// </summary>
    public class PartnerOfficePushPinEventArgs : EventArgs
    {
        public PartnerOfficePushPinEventArgs(PartnerOfficePushPinVM selectedPin)
        {
            SelectedPin = selectedPin;
        }

        public PartnerOfficePushPinVM SelectedPin { get; }
    }
}

namespace Jaltario.Pages.Payments.ServicesPayment.Controls
{
    /// <summary>
    /// Распознанный штрихкод
    /// </summary>
    public class BarcodeCapturedEventArgs : EventArgs
    {
        public BarcodeCapturedEventArgs(string barcode)
        {
            Barcode = barcode;
        }

        public string Barcode { get; }
    }
}

namespace Jaltario.Components
{
    /// <summary>
    /// Оценка звездами (номер нажатой звезды)
    /// </summary>
    public enum RateStars
    {
        None = 0,
        One = 1,
        Two = 2,
        Three = 3,
        Four = 4,
        Five = 5
    }

    /// <summary>
    /// Шаг экрана оценки: выбор звезд, затем уточнение оценки
    /// </summary>
    public enum RatingSteps
    {
        FirstStep,
        SecondStep
    }
}

namespace Jaltario.Components.Behaviors
{
    /// <summary>
    /// Как поле с маской показывает маску: всю маску сразу или только введенные символы
    /// </summary>
    public enum ShowMaskType
    {
        FullMask,
        EmptyWithoutMask
    }
}

namespace Jaltario.Pages.Products
{
    /// <summary>
    /// Визуальные состояния DeliveryControl (имена совпадают с состояниями его разметки)
    /// </summary>
    public enum DeliveryStates
    {
        None,
        Manufactured,
        DeliveryToOffice,
        CardReady,
        ContactWithBank,
        Error
    }
}

namespace Jaltario.Common.Models
{
    /// <summary>
    /// Подсказка под полем ввода: текст и его цвет (меняется, когда правило выполнено или нарушено)
    /// </summary>
    public class UniversalHelpObject : Caliburn.Micro.PropertyChangedBase
    {
        private string _name;
        private string _color;

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                NotifyOfPropertyChange(() => Name);
            }
        }

        public string Color
        {
            get { return _color; }
            set
            {
                _color = value;
                NotifyOfPropertyChange(() => Color);
            }
        }
    }
}
