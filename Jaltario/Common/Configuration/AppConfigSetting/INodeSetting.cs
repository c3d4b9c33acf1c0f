/*
 * Contract for configuration node settings identified by a string Id, which
 * ChooseActiveNodeSetting requires of its items.
 */
namespace Jaltario.Common.Configuration.AppConfigSetting
{
    public interface INodeSetting
    {
        string Id { get; set; }
    }
}
