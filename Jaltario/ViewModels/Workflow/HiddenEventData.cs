/*
 * Carries the name of a hidden workflow event; the back variant also carries which TypeActionBack
 * to perform. Its parameterless constructor gives an empty name with TypeActionBack.None.
 */
using Jaltario.Workflow.Pfr;
using Jaltario.ViewModels.Workflow.Fields.Widgets.Gov;
using Jaltario.Workflow;

namespace Jaltario.ViewModels.Workflow {
    public class HiddenEventData
    {

        public string Name { get; }

        public HiddenEventData(string name)
        {
            Name = name;
        }
    }



    public class HiddenEventBackData : HiddenEventData
    {
        public TypeActionBack TypeBack { get; }

        public HiddenEventBackData()
            : base(string.Empty)
        {
            TypeBack = TypeActionBack.None;
        }

        public HiddenEventBackData(string name, TypeActionBack typeBack)
            : base(name)
        {
            TypeBack = typeBack;
        }
    }
}
