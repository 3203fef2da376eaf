using System;

namespace BRATEDOR.Common.UI.Tools.Commands
{
    /// <summary>Носитель команды, которая должна быть выполнена обработчиком команды.</summary>
    /// <typeparam name="T">Тип используемый обработчиком команд.</typeparam>
    public class RelayCommand<T> : BaseCommand
    {
        #region Поля

        private readonly Action<T> _execute;
        private readonly Predicate<T> _canExecute;

        #endregion //Поля

        #region Конструктор

        /// <summary>
        /// Создаёт новый экземпляр носителя команды с указанной реализацией обработчика команды и
        /// логикой определяющей, можно ли выполнять переданную команду.
        /// </summary>
        /// <param name="execute">
        /// Обработчик команды, который нужно выполнить.
        /// </param>
        /// <param name="canExecute">
        /// Логика, которая содержит информацию о том, может ли быть выполнен обработчик команды.
        /// </param>
        /// <param name="deactivateOnExecuting">
        /// Признак, указывающий, будет ли команда находиться в неактивном состоянии на
        /// время выполнения её кода.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// Обработчик команды <paramref name="execute"/> равен <see langword="null"/>.
        /// </exception>
        public RelayCommand(Action<T> execute, Predicate<T> canExecute = null, bool deactivateOnExecuting = false)
            : base(deactivateOnExecuting)
        {
            // Only execute is required; a null canExecute means there is no extra condition.
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        #endregion //Конструктор

        #region Методы

        /// <summary>
        /// Определяет, может ли выполняться команда в её текущем состоянии.
        /// </summary>
        /// <param name="parameter">
        /// Параметр, который используется командой. Если эта команда не требует передачи данных,
        /// то данный объект может иметь значение <see langword="null"/>.
        /// </param>
        /// <returns>
        /// True, если эту команду можно выполнить; в противном случае — false.
        /// </returns>
        public override bool CanExecute(object parameter)
        {
            // While the handler is still running, the command reports false whatever the predicate
            // says.
            if (this.IsExecuting)
                return false;

            // A null parameter is checked against default(T), so for a value type T the predicate
            // sees 0 or false. A non-null parameter that is not a T always gives false, and with
            // no predicate any null or T parameter gives true.
            return ((parameter == null && _canExecute?.Invoke(default(T)) != false) ||
                    ((parameter is T) && _canExecute?.Invoke((T)parameter) != false));
        }

        /// <summary>
        /// Определяет метод, подлежащий запуску при вызове этой команды.
        /// </summary>
        /// <param name="parameter">
        /// Параметр, который используется командой. Если эта команда не требует передачи данных,
        /// то данный объект может иметь значение <see langword="null"/>.
        /// </param>
        /// <exception cref="System.InvalidCastException">
        /// Обработчик команды требует передачи данных, но указанный параметр не может быть
        /// приведён к типу тип <typeparamref name="T"/>.
        /// </exception>
        public override void Execute(object parameter)
        {
            try
            {
                // BeforeExecute is inside the try block, so its matching AfterExecute runs even if
                // BeforeExecute itself throws.
                this.BeforeExecute();

                // Casting null to a value type T throws NullReferenceException and a wrong type
                // throws InvalidCastException, even if CanExecute returned false for that
                // parameter.
                _execute((T)parameter);
            }
            finally
            {
                // AfterExecute runs even when BeforeExecute or the handler throws, so a command
                // built with deactivateOnExecuting is not left disabled after a failure.
                this.AfterExecute();
            }
        }

        #endregion //Методы
    }

    /// <summary>Носитель команды, которая должна быть выполнена обработчиком команды.</summary>
    public class RelayCommand : BaseCommand
    {
        #region Поля

        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        #endregion //Поля

        #region Конструктор

        /// <summary>
        /// Создаёт новый экземпляр носителя команды с указанной реализацией обработчика команды и
        /// логикой определяющей, можно ли выполнять переданную команду.
        /// </summary>
        /// <param name="execute">
        /// Обработчик команды, который нужно выполнить.
        /// </param>
        /// <param name="canExecute">
        /// Логика, которая содержит информацию о том, может ли быть выполнен обработчик команды.
        /// </param>
        /// <param name="deactivateOnExecuting">
        /// Признак, указывающий, будет ли команда находиться в неактивном состоянии на
        /// время выполнения её кода.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// Обработчик команды равен <see langword="null"/>.
        /// </exception>
        public RelayCommand(Action<object> execute, Predicate<object> canExecute = null, bool deactivateOnExecuting = false)
            : base(deactivateOnExecuting)
        {
            // Only execute is required; a null canExecute means there is no extra condition.
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        #endregion //Конструктор

        #region Методы

        /// <summary>
        /// Определяет, может ли выполняться команда в её текущем состоянии.
        /// </summary>
        /// <param name="parameter">
        /// Параметр, который может использоваться командой. Если эта команда не требует
        /// передачи данных, то данный объект может иметь значение <see langword="null"/>.
        /// </param>
        /// <returns>
        /// True, если эту команду можно выполнить; в противном случае — false.
        /// </returns>
        public override bool CanExecute(object parameter)
        {
            if (this.IsExecuting)
                return false;

            // With no predicate the command can always run while it is not executing, and any
            // parameter, including null, is passed to the predicate unchanged.
            return (_canExecute?.Invoke(parameter) ?? true);
        }

        /// <summary>
        /// Определяет метод, подлежащий запуску при вызове этой команды.
        /// </summary>
        /// <param name="parameter">
        /// Параметр, который может использоваться командой. Если эта команда не требует
        /// передачи данных, то данный объект может иметь значение <see langword="null"/>.
        /// </param>
        public override void Execute(object parameter)
        {
            try
            {
                // BeforeExecute is inside the try block, so its matching AfterExecute runs even if
                // BeforeExecute itself throws.
                this.BeforeExecute();

                _execute(parameter);
            }
            finally
            {
                this.AfterExecute();
            }
        }

        #endregion //Методы
    }
}
