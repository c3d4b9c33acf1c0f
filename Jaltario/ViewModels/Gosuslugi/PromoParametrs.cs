/*
 * Wraps a Promo in a subclass that adds display state. The constructor copies the title and image
 * URL, builds a new button and copies the field list. IsPromo starts false, and FlowType and
 * PageTitle are not set here.
 */
using System.Collections.Generic;
using Jaltario.Common.Utils;
using Jaltario.Gosuslugi;

namespace Jaltario.ViewModels.Gosuslugi
{
    public class PromoParametrs : Promo
    {
        public bool IsPromo { get; set; }
        public Jaltario.Workflow.FlowType FlowType { get; set; }
        public string PageTitle { get; set; }
        public string PromoImageUrl { get; set; }

        public PromoParametrs(Promo promo)
        {
            Title = promo.Title;
            // A new button is built holding only the source button's title. A null source button
            // gives a button with a null title.
            Button = new PromoButton() { Title = promo.Button?.Title };
            PromoImageUrl = ImageUrlHelper.GetGovPromoImageUrl(promo);
            // The fields are copied into a new list, so changes to this list do not reach the
            // source promo's list.
            Fields = new List<PromoField>(promo.Fields);
            IsPromo = false;
        }

    }
}
