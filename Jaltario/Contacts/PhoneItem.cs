/*
 * Plain data holder for one phone entry: number in three forms, transfer flag.
 */
namespace Jaltario.Contacts
{
    public class PhoneItem
    {
        public string Number { get; set; }

        public string NumberFormated { get; set; }

        public string NumberForCompare { get; set; }

        public bool IsTransfer { get; set; }
    }
}
