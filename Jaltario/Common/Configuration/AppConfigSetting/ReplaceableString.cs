/*
 * Plain pair of Old and New strings with no XML mapping attributes.
 */
namespace Jaltario.Common.Configuration.AppConfigSetting
{
    using System;

    public class ReplaceableString
    {
        public String Old { get; set; }
        public String New { get; set; }
    }
}
