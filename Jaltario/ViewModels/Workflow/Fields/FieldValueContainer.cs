/*
 * Keeps the current string value of each workflow field, keyed by field Id, and decides which
 * values go out in a request. Screens register their fields through Registration, which either
 * creates an entry or merges a repeated field into the existing one. Callers then read and write
 * values through the indexer, check whether a field is still masked, and collect the values to
 * send with GetSendValues. A field is sent only while it is neither read-only nor masked, and
 * writing a new value is what lifts the mask.
 */
using System.Collections.Generic;
using System.Linq;
using Jaltario.Core.Extensions;
using Jaltario.Workflow;

namespace Jaltario.ViewModels.Workflow.Fields
{
    /// Пример использования
    /// var container = new FieldValueContainer();
    /// container.Registration(field); - заполняется при создании экранов
    /// 
    /// 1) container[key] = "значение из хэш значений + бл бл"
    /// 2) container.IsMasked(key) - показывает хранится ли прочерк или нет
    /// 3) container.GetSendValues() - перед отправкой запроса 
    public sealed class FieldValueContainer
    {
        /// <summary>
        /// One entry per field Id. The indexer and IsMasked throw KeyNotFoundException for an
        /// unregistered key, while TryGetValue returns false instead.
        /// </summary>
        private readonly Dictionary<string, ContainerItem> _items = new Dictionary<string, ContainerItem>();

        public void Registration(Field field, MaskedChanged maskedChangedCallback = null)
        {
            ContainerItem item;
            if (_items.TryGetValue(field.Id, out item))
            {
                item.UpdateField(field);
            }
            else
            {
                item = new ContainerItem(field);
                _items.Add(field.Id, item);
            }

            // Each call that passes a callback adds another subscription, so registering the same
            // field twice with the same handler makes it fire twice on one mask change.
            if (maskedChangedCallback != null)
            {
                item.MaskedChanged += maskedChangedCallback;
            }
        }

        public string this[string key]
        {
            get
            {
                string result;
                if (!TryGetValue(key, out result))
                {
                    throw new KeyNotFoundException($"Key:{key} not found!");
                }

                return result;
            }
            set
            {
                ContainerItem item;
                if (!_items.TryGetValue(key, out item))
                {
                    throw new KeyNotFoundException($"Key:{key} not found!");
                }

                // This goes through the item's setter, so a changed value also clears the mask and
                // can make the field sendable.
                item.Value = value;
            }
        }

        public bool TryGetValue(string key, out string value)
        {
            ContainerItem item;
            if (!_items.TryGetValue(key, out item))
            {
                value = null;
                return false;
            }

            value = item.Value;
            return true;
        }

        public bool IsMasked(string key)
        {
            ContainerItem item;
            if (!_items.TryGetValue(key, out item))
            {
                throw new KeyNotFoundException($"Key:{key} not found!");
            }

            return item.IsMasked;
        }

        /// Метод возвращает поля которые нужно отправить для: подтверждения операции, запрашивания OTP, подтверждения OTP
        public Dictionary<string, string> GetSendValues()
        {
            return _items.Where(item => item.Value.IsSending).ToDictionary(item => item.Key, item => item.Value.Value);
        }
        
        private class ContainerItem
        {
            private bool _isReadonly;
            private string _value;

            private bool _isMasked;

            public event MaskedChanged MaskedChanged;

            public string Value
            {
                get
                {
                    return _value;
                }
                set
                {
                    // Equal writes return early, so rewriting the same value leaves a masked field
                    // masked.
                    if (_value == value)
                    {
                        return;
                    }

                    _value = value;
                    IsMasked = false;
                }
            }

            public bool IsSending => !_isReadonly && !IsMasked;

            public bool IsMasked
            {
                get
                {
                    return _isMasked;
                }
                private set
                {
                    var oldIsMasked = IsMasked;

                    _isMasked = value;

                    // Notifies only on an actual change. The constructor's initial assignment runs
                    // before Registration attaches any handler, so it reaches no subscriber.
                    if (oldIsMasked != IsMasked)
                    {
                        MaskedChanged?.Invoke(IsMasked);
                    }
                }
            }

            public ContainerItem(Field field)
            {
                _value = field.Value ?? "";
                IsMasked = field.Masked ?? false;
                _isReadonly = field.Readonly ?? false;
            }

            public void UpdateField(Field field)
            {
                // Fills the value only if nothing is stored yet, so a value already entered is
                // never overwritten. It writes the backing field, which leaves the mask as it is.
                if (string.IsNullOrEmpty(Value) && !string.IsNullOrEmpty(field.Value))
                {
                    _value = field.Value;
                }

                // From here flags can only be cleared, never set. For example, an item registered
                // read-only and masked, then re-registered with Readonly false and Masked true,
                // loses read-only but stays masked and unsent.
                if (IsSending)
                {
                    return;
                }

                if (!field.Readonly.GetValueOrDefault(false))
                {
                    _isReadonly = false;
                }

                if (!field.Masked.GetValueOrDefault(false))
                {
                    IsMasked = false;
                }
            }
        }
    }
}
