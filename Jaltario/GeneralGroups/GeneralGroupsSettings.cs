/*
 * Keeps per-group settings for state, user visibility, an emptiness flag and a priority number,
 * read and written through the inherited Get and Set. Every accessor builds its key from a fixed
 * prefix, a setting name and the group's id, so each group has its own value per setting. Getters
 * return the caller's default when nothing usable is stored.
 */
using System;
using Jaltario.Interfaces;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Common.Interfaces;

namespace Jaltario.GeneralGroups
{
    public class GeneralGroupsSettings : BaseSettings, IGeneralGroupsSettings
    {
        private const string _baseKey = "group";
        private const string _stateKey = "StateKey";
        private const string _userVisibilityKey = "UserVisibilityKey";
        private const string _groupIsEmptyKey = "GroupIsEmptyKey";
        private const string _priorityKey = "PriorityKey";

        public GeneralGroupsSettings(IDemoService demoService, IStorageSettingsServiceFabric storageSettingsServiceFabric)
            : base(demoService, storageSettingsServiceFabric)
        { }

        /// <summary>
        /// Reports Secure as the storage type for these values.
        /// </summary>
        protected override StorageSettingsType GetStorageSettingsServiceType()
        {
            return StorageSettingsType.Secure;
        }


        public GroupState GetGroupState(IGeneralGroup group, GroupState defaultValue)
        {
            GroupState state;

            // A missing key yields an empty string, which fails to parse, as does an unknown name,
            // so the default is returned; numeric strings still parse.
            if (!Enum.TryParse(Get<string>(GenerateKey(_stateKey, group.GroupId), string.Empty), out state))
            {
                state = defaultValue;
            }

            return state;
        }

        public void SetGroupState(IGeneralGroup group, GroupState value)
        {
            // Stores the enum name as text so that GetGroupState can parse it back.
            Set(GenerateKey(_stateKey, group.GroupId), value.ToString());
        }

        public bool GetUserVisibility(IGeneralGroup group, bool defaultValue)
        {
            return Get<bool>(GenerateKey(_userVisibilityKey, group.GroupId), defaultValue);
        }

        public void SetUserVisibility(IGeneralGroup group, bool value)
        {
            Set(GenerateKey(_userVisibilityKey, group.GroupId), value);
        }

        public bool GetGroupIsEmpty(IGeneralGroup group, bool defaultValue)
        {
            return Get<bool>(GenerateKey(_groupIsEmptyKey, group.GroupId), defaultValue);
        }

        public void SetGroupIsEmpty(IGeneralGroup group, bool value)
        {
            Set(GenerateKey(_groupIsEmptyKey, group.GroupId), value);
        }

        public double GetPriorityValue(IGeneralGroup group, double defaultValue)
        {
            return Get<double>(GenerateKey(_priorityKey, group.GroupId), defaultValue);
        }

        public void SetPriorityValue(IGeneralGroup group, double value)
        {
            Set(GenerateKey(_priorityKey, group.GroupId), value);
        }

        private string GenerateKey(string settingKey, string groupId)
        {
            // Parts are joined with no separator, e.g. setting "StateKey" and group "7" give
            // "groupStateKey7".
            return string.Format("{0}{1}{2}", _baseKey, settingKey, groupId);
        }
    }
}
