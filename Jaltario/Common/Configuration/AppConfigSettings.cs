/*
 * Maps an XML response whose params element holds param items onto a list of parameters. It adds
 * lookups that return null instead of throwing when the settings, the list or a match is missing.
 * A parameter can be found by name, a personalized parameter by name inside a parameter, and a
 * per-node setting inside the CorePermissions parameter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Jaltario.Common.Models;

namespace Jaltario.Common.Configuration {
  [XmlRoot("response")]
  public class AppConfigSettings : EmptyResponse {
    [XmlArray("params")]
    [XmlArrayItem("param", typeof(AppConfigSetting.Param))]
    public List<AppConfigSetting.Param> Parameters { get; set; }
  }

  public static class AppConfigSettingsEx {
    public static AppConfigSetting.Param GetParam(this AppConfigSettings context, string name) {
      if (context == null) {
        return null;
      }
      var parameters = context.Parameters;
      if (parameters == null) {
        return null;
      }
      return parameters.FirstOrDefault(x => x.Name.Equals(name));
    }

    /// <summary>
    /// Returns null when CorePermissions is absent or disabled, has no node settings, or nodeId is
    /// empty. An exact Id match wins. Otherwise the first setting whose Id contains nodeId is used,
    /// so nodeId "12" falls back to an Id such as "A12B" when no Id equals "12".
    /// </summary>
    public static AppConfigSetting.NodeSetting GetCorePermission(this AppConfigSettings context, string nodeId) {
      var corePermissionsParam = context.GetParam("CorePermissions");
      if (corePermissionsParam == null
          || !corePermissionsParam.Enabled
          || corePermissionsParam.NodeSettings == null
          || corePermissionsParam.NodeSettings.Length == 0
          || string.IsNullOrEmpty(nodeId)) {
        return null;
      }
      var nodeSettings = corePermissionsParam.NodeSettings.FirstOrDefault(s => s.Id.Equals(nodeId));
      if (nodeSettings != null) {
        return nodeSettings;
      }
      return corePermissionsParam.NodeSettings.FirstOrDefault(s => s.Id.Contains(nodeId));
    }

    public static AppConfigSetting.PersonolizedParam GetParam(this AppConfigSetting.Param context, string name) {
      if (context == null) {
        return null;
      }
      var parameters = context.PersonolizedParams;
      if (parameters == null) {
        return null;
      }
      return parameters.FirstOrDefault(x => x.Name.Equals(name));
    }
  }
}
