/*
 * ContentControl that picks its ContentTemplate from the Type of a DebtDetailItemModel whenever
 * its content changes. The four template properties are plain CLR properties, normally assigned in
 * XAML, and each maps to one DebtDetailsItemType value.
 */
using System;
using Windows.UI.Xaml;
using Jaltario.Common.Models;
using Jaltario.ViewModels.Products;
using Windows.UI.Xaml.Controls;
using Caliburn.Micro;
using Jaltario.Core.Web;

namespace Jaltario.Pages.Products
{
    public class CreditCardDebtDetailsTemplateSelector : ContentControl
    {
        public DataTemplate BaseItemTemplate { get; set; }
        public DataTemplate SeparatorTemplate { get; set; }
        public DataTemplate HelpTemplate { get; set; }
        public DataTemplate PayButtonTemplate { get; set; }


        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            // Content that is not a DebtDetailItemModel, including null, leaves the previous
            // ContentTemplate in place, so a reused control keeps whatever template the last model
            // selected.
            var model = newContent as DebtDetailItemModel;
            if (model == null) return;

            // A Type value without a case below also keeps the previous template, and an
            // unassigned template property sets ContentTemplate to null.
            switch (model.Type)
            {
                case DebtDetailsItemType.Debt:
                    ContentTemplate = BaseItemTemplate;
                    break;
                case DebtDetailsItemType.Separator:
                    ContentTemplate = SeparatorTemplate;
                    break;
                case DebtDetailsItemType.Help:
                    ContentTemplate = HelpTemplate;
                    break;
                case DebtDetailsItemType.PayButton:
                    ContentTemplate = PayButtonTemplate;
                    break;
            }
        }
    }

}
