/*
 * Reads colour resources from the running application's XAML resource dictionary and turns them
 * into strings for callers that work with colours as text. ResourcesManager exposes one read-only
 * property per colour. Each getter passes a key constant from AppResourceDictionary to its generic
 * GetResource<T>, asking for a Color and returning that Color's string form. Nothing is cached, so
 * every property read performs a fresh lookup in Application.Current.Resources.
 */
using System;
using Windows.UI;
using Windows.UI.Xaml;
using Jaltario.Core;
using Jaltario.Common.Manager;

namespace Jaltario.Common.Manager
{
    /// <summary>
    /// Класс используется для получения ресурсов из разметки
    /// </summary>
    public class ResourcesManager : IResourcesManager
    {
        /// <summary>
        /// The value is re-read from the application resources on every access, so a changed
        /// resource entry shows up on the next read.
        /// </summary>
        public string SbGreenColor
        {
            get
            {
                // Color.ToString gives the colour as a "#AARRGGBB" hex string, which is what
                // callers of this property receive.
                return AppResourceDictionary
                    .GetResource<Color>(AppResourceDictionary.SbColorGreenKey)
                    .ToString();
            }
        }

        public string SbOrangeColor
        {
            // SbColorOrangeKey holds the same key text ("sbColorOr") as sbColorOrKey, so this
            // property and SbColorOr return the same string.
            get { return AppResourceDictionary
                .GetResource<Color>(AppResourceDictionary.SbColorOrangeKey)
                .ToString();
            }
        }

        public string SbRedColor
        {
            get
            {
                return AppResourceDictionary
                    .GetResource<Color>(AppResourceDictionary.SbColorRedKey)
                    .ToString();
            }
        }

        public string SbGrayColor0
        {
            get
            {
                return AppResourceDictionary
                    .GetResource<Color>(AppResourceDictionary.SbColorGray0Key)
                    .ToString();
            }
        }

        public string SbGrayColor2
        {
            get
            {
                return AppResourceDictionary
                    .GetResource<Color>(AppResourceDictionary.sbColorGray2Key)
                    .ToString();
            }
        }

        public string SbBlackColor3
        {
            get
            {
                return AppResourceDictionary
                    .GetResource<Color>(AppResourceDictionary.sbColorBlack3Key)
                    .ToString();
            }
        }

        public string SbColorOr
        {
            get
            {                
                return AppResourceDictionary
                    .GetResource<Color>(AppResourceDictionary.sbColorOrKey)
                    .ToString();
            }
        }

        public string SbColorFailed
        {
            get
            {
                // This key constant has no "Key" suffix, unlike the others, but it is used the
                // same way.
                return AppResourceDictionary
                    .GetResource<Color>(AppResourceDictionary.SbColorFailed)
                    .ToString();
            }
        }

        public string SbColorNew
        {
            get
            {
                return AppResourceDictionary
                    .GetResource<Color>(AppResourceDictionary.sbColorNewKey)
                    .ToString();
            }
        }



    }

    /// <summary>
    /// Holds the resource key names together with a typed lookup helper over the application-wide
    /// resource dictionary.
    /// </summary>
    public static class AppResourceDictionary
    {
        /// <summary>
        /// Keys come in colour/brush pairs that share a suffix, and only the colour keys are read
        /// in this file.
        /// </summary>
        public const string sbColorBlack3Key = "sbColorBlack3";
        public const string sbBrushBlack3Key = "sbBrushBlack3";

        public const string SbColorGreenKey = "sbColorGreen";
        public const string SbBrushGreenKey = "sbBrushGreen";

        public const string SbColorOrangeKey = "sbColorOr";
        public const string SbBrushOrangeKey = "sbBrushOr";

        public const string SbColorRedKey = "sbColorRed";
        public const string SbBrushRedKey = "sbBrushRed";

        public const string SbColorGray0Key = "sbColorGray0";
        public const string SbBrushGray0Key = "sbBrushGray0";

        public const string sbColorGray2Key = "sbColorGray2";
        public const string sbBrushGray2Key = "sbBrushGray2";


        public const string sbColorOrKey = "sbColorOr";
        public const string sbBrushOrKey = "sbBrushOr";

        public const string SbColorFailed = "sbColorFailed";
        public const string SbBrushFailed = "sbBrushFailed";

        public const string sbColorNewKey = "sbColorNew";
        public const string sbBrushNewKey = "sbBrushNew";


        /// <summary>
        /// Returns the resource stored under key, cast to T; an entry of another type makes the
        /// cast throw InvalidCastException.
        /// </summary>
        public static T GetResource<T>(string key)
        {
            // The lookup goes through the current Application instance, so it only works once the
            // application and its merged resources are loaded.
            var resultObject = Application.Current.Resources[key];

            var result = (T)resultObject;

            // The null check is the only place that reports a missing key with the key name in the
            // message.
            if (result == null)
                throw new Exception("AppResourceDictionary: resource " +  key + "not found");

            return result;
        }
    }
}
