/*
 * Looks up a phone's product code in a fixed table of Lumia models and returns both the reported
 * and the resolved names. The result starts as a copy of the reported values with IsResolved
 * false. Only a code found in the table replaces the model, and then the manufacturer becomes
 * either Microsoft or Nokia.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jaltario.Core.Services
{
    /// <summary>
    /// Turns the manufacturer and product code a phone reports (e.g. "NOKIA", "RM-1072") into its
    /// marketed name ("Lumia 640"). Codes it does not know are kept as reported, unresolved.
    /// </summary>
    public static class PhoneNameResolver
    {
        /// <summary>
        /// Keys are marketed names and values are the product codes for each. Codes are stored in
        /// upper case with a hyphen, the form that Resolve compares against.
        /// </summary>
        private static readonly Dictionary<string, string[]> LumiaModels = new Dictionary<string, string[]>
        {
            { "Lumia 430", new[] { "RM-1099" } },
            { "Lumia 435", new[] { "RM-1068", "RM-1069", "RM-1070", "RM-1071", "RM-1114" } },
            { "Lumia 520", new[] { "RM-913", "RM-914", "RM-915", "RM-917" } },
            { "Lumia 525", new[] { "RM-998" } },
            { "Lumia 530", new[] { "RM-1017", "RM-1018", "RM-1019", "RM-1020" } },
            { "Lumia 532", new[] { "RM-1031", "RM-1032", "RM-1034" } },
            { "Lumia 535", new[] { "RM-1089", "RM-1090", "RM-1091", "RM-1092" } },
            { "Lumia 540", new[] { "RM-1140", "RM-1141" } },
            { "Lumia 550", new[] { "RM-1127" } },
            { "Lumia 620", new[] { "RM-846" } },
            { "Lumia 625", new[] { "RM-941", "RM-942", "RM-943" } },
            { "Lumia 630", new[] { "RM-976", "RM-977", "RM-978", "RM-979" } },
            { "Lumia 635", new[] { "RM-974", "RM-975", "RM-1078" } },
            { "Lumia 640", new[] { "RM-1072", "RM-1073", "RM-1074", "RM-1075", "RM-1077" } },
            { "Lumia 640 XL", new[] { "RM-1062", "RM-1063", "RM-1064", "RM-1065", "RM-1066", "RM-1067", "RM-1096" } },
            { "Lumia 650", new[] { "RM-1150", "RM-1152", "RM-1154" } },
            { "Lumia 720", new[] { "RM-885", "RM-887" } },
            { "Lumia 730", new[] { "RM-1040" } },
            { "Lumia 735", new[] { "RM-1038", "RM-1039", "RM-1041" } },
            { "Lumia 820", new[] { "RM-824", "RM-825", "RM-826" } },
            { "Lumia 830", new[] { "RM-983", "RM-984", "RM-985" } },
            { "Lumia 920", new[] { "RM-820", "RM-821", "RM-822" } },
            { "Lumia 925", new[] { "RM-892", "RM-893", "RM-910" } },
            { "Lumia 930", new[] { "RM-1045" } },
            { "Lumia 950", new[] { "RM-1104", "RM-1105", "RM-1118" } },
            { "Lumia 950 XL", new[] { "RM-1085", "RM-1116" } },
            { "Lumia 1020", new[] { "RM-875", "RM-876", "RM-877" } },
            { "Lumia 1320", new[] { "RM-994", "RM-995", "RM-996" } },
            { "Lumia 1520", new[] { "RM-937", "RM-938", "RM-939", "RM-940" } }
        };

        public static CanonicalPhoneName Resolve(string manufacturer, string model)
        {
            var result = new CanonicalPhoneName
            {
                ReportedManufacturer = manufacturer,
                ReportedModel = model,
                CanonicalManufacturer = manufacturer,
                CanonicalModel = model,
                IsResolved = false
            };

            // There is nothing to look up, so the result keeps the reported values.
            if (string.IsNullOrEmpty(model))
            {
                return result;
            }

            // Case and surrounding spaces are ignored, so " rm-1072 " becomes "RM-1072".
            var code = model.Trim().ToUpperInvariant();
            // Codes are reported with a variant suffix, e.g. "RM-1072_1002".
            var separator = code.IndexOf('_');
            // Only a separator after the first character cuts the code; a leading underscore
            // leaves the code whole.
            if (separator > 0)
            {
                code = code.Substring(0, separator);
            }

            // This is a linear search through all models for an exact, case-sensitive match of the
            // whole code. When nothing matches, FirstOrDefault gives a default pair whose Key is
            // null. For example, "RM-1072" is found under "Lumia 640".
            var lumia = LumiaModels.FirstOrDefault(x => x.Value.Contains(code));
            if (lumia.Key != null)
            {
                // The manufacturer is compared ignoring case. Any other value, including null or
                // "NOKIA", gives Nokia.
                var isMicrosoft = string.Equals(manufacturer, "Microsoft", StringComparison.OrdinalIgnoreCase)
                                  || string.Equals(manufacturer, "Microsoft Mobile", StringComparison.OrdinalIgnoreCase);
                result.CanonicalManufacturer = isMicrosoft ? "Microsoft" : "Nokia";
                result.CanonicalModel = lumia.Key;
                result.IsResolved = true;
            }

            return result;
        }
    }
}
