/*
 * Maps app data to image locations. It holds fixed packaged image paths and methods that pick one
 * for a card, a metal account, a history operation, a message widget, a public-services document
 * or a promo. Every method returns a path for any input, null included, by falling back to a
 * default image. The text-matching methods try their cases in order, so the first hit decides.
 */
using System;
using Jaltario.Common.Models;
using Jaltario.Gosuslugi;
using Jaltario.Payments;

namespace Jaltario.Common.Utils
{
    /// <summary>
    /// Paths of the app's own images (packaged under Resources/Images) and the prefixes of the
    /// server's avatar urls.
    /// </summary>
    public static class ImageUrlHelper
    {
        /// <summary>
        /// Base of every packaged image path; the ms-appx scheme points into the installed app
        /// package.
        /// </summary>
        private const string Images = "ms-appx:///Resources/Images/";

        /// <summary>
        /// Avatar prefixes are relative url paths rather than packaged files, with no scheme or
        /// host.
        /// </summary>
        public const string AvatarSmallStaticUrlPrefix = "/avatar/small/static/";
        public const string AvatarSmallDynamicUrlPrefix = "/avatar/small/dynamic/";
        public const string AvatarBigStaticUrlPrefix = "/avatar/big/static/";
        public const string AvatarBigDynamicUrlPrefix = "/avatar/big/dynamic/";

        public const string DefaultContactAvatarPath = Images + "Contacts/default_avatar.png";
        public const string DefaultProviderImage = Images + "Payments/default_provider.png";
        public const string AnyMobileImage = Images + "Payments/any_mobile.png";
        public const string AccountImage = Images + "Products/account.png";

        /// <summary>
        /// NoneCardImage is the fallback that every card method returns when nothing matches.
        /// </summary>
        public const string VisaImage = Images + "Cards/visa.png";
        public const string VisaSignImage = Images + "Cards/visa_sign.png";
        public const string MasterCardImage = Images + "Cards/mastercard.png";
        public const string Pro100Image = Images + "Cards/pro100.png";
        public const string MaestroImage = Images + "Cards/maestro.png";
        public const string UekImage = Images + "Cards/uek.png";
        public const string MirImage = Images + "Cards/mir.png";
        public const string NoneCardImage = Images + "Cards/card.png";

        public const string BankServiceAccount = Images + "BankServices/account.png";
        public const string BankServiceIma = Images + "BankServices/ima.png";
        public const string BankServiceTarget = Images + "BankServices/target.png";
        public const string BankServiceInsurance = Images + "BankServices/insurance.png";
        public const string BankServiceGosuslugi = Images + "BankServices/gosuslugi.png";
        public const string BankServiceCreditCard = Images + "BankServices/credit_card.png";

        /// <summary>
        /// Tile images sit under Assets, not under the Resources/Images base.
        /// </summary>
        public const string Tile150White = "ms-appx:///Assets/Tiles/Tile150White.png";
        public const string TileWideWhite = "ms-appx:///Assets/Tiles/TileWideWhite.png";
        public const string Tile71White = "ms-appx:///Assets/Tiles/Tile71White.png";

        /// <summary>
        /// The card image by the payment system named in the card's description, else by its
        /// number.
        /// </summary>
        public static string ImageForCard(string description, string number = null)
        {
            // A null description becomes empty and case is ignored, so "VISA Gold" is read as
            // "visa gold". These are substring tests, so a name may appear anywhere in the text.
            var text = (description ?? string.Empty).ToLowerInvariant();
            if (text.Contains("visa"))
            {
                // For example, "Visa Platinum" contains "visa" and "platinum", so it gets
                // VisaSignImage, while "Visa Classic" gets VisaImage.
                return text.Contains("signature") || text.Contains("infinite") || text.Contains("platinum") || text.Contains("gold")
                    ? VisaSignImage
                    : VisaImage;
            }

            // Visa is tested first, so a description that names both Visa and MasterCard gets a
            // Visa image.
            if (text.Contains("mastercard") || text.Contains("master card"))
            {
                return MasterCardImage;
            }

            if (text.Contains("maestro"))
            {
                return MaestroImage;
            }

            // Both the Cyrillic and the Latin spelling are matched.
            if (text.Contains("мир") || text.Contains("mir"))
            {
                return MirImage;
            }

            if (text.Contains("про100") || text.Contains("pro100"))
            {
                return Pro100Image;
            }

            // Only the Cyrillic spelling is matched here.
            if (text.Contains("уэк"))
            {
                return UekImage;
            }

            // When the description names no known system, the number decides through
            // CardNumberHelper.GetCardImage. Without a number, the generic card image is used.
            return string.IsNullOrEmpty(number) ? NoneCardImage : CardNumberHelper.GetCardImage(number);
        }

        /// <summary>
        /// The card image by the "paymentSystem" value of a workflow resource.
        /// </summary>
        public static string ImageForCardCoreResource(string paymentSystem)
        {
            // The value must match exactly after trimming and lowercasing, so " VISA " counts as
            // Visa. Empty and unlisted values get the generic card image.
            switch ((paymentSystem ?? string.Empty).Trim().ToLowerInvariant())
            {
                case "visa":
                    return VisaImage;
                case "mastercard":
                case "master card":
                    return MasterCardImage;
                case "maestro":
                    return MaestroImage;
                case "mir":
                case "мир":
                    return MirImage;
                case "pro100":
                    return Pro100Image;
                // There is no case for Visa Signature or UEK, so those values also end up here.
                default:
                    return NoneCardImage;
            }
        }

        /// <summary>
        /// The image of a metal account by its currency code (A98 gold, A99 silver, A76 platinum,
        /// A33 palladium).
        /// </summary>
        public static string ImageForIma(string currencyCode)
        {
            // Codes are compared in upper case, so "a98" also gives the gold image. Any other
            // code, or null, gets the generic metal image.
            switch ((currencyCode ?? string.Empty).ToUpperInvariant())
            {
                case "A98":
                    return Images + "Ima/gold.png";
                case "A99":
                    return Images + "Ima/silver.png";
                case "A76":
                    return Images + "Ima/platinum.png";
                case "A33":
                    return Images + "Ima/palladium.png";
                default:
                    return Images + "Ima/metal.png";
            }
        }

        /// <summary>
        /// The image shown for a history operation when its own icon is missing: transfers between
        /// own products, transfers to people, card operations and payments each have one.
        /// </summary>
        public static string ImageForHistoryOperation(HistoryOperation operation)
        {
            // A null operation, a null Form and a Form without a value are all treated as none and
            // get the payment image.
            var form = operation?.Form?.Value ?? PaymentFormType.none;
            switch (form)
            {
                case PaymentFormType.InternalPayment:
                case PaymentFormType.InternalPaymentBack:
                case PaymentFormType.ExtCardOwnTransfer:
                case PaymentFormType.IMAPayment:
                    return Images + "History/own_transfer.png";
                case PaymentFormType.RurPayment:
                case PaymentFormType.RurPaymentOurCard:
                case PaymentFormType.RurPaymentExternalCard:
                case PaymentFormType.RurPaymentAccount:
                case PaymentFormType.NewRurPayment:
                case PaymentFormType.RurPaymentCrowdgifting:
                    return Images + "History/transfer.png";
                case PaymentFormType.LoanPayment:
                    return Images + "History/loan.png";
                default:
                    return Images + "History/payment.png";
            }
        }

        /// <summary>
        /// The key is "postcard_" followed by the name that Core.EnumHolder gives for the type.
        /// </summary>
        public static string GetPostcardImageKey(PostcardType type)
        {
            return "postcard_" + Core.EnumHolder<PostcardType>.GetName(type);
        }

        public static string GetMessageViewWidgetIconUrl(string type)
        {
            // The type is trimmed and lowercased, so "Error" and " error " both match. Null or
            // unknown types get the info icon.
            switch ((type ?? string.Empty).Trim().ToLowerInvariant())
            {
                case "error":
                    return Images + "Workflow/message_error.png";
                case "warning":
                    return Images + "Workflow/message_warning.png";
                case "success":
                    return Images + "Workflow/message_success.png";
                default:
                    return Images + "Workflow/message_info.png";
            }
        }

        /// <summary>
        /// The status icon of a public-services document: done, failed, or in progress.
        /// </summary>
        public static string GetGovDocumentStatusIconUrl(Gosuslugi.Document document)
        {
            // A null document counts as None and shows the draft icon, like Saved.
            switch (document?.Status ?? DocumentStatusType.None)
            {
                case DocumentStatusType.ExecutedEpgu:
                    return Images + "Gosuslugi/status_done.png";
                case DocumentStatusType.UzError:
                case DocumentStatusType.EsiaError:
                case DocumentStatusType.EpguError:
                case DocumentStatusType.SnilsError:
                case DocumentStatusType.PassportError:
                case DocumentStatusType.Blocked:
                case DocumentStatusType.UserCanceled:
                case DocumentStatusType.RefusedEpgu:
                case DocumentStatusType.Expired:
                case DocumentStatusType.RegistrationExpired:
                    // Error, refusal, block, cancel and expiry states all share the error icon.
                    return Images + "Gosuslugi/status_error.png";
                case DocumentStatusType.None:
                case DocumentStatusType.Saved:
                    return Images + "Gosuslugi/status_draft.png";
                default:
                    // Every status not listed above is shown as in progress.
                    return Images + "Gosuslugi/status_progress.png";
            }
        }

        public static string GetGovPromoImageUrl(Promo promo)
        {
            // A null promo or an unlisted style gets the generic promo image.
            switch (promo?.ImageStyle ?? ImageStyleType.None)
            {
                case ImageStyleType.GosRegistration:
                    return Images + "Gosuslugi/promo_registration.png";
                case ImageStyleType.PensionTransfer:
                    return Images + "Gosuslugi/promo_pension_transfer.png";
                case ImageStyleType.PensionStatement:
                    return Images + "Gosuslugi/promo_pension_statement.png";
                default:
                    return Images + "Gosuslugi/promo.png";
            }
        }
    }
}
