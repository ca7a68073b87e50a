namespace MCP
{
    //
    // Summary:
    //     Constants - определение констант параметров 
    internal static class Constants
    {
        //
        // Summary:
        //     Тип сообения
        public static class InfoMsg
        {
            /// <summary>
            /// Negative codes mark errors and codes from 1000 up mark information. Callers get
            /// these values both as the callback type and as text in the first argument.
            /// </summary>
            public const int ERROR_MSG = -1001; // возникла ошибка
            public const int ERROR_MSG_TIMEOUT = -1002; // Превышено время отведённое на выполнения операции 
            public const int ERROR_MSG_ABORTED = -1003; // Операция отменена по требованию пользователя
            public const int INFORMATION_MSG = 1000; // Информационное сообщение
            public const int SYSTEM_KEY = 1001; // Системный ключ
            public const int DESCRIPT_SYSTEM_KEY = 1002; // Описание системного ключа
            public const int WORK_MODE = 1003; // Режим работы карты
            public const int SECTOR_NUM = 1004; // Номер сектора
            public const int BLOCK_NUM = 1005; // Номер блока
            public const int SECTOR_DATA = 1006; // Данные сектора
            public const int USED_KEY_FROM_LIST = 1007; // использован ключ из списка
            public const int EMPTY_CARD_READED = 1008; // пустая карта
            public const int READ_COMPLETE = 1009; // успешное завершение операции чтения
            public const int WRITE_COMPLETE = 1010; // успешное завершение операции записи
            public const int CLEAR_COMPLETE = 1011; // успешное завершение операции очистки
            /// <summary>
            /// No branch sends this code.
            /// </summary>
            public const int PROCESS_MSG = 1012; // сообщения процесса работы карты (не используется)
            public const int CARD_RFID = 1013; //идентификатор карты
            public const int GET_CARD_RFID_COMPLETE = 1014; // окончание операции чтения метки
        }
        //
        // Summary:
        //     Типы выполняемых операций
        public static class OperType
        {
            /// <summary>
            /// These values are the ProcessType codes callers pass to CardProcessing. The negative
            /// ones are control commands, not card operations.
            /// </summary>
            public const int STOP_OPERATION = -1; //Прерывание выполняемой операции
            public const int GET_COMM = -2; //выполняем проверку наличия устройства чтения записи SecurityCoder
            public const int NO_OPERATION = 0; //No Operation
            public const int READ_CARD = 1; // Считываем информаюцию с карточки
            public const int WRITE_CARD = 2; // Записываем информацию на карточку
            public const int CLEAR_CARD = 3; // Очищаем информацию с карточки
            /// <summary>
            /// The cycle operations have no case in CardProcessing and return 42.
            /// </summary>
            public const int WRITE_CARD_CICLE = 4; //цикл записи
            public const int CLEAR_CARD_CICLE = 5; //цикл очистки
            public const int WAIT_CARD = 6; //Ожидаем карточку
            public const int DEVICE_CONFIG = 7; //выполняем операцию настройки устройства чтения записи SecurityCoder для выбранного коммуникационного порта 
            public const int GET_CARD_ID = 8; // Считываем идентификатор карточки
        }
        //
        // Summary:
        //     Режимы работы карты
        public static class WorkMode
        {
            /// <summary>
            /// Only NOP is used in this code, where it is cast to the reader's work-mode enum. That
            /// cast assumes the enum's values match these numbers.
            /// </summary>
            public const int NOP = 0; //нет выполняемой операции
            public const int PROCESS_FINISHED = -1; // Операция завершена
            public const int CONN_CHECK = 1; // Режим работы - Проверка соединения с устройством
            public const int AUTOREADER_CONFIG = 2; // Режим работы - Конфигурирование устройства
            public const int SWITCH_ANTENNA_POWER = 3; //Управление питанием на антенне

            public const int WAITING_FOR_CARD = 4; //режим работы - ожидание карты
            public const int KEY_WRITE = 5; //запись ключа
            public const int CARD_LOGIN = 6; // авторизация карты
            public const int CARD_WRITE = 7; // запись карты 
            public const int CARD_READ = 8; // чтение карты
            public const int CARD_INIT = 9; // инициализация карты
        }
    }
}
