/*
 * Ties a Telerik list view command to group header taps and has it always report that it cannot
 * execute.
 */
namespace Daltelor.APSMobile.Portable.Views
{
    public class GroupHeaderTapCommand : Telerik.XamarinForms.DataControls.ListView.Commands.ListViewCommand
    {
        public GroupHeaderTapCommand()
        {
            Id = Telerik.XamarinForms.DataControls.ListView.Commands.CommandId.GroupHeaderTap;     
        }

        public override bool CanExecute(object parameter)
        {
            return false;
        }
    }
}
