using SecurityCoderRW;
using System;
using System.Collections;
using System.Data;
using System.Runtime.InteropServices;
using ObrivioUtilities;

namespace MCP
{
    //
    // Summary:
    //     Interface Callback  - (для реализации передачи данных из логгера в программу)
    /// <summary>
    /// Интерфейс для передачи сообщений, необходимых для информирования о ходе выполнения операции.
    /// </summary>
    [ComVisible(true), Guid("AFBFA4F3-B624-4E7F-A14D-29FBA9320B43"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMCPCallBacks
    {
        /// <summary>
        /// Передает сообщения необходимых для информирования о ходе выполнения операции.
        /// </summary>
        /// <param name="ProcType">Тип операции</param>
        /// <param name="Value1">полный текст сообщения или первый параметр сообщения</param>
        /// <param name="Value2">второй параметр сообщения</param>
        /// <param name="CardID">Идентификатор карточки</param>
        /// <returns>В случае успешного выполнения возвращает 0, при ошибке - 1.</returns>
        int SetStrInfo(int ProcType, ref string Value1, ref string Value2, ref string CardID);
    }

    //
    // Summary:
    //     Interface CardProcess - MCP wрапперр для обеспечения работы с устройствами SecurityCoder
    /// <summary>
    /// Интерфейс работы с карточками SecurityCoder.
    /// </summary>
    [ComVisible(true), Guid("D4F9AA34-6779-4E02-A1C2-93A1F35D6BFB"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMCPCardProcess
    {
        /// <summary>
        /// Устанавливает основные параметры для работы с карточками.
        /// </summary>
        /// <param name="CallBackInfo">Объект для реализации механизма обратной связи для передачи сообщений (для реализации передачи данных из логгера в программу)</param>
        /// <param name="Flags">Флаги выполнения операций: 0x1 - звуковое оповещение зуммером, 0x2 - генерация пользовательских данных перед записью.</param>
        /// <param name="SerCommNum">Номер коммуникационного порта</param>
        /// <param name="SectorNum">Номер сектора для работы</param>
        /// <param name="BlockNum">Номер блока для работы</param>
        /// <param name="CardType">Тип карточки</param>
        /// <param name="WorkMode">Режим работы</param>
        /// <param name="Keys">Системные ключи используемые для работы с карточками</param>
        /// <param name="KeyUser">Пользовательский ключ для аутентификации карточки</param>
        /// <param name="UserData">Даные, записываемые в карточку</param>
        /// <param name="KeyUserDesc">Описание пользовательского ключа</param>
        /// <returns>В случае успешного выполнения возвращает 0, при ошибке - 1.</returns>
        int SetCardRWOptions(IMCPCallBacks CallBackInfo, int Flags, int SerCommNum, int SectorNum, int BlockNum, int CardType, int WorkMode, ref string Keys, ref string KeyUser, ref string UserData, ref string KeyUserDesc);
        /// <summary>
        /// Выполняет операцию с карточкой.
        /// </summary>
        /// <param name="ProcessType">Тип выполняемой операции</param>
        /// <param name="Target">Объект для реализации механизма обратной связи для передачи сообщений (для реализации передачи данных из логгера в программу)</param>
        /// <returns>В случае успешного выполнения возвращает 0, при ошибке - 1, при неизвестной операции или исключении - 42.</returns>
        int CardProcessing(int ProcessType, IMCPCallBacks Target);
        /// <summary>
        /// Прерывает выполнение текущей операции.
        /// </summary>
        /// <returns>Всегда возвращает 0.</returns>
        int AbortProcess();
        /// <summary>
        /// Информирует о том, что пакет NOP получен от сервера.
        /// </summary>
        /// <returns>Всегда возвращает 0.</returns>
        int NOPReceived();
    }

    //
    // Summary:
    //     MCPReader - MCP wрапперр для обеспечения работы с устройствами SecurityCoder
    /// <summary>
    /// Класс для работы с картами SecurityCoder 
    /// </summary>
    [ComVisible(true), Guid("F2FC5293-3F72-4643-B9EC-C832437737E6"), ClassInterface(ClassInterfaceType.None)]
    public class MCPCardRW : IMCPCardProcess
    {
        //Объект управления устройством чтения/записи карточек
        private CardRW mCardRW;
        //Тип выполняемой операции
        private int ProcType;
        //Номер коммуникационного порта
        private int ComNum;
        //Номер текущего сектора для операции с карточкой
        private int secNum;
        //Номер текущего блока для операции с карточкой
        private int blckNum;
        //Ключ для авторизации в процессе работы с карточкой
        private byte[] usrKey;
        //Описание ключа для авторизации
        private string usrKeyDesc;
        //Данные для записи
        private byte[] usrData;
        //Интерфейс для передачи сообщений (для реализации передачи данных из логгера в программу)
        private IMCPCallBacks CallBackProc;
        //Признак "Остановка работы"
        private bool isAborted;
        //признак "Получен пакет NOP"
        private bool isNOPrcv;
        //Флаг режима звукового оповещения зуммером о ходе операции
        private bool isAnnounceWithBuzzer;
        //Флаг режима генерирования пользовательских данных перед выполнением операции записи в карту
        private bool isGenerateUserDataBeforeWrite;
        //Системные ключи используемые для работы с карточками
        private ArrayList mArrayListKeys;
        //Описание системных ключей
        private ArrayList mArrayListKeysDesc;
        //Системные ключи используемые для работы с карточками в виде массива байт
        private ArrayList mArrayListKeysByteTabs;
        //Тип карточки
        private CardRW.CardsTypes crdType;
        //Режим работы с картой
        private CardRW.WorkModes wrkMode;

        //процедура обработки выводимых прогрессом сообщений
        private void ProgressStatus(CardRW.ProgressStatusEventArgs arg1)
        {
            // Forwards reader progress to the caller as message 1000, with the operation type as
            // text in the first argument and the progress value in the second. Wait-card and
            // device-config operations are filtered out, so only card read, write, clear and ID
            // reads report progress. CallBackProc must already be set, because a null callback
            // throws inside the reader's event.
            string ProcType = ((int)arg1.OperationType).ToString();
            string msg1 = arg1.Progress.ToString();
            string msg2 = "";
            // This compares the class field ProcType, the operation now running, and not the local
            // string of the same name declared just above.
            if ((this.ProcType != Constants.OperType.WAIT_CARD) && (this.ProcType != Constants.OperType.DEVICE_CONFIG))
            {
                CallBackProc.SetStrInfo(1000, ref ProcType, ref msg1, ref msg2);
            }
        }

        /// <summary>
        /// Метод устанавливает основные параметры для работы с карточками - IMCPCardProcess.SetCardRWOptions
        /// </summary>
        /// <param name="CallBackInfo">Объект для реализации механизма обратной связи для передачи сообщений (для реализации передачи данных из логгера в программу)</param>
        /// <param name="Flags">Флаги выполнения операций: 0x1 - звуковое оповещение зуммером, 0x2 - генерация пользовательских данных перед записью.</param>
        /// <param name="SerCommNum">Номер коммуникационного порта</param>
        /// <param name="SectorNum">Номер текущего сектора для операции с карточкой</param>
        /// <param name="BlockNum">Номер текущего блока для операции с карточкой</param>
        /// <param name="CardType">Тип карточки</param>
        /// <param name="WorkMode">Режим работы с картой</param>
        /// <param name="Keys">Системные ключи используемые для работы с карточками</param>
        /// <param name="KeyUser">Ключ для авторизации в процессе работы с карточкой</param>
        /// <param name="UserData">Данные для записи</param>
        /// <param name="KeyUserDesc">Описание ключа для авторизации</param>
        /// <returns>В случае успешного выполнения возвращает 0, при ошибке - 1.</returns>
        public int SetCardRWOptions(IMCPCallBacks CallBackInfo, int Flags, int SerCommNum, int SectorNum, int BlockNum, int CardType, int WorkMode, ref string Keys, ref string KeyUser, ref string UserData, ref string KeyUserDesc)
        {
            // Parses and stores everything the later CardProcessing calls use. It must run before
            // any card operation, because the key lists and user key stay null until it has.
            try
            {
                bool rootKeyOK = false;
                //Заполнение переменных
                ComNum = SerCommNum;
                // Bit 0x1 turns on the buzzer and bit 0x2 turns on user-data generation before a
                // write; no other bits are read. For example, Flags = 3 sets both, and Flags = 2
                // sets only generation.
                isAnnounceWithBuzzer = (Flags & 0x1) == 0x1;
                isGenerateUserDataBeforeWrite = (Flags & 0x2) == 0x2;
                this.secNum = SectorNum;
                this.blckNum = BlockNum;
                this.crdType = (CardRW.CardsTypes)CardType;
                this.wrkMode = (CardRW.WorkModes)WorkMode;

                //System keys collection....
                this.mArrayListKeys = new ArrayList();
                this.mArrayListKeysDesc = new ArrayList();
                this.mArrayListKeysByteTabs = new ArrayList();
                string[] keySeparators = new string[] { "\n", "\r" };
                // Keys holds one entry per line, and either CR or LF counts as a break, so CRLF,
                // LF and blank lines all give the same list. An empty Keys string adds no entries,
                // and only the transport key gets appended below.
                string[] strKeys = Keys.Split(keySeparators, StringSplitOptions.RemoveEmptyEntries);
                foreach (string tempStrKey in strKeys)
                {
                    this.mArrayListKeys.Add(tempStrKey);
                    keySeparators = new string[] { ";" };
                    // Each line must be "hex bytes;description". A line with no ';' text after the
                    // key leaves splitKeyValue with one element, so index 1 throws and the whole
                    // call returns 1.
                    string[] splitKeyValue = tempStrKey.Split(keySeparators, StringSplitOptions.RemoveEmptyEntries);
                    // The match is exact on the text, so the transport key counts as present only
                    // when written as six upper-case FF pairs separated by single spaces.
                    if (splitKeyValue[0] == "FF FF FF FF FF FF")
                    {
                        rootKeyOK = true;
                    }
                    // The three lists are filled in step, so index k in each refers to the same
                    // key. The reverse lookup in the read branch depends on that.
                    this.mArrayListKeysByteTabs.Add(Utilities.ConvertStrToByteArray(splitKeyValue[0]));
                    this.mArrayListKeysDesc.Add(splitKeyValue[1]);
                }
                // Makes the all-FF transport key always part of the key set tried on cards,
                // whether or not the caller listed it. It is appended last, after the caller's
                // keys.
                if (!rootKeyOK)
                {
                    this.mArrayListKeys.Add("FF FF FF FF FF FF;Transport key");
                    // 255 and byte.MaxValue are the same value, so this is six 0xFF bytes.
                    this.mArrayListKeysByteTabs.Add(new byte[] { 255, 255, 255, 255, 255, byte.MaxValue });
                    this.mArrayListKeysDesc.Add("Transport key");
                }
                //User key
                usrKey = Utilities.ConvertStrToByteArray(KeyUser);

                //User data
                usrData = Utilities.ConvertStrToByteArray(UserData);

                //User key description
                this.usrKeyDesc = KeyUserDesc;
                
                //Collback
                CallBackProc = CallBackInfo;

                //operation complete with from ok return
                return 0;
            }
            catch (Exception excpt)
            {
                // The error callback uses the CallBackProc from the previous call, because the new
                // callback is assigned only at the end of the try block. On a first call that
                // fails, CallBackProc is still null and no message is sent.
                string ProcType;
                string msg1;
                string msg2;
                ProcType = excpt.Message;
                msg1 = "100";
                msg2 = "";
                // Errors are sent as code -1001 with the exception text in the first argument and
                // "100" in the second.
                if (CallBackProc != null)
                {
                    CallBackProc.SetStrInfo(-1001, ref ProcType, ref msg1, ref msg2);
                }
                return 1;
            }
        }

        /// <summary>
        /// Метод выполняет операции с карточкой
        /// </summary>
        /// <param name="ProcessType">Тип выполняемой операции</param>
        /// <param name="Target">Объект для реализации механизма обратной связи для передачи сообщений (для реализации передачи данных из логгера в программу)</param>
        /// <returns>В случае успешного выполнения возвращает 0, при ошибке - 1, при неизвестной операции или исключении - 42.</returns>
        public int CardProcessing(int ProcessType, IMCPCallBacks Target)
        {
            //Set working values
            ProcType = ProcessType;
            // Each call replaces the stored callback, so progress events and later messages go to
            // the most recent Target.
            CallBackProc = Target;
            //Сброс признаков предыдущей операции
            if (ProcType != Constants.OperType.STOP_OPERATION)
            {
                // Only a non-stop call clears the abort and NOP flags. A STOP_OPERATION call must
                // leave isAborted set, so that a loop still running can see it.
                this.isAborted = false;
                this.isNOPrcv = false;
            }
            //message holders for callback
            string ProcType1;
            string msg1;
            string msg2;
            //success flag
            bool success = false;
            //waiting time counter
            int chkCounter = 0;
            // Return codes: 0 means success, 1 means the operation failed, timed out or was
            // aborted, and 42 means an unknown ProcessType or an exception.
            try
            {
                switch (ProcType)
                {
                    //выполняем проверку наличия устройства чтения записи SecurityCoder
                    case Constants.OperType.GET_COMM:
                        {
                            DataTable mDT1;
                            // Lists the serial devices found, one callback with code -2 for each
                            // row: the port number as text, then the device name. An empty table
                            // means no callbacks and still returns 0.
                            mDT1 = TormeRa.Devices.NX.DeviceNX.AvailableSerialDeviceTable();
                            foreach (DataRow dtRow1 in mDT1.Rows)
                            {
                                ProcType1 = ((int)(dtRow1["Port"])).ToString();
                                msg1 = (string)dtRow1["Device"];
                                msg2 = "";
                                CallBackProc.SetStrInfo((int)-2, ref ProcType1, ref msg1, ref msg2);
                            }
                            //operation complete with from ok return
                            return 0;
                        }
                    //Прерывание выполняемой операции
                    case Constants.OperType.STOP_OPERATION:
                        {
                            //Изменяем значение признака "Операция отменена"
                            this.isAborted = true;
                            //operation complete with from ok return
                            return 0;
                        }
                    //выполняем операцию настройки устройства чтения записи SecurityCoder для выбранного коммуникационного порта                    
                    case Constants.OperType.DEVICE_CONFIG:
                        {
                            //Соеденяем карточку
                            if (mCardRW != null)
                            {
                                // Every device branch stops any previous reader and builds a fresh
                                // CardRW on the stored port, so only one reader object is live at
                                // a time. Its handler is attached again on each new instance.
                                mCardRW.StopOperation();
                            }
                            mCardRW = new CardRW(ComNum);
                            //Добавляем обработчик событий SecurityCoderRW
                            //Обработчик событий тут как раз ProgressStatus 
                            //В процедуре обработки этих событий и будут отсылаться сообщения информирующие о ходе операции
                            //В реальной программе с формами Тут должен работать вызов Invoke для связи реализации событий с формой
                            mCardRW.ProgressStatus += new CardRW.DelegateProgressStatusEventArgs(ProgressStatus);
                            // success starts at the reader's own flag, so the wait loop is skipped
                            // if OperationSucceed is already true.
                            success = mCardRW.OperationSucceed;
                            //Начинаем настройку устройства чтения записи SecurityCoder
                            mCardRW.DeviceConfigureAsyncStart();
                            chkCounter = 0;
                            // Polls every 100 ms until the reader succeeds, reports an error,
                            // passes the counter limit or sees an abort. A limit of 100 ticks is
                            // about 10 s of sleep.
                            while (!success)
                            {
                                if (mCardRW.ErrorMessage != "")
                                {
                                    //operation complete with from error return
                                    break;
                                }
                                //Контроль времени ожидания (10 сек)
                                chkCounter++;
                                // The flag is read before the sleep, so a success that happens
                                // during the last sleep before the limit is missed, and the loop
                                // reports a timeout.
                                success = mCardRW.OperationSucceed;
                                System.Threading.Thread.Sleep(100);
                                if (chkCounter > 100)
                                {
                                    //operation complete with from timeout return
                                    break;
                                }
                                // isAborted is set by AbortProcess or a STOP_OPERATION call, which
                                // have to come from another thread, because this call blocks until
                                // the loop ends.
                                if (this.isAborted)
                                {
                                    //operation complete with Aborted return
                                    break;
                                }
                            }
                            // The error text is captured before StopOperation, which may change
                            // the reader's state.
                            string err1 = mCardRW.ErrorMessage;
                            mCardRW.StopOperation();
                            if (success)
                            {
                                //operation complete with from OK return
                                return 0;
                            }
                            else
                            {
                                // The timeout check comes before the abort check, so an abort
                                // arriving on the same tick as the limit is reported as a timeout.
                                if (chkCounter > 100)
                                {
                                    //operation complete with from timeout message
                                    ProcType1 = ((int)-1002).ToString();
                                    msg1 = "100";
                                    msg2 = mCardRW.RFID;
                                    CallBackProc.SetStrInfo(-1001, ref ProcType1, ref msg1, ref msg2);
                                }
                                else
                                {
                                    //operation complete with from aborted message
                                    if (this.isAborted)
                                    {
                                        ProcType1 = ((int)Constants.InfoMsg.ERROR_MSG_ABORTED).ToString();
                                    }
                                    else
                                    {
                                        // When the loop ended on a reader error, the raw error
                                        // text is passed in place of a numeric code.
                                        ProcType1 = err1;
                                    }
                                    msg1 = "100";
                                    msg2 = mCardRW.RFID;
                                    CallBackProc.SetStrInfo(-1001, ref ProcType1, ref msg1, ref msg2);
                                }
                                //operation complete with from error return
                                return 1;
                            }
                        }
                    //Ожидаем карточку
                    case Constants.OperType.WAIT_CARD:
                        {
                            //Соеденяем карточку
                            if (mCardRW != null)
                            {
                                mCardRW.StopOperation();
                            }
                            mCardRW = new CardRW(ComNum);
                            //Добавляем обработчик событий SecurityCoderRW
                            //Обработчик событий тут как раз ProgressStatus 
                            //В процедуре обработки этих событий и будут отсылаться сообщения информирующие о ходе операции
                            //В реальной программе с формами Тут должен работать вызов Invoke для связи реализации событий с формой
                            mCardRW.ProgressStatus += new CardRW.DelegateProgressStatusEventArgs(ProgressStatus);
                            success = mCardRW.OperationSucceed;
                            //Начинаем ожидание карточки
                            mCardRW.WaitForCardAsyncStart();
                            chkCounter = 0;
                            //цикл ожидания выполнения операции или истечение таймаута или отмены операции
                            while (!success)
                            {
                                if (mCardRW.ErrorMessage != "")
                                {
                                    //operation complete with from error return
                                    break;
                                }
                                //Контроль времени ожидания (100 сек)
                                chkCounter++;
                                success = mCardRW.OperationSucceed;
                                System.Threading.Thread.Sleep(100);
                                // Waiting for a card allows 1000 ticks of 100 ms, about 100 s,
                                // which is ten times the limit of the other operations.
                                if (chkCounter > 1000)
                                {
                                    //operation complete with from timeout return
                                    break;
                                }
                                if (this.isAborted)
                                {
                                    //operation complete with Aborted return
                                    break;
                                }
                            }
                            string err1 = mCardRW.ErrorMessage;
                            mCardRW.StopOperation();
                            // The RFID is read after StopOperation and sent as the card ID for
                            // both success and failure.
                            string rfid1 = mCardRW.RFID;
                            if (success)
                            {
                                ProcType1 = ((int)Constants.InfoMsg.CARD_RFID).ToString();
                                msg1 = rfid1;
                                // On success the card ID is sent as both the first and the card-ID
                                // argument.
                                CallBackProc.SetStrInfo(Constants.InfoMsg.CARD_RFID, ref ProcType1, ref msg1, ref rfid1);
                                //operation complete with from OK return
                                return 0;
                            }
                            else
                            {
                                if (chkCounter > 1000)
                                {
                                    //operation complete with from timeout message
                                    ProcType1 = ((int)Constants.InfoMsg.ERROR_MSG_TIMEOUT).ToString();
                                    msg1 = "100";
                                    CallBackProc.SetStrInfo(-1001, ref ProcType1, ref msg1, ref rfid1);
                                }
                                else
                                {
                                    //operation complete with from aborted message
                                    if (this.isAborted)
                                    {
                                        ProcType1 = ((int)Constants.InfoMsg.ERROR_MSG_ABORTED).ToString();
                                    }
                                    else
                                    {
                                        ProcType1 = err1;
                                    }
                                    msg1 = "100";
                                    CallBackProc.SetStrInfo(-1001, ref ProcType1, ref msg1, ref rfid1);
                                }
                                //operation complete with from error return
                                return 1;
                            }
                        }
                    //Считываем карточку
                    case Constants.OperType.READ_CARD:
                        {
                            //Соеденяем карточку
                            if (mCardRW != null)
                            {
                                mCardRW.StopOperation();
                            }
                            mCardRW = new CardRW(ComNum);
                            //Добавляем обработчик событий SecurityCoderRW
                            //Обработчик событий тут как раз ProgressStatus 
                            //В процедуре обработки этих событий и будут отсылаться сообщения информирующие о ходе операции
                            //В реальной программе с формами Тут должен работать вызов Invoke для связи реализации событий с формой
                            mCardRW.ProgressStatus += new CardRW.DelegateProgressStatusEventArgs(ProgressStatus);

                            // The reader gets the key list object itself, not a copy, so later
                            // SetCardRWOptions calls build new lists and do not change this
                            // reader.
                            mCardRW.Keys = this.mArrayListKeysByteTabs;
                            mCardRW.KeyUser = this.usrKey;//настраиваем пользовательский ключ
                            mCardRW.AnnounceWithBuzzer = isAnnounceWithBuzzer;
                            mCardRW.CardType = crdType;
                            mCardRW.SectorNum = secNum;
                            mCardRW.BlockNum = blckNum;
                            mCardRW.WorkMode = wrkMode;
                            mCardRW.UserData = usrData;
                            success = mCardRW.OperationSucceed;
                            //запускаем операцию асинхронно для обработки сообщений извне - устройство или таймаут
                            mCardRW.CardReadAsyncStart();
                            chkCounter = 0;
                            //цикл ожидания выполнения операции или истечение таймаута или отмены операции
                            while (!success)
                            {
                                if (mCardRW.ErrorMessage != "")
                                {
                                    //operation complete with from error return
                                    break;
                                }
                                //Контроль времени ожидания (10 сек)
                                chkCounter++;
                                success = mCardRW.OperationSucceed;
                                System.Threading.Thread.Sleep(100);
                                if (chkCounter > 100)
                                {
                                    //operation complete with from timeout return
                                    break;
                                }
                                if (this.isAborted)
                                {
                                    //operation complete with Aborted return
                                    break;
                                }
                            }
                            string processMsg1 = mCardRW.ErrorMessage;
                            mCardRW.StopOperation();
                            msg1 = mCardRW.RFID;
                            if (success)
                            {
                                // The card type is read back from the reader after the operation.
                                // A MASTER card reports the key the reader found in KeyUser, and
                                // then its description if that key is in the list.
                                if (mCardRW.CardType == CardRW.CardsTypes.MASTER)
                                {
                                    ProcType1 = ((int)Constants.InfoMsg.SYSTEM_KEY).ToString();
                                    msg2 = Utilities.ConvertByteArrayToStr(mCardRW.KeyUser);
                                    CallBackProc.SetStrInfo(Constants.InfoMsg.SYSTEM_KEY, ref ProcType1, ref msg2, ref msg1);
                                    //search description
                                    for (int kCntr = 0; kCntr < this.mArrayListKeysByteTabs.Count; kCntr++)
                                    {
                                        // Keys are compared as text from the same converter, so a
                                        // key matches its list entry only when both convert to the
                                        // same string. The first match wins.
                                        if (Utilities.ConvertByteArrayToStr((byte[])(this.mArrayListKeysByteTabs[kCntr])) == msg2)
                                        {
                                            ProcType1 = ((int)Constants.InfoMsg.DESCRIPT_SYSTEM_KEY).ToString();
                                            msg2 = (string)this.mArrayListKeysDesc[kCntr];
                                            CallBackProc.SetStrInfo(Constants.InfoMsg.DESCRIPT_SYSTEM_KEY, ref ProcType1, ref msg2, ref msg1);
                                            break;
                                        }
                                    }
                                    ProcType1 = ((int)Constants.InfoMsg.WORK_MODE).ToString();
                                    msg2 = ((int)mCardRW.WorkMode).ToString();
                                    CallBackProc.SetStrInfo(Constants.InfoMsg.WORK_MODE, ref ProcType1, ref msg2, ref msg1);
                                    ProcType1 = ((int)Constants.InfoMsg.SECTOR_NUM).ToString();
                                    msg2 = mCardRW.SectorNum.ToString();
                                    CallBackProc.SetStrInfo(Constants.InfoMsg.SECTOR_NUM, ref ProcType1, ref msg2, ref msg1);
                                    ProcType1 = ((int)Constants.InfoMsg.BLOCK_NUM).ToString();
                                    msg2 = mCardRW.BlockNum.ToString();
                                    CallBackProc.SetStrInfo(Constants.InfoMsg.BLOCK_NUM, ref ProcType1, ref msg2, ref msg1);
                                    ProcType1 = ((int)Constants.InfoMsg.SECTOR_DATA).ToString();
                                    msg2 = Utilities.ConvertByteArrayToStr(mCardRW.UserData);
                                    CallBackProc.SetStrInfo(Constants.InfoMsg.SECTOR_DATA, ref ProcType1, ref msg2, ref msg1);
                                }
                                else if (mCardRW.CardType == CardRW.CardsTypes.USER)
                                {
                                    ProcType1 = ((int)Constants.InfoMsg.WORK_MODE).ToString();
                                    msg2 = ((int)mCardRW.WorkMode).ToString();
                                    CallBackProc.SetStrInfo(Constants.InfoMsg.WORK_MODE, ref ProcType1, ref msg2, ref msg1);
                                    ProcType1 = ((int)Constants.InfoMsg.SECTOR_NUM).ToString();
                                    msg2 = mCardRW.SectorNum.ToString();
                                    CallBackProc.SetStrInfo(Constants.InfoMsg.SECTOR_NUM, ref ProcType1, ref msg2, ref msg1);
                                    ProcType1 = ((int)Constants.InfoMsg.BLOCK_NUM).ToString();
                                    msg2 = mCardRW.BlockNum.ToString();
                                    CallBackProc.SetStrInfo(Constants.InfoMsg.BLOCK_NUM, ref ProcType1, ref msg2, ref msg1);
                                    ProcType1 = ((int)Constants.InfoMsg.SECTOR_DATA).ToString();
                                    msg2 = Utilities.ConvertByteArrayToStr(mCardRW.UserData);
                                    CallBackProc.SetStrInfo(Constants.InfoMsg.SECTOR_DATA, ref ProcType1, ref msg2, ref msg1);
                                    // For USER cards the login key is reported only when the reader
                                    // says a key from the list was used. It is sent once as an
                                    // information message and once as a system key.
                                    if (mCardRW.KeyType == CardRW.KeyTypes.OLD)
                                    {
                                        ProcType1 = ((int)Constants.InfoMsg.USED_KEY_FROM_LIST).ToString();
                                        msg2 = Utilities.ConvertByteArrayToStr(mCardRW.KeyUsedToLogin);
                                        CallBackProc.SetStrInfo(Constants.InfoMsg.INFORMATION_MSG, ref ProcType1, ref msg2, ref msg1);
                                        ProcType1 = ((int)Constants.InfoMsg.SYSTEM_KEY).ToString();
                                        msg2 = Utilities.ConvertByteArrayToStr(mCardRW.KeyUsedToLogin);
                                        CallBackProc.SetStrInfo(Constants.InfoMsg.SYSTEM_KEY, ref ProcType1, ref msg2, ref msg1);
                                        //search description
                                        for (int kCntr = 0; kCntr < this.mArrayListKeysByteTabs.Count; kCntr++)
                                        {
                                            if (Utilities.ConvertByteArrayToStr((byte[])(this.mArrayListKeysByteTabs[kCntr])) == msg2)
                                            {
                                                // This branch sends literal text in place of the
                                                // numeric code that the MASTER branch sends for the
                                                // same message.
                                                ProcType1 = "Описание системного ключа";
                                                msg2 = (string)this.mArrayListKeysDesc[kCntr];
                                                CallBackProc.SetStrInfo(Constants.InfoMsg.DESCRIPT_SYSTEM_KEY, ref ProcType1, ref msg2, ref msg1);
                                                break;
                                            }
                                        }
                                    }
                                }
                                // An empty card is reported for any card type, before the
                                // completion message.
                                if (mCardRW.KeyType == CardRW.KeyTypes.EMPTY)
                                {
                                    ProcType1 = ((int)Constants.InfoMsg.EMPTY_CARD_READED).ToString();
                                    msg2 = "";
                                    CallBackProc.SetStrInfo(Constants.InfoMsg.INFORMATION_MSG, ref ProcType1, ref msg2, ref msg1);
                                }
                                //информирование об окончании операции
                                ProcType1 = ((int)Constants.InfoMsg.READ_COMPLETE).ToString();
                                msg2 = "100";
                                CallBackProc.SetStrInfo(Constants.InfoMsg.INFORMATION_MSG, ref ProcType1, ref msg2, ref msg1);
                                //operation complete with from OK return
                                return 0;
                            }
                            else
                            {
                                if (chkCounter > 100)
                                {
                                    //operation complete with from timeout message
                                    ProcType1 = ((int)Constants.InfoMsg.ERROR_MSG_TIMEOUT).ToString();
                                    msg2 = "100";
                                    CallBackProc.SetStrInfo(Constants.InfoMsg.ERROR_MSG, ref ProcType1, ref msg2, ref msg1);
                                }
                                else
                                {
                                    //operation complete with from aborted message
                                    if (this.isAborted)
                                    {
                                        ProcType1 = ((int)Constants.InfoMsg.ERROR_MSG_ABORTED).ToString();
                                    }
                                    else
                                    {
                                        ProcType1 = processMsg1;
                                    }
                                    msg2 = "100";
                                    CallBackProc.SetStrInfo(Constants.InfoMsg.ERROR_MSG, ref ProcType1, ref msg2, ref msg1);
                                }
                                //operation complete with from error return
                                return 1;

                            }
                        }
                    //Чтение метки
                    case Constants.OperType.GET_CARD_ID:
                        {
                            //Соеденяем карточку
                            if (mCardRW != null)
                            {
                                mCardRW.StopOperation();
                            }
                            mCardRW = new CardRW(ComNum);
                            //Добавляем обработчик событий SecurityCoderRW
                            //Обработчик событий тут как раз ProgressStatus 
                            //В процедуре обработки этих событий и будут отсылаться сообщения информирующие о ходе операции
                            //В реальной программе с формами Тут должен работать вызов Invoke для связи реализации событий с формой
                            mCardRW.ProgressStatus += new CardRW.DelegateProgressStatusEventArgs(ProgressStatus);

                            mCardRW.Keys = this.mArrayListKeysByteTabs;
                            mCardRW.KeyUser = this.usrKey;//настраиваем пользовательский ключ
                            mCardRW.AnnounceWithBuzzer = isAnnounceWithBuzzer;
                            mCardRW.CardType = crdType;
                            mCardRW.SectorNum = secNum;
                            mCardRW.BlockNum = blckNum;
                            // Reading the ID forces the NOP work mode, whatever mode was
                            // configured, so that CardReadAsyncStart only picks up the tag.
                            mCardRW.WorkMode = (CardRW.WorkModes)Constants.WorkMode.NOP;
                            mCardRW.UserData = usrData;
                            mCardRW.GenerateUserDataBeforeWrite = this.isGenerateUserDataBeforeWrite;
                            success = mCardRW.OperationSucceed;
                            //запускаем операцию асинхронно для обработки сообщений извне - устройство или таймаут
                            mCardRW.CardReadAsyncStart();
                            chkCounter = 0;
                            //цикл ожидания выполнения операции или истечение таймаута или отмены операции
                            while (!success)
                            {
                                if (mCardRW.ErrorMessage != "")
                                {
                                    //operation complete with from error return
                                    break;
                                }
                                //Контроль времени ожидания (10 сек)
                                chkCounter++;
                                success = mCardRW.OperationSucceed;
                                System.Threading.Thread.Sleep(100);
                                if (chkCounter > 100)
                                {
                                    //operation complete with from timeout return
                                    break;
                                }
                                if (this.isAborted)
                                {
                                    //operation complete with Aborted return
                                    break;
                                }
                            }
                            string processMsg1 = mCardRW.ErrorMessage;
                            mCardRW.StopOperation();
                            msg1 = mCardRW.RFID;
                            if (success)
                            {
                                //информирование об окончании операции
                                ProcType1 = ((int)Constants.InfoMsg.GET_CARD_RFID_COMPLETE).ToString();
                                msg2 = "100";
                                CallBackProc.SetStrInfo(Constants.InfoMsg.INFORMATION_MSG, ref ProcType1, ref msg2, ref msg1);
                                //operation complete with from OK return
                                return 0;
                            }
                            else
                            {
                                if (chkCounter > 100)
                                {
                                    //operation complete with from timeout message
                                    ProcType1 = ((int)Constants.InfoMsg.ERROR_MSG_TIMEOUT).ToString();
                                    msg2 = "100";
                                    CallBackProc.SetStrInfo(Constants.InfoMsg.ERROR_MSG, ref ProcType1, ref msg2, ref msg1);
                                }
                                else
                                {
                                    //operation complete with from aborted message
                                    if (msg1.Length > 0)
                                    {
                                        //информирование об окончании операции
                                        ProcType1 = ((int)Constants.InfoMsg.GET_CARD_RFID_COMPLETE).ToString();
                                        msg2 = "100";
                                        CallBackProc.SetStrInfo(Constants.InfoMsg.INFORMATION_MSG, ref ProcType1, ref msg2, ref msg1);
                                        //operation complete with from OK return
                                        return 0;
                                    }
                                    else
                                    {
                                        if (this.isAborted)
                                        {
                                            ProcType1 = ((int)Constants.InfoMsg.ERROR_MSG_ABORTED).ToString();
                                        }
                                        else
                                        {
                                            ProcType1 = processMsg1;
                                        }
                                        msg2 = "100";
                                        CallBackProc.SetStrInfo(Constants.InfoMsg.ERROR_MSG, ref ProcType1, ref msg2, ref msg1);
                                    }
                                }
                                //operation complete with from error return
                                return 1;

                            }
                        }
                    //Запись карты
                    case Constants.OperType.WRITE_CARD:
                        {
                            //Соеденяем карточку
                            if (mCardRW != null)
                            {
                                mCardRW.StopOperation();
                            }
                            mCardRW = new CardRW(ComNum);
                            //Добавляем обработчик событий SecurityCoderRW
                            //Обработчик событий тут как раз ProgressStatus 
                            //В процедуре обработки этих событий и будут отсылаться сообщения информирующие о ходе операции
                            //В реальной программе с формами Тут должен работать вызов Invoke для связи реализации событий с формой
                            mCardRW.ProgressStatus += new CardRW.DelegateProgressStatusEventArgs(ProgressStatus);
                            mCardRW.Keys = this.mArrayListKeysByteTabs;
                            mCardRW.KeyUser = this.usrKey;//настраиваем пользовательский ключ
                            mCardRW.AnnounceWithBuzzer = isAnnounceWithBuzzer;
                            mCardRW.CardType = crdType;
                            mCardRW.SectorNum = secNum;
                            mCardRW.BlockNum = blckNum;
                            mCardRW.WorkMode = wrkMode;
                            mCardRW.UserData = usrData;
                            mCardRW.GenerateUserDataBeforeWrite = this.isGenerateUserDataBeforeWrite;
                            success = mCardRW.OperationSucceed;
                            //запускаем операцию асинхронно для обработки сообщений извне - устройство или таймаут
                            mCardRW.CardWriteAsyncStart();
                            // The RFID is taken right after the write starts, before the loop
                            // ends, so it may be empty if the card has not yet been seen.
                            msg1 = mCardRW.RFID;
                            chkCounter = 0;
                            //цикл ожидания выполнения операции или истечение таймаута или отмены операции
                            while (!success)
                            {
                                if (mCardRW.ErrorMessage != "")
                                {
                                    //operation complete with from error return
                                    break;
                                }
                                //Контроль времени ожидания (10 сек)
                                chkCounter++;
                                success = mCardRW.OperationSucceed;
                                System.Threading.Thread.Sleep(100);
                                if (chkCounter > 100)
                                {
                                    //operation complete with from timeout return
                                    break;
                                }
                                if (this.isAborted)
                                {
                                    //operation complete with Aborted return
                                    break;
                                }
                            }
                            string processMsg1 = mCardRW.ErrorMessage;
                            mCardRW.StopOperation();
                            //если генерировать пользоватльские данные, то сразу информируем о парметрах записанной карты
                            if ((mCardRW.CardType == CardRW.CardsTypes.USER) && (mCardRW.GenerateUserDataBeforeWrite == true))
                            {
                                ProcType1 = "Пользовательские данные";
                                msg2 = Utilities.ConvertByteArrayToStr(mCardRW.UserData);
                                CallBackProc.SetStrInfo(Constants.InfoMsg.SECTOR_DATA, ref ProcType1, ref msg2, ref msg1);
                            }
                            //generate card write oiperation complete
                            if (success)
                            {
                                //информирование об окончании операции
                                ProcType1 = ((int)Constants.InfoMsg.WRITE_COMPLETE).ToString();
                                msg2 = "100";
                                CallBackProc.SetStrInfo(Constants.InfoMsg.INFORMATION_MSG, ref ProcType1, ref msg2, ref msg1);
                                //operation complete with from OK return
                                return 0;
                            }
                            else
                            {
                                if (chkCounter > 100)
                                {
                                    //operation complete with from timeout message
                                    ProcType1 = ((int)Constants.InfoMsg.ERROR_MSG_TIMEOUT).ToString();
                                    msg2 = "100";
                                    CallBackProc.SetStrInfo(Constants.InfoMsg.ERROR_MSG, ref ProcType1, ref msg2, ref msg1);
                                }
                                else
                                {
                                    //operation complete with from aborted message
                                    if (this.isAborted)
                                    {
                                        ProcType1 = ((int)Constants.InfoMsg.ERROR_MSG_ABORTED).ToString();
                                    }
                                    else
                                    {
                                        ProcType1 = processMsg1;
                                    }
                                    msg2 = "100";
                                    CallBackProc.SetStrInfo(Constants.InfoMsg.ERROR_MSG, ref ProcType1, ref msg2, ref msg1);
                                }
                                //operation complete with from error return
                                return 1;
                            }
                        }
                    //Очищение карты
                    case Constants.OperType.CLEAR_CARD:
                        {
                            //Соеденяем карточку
                            if (mCardRW != null)
                            {
                                mCardRW.StopOperation();
                            }
                            mCardRW = new CardRW(ComNum);
                            //Добавляем обработчик событий SecurityCoderRW
                            //Обработчик событий тут как раз ProgressStatus 
                            //В процедуре обработки этих событий и будут отсылаться сообщения информирующие о ходе операции
                            //В реальной программе с формами Тут должен работать вызов Invoke для связи реализации событий с формой
                            mCardRW.ProgressStatus += new CardRW.DelegateProgressStatusEventArgs(ProgressStatus);
                            // Clearing passes only the sector, keys and buzzer setting. The block,
                            // card type and work mode keep the fresh reader's defaults.
                            mCardRW.SectorNum = secNum;
                            mCardRW.Keys = this.mArrayListKeysByteTabs;
                            mCardRW.KeyUser = this.usrKey;//настраиваем пользовательский ключ
                            mCardRW.AnnounceWithBuzzer = isAnnounceWithBuzzer;
                            success = mCardRW.OperationSucceed;
                            //запускаем операцию асинхронно для обработки сообщений извне - устройство или таймаут
                            mCardRW.CardClearAsyncStart();
                            msg1 = mCardRW.RFID;
                            chkCounter = 0;
                            //цикл ожидания выполнения операции или истечение таймаута или отмены операции
                            while (!success)
                            {
                                if (mCardRW.ErrorMessage != "")
                                {
                                    //operation complete with from error return
                                    break;
                                }
                                //Контроль времени ожидания (10 сек)
                                chkCounter++;
                                success = mCardRW.OperationSucceed;
                                System.Threading.Thread.Sleep(100);
                                if (chkCounter > 100)
                                {
                                    //operation complete with from timeout return
                                    break;
                                }
                                if (this.isAborted)
                                {
                                    //operation complete with Aborted return
                                    break;
                                }
                                // Only the clear loop also stops when the server sends NOP. After
                                // a NOP the operation counts as complete and returns 0 even though
                                // the reader did not report success.
                                if ((this.isNOPrcv))
                                {
                                    //operation NOP answer received from server return
                                    break;
                                }
                            }
                            string processMsg1 = mCardRW.ErrorMessage;
                            mCardRW.StopOperation();
                            //generate card clear operation complete
                            if (success)
                            {
                                //информирование об окончании операции
                                ProcType1 = ((int)Constants.InfoMsg.CLEAR_COMPLETE).ToString();
                                msg2 = "100";
                                CallBackProc.SetStrInfo(Constants.InfoMsg.INFORMATION_MSG, ref ProcType1, ref msg2, ref msg1);
                                //operation complete with from OK return
                                return 0;
                            }
                            //operation NOP answer received from server return
                            else if (this.isNOPrcv)
                            {
                                //информирование об окончании операции
                                ProcType1 = ((int)Constants.InfoMsg.CLEAR_COMPLETE).ToString();
                                msg2 = "100";
                                CallBackProc.SetStrInfo(Constants.InfoMsg.INFORMATION_MSG, ref ProcType1, ref msg2, ref msg1);
                                //operation complete with from OK return
                                return 0;
                            }
                            else
                            {
                                if (chkCounter > 100)
                                {
                                    //operation complete with from timeout message
                                    ProcType1 = ((int)Constants.InfoMsg.ERROR_MSG_TIMEOUT).ToString();
                                    msg2 = "100";
                                    CallBackProc.SetStrInfo(Constants.InfoMsg.ERROR_MSG, ref ProcType1, ref msg2, ref msg1);
                                }
                                else
                                {
                                    //operation complete with from aborted message
                                    if (this.isAborted)
                                    {
                                        ProcType1 = ((int)Constants.InfoMsg.ERROR_MSG_ABORTED).ToString();
                                    }
                                    else
                                    {
                                        ProcType1 = processMsg1;
                                    }
                                    msg2 = "100";
                                    CallBackProc.SetStrInfo(Constants.InfoMsg.ERROR_MSG, ref ProcType1, ref msg2, ref msg1);
                                }
                                //operation complete with from error return
                                return 1;
                            }
                        }
                    //Default случай - в некоторых объектах может быть реализовано множество вариантов входящей команды, поэтому вводим случай по умочанию в операции switch
                    default:
                        // WRITE_CARD_CICLE, CLEAR_CARD_CICLE, NO_OPERATION and any other value
                        // fall through here and return 42 with no callback.
                        break;
                }
                //operation complete with Unknown return
                return 42;
            }
            catch (Exception excpt)
            {
                // An exception in any branch is reported as -1001 with its message, and the method
                // then returns 42, not 1.
                ProcType1 = excpt.Message;
                msg1 = "100";
                msg2 = "";
                CallBackProc.SetStrInfo(-1001, ref ProcType1, ref msg1, ref msg2);
                //operation complete with Unknown return
                return 42;
            }
        }

        /// <summary>
        /// Метод прерывает выполнение текущей операции - IMCPCardProcess.AbortProcess
        /// </summary>
        /// <returns>Всегда возвращает 0.</returns>
        public int AbortProcess()
        {
            //Изменяем значение признака "Операция отменена"
            this.isAborted = true;
            //operation complete with from ok return
            return 0;
        }

        /// <summary>
        /// Метод информирует о том, что пакет NOP получен от сервера
        /// </summary>
        /// <returns>Всегда возвращает 0.</returns>
        public int NOPReceived()
        {
            //Изменяем значение признака "Получен пакет NOP"
            this.isNOPrcv = true;
            //operation complete with from ok return
            return 0;
        }
    }
}
