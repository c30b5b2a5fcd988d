using System;
using System.Windows.Input;

namespace MicroMvvm
{
    /// <summary>
    /// A command whose sole purpose is to 
    /// relay its functionality to other
    /// objects by invoking delegates. The
    /// default return value for the CanExecute
    /// method is 'true'.
    /// </summary>
	public class RelayCommand<T> : ICommand
	{
		#region Fields
	 
		readonly Action<T> _execute;
		readonly Predicate<T> _canExecute;
	 
		#endregion // Fields
	 
		#region Constructors
	 
		public RelayCommand(Action<T> execute)
		: this(execute, null)
		{
		}
	 
		/// <summary>
		/// execute is required. A null canExecute makes the command always executable.
		/// </summary>
		public RelayCommand(Action<T> execute, Predicate<T> canExecute)
		{
			if (execute == null)
			    throw new ArgumentNullException("execute");
	 
			_execute = execute;
			_canExecute = canExecute;
		}
		#endregion // Constructors
	 
		#region ICommand Members
	 
		/// <summary>
		/// Occurs when changes occur that affect whether the command should execute.
		/// </summary>
		public event EventHandler CanExecuteChanged
		{
			// Handlers go to CommandManager.RequerySuggested, which WPF raises on input and focus
			// changes so CanExecute is polled again. Without a predicate the answer never changes,
			// so nothing is subscribed. RequerySuggested holds handlers only weakly, so the
			// subscriber must keep its own reference.
			add 
            { 
                if(_canExecute != null)
				    CommandManager.RequerySuggested += value; 
            }
			remove 
            { 
                if (_canExecute != null)
                    CommandManager.RequerySuggested -= value; 
            }
		}
	 
		/// <summary>
		/// Defines the method that determines whether the command can execute in its current state.
		/// </summary>
		/// <param name="parameter">Data used by the command. If the command does not require data to be passed, this object can be set to null.</param>
		[System.Diagnostics.DebuggerStepThrough]
		public bool CanExecute(object parameter)
		{
			// The parameter is cast to T: a value of another type throws InvalidCastException, and
			// null throws when T is a value type.
			return _canExecute == null ? true : _canExecute((T)parameter);
		}
		
		/// <summary>
		/// Defines the method to be called when the command is invoked.
		/// </summary>
		/// <param name="parameter">Data used by the command. If the command does not require data to be passed, this object can be set to null.</param>
		public void Execute(object parameter)
		{
			_execute((T)parameter);
		}


        #endregion // ICommand Members
	}
	
    /// <summary>
    /// A command whose sole purpose is to 
    /// relay its functionality to other
    /// objects by invoking delegates. The
    /// default return value for the CanExecute
    /// method is 'true'.
    /// </summary>
	public class RelayCommand : ICommand
	{
		#region Fields
	 
		readonly Action _execute;
		readonly Func<bool> _canExecute;
	 
		#endregion // Fields
	 
		#region Constructors
	 
		/// <summary>
		/// Same pattern as the generic command, but the command parameter is ignored.
		/// </summary>
		public RelayCommand(Action execute)
		: this(execute, null)
		{
		}
        /// <summary>
        /// Constructors the specified execute.
        /// </summary>
        /// <param name="execute">The execute.</param>
        /// <param name="canExecute">The can execute.</param>
        /// <exception cref="ArgumentNullException">execute</exception>
		public RelayCommand(Action execute, Func<bool> canExecute)
		{
			if (execute == null)
			    throw new ArgumentNullException("execute");
	 
			_execute = execute;
			_canExecute = canExecute;
		}
		#endregion // Constructors
	 
		#region ICommand Members
	 
		/// <summary>
		/// Occurs when changes occur that affect whether the command should execute.
		/// </summary>
		public event EventHandler CanExecuteChanged
		{
			add 
            { 
                // Subscribes only when a predicate exists, as in the generic command.
                if(_canExecute != null)
				    CommandManager.RequerySuggested += value; 
            }
			remove 
            { 
                if (_canExecute != null)
                    CommandManager.RequerySuggested -= value; 
            }
		}
	 
		/// <summary>
		/// Defines the method that determines whether the command can execute in its current state.
		/// </summary>
		/// <param name="parameter">Data used by the command. If the command does not require data to be passed, this object can be set to null.</param>
		[System.Diagnostics.DebuggerStepThrough]
		public bool CanExecute(object parameter)
		{
			return _canExecute == null || _canExecute();
		}
		
		/// <summary>
		/// Defines the method to be called when the command is invoked.
		/// </summary>
		/// <param name="parameter">Data used by the command. If the command does not require data to be passed, this object can be set to null.</param>
		public void Execute(object parameter)
		{
			_execute();
		}

        #endregion // ICommand Members
    
	}
}
