/*
 * Builds and caches the set of general groups. RegistrateGroup records each group type and
 * registers it per request under its type name in a child container. The first read of AllGroups
 * resolves each registered type, keeps only enabled groups and initializes them, and with
 * personalization on it starts loading their ignore state. Registration has to happen before that
 * first read, because the built dictionary is reused while it has entries. Clean at the maximal
 * level cancels those loads and empties the dictionary so the next read rebuilds it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Caliburn.Micro;
using Jaltario.Common.Configuration;
using Jaltario.Common.Data.Cache;
using Jaltario.Common.Extensions;
using Jaltario.Core;
using Jaltario.Core.Extensions;

namespace Jaltario.GeneralGroups
{
    public partial class GeneralGroupsManager : IGeneralGroupsManager, Core.Interfaces.ICleanable
    {
        private readonly SimpleContainer _container;
        private readonly IAppConfigurations _appConfigurations;

        private CancellationTokenSource tokenSource;
        private readonly List<System.Type> _registratedGroupTypes;
        private Dictionary<System.Type, IGeneralGroup> _allGroups;

        protected Dictionary<System.Type, IGeneralGroup> AllGroups
        {
            get
            {
                // An empty dictionary triggers a rebuild, so if no group is enabled, every read
                // resolves and initializes all registered types again.
                if (_allGroups.IsEmpty())
                {
                    _allGroups = GetInitializedGroups();
                }

                return _allGroups;
            }
        }

        public GeneralGroupsManager(SimpleContainer container, IAppConfigurations appConfigurations)
        {
            // Using a child container keeps these registrations out of the container that was
            // passed in.
            _container = container.CreateChildContainer();
            _appConfigurations = appConfigurations;

            _registratedGroupTypes = new List<System.Type>();
            _allGroups = new Dictionary<System.Type, IGeneralGroup>();

            tokenSource = new CancellationTokenSource();
        }

        public void RegistrateGroup<T>() where T : IGeneralGroup
        {
            var process = typeof(T);
            _registratedGroupTypes.Add(process);
            _container.RegisterPerRequest(typeof(IGeneralGroup), process.Name, process);
        }

        private Dictionary<System.Type, IGeneralGroup> GetInitializedGroups()
        {
            var result = new Dictionary<System.Type, IGeneralGroup>();

            foreach (var item in _registratedGroupTypes)
            {
                var group = _container.GetInstance<IGeneralGroup>(item.Name);

                if (!group.IsEnabled)
                    continue;

                group.Initialize();

                // Registering the same type twice makes this Add throw once both resolved
                // instances are enabled, because the type is the key.
                result.Add(item, group);
            }

            if (_appConfigurations.PersonalizationEnabled)
            {
                result
                    .Values
                    .Where(x => x.IsEnabled)
                    .OfType<IPersonalizedGroup>()
                    .Apply(x => x.LoadIgnoreState(false, tokenSource.Token));
            }

            return result;
        }

        public List<IGeneralGroup> GetEnabledGroups()
        {
            // IsEnabled is checked again on each call, so a group that now reports disabled is
            // left out even though it was enabled when the dictionary was built.
            return
                AllGroups
                .Values
                .Where(x => x.IsEnabled)
                .ToList();
        }

        public void Clean(Core.Interfaces.CleaningState state)
        {
            if (Core.Interfaces.CleaningState.Maximal > state)
                return;

            // Cancelling the old source signals loads started with its token, and a fresh source
            // serves later rebuilds.
            tokenSource.Cancel();
            tokenSource = new CancellationTokenSource();

            _allGroups.Clear();
        }
    }
}
