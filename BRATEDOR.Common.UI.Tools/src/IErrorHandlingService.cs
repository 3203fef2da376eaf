using System;
using BRATEDOR.Common.UI.Tools;

namespace BRATEDOR.Common.UI.Tools
{
    /// <summary>
    /// Идентификатор языка.
    /// </summary>
    public enum LanguageId : ushort
    {
        /// <summary>German language.</summary>
        German = 0x01,
        /// <summary>English language.</summary>
        English = 0x02,
        /// <summary>French language.</summary>
        French = 0x03,
        /// <summary>Italian language.</summary>
        Italian = 0x04,
        /// <summary>Hungarian language.</summary>
        Hungarian = 0x05,
        /// <summary>Spanish language.</summary>
        Spanish = 0x06,
        /// <summary>Dutch language.</summary>
        Dutch = 0x07,
        /// <summary>Swedish language.</summary>
        Swedish = 0x08,
        /// <summary>Polish language.</summary>
        Polish = 0x09,
        /// <summary>Danish language.</summary>
        Danish = 0x0A,
        /// <summary>Russian language.</summary>
        Russian = 0x0B,
        /// <summary>Portugese language.</summary>
        Portugese = 0x0C,
        /// <summary>Chinese language.</summary>
        Chinese = 0x0D,
        /// <summary>Slovak language.</summary>
        Slovak = 0x0E,
        /// <summary>Korean language.</summary>
        Korean = 0x0F,
    }

    /// <summary>
    /// Предоставляет методы для обработки цепочки сообщений об ошибках.
    /// </summary>
    public interface IErrorHandlingService
    {
        #region Методы

        /// <summary>
        /// Регистрирует ошибку.
        /// </summary>
        /// <param name="exc">Зарегистрированное сообщение об ошибке.</param>
        /// <param name="severity">Значимость ошибки.</param>
        /// <param name="helpKey">Ключевая информация об ошибке.</param>
        /// <returns>Ошибка зарегистрирована.</returns>
        Exception Register(Exception exc, Severity severity, string helpKey);

        /// <summary>
        /// Регистрирует ошибку.
        /// </summary>
        /// <param name="exc">Зарегистрированное сообщение об ошибке.</param>
        /// <param name="severity">Значимость ошибки.</param>
        /// <param name="helpKey">Ключевая информация об ошибке.</param>
        /// <param name="errorLogAndDisplayText">Журнал и информация об ошибках отображения.</param>
        /// <returns>Ошибка зарегистрирована.</returns>
        Exception Register(Exception exc, Severity severity, string helpKey,
                           string errorLogAndDisplayText);

        /// <summary>
        /// Регистрирует ошибку.
        /// </summary>
        /// <param name="exc">Зарегистрированное сообщение об ошибке.</param>
        /// <param name="severity">Значимость ошибки.</param>
        /// <param name="helpKey">Ключевая информация об ошибке.</param>
        /// <param name="errorLogText">Информация об журнале ошибок.</param>
        /// <param name="errorDisplayText">Отображение информации об ошибках.</param>
        /// <returns>Ошибка зарегистрирована.</returns>
        Exception Register(Exception exc, Severity severity, string helpKey, string errorLogText,
                           string errorDisplayText);

        /// <summary>
        /// Создает исключения.
        /// </summary>
        /// <param name="exc">Зарегистрированное сообщение об ошибке.</param>
        /// <param name="severity">Значимость ошибки.</param>
        /// <param name="helpKey">Ключевая информация об ошибке.</param>
        /// <returns>Ошибка зарегистрирована.</returns>
        Exception CreateException(Exception exc, Severity severity, string helpKey);

        /// <summary>
        /// Создает исключения.
        /// </summary>
        /// <param name="exc">Зарегистрированное сообщение об ошибке.</param>
        /// <param name="severity">Значимость ошибки.</param>
        /// <param name="helpKey">Ключевая информация об ошибке.</param>
        /// <param name="errorLogAndDisplayText">Журнал и информация об ошибках отображения.</param>
        /// <returns>Ошибка зарегистрирована.</returns>
        Exception CreateException(Exception exc, Severity severity, string helpKey,
                                  string errorLogAndDisplayText);

        /// <summary>
        /// Создает исключения.
        /// </summary>
        /// <param name="exc">Зарегистрированное сообщение об ошибке.</param>
        /// <param name="severity">Значимость ошибки.</param>
        /// <param name="helpKey">Ключевая информация об ошибке.</param>
        /// <param name="errorLogText">Информация об журнале ошибок.</param>
        /// <param name="errorDisplayText">Отображение информации об ошибках.</param>
        /// <returns>Ошибка зарегистрирована.</returns>
        Exception CreateException(Exception exc, Severity severity, string helpKey,
                                  string errorLogText, string errorDisplayText);

        /// <summary>
        /// Сбрасывает накопленные сведения об ошибках.
        /// </summary>
        /// <param name="silent">
        /// Признак того, нужно ли выполнить сброс без отображения окна запроса.
        /// </param>
        void Flush(bool silent);

        #endregion //Методы
    }
}
