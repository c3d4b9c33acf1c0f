/*
 * Marks a view model class as reachable without login when its flag is true; the default, false,
 * still requires login.
 */
using System;

namespace Jaltario.Utils
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
    internal sealed class PreLoginMarkerAttribute : Attribute
    {
        public readonly bool CanNavigateWithoutAuth;

        public PreLoginMarkerAttribute(bool canGoToThisPageWithoutAuth = false)
        {
            CanNavigateWithoutAuth = canGoToThisPageWithoutAuth;
        }
    }
}
