using System.Threading.Tasks;
using System.Windows.Input;

namespace BRATEDOR.Common.UI.Tools.Commands
{
    /// <summary>
    /// Представляет интерфейс, которому должны соответствовать все носители команд,
    /// поддерживающие выполнение синхронных и асинхронных команд.
    /// </summary>
    public interface IAsyncCommand : ICommand
    {
        #region Методы

        /// <summary>
        /// Асинхронно выполняет обработчик команды.
        /// </summary>
        /// <param name="parameter">
        /// Параметр, который используется командой. Если эта команда не требует передачи данных,
        /// то данный объект может иметь значение <see langword="null"/>.
        /// </param>
        /// <returns>
        /// Задача, представляющая асинхронное выполнение обработчика команды.
        /// </returns>
        Task ExecuteAsync(object parameter = null);

        #endregion //Методы
    }
}
