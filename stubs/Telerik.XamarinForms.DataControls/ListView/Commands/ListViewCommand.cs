// Stand-in for Telerik UI for Xamarin (ListViewCommand, CommandId) written for this project; not the vendor's code.
using System;
using System.Windows.Input;

namespace Telerik.XamarinForms.DataControls.ListView.Commands
{
    public enum CommandId
    {
        GroupHeaderTap
    }

    /// <summary>
    /// A command a RadListView runs for the action named by Id (in RadListView.Commands). The
    /// default for a group header tap expands or collapses the tapped group.
    /// </summary>
    public class ListViewCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public CommandId Id { get; set; }

        public virtual bool CanExecute(object parameter) => true;

        public virtual void Execute(object parameter)
        {
            if (Id == CommandId.GroupHeaderTap && parameter is GroupHeaderContext group)
                group.IsExpanded = !group.IsExpanded;
        }
    }
}
