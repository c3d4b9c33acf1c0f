/*
 * Messages that code can await until they are answered. WaitableMessage holds the text and the
 * element and message ids from a status reply, and exposes AsTask, whose task completes when
 * Finish is called with a result. DialogMessage adds a list of commands, each a label with its
 * result, and Error and Warning derive from the base.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    /// <summary>
    /// Сообщение, являющееся ожидаемым
    /// </summary>
    public class WaitableMessage : ModelBase, IWaitableMessage, IStatusMessage
    {
        private string _text;
        private string _elementId;
        private string _messageId;
        private object _defaultResult;
        /// <summary>
        /// Created by the first AsTask call and null until then.
        /// </summary>
        private TaskCompletionSource<object> _completionSource;

        [XmlElement("text")]
        public string Text
        {
            get { return _text; }
            set
            {
                if (string.Equals(_text, value, StringComparison.Ordinal))
                    return;
                _text = value;
                NotifyOfPropertyChange("Text");
            }
        }

        [XmlElement("elementId")]
        public string ElementId
        {
            get { return _elementId; }
            set
            {
                if (string.Equals(_elementId, value, StringComparison.Ordinal))
                    return;
                _elementId = value;
                NotifyOfPropertyChange("ElementId");
            }
        }

        [XmlElement("messageId")]
        public string MessageId
        {
            get { return _messageId; }
            set
            {
                if (string.Equals(_messageId, value, StringComparison.Ordinal))
                    return;
                _messageId = value;
                NotifyOfPropertyChange("MessageId");
            }
        }

        public object DefaultResult
        {
            get { return _defaultResult; }
            set
            {
                if (Equals(_defaultResult, value))
                    return;
                _defaultResult = value;
                NotifyOfPropertyChange("DefaultResult");
            }
        }

        /// <summary>
        /// Protected, so only subclasses such as Error, Warning and DialogMessage create instances.
        /// </summary>
        protected WaitableMessage()
        {
        }

        public Task<object> AsTask()
        {
            // Every call returns the same task, so several awaiters all receive the one result.
            return (_completionSource == null ?
                _completionSource = new TaskCompletionSource<object>() :
                _completionSource).Task;
        }

        public void Finish(object result)
        {
            // Only the first result counts; TrySetResult ignores later calls. If AsTask was never
            // called, nothing is stored, and a task requested afterwards will not see this result.
            _completionSource?.TrySetResult(result);
        }
    }

    public partial class DialogMessage : WaitableMessage
    {
        private readonly List<DialogMessgeCommand> _commands;

        /// <summary>
        /// Exposes the live list read-only, so later AddCommand and RemoveCommand calls show
        /// through it.
        /// </summary>
        public IReadOnlyList<DialogMessgeCommand> Commands { get { return _commands; } }

        public DialogMessage()
        {
            _commands = new List<DialogMessgeCommand>();
        }

        public void AddCommand(DialogMessgeCommand command)
        {
            _commands.Add(command);
        }

        public void RemoveCommand(DialogMessgeCommand command)
        {
            // Removes the first occurrence only, matched by reference since the command type
            // defines no equality of its own.
            _commands.Remove(command);
        }
    }

    /// <summary>
    /// Choice offered by a dialog: its label text and the object it carries as the answer.
    /// </summary>
    public class DialogMessgeCommand
    {
        public string Text { get; set; }
        public object Result { get; set; }
    }
}
