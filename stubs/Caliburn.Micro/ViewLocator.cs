// Stand-in for Caliburn.Micro's naming conventions: TypeMappingConfiguration, ViewLocator.LocateTypeForModelType,
// ViewModelLocator.LocateTypeForViewType and ConventionManager.GetPropertyCaseInsensitive. A view model
// "A.ViewModels.B.CViewModel" maps to the views "A.Pages.B.CView"/"A.Pages.B.CPage" (sub-namespaces and
// suffixes as configured) and to "A.ViewModels.B.CView"/"...CPage" in its own namespace; a view maps back the
// same way. Types are looked up by full name in the loaded assemblies; a view model with no view gets the plain
// ViewModelPage<TViewModel> (the app's XAML pages are not here).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Windows.UI.Xaml;

namespace Caliburn.Micro
{
    public class TypeMappingConfiguration
    {
        public TypeMappingConfiguration()
        {
            DefaultSubNamespaceForViews = "Views";
            DefaultSubNamespaceForViewModels = "ViewModels";
            ViewModelSuffix = "ViewModel";
            ViewSuffixList = new List<string>();
            IncludeViewSuffixInViewModelNames = true;
        }

        public string DefaultSubNamespaceForViews { get; set; }

        public string DefaultSubNamespaceForViewModels { get; set; }

        public string ViewModelSuffix { get; set; }

        public List<string> ViewSuffixList { get; set; }

        /// <summary>
        /// When true a view "CPage" maps to "CPageViewModel"; when false to "CViewModel".
        /// </summary>
        public bool IncludeViewSuffixInViewModelNames { get; set; }
    }

    internal static class TypeMappings
    {
        public static TypeMappingConfiguration Configuration = Default();

        private static TypeMappingConfiguration Default()
        {
            var configuration = new TypeMappingConfiguration();
            configuration.ViewSuffixList.Add("View");
            configuration.ViewSuffixList.Add("Page");
            return configuration;
        }

        /// <summary>
        /// Swaps the namespace segment "from" for "to" (every candidate keeps the name part as given).
        /// </summary>
        public static IEnumerable<string> Namespaces(string ns, string from, string to)
        {
            var segments = (ns ?? string.Empty).Split('.');
            var index = Array.LastIndexOf(segments, from);
            if (index >= 0)
            {
                segments[index] = to;
                yield return string.Join(".", segments);
            }

            yield return ns;
        }

        public static Type FindType(string fullName, Assembly preferred)
        {
            var type = preferred?.GetType(fullName, false);
            if (type != null)
            {
                return type;
            }

            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly == preferred || assembly.IsDynamic)
                {
                    continue;
                }

                type = assembly.GetType(fullName, false);
                if (type != null)
                {
                    return type;
                }
            }

            return null;
        }

        public static string StripGenericArity(string name)
        {
            var index = name.IndexOf('`');
            return index < 0 ? name : name.Substring(0, index);
        }
    }

    public static class ViewLocator
    {
        public static void ConfigureTypeMappings(TypeMappingConfiguration config)
        {
            TypeMappings.Configuration = config;
        }

        /// <summary>
        /// The view type for a view-model type, or null. The location and context are not used here.
        /// </summary>
        public static Func<Type, DependencyObject, object, Type> LocateTypeForModelType = (modelType, displayLocation, context) =>
        {
            var config = TypeMappings.Configuration;
            var name = TypeMappings.StripGenericArity(modelType.Name);
            if (!string.IsNullOrEmpty(config.ViewModelSuffix) && name.EndsWith(config.ViewModelSuffix, StringComparison.Ordinal))
            {
                name = name.Substring(0, name.Length - config.ViewModelSuffix.Length);
            }

            foreach (var ns in TypeMappings.Namespaces(modelType.Namespace, config.DefaultSubNamespaceForViewModels, config.DefaultSubNamespaceForViews))
            {
                foreach (var suffix in config.ViewSuffixList)
                {
                    var baseName = name.EndsWith(suffix, StringComparison.Ordinal) ? name : name + suffix;
                    var candidate = TypeMappings.FindType(ns + "." + baseName, modelType.Assembly);
                    if (candidate != null && candidate != modelType)
                    {
                        return candidate;
                    }
                }
            }

            // The app's pages are XAML, not in the first commit: a screen without a page stand-in gets a plain page.
            return modelType.IsGenericTypeDefinition ? null : typeof(ViewModelPage<>).MakeGenericType(modelType);
        };
    }

    /// <summary>
    /// Plain stand-in for the XAML page of the view model TViewModel where no page of its name is built: it holds
    /// nothing, so the frame can show the screen and bind it to its view model.
    /// </summary>
    public sealed class ViewModelPage<TViewModel> : Windows.UI.Xaml.Controls.Page
    {
    }

    public static class ViewModelLocator
    {
        public static void ConfigureTypeMappings(TypeMappingConfiguration config)
        {
            TypeMappings.Configuration = config;
        }

        /// <summary>
        /// The view-model type for a view type, or null; with searchForInterface the interface "I...ViewModel".
        /// </summary>
        public static Func<Type, bool, Type> LocateTypeForViewType = (viewType, searchForInterface) =>
        {
            if (viewType.IsGenericType && viewType.GetGenericTypeDefinition() == typeof(ViewModelPage<>))
            {
                var modelType = viewType.GetGenericArguments()[0];
                return modelType.IsInterface == searchForInterface ? modelType : null;
            }

            var config = TypeMappings.Configuration;
            var name = TypeMappings.StripGenericArity(viewType.Name);
            var names = new List<string>();
            foreach (var suffix in config.ViewSuffixList)
            {
                if (name.EndsWith(suffix, StringComparison.Ordinal))
                {
                    var baseName = config.IncludeViewSuffixInViewModelNames ? name : name.Substring(0, name.Length - suffix.Length);
                    names.Add(baseName + config.ViewModelSuffix);
                }
            }

            foreach (var ns in TypeMappings.Namespaces(viewType.Namespace, config.DefaultSubNamespaceForViews, config.DefaultSubNamespaceForViewModels))
            {
                foreach (var candidateName in names)
                {
                    var fullName = ns + "." + (searchForInterface ? "I" + candidateName : candidateName);
                    var candidate = TypeMappings.FindType(fullName, viewType.Assembly);
                    if (candidate != null && candidate.IsInterface == searchForInterface)
                    {
                        return candidate;
                    }
                }
            }

            return null;
        };

        /// <summary>
        /// The view model of a view: its data context, else one from IoC by the view's type (the interface "I...ViewModel"
        /// where no class is found).
        /// </summary>
        public static object LocateForView(object view)
        {
            var context = (view as FrameworkElement)?.DataContext;
            if (context != null || view == null)
            {
                return context;
            }

            var viewModelType = LocateTypeForViewType(view.GetType(), false) ?? LocateTypeForViewType(view.GetType(), true);
            return viewModelType == null ? null : IoC.GetInstance(viewModelType, null);
        }
    }

    public static class ConventionManager
    {
        /// <summary>
        /// The public instance property of that name, whatever its case (the most derived one where a
        /// property is redeclared); for an interface its base interfaces are searched too. Null when none.
        /// </summary>
        public static PropertyInfo GetPropertyCaseInsensitive(this Type type, string propertyName)
        {
            var types = new List<Type> { type };
            if (type.IsInterface)
            {
                types.AddRange(type.GetInterfaces());
            }

            foreach (var candidateType in types)
            {
                var property = candidateType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(p => string.Equals(p.Name, propertyName, StringComparison.OrdinalIgnoreCase))
                    .OrderBy(p => Depth(candidateType, p.DeclaringType))
                    .FirstOrDefault();
                if (property != null)
                {
                    return property;
                }
            }

            return null;
        }

        private static int Depth(Type type, Type declaringType)
        {
            var depth = 0;
            for (var current = type; current != null && current != declaringType; current = current.BaseType)
            {
                depth++;
            }

            return depth;
        }
    }
}
