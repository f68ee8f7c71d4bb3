/*
 * Makes each given Xamarin.Forms Command re-raise CanExecuteChanged so bound controls re-check
 * their enabled state.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.Helper 
{
    class CommandHelper
    {
        /// <summary>
        /// Every argument must be a Command; any other ICommand casts to null and throws.
        /// </summary>
        public static void RefreshCommandCanExecute(params ICommand[] commands)
        {
            foreach (var command in commands)
            {
                (command as Command).ChangeCanExecute();
            }
        }
    }
}
