/*
 * Selects a message template by owner type: Me, Other and Date map to their own templates. Any
 * other owner type gets SystemMessageTemplate, and items that are not a MessageViewModel get null.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

using Jaltario.Messenger;
using Jaltario.Pages.Messenger.ItemViewModels;

namespace Jaltario.Components.TemplateSelectors
{
	public class MessageTemplateSelector : DataTemplateSelector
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

			switch (message.OwnerType)
			{
				case MessageOwnerType.Me: return MeMessageTemplate;
				case MessageOwnerType.Other: return OtherMessageTemplate;
				case MessageOwnerType.Date: return DateTemplate;
			}

			return SystemMessageTemplate;
		}
	}
}
