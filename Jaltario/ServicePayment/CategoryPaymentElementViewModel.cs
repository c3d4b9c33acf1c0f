/*
 * Wraps a services catalogue element so it can be shown and selected as a category or provider
 * entry. Its type, id, title and image all come from the wrapped element, and Execute copies the
 * id and title onto the parameters passed along.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Payments;
using Jaltario.Common.Api.Http;
using Jaltario.Common.Utils;
using Jaltario.Payments.Formatters;
using Jaltario.Session.EribAuth;
using Jaltario.Workflow;

namespace Jaltario.ServicePayment
{
    public partial class CategoryPaymentElementViewModel : BasePaymentElementViewModel
    {
        protected ServicesPaymentElement Category;
        private string _name;

        public override ServicesPaymentType Type => Category.Type;

        public virtual bool IsAnyMobile => false;

        /// <summary>
        /// Computed on first read and cached: Title, or Description when Title is null. If both are
        /// null, _name stays null and the lookup repeats on every read.
        /// </summary>
        public override string Name => _name ?? (_name = Category.Title ?? Category.Description);

        public CategoryPaymentElementViewModel(ServicesPaymentElement element)
        {
            Category = element;
        }

        public override async Task<ServicesPaymentParameters> Execute(ServicesPaymentParameters parameter)
        {
            // Changes and returns the same parameters object, so a null parameter throws here.
            parameter.Id = Category.Id;
            // Providers take the cached display name, which may fall back to Description. Other
            // types copy Title as it is, even when it is null.
            parameter.Title = Category.Type == ServicesPaymentType.provider ? Name : Category.Title;

            return parameter;
        }


        protected override Task<string> GetImage()
        {
            return ImageManager.Get(Category.ImgUrl);
        }
    }
}
