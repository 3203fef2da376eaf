/*
 * Typed variant of RelayAsyncCommand: the object parameter must be a T, or null, which the
 * predicate sees as default(T).
 */
using System;
using System.Threading.Tasks;

namespace BRATEDOR.Common.UI.Tools.Commands
{
    public class RelayAsyncCommand<T> : BaseCommand, IAsyncCommand
    {
        private readonly Func<T, Task> _executeAsync;
        private readonly Predicate<T> _canExecute;

        public RelayAsyncCommand(Func<T, Task> executeAsync, Predicate<T> canExecute = null, bool deactivateOnExecuting = true)
            : base(deactivateOnExecuting)
        {
            _executeAsync = executeAsync ?? throw new ArgumentNullException(nameof(executeAsync));
            _canExecute = canExecute;
        }

        public override bool CanExecute(object parameter)
        {
            if (IsExecuting)
                return false;

			// For a null parameter the predicate gets default(T), e.g. 0 for int; if it rejects
			// that, the type test below also fails and the result is false.
			if (parameter == null && _canExecute?.Invoke(default(T)) != false)
				return true;

            return parameter is T p
                   && _canExecute?.Invoke(p) != false;
        }

        public override async void Execute(object parameter) => await ExecuteAsync(parameter);

        public async Task ExecuteAsync(object parameter)
        {
            try
            {
                BeforeExecute();

                // A parameter that is not a T throws here, as does null for a value-type T;
                // AfterExecute still runs because the throw is inside the try.
                await _executeAsync((T)parameter);
            }
            finally
            {
                AfterExecute();
            }
        }
    }
}
