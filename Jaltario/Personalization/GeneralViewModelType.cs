/*
 * Picks the general view model layout: Default (0) or OneCard (1).
 */
namespace Jaltario.Personalization
{
    public enum GeneralViewModelType
    {
        Default = 0,
        OneCard = 1
    }
}
