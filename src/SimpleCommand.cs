using System;
using System.Windows.Input;

namespace Foundation {
    /// <summary>
    /// Wraps two delegates as an ICommand. CanExecute remembers its last result and raises
    /// CanExecuteChanged only when that result changes. Execute calls CanExecute afterwards, so a
    /// state change caused by running the command is reported.
    /// </summary>
    public class SimpleCommand : ICommand {
        #region Delegates and Events

        public delegate void Proc(Object parameter);
        public event EventHandler CanExecuteChanged = delegate { };

        #endregion // Delegates and Events

        /// <summary>
        /// Starts false, so the first CanExecute that returns true also raises CanExecuteChanged.
        /// </summary>
        private bool _lastCanExecuteState;

        /// <summary>
        /// Supplied delegates are added to the defaults. The combined Func returns the last
        /// delegate's result, so a supplied check overrides the default true.
        /// </summary>
        public SimpleCommand(Proc onExecute, Func<object, bool> onCanExecute = null) {
            if (onExecute != null)
                OnExecute += onExecute;
            if (onCanExecute != null)
                OnCanExecute += onCanExecute;
        }

        #region Public Properties

        public Proc OnExecute = delegate { };
        public Func<object, bool> OnCanExecute = delegate { return true; };

        #endregion // Public Properties

        #region ICommand Members

        public void Execute(Object parameter) {
            OnExecute(parameter);
            CanExecute(parameter);
        }

        public bool CanExecute(Object parameter) {
            bool currentState = OnCanExecute(parameter);
            bool hasStateChanged = currentState != _lastCanExecuteState;
            _lastCanExecuteState = currentState;
            if (hasStateChanged)
                CanExecuteChanged(this, EventArgs.Empty);

            return currentState;
        }

        #endregion // ICommand Members
    }
}
