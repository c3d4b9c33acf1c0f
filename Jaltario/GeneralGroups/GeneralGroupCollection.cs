using Caliburn.Micro;

namespace Jaltario.GeneralGroups
{
    /// <summary>
    /// The items of one group; the owner is kept so a list that shows several groups can place a
    /// changed item after its group's header.
    /// </summary>
    public class GeneralGroupCollection : BindableCollection<IGeneralListItem>
    {
        public GeneralGroupCollection(IGeneralGroup group)
        {
            Group = group;
        }

        public IGeneralGroup Group { get; }
    }
}
