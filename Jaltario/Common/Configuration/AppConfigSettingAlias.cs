// Files outside Jaltario.Common.Configuration name the configuration node types as
// AppConfigSetting.X (a nested namespace, which a using of the parent does not bring in).
global using AppConfigSetting = Jaltario.Common.Configuration.AppConfigSetting;
