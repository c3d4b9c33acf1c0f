/*
 * Drives a popup page that either creates a new finance category or renames an existing one,
 * depending on whether Parameter carries an EditingCategory. The constructor sets create-mode
 * defaults, and OnInitialize replaces them with the edited category's values. Accept trims and
 * validates the name, then sends an add or update request. On success it either renames the edited
 * category in place, or reloads the expense category list to find the new one and pushes it into
 * the caller's segment collection and operations. It then marks the shared manager as changed and
 * navigates back.
 */
using Caliburn.Micro;
using Jaltario.Alf;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.RequestManagers.Erib;
using Jaltario.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Jaltario.Pages.Alf
{
	public class CreateCategoryViewModel : PopupLoadingViewModel
	{
		private readonly IEribRequestManager _eribRequestManager;
		private readonly IStatusMessageService _statusMessageService;
		private readonly IAlfManager _alfManager;
		/// <summary>
		/// Supplied by the navigating page; null, or an EditingCategory of null, means create mode.
		/// </summary>
		private CreateCategoryParameter _parameter;
		private string _pageTitle;
		private string _newName;
		private string _currentColor;
		private string _appBarIconTitle;
		public CreateCategoryParameter Parameter
		{
			get
			{
				return this._parameter;
			}
			set
			{
				// Each setter raises change notification only when the value actually differs.
				if (!object.Equals(this._parameter, value))
				{
					this._parameter = value;
					this.NotifyOfPropertyChange(() => this.Parameter);
				}
			}
		}
		public string PageTitle
		{
			get
			{
				return this._pageTitle;
			}
			set
			{
				if (!string.Equals(this._pageTitle, value))
				{
					this._pageTitle = value;
					this.NotifyOfPropertyChange(() => this.PageTitle);
				}
			}
		}
		public string NewName
		{
			get
			{
				return this._newName;
			}
			set
			{
				if (!string.Equals(this._newName, value))
				{
					this._newName = value;
					this.NotifyOfPropertyChange(() => this.NewName);
				}
			}
		}
		public string CurrentColor
		{
			get
			{
				return this._currentColor;
			}
			set
			{
				if (!string.Equals(this._currentColor, value))
				{
					this._currentColor = value;
					this.NotifyOfPropertyChange(() => this.CurrentColor);
				}
			}
		}
		public string AppBarIconTitle
		{
			get
			{
				return this._appBarIconTitle;
			}
			set
			{
				if (!string.Equals(this._appBarIconTitle, value))
				{
					this._appBarIconTitle = value;
					this.NotifyOfPropertyChange(() => this.AppBarIconTitle);
				}
			}
		}
		public CreateCategoryViewModel(IEribRequestManager eribRequestManager, IStatusMessageService statusMessageService, IAlfManager alfManager)
		{
			this._eribRequestManager = eribRequestManager;
			this._statusMessageService = statusMessageService;
			this._alfManager = alfManager;
			// These defaults describe create mode; OnInitialize overwrites them when a category is
			// being edited.
			this.PageTitle = LocalizeStrings.Get("Новая категория");
			this.CurrentColor = Helpers.AlfCategoryColors(2147483647);
			this.AppBarIconTitle = LocalizeStrings.Get("создать");
		}
		protected override void OnInitialize()
		{
			// The constructor receives only services, so edit-mode values can be applied only
			// here, once Parameter has been set.
			CreateCategoryParameter parameter = this.Parameter;
			if (((parameter != null) ? parameter.EditingCategory : null) != null)
			{
				this.PageTitle = this.Parameter.EditingCategory.Name;
				this.NewName = this.Parameter.EditingCategory.Name;
				this.CurrentColor = this.Parameter.EditingCategory.Color;
				this.AppBarIconTitle = LocalizeStrings.Get("редактировать");
			}
		}
		public async void Accept()
		{
			// The demo check runs before any validation or request.
			this.DemoService.CheckDemoMode();
			// Trimming makes a name of only spaces count as empty: "  " becomes "" and shows the
			// fill-in message.
			string name = this.NewName?.Trim();
			if (string.IsNullOrEmpty(name))
			{
				this._statusMessageService.SetDataToShow(LocalizeStrings.Get("Заполните название."));
			}
			else
			{
				// The name is passed by ref and may be altered; a non-empty returned text is an
				// error, and the altered name is written back so the field shows it.
				string text = Helpers.CheckUnavailableSymbols(ref name, LocalizeStrings.Get("Название"));
				if (!string.IsNullOrEmpty(text))
				{
					this.NewName = name;
					this._statusMessageService.SetDataToShow(text);
				}
				else
				{
					TaskCancellable<EmptyResponse> taskCancellable;
					// The same null test chooses add or update; update sends the edited category's
					// Id with the new name.
					if (this.Parameter?.EditingCategory == null)
					{
						taskCancellable = await base.AddTask<EmptyResponse>(this._eribRequestManager.AlFinancesfCategoryAdd(name));
					}
					else
					{
						taskCancellable = await base.AddTask<EmptyResponse>(this._eribRequestManager.AlfFinancesCategoryUpdate(this.Parameter.EditingCategory.Id, name));
					}
					// A cancelled task or a null response ends silently and leaves the page open.
					if (!taskCancellable.IsCanceled)
					{
						EmptyResponse emptyResponse = taskCancellable.Result;
						if (emptyResponse != null)
						{
							// The status is shown whether it reports success or failure; only code
							// 0 continues.
							this._statusMessageService.SetDataToShow(emptyResponse.Status);
							if (emptyResponse.Status.Code == 0)
							{
								if (this.Parameter?.EditingCategory != null)
								{
									// Renames the caller's object in place so the previous page
									// shows the new name without reloading.
									this.Parameter.EditingCategory.Name = name;
									base.NavigationService.SafeGoBack(this);
								}
								else
								{
									// The add call returns an EmptyResponse with no id, so the
									// expense list is reloaded to locate the new category by name.
									TaskCancellable<AlfFinancesCategoryListResponse> taskCancellable2 = await base.AddTask<AlfFinancesCategoryListResponse>(this._eribRequestManager.AlfFinancesCategoryList(AlfIncomeType.Expend));
									if (!taskCancellable2.IsCanceled)
									{
										AlfFinancesCategoryListResponse alfFinancesCategoryListResponse = taskCancellable2.Result;
										if (alfFinancesCategoryListResponse != null)
										{
											// Segments and operations are updated only if the list
											// has at least one non-editable category; either way
											// the page goes back afterwards.
											if (alfFinancesCategoryListResponse.Status.Code == 0 && alfFinancesCategoryListResponse.Categories.Any((AlfCategory x) => !x.CanEdit))
											{
												// Matches by exact name, so this relies on the
												// server storing the trimmed name unchanged.
												AlfCategory alfCategory = alfFinancesCategoryListResponse.Categories.FirstOrDefault((AlfCategory x) => x.Name == name);
												alfCategory.InnerId = Helpers.AlfCategoryGetInnerId(alfCategory.Name);
												// The segment's InnerId is 1000000 plus the number
												// of non-editable categories, e.g. 3 such categories
												// give 1000003, while its color comes from the
												// category's own InnerId, derived from its name.
												AlfSegment alfSegment = new AlfSegment
												{
													Id = alfCategory.Id,
													Index = 100500,
													Name = alfCategory.Name,
													Percent = "",
													Color = Helpers.AlfCategoryColors(alfCategory.InnerId),
													Icon = Helpers.AlfCategoryIcons(alfCategory.Name),
													InnerId = 1000000 + alfFinancesCategoryListResponse.Categories.Count((AlfCategory x) => !x.CanEdit)
												};
												CreateCategoryParameter parameter = this.Parameter;
												if (parameter != null)
												{
													ICollection<AlfSegment> categories = parameter.Categories;
													if (categories != null)
													{
														categories.Add(alfSegment);
													}
												}
												CreateCategoryParameter parameter2 = this.Parameter;
												if (((parameter2 != null) ? parameter2.Operations : null) != null)
												{
													foreach (AlfOperation current in this.Parameter.Operations)
													{
														// The new category is placed first in each
														// operation's list of available categories.
														current.AvailableCategories.Insert(0, alfCategory);
													}
												}
												this._alfManager.IsChanged = true;
											}
											base.NavigationService.SafeGoBack(this);
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}
}
