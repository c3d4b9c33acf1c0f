/*
 * Marks a view model class as allowed or barred in demo mode; CheckDemoMode throws when the flag
 * is false.
 */
using System;

namespace Jaltario.Utils
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
    internal sealed class DemoMarkerAttribute : Attribute
    {
        public readonly bool CanGoToThisPageInDemoMode;

        public DemoMarkerAttribute(bool canGoToThisPageInDemoMode = true)
        {
            CanGoToThisPageInDemoMode = canGoToThisPageInDemoMode;
        }
    }
}
