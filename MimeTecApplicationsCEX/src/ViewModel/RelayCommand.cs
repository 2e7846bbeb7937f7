/*
 * Wraps two delegates as an ICommand: Execute and CanExecute call them directly, and
 * CanExecuteChanged is forwarded to CommandManager.RequerySuggested.
 */
#region Directives
using System;
using System.Windows.Input;
#endregion

namespace MimeTec.Applications.CEX.ViewModel
{
    /// <summary>A command that runs a delegate, enabled by a predicate that WPF asks again whenever it requeries</summary>
    public class RelayCommand : ICommand
    {
        #region Fields
        private readonly Action<object> _execute;
        /// <summary>
        /// Both delegates are called without a null check, so each constructor argument must be
        /// non-null.
        /// </summary>
        private readonly Predicate<object> _canExecute;
        #endregion

        #region Constructor
        public RelayCommand(Action<object> Execute, Predicate<object> CanExecute)
        {
            _execute = Execute;
            _canExecute = CanExecute;
        }
        #endregion

        #region ICommand
        public event EventHandler CanExecuteChanged
        {
            // Handlers join the WPF-wide requery event, so CanExecute is asked again after input
            // or focus changes rather than when this command's own state changes.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object Parameter)
        {
            return _canExecute(Parameter);
        }

        public void Execute(object Parameter)
        {
            _execute(Parameter);
        }
        #endregion
    }
}
