/*
 * Implements IResourceManager by looking up strings by key through a ResourceLoader for the
 * "Jaltario.Strings/Resources" map.
 */
using System.Resources;
using Windows.ApplicationModel.Resources;
using Jaltario.Interfaces;


namespace Jaltario.Strings
{
    public class WindowsPhoneResourceManager :   IResourceManager
    {
        ResourceLoader _loader;

        ResourceLoader Loader
        {
            // The loader is created on the first lookup and then reused for later calls.
            get { return _loader ?? (_loader = ResourceLoader.GetForCurrentView("Jaltario.Strings/Resources")); }
        }
       

        public string GetString(string key)
        {
            return Loader.GetString(key);
        }



    }

}
