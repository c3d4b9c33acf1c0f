/*
 * Back-action kinds for a workflow: None, Exit or Rollback; None is the default value.
 */
namespace Jaltario.ViewModels.Workflow
{
    public enum TypeActionBack {None, Exit, Rollback}
}
