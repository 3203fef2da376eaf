/*
 * Runs an async delegate as a command with an optional predicate for CanExecute; ExecuteAsync
 * brackets the awaited delegate with BeforeExecute and AfterExecute.
 */
using System;
using System.Threading.Tasks;

namespace BRATEDOR.Common.UI.Tools.Commands
{
    public class RelayAsyncCommand : BaseCommand, IAsyncCommand
    {
        private readonly Func<object, Task> _executeAsync;
        private readonly Predicate<object> _canExecute;

        public RelayAsyncCommand(Func<object, Task> executeAsync, Predicate<object> canExecute = null, bool deactivateOnExecuting = true)
            : base(deactivateOnExecuting)
        {
            _executeAsync = executeAsync ?? throw new ArgumentNullException(nameof(executeAsync));
            _canExecute = canExecute;
        }

        /// <summary>
        /// A missing predicate counts as true, because null != false.
        /// </summary>
        public override bool CanExecute(object parameter) => !IsExecuting && (_canExecute?.Invoke(parameter) != false);

        /// <summary>
        /// Execute returns before the delegate finishes, and the delegate's exceptions are not
        /// returned to its caller; ExecuteAsync lets them be awaited.
        /// </summary>
        public override async void Execute(object parameter) => await ExecuteAsync(parameter);

        public async Task ExecuteAsync(object parameter)
        {
            try
            {
                BeforeExecute();

                await _executeAsync(parameter);
            }
            finally
            {
                // In finally, so the command becomes executable again even when the delegate
                // throws.
                AfterExecute();
            }
        }
    }
}
