using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Common.Db;
using Jaltario.Core;
using Jaltario.Utils;

namespace Jaltario.Common.Tutorial
{
    /// <summary>
    /// Обучающие экраны. Each registered tutorial is shown once, in the order of registration, as
    /// pages of one dialog; a tutorial view model whose IsEnabled is false is left out until it is
    /// enabled. Seen tutorials are stored, marked pre-login when the place opens without login.
    /// </summary>
    public class TutorialService : ITutorialService
    {
        private readonly ITutorialDataSource _tutorialDataSource;
        private readonly IAppInfo _appInfo;
        private readonly IWindowManager _windowManager;
        private readonly List<Type> _tutorials = new List<Type>();

        private bool _isShowing;

        public TutorialService(ITutorialDataSource tutorialDataSource, IAppInfo appInfo, IWindowManager windowManager)
        {
            _tutorialDataSource = tutorialDataSource;
            _appInfo = appInfo;
            _windowManager = windowManager;
        }

        public void RegistrateTutorialViewModel<T>() where T : ITutorialViewModel
        {
            Registrate(typeof(T));
        }

        public void RegistrateTutorialView<T>() where T : ITutorialView
        {
            Registrate(typeof(T));
        }

        /// <summary>
        /// Completes when the user has gone through the pages; a second call while they are shown
        /// returns at once.
        /// </summary>
        public async Task Show<T>(T place)
        {
            if (_isShowing)
            {
                return;
            }

            _isShowing = true;
            try
            {
                var viewed = (await _tutorialDataSource.GetInfosAsync()).Select(x => x.Id).ToList();

                var pages = new List<object>();
                foreach (var type in _tutorials.Where(x => !viewed.Contains(x.Name)))
                {
                    var page = typeof(ITutorialViewModel).GetTypeInfo().IsAssignableFrom(type.GetTypeInfo())
                        ? IoC.GetInstance(type, null)
                        : Activator.CreateInstance(type);

                    var viewModel = page as ITutorialViewModel;
                    if (page == null || (viewModel != null && !viewModel.IsEnabled()))
                    {
                        continue;
                    }

                    pages.Add(page);
                }

                if (pages.Count == 0)
                {
                    return;
                }

                foreach (var page in pages)
                {
                    await _windowManager.ShowViewModelAsync(page);
                }

                var marker = typeof(T).GetTypeInfo().GetCustomAttributes<PreLoginMarkerAttribute>(true).FirstOrDefault();
                var isPreLogin = marker != null && marker.CanNavigateWithoutAuth;

                await _tutorialDataSource.InsertOrReplaceInfosAsync(pages.Select(x =>
                    new TutorialViewedInfo(x.GetType().Name, isPreLogin, _appInfo.AppVersion, DateTime.Now, TutorialViewedStatus.Showed)).ToList());
            }
            finally
            {
                _isShowing = false;
            }
        }

        private void Registrate(Type type)
        {
            if (!_tutorials.Contains(type))
            {
                _tutorials.Add(type);
            }
        }
    }
}
