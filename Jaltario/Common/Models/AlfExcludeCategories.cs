/*
 * Values for the excludeCategories request key; none, the default, means GetData leaves that key
 * out.
 */
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    public enum AlfExcludeCategories
    {
        none,

        TransferBetweenAccounts,

        TransferToDeposit,

        TransferFromCard
    }
}
