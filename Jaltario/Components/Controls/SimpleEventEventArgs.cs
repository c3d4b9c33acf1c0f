/*
 * Event data carrying one string message, supplied when the event is raised.
 */
using System;

namespace Jaltario.Components.Controls
{
    public class SimpleEventEventArgs : EventArgs
    {
        public string Message { get; set; }

        public SimpleEventEventArgs(string item)
        {
            // The item is stored unchecked, so null stays null.
            this.Message = item;
        }
    }

}
