using System.Reflection;

namespace Jaltario.Core.Validation.Manager
{
    /// <summary>
    /// Объект хранит в себе информацию о том, валидно ли конкретное свойство и о том, какой аттрибут проверяет это свойство
    /// </summary>
    public class ValidationItem
    {
        public IValidationRule ValidationRule { get; }
        public PropertyInfo Property { get; }
        public object Instance { get; }

        public bool? IsValid { get; set; }

        /// <summary>
        /// Validity starts as null until CheckValid runs.
        /// </summary>
        public ValidationItem(IValidationRule validationRule, PropertyInfo property, object instance)
        {
            ValidationRule = validationRule;
            Property = property;
            Instance = instance;
        }

        /// <summary>
        /// Перепроверить аттрибут у объекта на валидность поля
        /// </summary>
        public bool? CheckValid()
        {
            //При изменении значения требуемого поля мы сначала записываем значение в это поле, а потом его проверяем, получается так, что 
            //проверка данных идет на старых данных. Для проверки сразу записываемого в свойство значения данные могут быть получены из аргументов setValue,
            //однако тогда возникают проблемы с определением изменилось это значения или нет. Поэтому в данном случае было принято решение проверять данные, 
            //которые были записаны в поле ранее, на момент вызова setValue.
            return IsValid = ValidationRule.Enabled? ValidationRule.IsValid(Property.GetValue(Instance)):new bool?();
        }
    }
}
