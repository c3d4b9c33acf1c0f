/*
 * Maps MessageViewModel items by owner type: Me and Other get their own templates, every other
 * owner type gets SystemMessageTemplate, and other items get null.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Jaltario.Api.MessengerNew;
using Jaltario.Pages.MessengerNew.ItemViewModels;

namespace Jaltario.Components.TemplateSelectors
{
	public class MessengerTemplateSelector : DataTemplateSelector
	{
		public DataTemplate MeMessageTemplate { get; set; }

		public DataTemplate SystemMessageTemplate { get; set; }

		public DataTemplate OtherMessageTemplate { get; set; }

		public DataTemplate DateTemplate { get; set; }

		protected override DataTemplate SelectTemplateCore(object item)
		{
			var message = item as MessageViewModel;
			if (message == null)
				return null;

			// Any owner type besides Me and Other leaves the switch and reaches the fallback
			// below.
			switch (message.OwnerType)
			{
				case MessageOwnerType.Me: return MeMessageTemplate;
				case MessageOwnerType.Other: return OtherMessageTemplate;
			}

			return SystemMessageTemplate;
		}
	}
}
