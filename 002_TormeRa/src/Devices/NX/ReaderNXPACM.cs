/*
 * Drives a PAC-M card reader through NX frames: each low-level method sends a FrameNX to
 * mByteDeviceAddress through FrameSend and accepts only an answer to the same command. The card
 * operations check the connection with FirmwareVersionGet and find a card with Select(true),
 * keeping its identifier in mByteTabRFID. CardInit, CardWrite and CardRead then select, log in and
 * write or read blocks for each sector from SectorNumBegin. Progress goes out through
 * OnProgressStatusChanged, ending with SUCCEED or FAILED at 100 percent, and mBoolOperationSucceed
 * keeps the outcome. Each AsyncStart method runs one operation on mThread.
 */
using System;
using System.Threading;
using TormeRa.Interfaces;
using TormeRa.Interfaces.NX;

using System.IO;

namespace TormeRa.Devices.NX
{
  //<summary>
  /// Classs shall handle all operations with PAC-M device. 
  ///(Based on version: Power Access Controller for MIFARE Compact V1.00)
  ///</summary>
  public class ReaderNXPACM: ReaderNX
  {
    /// <summary>
    /// The card type codes match those of PACMConfigTransponder.TranspondersTypes; UNKNOWN is -1,
    /// so it cannot equal any byte code.
    /// </summary>
    public enum CardsTypes
    {
      UNKNOWN = -1,
      MIFIRE_S50 = 0x50,
      MIFIRE_S70 = 0x70,
      MIFIRE_ULTRA_LIGHT = 0x10,
      MIFIRE_DESFIRE = 0xdf
    }

    /// <summary>
    /// Cast to a byte and sent as the second data byte of the sector login commands.
    /// </summary>
    public enum KeyType
    {
      A = 0xaa,
      B = 0xbb
    }    
    
    #region operations

    /// <summary>
    /// These values go out as the state argument of OnProgressStatusChanged, so listeners can tell
    /// which step is running or failed; the final reports pass 0 (NOP).
    /// </summary>
    public enum OperationsTypes
    {
      NOP = 0, // no operation
      CONN_CHECK = 1, // Check connection with a device
      WAITING_FOR_CARD = 2,
      MIFARE_LOGIN_TO_SECTOR = 3,
      MIFARE_BLOCK_WRITE = 4,
      MIFARE_BLOCK_READ = 5,
    }
    #endregion

    #region operation internal variables
    /// <summary>
    /// These six-byte keys are set in the constructor. CardInit copies them into the block it
    /// writes to each sector. The setters copy into the existing arrays, so their length never
    /// changes.
    /// </summary>
    protected byte[] mByteTabMifareKeyA;
    protected byte[] mByteTabMifareKeyB;

    /// <summary>
    /// Filled by CardRead and by the CardData setter; after the constructor runs it is never null,
    /// because null input is replaced by an empty array.
    /// </summary>
    protected byte[] mByteTabCardData;
    /// <summary>
    /// This is the first sector of every card operation, kept within 1..15 by SectorNumBegin;
    /// mIntSectorCount is the number of consecutive sectors processed from there.
    /// </summary>
    protected int mIntSectorNumBegin = 1;
    protected int mIntSectorCount = 1;

    #endregion


    public byte[] MifareKeyA
    {
      set
      {
        // A null key, or a key of any other length, is ignored and the previous key stays, so the
        // arrays always hold six bytes.
        if ( value != null && value.Length == mByteTabMifareKeyA.Length )
        {
          for ( int i = 0; i < mByteTabMifareKeyA.Length; i++ )
          {
            mByteTabMifareKeyA[i] = value[i];
          }         
        }
      }
    }

    
    /// <summary>
    /// Same rule as MifareKeyA: only a key of exactly the stored length is copied in.
    /// </summary>
    public byte[] MifareKeyB
    {
      set
      {
        if ( value != null && value.Length == mByteTabMifareKeyB.Length )
        {
          for ( int i = 0; i < mByteTabMifareKeyB.Length; i++ )
          {
            mByteTabMifareKeyB[i] = value[i];
          }
        }
      }
    }

    public byte[] CardData
    {
      get
      {
        return mByteTabCardData;
      }
      set
      {
        // A copy is stored, so later changes to the caller's array do not reach mByteTabCardData;
        // null becomes an empty array.
        if ( value == null )
        {
          mByteTabCardData = new byte[ 0 ];
        }
        else
        {
          mByteTabCardData = new byte[value.Length];
          for ( int i = 0; i < value.Length; i++ )
          {
            mByteTabCardData[i] = value[i];
          }
        }
      }
    }

    public int SectorNumBegin
    {
      get
      {
        return mIntSectorNumBegin;
      }
      set
      {
        mIntSectorNumBegin = value;
        // For example, 0 becomes 1 and 20 becomes 15.
        if ( mIntSectorNumBegin < 1 )
        {
          mIntSectorNumBegin = 1;
        }
        else if ( mIntSectorNumBegin > 15 )
        {
          mIntSectorNumBegin = 15;
        }
      }
    }

    public ReaderNXPACM(CommunicationInterfaceConfig communicationInterfaceConfig)
      : base( communicationInterfaceConfig )
    {
      mStrFirmwareVersionCompatibleConditional = "PAC-M";
      mStrTabFirmwareVersionCompatible = new string[] { "PAC-MU-Vx" };

      // Both keys start as six 0xFF bytes until MifareKeyA or MifareKeyB replaces them.
      mByteTabMifareKeyA = new byte[] { 0xff, 0xff, 0xff, 0xff, 0xff, 0xff };
      mByteTabMifareKeyB = new byte[] { 0xff, 0xff, 0xff, 0xff, 0xff, 0xff };

      mByteTabCardData = new byte[ 0 ];
    }

    public override Device.DevicesTypes DeviceType
    {
      get
      {
        return (Device.DevicesTypes.PAC_M);
      }
    }

    #region operarions

    /// <summary>
    /// Sends the halt command with no data and returns true only for an answer to that command with
    /// OK status. Select(true) calls it before searching.
    /// </summary>
    protected bool Halt()
    {
      Frame frameResp = null;
      FrameNX frame = new FrameNX();
      frame.Address = mByteDeviceAddress;
      frame.Command = (byte)TormeRa.Devices.NX.ReaderNX.CommandsTypes.COMM_PACM_CARD_HALT;
      FrameSend( frame, out frameResp );

      if ( frameResp != null && frameResp.IsAnswer && frameResp.Command == frame.Command && frameResp.Status == (byte)ErrorCodes.OK )
      {
        return true;
      }
      return false;
    }

    public override byte[] Select()
    {
      return Select( false );
    }
    
    /// <summary>
    /// Powers the antenna first and, with flagHalt, calls Halt and adds a 0x01 data byte to the
    /// search. Returns null if either of those steps fails, an empty array if the search reply is
    /// missing or does not match, and otherwise the reply data, without checking its status.
    /// Callers treat the result as a card only if it is longer than two bytes and byte 0 is 0. They
    /// take the bytes after the first two as the identifier, so a six-byte reply gives a four-byte
    /// identifier.
    /// </summary>
    public byte[] Select(bool flagHalt)
    {
      byte[] bytesRet = new byte[ 0 ];


      if ( !TurnAntennaPower( true ) )
      {
        return null;
      }

      if ( flagHalt && !Halt() )
      {
        return null;
      }


      Frame frameResp = null;
      FrameNX frame = new FrameNX();
      frame.Address = mByteDeviceAddress;
      frame.Command = (byte)TormeRa.Devices.NX.ReaderNX.CommandsTypes.COMM_PACM_CARD_SEARCH;
      if ( flagHalt )
      {
        frame.Data = new byte[1] { 0x01 };
      }
      FrameSend( frame, out frameResp );

      if ( frameResp != null && frameResp.IsAnswer && frameResp.Command == frame.Command )
      {
        bytesRet = frameResp.Data;
      }
      return bytesRet;
    }


    /// <summary>
    /// A key of any length other than six is refused before anything is sent; a null key throws
    /// NullReferenceException at the length check.
    /// </summary>
    public bool MifareKeyDynamicWrite(byte[] bytesKey)
    {
      if ( bytesKey.Length != 6 )
      {
        return false;
      }

      Frame frameResp = null;
      FrameNX frame = new FrameNX();

      frame.Address = mByteDeviceAddress;
      frame.Command = (byte)( (int)TormeRa.Devices.NX.ReaderNX.CommandsTypes.COMM_PACM_KEY_DYN_WRITE );
      // The key is copied into a fresh six-byte array, which becomes the frame data.
      byte[] bytesKeyLocal = new byte[6];
      for ( int i = 0; i < 6; i++ )
      {
        bytesKeyLocal[i] = bytesKey[i];
      }

      frame.Data = bytesKeyLocal;
      FrameSend( frame, out frameResp );

      if ( frameResp != null && frameResp.IsAnswer && frameResp.Command == frame.Command && frameResp.Status == (byte)ErrorCodes.OK )
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// The key number must be 0..31. The frame data is the six key bytes followed by the key number
    /// at index 6, so key number 1 gives data[6] = 1.
    /// </summary>
    public bool MifareKeyStaticWrite(byte[] bytesKey, int keyNum)
    {
      if ( (bytesKey.Length != 6) || (keyNum < 0) || (keyNum > 31) )
      {
        return false;
      }

      Frame frameResp = null;
      FrameNX frame = new FrameNX();

      frame.Address = mByteDeviceAddress;
      frame.Command = (byte)( (int)TormeRa.Devices.NX.ReaderNX.CommandsTypes.COMM_PACM_KEY_STAT_WRITE );
      byte[] bytesData = new byte[7];
      bytesData[6] = (byte) keyNum;
      for ( int i = 0; i < 6; i++ )
      {
        bytesData[i] = bytesKey[i];
      }

      frame.Data = bytesData;
      FrameSend( frame, out frameResp );

      if ( frameResp != null && frameResp.IsAnswer && frameResp.Command == frame.Command && frameResp.Status == (byte)ErrorCodes.OK )
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// The data is [sector, key type 0xAA or 0xBB, key number]. Only negative values are refused;
    /// larger ones are cut to their low byte by the cast, so sector 256 is sent as 0.
    /// </summary>
    public bool MifareLoginSectorWithDynamic(int sectorNum, KeyType keyType, int keyNum)
    {
      if ( (keyNum < 0) || (sectorNum < 0) )
      {
        return false;
      }

      Frame frameResp = null;
      FrameNX frame = new FrameNX();

      frame.Address = mByteDeviceAddress;
      frame.Command = (byte)( (int)TormeRa.Devices.NX.ReaderNX.CommandsTypes.COMM_PACM_SECTOR_LOGIN_DYN );
      byte[] bytesData = new byte[3];
      bytesData[0] = (byte) sectorNum;
      bytesData[1] = (byte) keyType;
      bytesData[2] = (byte) keyNum;

      frame.Data = bytesData;
      FrameSend( frame, out frameResp );

      if ( frameResp != null && frameResp.IsAnswer && frameResp.Command == frame.Command && frameResp.Status == (byte)ErrorCodes.OK )
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Same checks and data layout as MifareLoginSectorWithDynamic, but with the static login
    /// command. CardInit, CardWrite and CardRead call it with key type A and key number 0 or 1.
    /// </summary>
    public bool MifareLoginSectorWithStatic(int sectorNum, KeyType keyType, int keyNum)
    {
      if ( ( keyNum < 0 ) || ( sectorNum < 0 ) )
      {
        return false;
      }

      Frame frameResp = null;
      FrameNX frame = new FrameNX();

      frame.Address = mByteDeviceAddress;
      frame.Command = (byte)( (int)TormeRa.Devices.NX.ReaderNX.CommandsTypes.COMM_PACM_SECTOR_LOGIN_STAT );
      byte[] bytesData = new byte[3];
      bytesData[0] = (byte) sectorNum;
      bytesData[1] = (byte) keyType;
      bytesData[2] = (byte) keyNum;

      frame.Data = bytesData;
      FrameSend( frame, out frameResp );

      if ( frameResp != null && frameResp.IsAnswer && frameResp.Command == frame.Command && frameResp.Status == (byte)ErrorCodes.OK )
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Accepts block numbers 0..3 and exactly 16 data bytes. The frame data is 17 bytes, the block
    /// number followed by the block. CardInit writes block 3, and CardWrite writes blocks 0..2.
    /// </summary>
    public bool MifareBlockWrite(int blockNum, byte[] bytesBlock)
    {
      if ( (bytesBlock.Length != 16) || (blockNum < 0) || (blockNum >= 4) )
      {
        return false;
      }

      Frame frameResp = null;
      FrameNX frame = new FrameNX();

      frame.Address = mByteDeviceAddress;
      frame.Command = (byte)( (int)TormeRa.Devices.NX.ReaderNX.CommandsTypes.COMM_PACM_MIFARE_WRITE );
      byte[] bytesData = new byte[17];
      bytesData[0] = (byte) blockNum;
      for ( int i = 0; i < 16; i++ )
      {
        bytesData[i + 1] = bytesBlock[i];
      }


      frame.Data = bytesData;
      FrameSend( frame, out frameResp );

      if ( frameResp != null && frameResp.IsAnswer && frameResp.Command == frame.Command && frameResp.Status == (byte)ErrorCodes.OK )
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Returns the reply data only when the answer matches, has OK status and a data length of 17.
    /// Any other outcome, including a block number outside 0..3, gives null.
    /// </summary>
    public byte[] MifareBlockRead(int blockNum)
    {
      byte[] bytesRet = null;
      if ( (blockNum < 0) || (blockNum >= 4) )
      {
        return null;
      }

      Frame frameResp = null;
      FrameNX frame = new FrameNX();

      frame.Address = mByteDeviceAddress;
      frame.Command = (byte)( (int)TormeRa.Devices.NX.ReaderNX.CommandsTypes.COMM_PACM_MIFARE_READ );
      frame.Data = new byte[] { (byte) blockNum };
      FrameSend( frame, out frameResp );

      if ( frameResp != null && frameResp.IsAnswer && frameResp.Command == frame.Command && frameResp.Status == (byte)ErrorCodes.OK && frameResp.DataLength == 17 )
      {
        bytesRet = frameResp.Data;
      }
      return bytesRet;
    }

    #endregion

    /// <summary>
    /// Writes the same 16-byte block, built from the two keys, into block 3 of each sector from
    /// SectorNumBegin. A failed connection check propagates after the finally block reports FAILED.
    /// A failure in any later step is reported but not rethrown, so callers learn the outcome only
    /// from progress events and mBoolOperationSucceed.
    /// </summary>
    public void CardInit()
    {
      int stateCurr = 0;
      int progressCurr = 0;
      int progressTotal = 18; // długość operacji w skontach

      mBoolOperationSucceed = false;

      try
      {
        // Error in firmware version
        stateCurr = (int)OperationsTypes.CONN_CHECK;
        OnProgressStatusChanged( stateCurr, Device.OperationsStatus.PROGRESS, (progressCurr * 100) / progressTotal );
        string strFirmwareVersion = FirmwareVersionGet();
        if ( strFirmwareVersion == null )
        {
          throw new Exception( "Unable to check connection with a device." );
        }
        progressCurr++;


        // waiting for card
        try
        {
          stateCurr = (int)OperationsTypes.WAITING_FOR_CARD;
          // Progress restarts at 0 here, so the wait for a card reports 0 percent.
          progressCurr = 0;
          OnProgressStatusChanged( stateCurr, Device.OperationsStatus.PROGRESS, (progressCurr * 100) / progressTotal );
          int i = 0;
          bool flagExit = false;

          // Polls every 100 ms and ends only when a card is found. The counter i stops at 11.
          // Misses five to ten each report FAILED for WAITING_FOR_CARD, and from the eleventh miss
          // on, mByteTabRFID is cleared instead.
          do
          {
            byte[] tByteTabTest = Select( true );
            if ( tByteTabTest != null && tByteTabTest.Length > 2 && tByteTabTest[0] == 0 )
            {
              byte[] tByteTabRFIDLoc = new byte[ tByteTabTest.Length - 2 ];
              i = 0;
              for ( int j = 0; j < tByteTabTest.Length - 2; j++ )
              {
                tByteTabRFIDLoc[j] = tByteTabTest[j + 2];
              }
              OnProgressStatusChanged( stateCurr, Device.OperationsStatus.SUCCEED, (progressCurr * 100) / progressTotal );
              flagExit = true;
              mByteTabRFID = tByteTabRFIDLoc;
              break;
            }
            else
            {
              if ( i <= 10 )
              {
                i++;
              }
              if ( i > 10 )
              {
                mByteTabRFID = new byte[0]; 
              }
              else if ( i >= 5 )
              {
                OnProgressStatusChanged( stateCurr, Device.OperationsStatus.FAILED, (progressCurr * 100) / progressTotal );
              }

              Thread.Sleep(100);

            }
          } while ( !flagExit );

          progressCurr = 0;
          int sectorCurr = mIntSectorNumBegin;
          int sectorTotal = mIntSectorCount;
          // From here progress counts sectors, so progressTotal becomes the sector count.
          progressTotal = sectorTotal;

          // Builds a 16-byte block with key A at bytes 0..5 and key B at bytes 10..15; bytes 6..9
          // are set below.
          byte[] tByteTab = new byte[ 16 ];
          Buffer.BlockCopy( mByteTabMifareKeyA, 0, tByteTab, 0, mByteTabMifareKeyA.Length );
          Buffer.BlockCopy( mByteTabMifareKeyB, 0, tByteTab, mByteTabMifareKeyA.Length + 4, mByteTabMifareKeyB.Length );

          byte bitSectorC3 = 0;
          byte bitSectorC2 = 0;
          byte bitSectorC1 = 0;
          byte bitBlockCurr = 1;
          // Each condition nibble gathers one bit position across four values, ordered
          // bitBlockCurr, C1, C2, C3 from high bit to low bit. byteCond1 takes bit 2, byteCond2
          // bit 1 and byteCond3 bit 0. With bitBlockCurr = 1 and all C values 0, this gives
          // byteCond1 = 0, byteCond2 = 0 and byteCond3 = 8.
          byte byteCond1 = (byte)( ( ( bitBlockCurr & 0x04 ) << 1 ) | ( bitSectorC1 & 0x04 ) | ( ( bitSectorC2 & 0x04 ) >> 1 ) | ( ( bitSectorC3 & 0x04 ) >> 2 ) );
          byte byteCond2 = (byte)( ( ( bitBlockCurr & 0x02 ) << 2 ) | ( ( bitSectorC1 & 0x02 ) << 1 ) | ( bitSectorC2 & 0x02 ) | ( ( bitSectorC3 & 0x02 ) >> 1 ) );
          byte byteCond3 = (byte)( ( ( bitBlockCurr & 0x01 ) << 3 ) | ( ( bitSectorC1 & 0x01 ) << 2 ) | ( ( bitSectorC2 & 0x01 ) << 1 ) | ( bitSectorC3 & 0x01 ) );

          // Each nibble is stored once inverted and once plain. With the values above, byte 6 is
          // 0xFF, byte 7 is 0x07 and byte 8 is 0x80.
          tByteTab[6] = (byte)( ( ( ~byteCond2 & 0x0F ) << 4 ) | ( ~byteCond1 & 0x0F ) );
          tByteTab[7] = (byte)( ( ( byteCond1 & 0x0F ) << 4 ) | ( ~byteCond3 & 0x0F ) );
          tByteTab[8] = (byte)( ( ( byteCond3 & 0x0F ) << 4 ) | ( byteCond2 & 0x0F ) );
          tByteTab[9] = 0x69;

          // For each sector, selects with halt and logs in with key A and key number 0, then
          // retries with key number 1 after a new select. Only after a login succeeds is the built
          // block written to block 3.
          for ( int sectorNum = 0; sectorNum < sectorTotal; sectorNum++ )
          {
            // Error in login to the mifare sector
            stateCurr = (int)OperationsTypes.MIFARE_LOGIN_TO_SECTOR;
            // The percent uses integer division; for example, with 3 sectors, the report after the
            // first sector is 100 / 3 = 33.
            OnProgressStatusChanged( stateCurr, Device.OperationsStatus.PROGRESS, (progressCurr * 100) / progressTotal );

            Select(true);
            if ( !MifareLoginSectorWithStatic( sectorCurr, KeyType.A, 0 ) )
            {
              Select( true );
              if ( !MifareLoginSectorWithStatic( sectorCurr, KeyType.A, 1 ) )
              {
                throw new Exception( "Unable to log in to card sector." );
              }
            }

            // Error in writing block 
            stateCurr = (int)OperationsTypes.MIFARE_BLOCK_WRITE;
            OnProgressStatusChanged( stateCurr, Device.OperationsStatus.PROGRESS, (progressCurr * 100) / progressTotal );
            if ( !MifareBlockWrite( 3, tByteTab ) )
            {
              throw new Exception( "Unable to write data to block." );
            }

            progressCurr++;
            sectorCurr++;
          }

          OnProgressStatusChanged( 0, Device.OperationsStatus.SUCCEED, (progressCurr * 100) / progressTotal );
          mBoolOperationSucceed = true;
        }

        catch ( Exception exp )
        {
          // Cancellation and thread abort skip this FAILED report, but the finally block still
          // reports FAILED at 100.
          if ( !( exp is OperationCanceledException || exp is ThreadAbortException ) )
          {
            OnProgressStatusChanged( 0, Device.OperationsStatus.FAILED, (progressCurr * 100) / progressTotal );
          }
        }
      }
      finally
      {
        // Runs on every exit, so listeners always get a final SUCCEED or FAILED at 100 percent.
        if ( mBoolOperationSucceed )
        {
          OnProgressStatusChanged( 0, Device.OperationsStatus.SUCCEED, 100 );
        }
        else
        {
          OnProgressStatusChanged( 0, Device.OperationsStatus.FAILED, 100 );
        }
      }
    }

    /// <summary>
    /// Catches everything, because an exception left unhandled on a worker thread ends a .NET
    /// process; the outcome comes through progress events.
    /// </summary>
    protected void CardInitAsync()
    {
      try
      {
        CardInit();
      }
      catch
      {
      }
    }

    /// <summary>
    /// Stops any running operation and marks the state PENDING, then starts CardInit on a new
    /// thread. If mThread is still alive after OperationStop, no thread is started.
    /// </summary>
    public void CardWriteAsyncStart()
    {
      OperationStop();

      ChangeOpertionState( Device.OperationsStates.PENDING );
      if ( mThread == null || mThread.IsAlive == false )
      {
        ThreadStart threadDelegate = new ThreadStart( CardInitAsync );
        mThread = new Thread( threadDelegate );
        mThread.Start();
      }
    }
    
    /// <summary>
    /// With tryCount above 0, makes tryCount select attempts; otherwise it polls without pause
    /// until a card appears. mByteTabRFID is cleared first, so it stays empty unless a card is
    /// found.
    /// </summary>
    public void WaitForCard(int tryCount)
    {
      int stateCurr = 0;
      int progressCurr = 0;
      int progressTotal = 2; // długość operacji w skontach

      mBoolOperationSucceed = false;
      mByteTabRFID = new byte[0];

      if ( tryCount > 0 )
      {
        // One progress step covers the connection check, plus one step per attempt. For example,
        // tryCount 3 gives progressTotal 4, and progressCurr goes 1, 2, 3, 4 over three misses.
        progressTotal = tryCount + 1;
      }
      
      try
      {
        // Error in firmware version
        stateCurr = (int)OperationsTypes.CONN_CHECK;
        OnProgressStatusChanged( stateCurr, Device.OperationsStatus.PROGRESS, (progressCurr * 100) / progressTotal );
        string strFirmwareVersion = FirmwareVersionGet();
        if ( strFirmwareVersion == null )
        {
          throw new Exception( "Unable check connection with a device." );
        }
        progressCurr++;
       
        
        // waiting for card
        // Error in select card function
        stateCurr = (int)OperationsTypes.WAITING_FOR_CARD;
        {
          // On success, progressCurr becomes progressTotal - 1 and tryCount becomes 1, so the
          // increment below runs and ends the loop. With tryCount 0 or less and no card,
          // progressCurr stays at 1 below progressTotal 2, so the loop repeats.
          do
          {
            OnProgressStatusChanged( stateCurr, Device.OperationsStatus.PROGRESS, (progressCurr * 100) / progressTotal );
            byte[] tByteTabTest = Select( true );
            if ( tByteTabTest != null && tByteTabTest.Length > 2 && tByteTabTest[0] == 0 )
            {
              byte[] tByteTabRFIDLoc = new byte[ tByteTabTest.Length - 2 ];
              for ( int j = 0; j < tByteTabTest.Length - 2; j++ )
              {
                tByteTabRFIDLoc[j] = tByteTabTest[j + 2];
              }
              mByteTabRFID = tByteTabRFIDLoc;
              mBoolOperationSucceed = true;
              progressCurr = progressTotal - 1;
              tryCount = 1;
            }
            if ( tryCount > 0 )
            {
              progressCurr++;
            }
            
          } while ( progressCurr < progressTotal );
        }
      }

      catch ( Exception exp )
      {
        // Reports ABORTED for cancellation or thread abort and FAILED otherwise, then rethrows;
        // the finally block then adds its final report.
        if ( exp is OperationCanceledException || exp is ThreadAbortException )
        {
          OnProgressStatusChanged( stateCurr, Device.OperationsStatus.ABORTED, (progressCurr * 100) / progressTotal );
        }
        else
        {
          OnProgressStatusChanged( stateCurr, Device.OperationsStatus.FAILED, (progressCurr * 100) / progressTotal );
        }
        throw;
      }
      finally
      {
        if ( mBoolOperationSucceed )
        {
          OnProgressStatusChanged( 0, Device.OperationsStatus.SUCCEED, 100 );
        }
        else
        {
          OnProgressStatusChanged( 0, Device.OperationsStatus.FAILED, 100 );
        }
      }
    }

    /// <summary>
    /// Passes -1, so the thread polls until a card is found or an exception ends it.
    /// </summary>
    protected void WaitForCardAsync()
    {
      try
      {
        WaitForCard( -1 );
      }
      catch
      {
      }
    }

    /// <summary>
    /// Same start sequence as CardWriteAsyncStart without data, running WaitForCard on the new
    /// thread.
    /// </summary>
    public void WaitForCardAsyncStart()
    {
      OperationStop();

      ChangeOpertionState( Device.OperationsStates.PENDING );
      if ( mThread == null || mThread.IsAlive == false )
      {
        ThreadStart threadDelegate = new ThreadStart( WaitForCardAsync );
        mThread = new Thread( threadDelegate );
        mThread.Start();
      }
    }

    /// <summary>
    /// Copies the data three blocks, or 48 bytes, per sector into blocks 0..2 of each sector from
    /// SectorNumBegin, padding with zeros after the data ends. Bytes beyond mIntSectorCount * 48
    /// are not written. A null array throws at its length read and is reported as FAILED.
    /// </summary>
    public void CardWrite(byte[] tByteTabCardData)
    {
      int stateCurr = 0;
      int progressCurr = 0;
      int progressTotal = 2; // długość operacji w skontach

      mBoolOperationSucceed = false;
      try
      {
        byte[] tByteTab = new byte[16];
        int cardDataLengthMax = tByteTabCardData.Length;
        
        progressTotal = (cardDataLengthMax / 48) + 2;

        progressTotal = mIntSectorCount;

        // Error in firmware version
        stateCurr = (int)OperationsTypes.CONN_CHECK;
        OnProgressStatusChanged( stateCurr, Device.OperationsStatus.PROGRESS, (progressCurr * 100) / progressTotal );
        string strFirmwareVersion = FirmwareVersionGet();
        if ( strFirmwareVersion == null )
        {
          throw new Exception( "Unable to check connection with a device." );
        }
        progressCurr++;

        // Error in select card function
        stateCurr = (int)OperationsTypes.WAITING_FOR_CARD;
        OnProgressStatusChanged( stateCurr, Device.OperationsStatus.PROGRESS, (progressCurr * 100) / progressTotal );

        byte[] tByteTabTest = Select( true );
        if ( tByteTabTest != null && tByteTabTest.Length > 2 && tByteTabTest[0] == 0 )
        {
          byte[] tByteTabRFIDLoc = new byte[ tByteTabTest.Length - 2 ];
          for ( int j = 0; j < tByteTabTest.Length - 2; j++ )
          {
            tByteTabRFIDLoc[j] = tByteTabTest[j + 2];
          }
          mByteTabRFID = tByteTabRFIDLoc;
        }
        else
        {
          throw new Exception( "Unable to select card to write." );
        }
        progressCurr++;

        int sectorCurr = mIntSectorNumBegin;
        int sectorTotal = mIntSectorCount;

        int blockCurr = 0;
        int blockDataCurr = 0;

        // Tries key number 1 first, then key number 0 after a new select, and keeps whichever
        // worked in keyNum_LoginGood for every sector.
        bool flagLoginSucced = false;
        int keyNum_LoginGood = 1;
        if ( MifareLoginSectorWithStatic( sectorCurr, KeyType.A, 1 ) )
        {
          flagLoginSucced = true;
        }
        else
        {
          Select(true);
          if ( MifareLoginSectorWithStatic( sectorCurr, KeyType.A, 0 ) )
          {
            keyNum_LoginGood = 0;
            flagLoginSucced = true;
          }
        }
        if ( !flagLoginSucced )
        {
          throw new Exception( "Unable to log in to card sector." );
        }

        for ( int sectorNum = 0; sectorNum < sectorTotal; sectorNum++ )
        {
          stateCurr = (int)OperationsTypes.MIFARE_BLOCK_WRITE;
          OnProgressStatusChanged( stateCurr, Device.OperationsStatus.PROGRESS, (progressCurr * 100) / progressTotal );

          // Error in login to the mifare sector
          Select(true);
          if ( !MifareLoginSectorWithStatic( sectorCurr, KeyType.A, keyNum_LoginGood ) )
          {
            throw new Exception( "Unable to log in to card sector." );
          }

          blockCurr = 0;
          for ( ; blockCurr < 3; blockCurr++ )
          {
            // Error in writing block 
            if ( blockCurr < 3 )
            {
              // blockDataCurr keeps counting across blocks and sectors. For example, with 50 data
              // bytes and two sectors, the first sector gets bytes 0..47. Block 0 of the second
              // sector gets bytes 48 and 49 followed by 14 zeros, and its blocks 1 and 2 are all
              // zeros.
              for ( int i = 0; i < tByteTab.Length; i++ )
              {
                if ( blockDataCurr < cardDataLengthMax )
                {
                  tByteTab[i] = tByteTabCardData[blockDataCurr];
                  blockDataCurr++;
                }
                else
                {
                  tByteTab[i] = 0;
                }
              }
            }

            if ( !MifareBlockWrite( blockCurr, tByteTab ) )
            {
              throw new Exception( "Unable to write data to block." );
            }
          }

          // Moves on to the next sector; blockDataCurr keeps its position, so the next sector
          // continues the data.
          progressCurr++;
          sectorCurr++;
        }

        mBoolOperationSucceed = true;
      }

      catch ( Exception exp )
      {
        // Same ABORTED or FAILED reporting as in WaitForCard, followed by a rethrow.
        if ( exp is OperationCanceledException || exp is ThreadAbortException )
        {
          OnProgressStatusChanged( stateCurr, Device.OperationsStatus.ABORTED, (progressCurr * 100) / progressTotal );
        }
        else
        {
          OnProgressStatusChanged( stateCurr, Device.OperationsStatus.FAILED, (progressCurr * 100) / progressTotal );
        }
        throw;
      }
      finally
      {
        if ( mBoolOperationSucceed )
        {
          OnProgressStatusChanged( 0, Device.OperationsStatus.SUCCEED, 100 );
        }
        else
        {
          OnProgressStatusChanged( 0, Device.OperationsStatus.FAILED, 100 );
        }
      }
    }

    /// <summary>
    /// Stores a copy in CardData, where null becomes an empty array, but passes the original
    /// argument to CardWrite, so null still fails there.
    /// </summary>
    protected void CardWriteAsync(object tObjectByteTabCardData)
    {
      try
      {
        byte[] tByteTabCardData = tObjectByteTabCardData as byte[];

        CardData = tByteTabCardData;
        CardWrite( tByteTabCardData );
      }
      catch
      {
      }
    }

    /// <summary>
    /// Hands the data to the new thread through Thread.Start; as in the other starts, no thread
    /// starts if mThread is still alive after OperationStop.
    /// </summary>
    public void CardWriteAsyncStart(byte[] tByteTabCardData)
    {
      OperationStop();

      ChangeOpertionState( Device.OperationsStates.PENDING );
      if ( mThread == null || mThread.IsAlive == false )
      {
        ParameterizedThreadStart threadDelegate = new ParameterizedThreadStart( CardWriteAsync );
        mThread = new Thread( threadDelegate );
        mThread.Start( tByteTabCardData );
      }
    }

    /// <summary>
    /// Reads blocks 0..2 of each sector from SectorNumBegin and joins them, so a full read of N
    /// sectors gives N * 48 bytes in CardData. mByteTabCardData is cleared first and replaced only
    /// after every block has been read, so a failed read leaves it empty.
    /// </summary>
    public void CardRead()
    {
      int stateCurr = 0;
      int progressCurr = 0;
      int progressTotal = 18; // długość operacji w skontach

      mBoolOperationSucceed = false;
      mByteTabCardData = new byte[ 0 ];

      try
      {
        MemoryStream memStreamTemp = new MemoryStream();
        byte[] tByteTab = new byte[16];
        int tDataLengthCurr = 0;

        // Error in firmware version
        stateCurr = (int)OperationsTypes.CONN_CHECK;
        OnProgressStatusChanged( stateCurr, Device.OperationsStatus.PROGRESS, ( progressCurr * 100 ) / progressTotal );
        string strFirmwareVersion = FirmwareVersionGet();
        if ( strFirmwareVersion == null )
        {
          throw new Exception( "Unable to check connection with a device." );
        }
        progressCurr++;

        // Error in select card function
        stateCurr = (int)OperationsTypes.WAITING_FOR_CARD;
        OnProgressStatusChanged( stateCurr, Device.OperationsStatus.PROGRESS, ( progressCurr * 100 ) / progressTotal );
        
        byte[] tByteTabTest = Select( true );
        if ( tByteTabTest != null && tByteTabTest.Length > 2 && tByteTabTest[0] == 0 )
        {
          byte[] tByteTabRFIDLoc = new byte[ tByteTabTest.Length - 2 ];
          for ( int j = 0; j < tByteTabTest.Length - 2; j++ )
          {
            tByteTabRFIDLoc[j] = tByteTabTest[j + 2];
          }
          mByteTabRFID = tByteTabRFIDLoc;
        }
        else
        {
          throw new Exception( "Unable to select card to write." );
        }
        progressCurr++;

        int sectorCurr = mIntSectorNumBegin;
        int sectorTotal = mIntSectorCount;
        int tBlockReadBytesCount;

        bool flagLoginSucced = false;
        int keyNum_LoginGood = 1;
        // The login check works as in CardWrite: key number 1, then key number 0 after a new
        // select.
        Select(true);
        if ( MifareLoginSectorWithStatic( sectorCurr, KeyType.A, 1 ) )
        {
          flagLoginSucced = true;
        }
        else
        {
          Select(true);
          if ( MifareLoginSectorWithStatic( sectorCurr, KeyType.A, 0 ) )
          {
            keyNum_LoginGood = 0;
            flagLoginSucced = true;
          }
        }
        if ( !flagLoginSucced )
        {
          throw new Exception( "Unable to log in to card sector." );
        }

        tBlockReadBytesCount = 0;
        for ( int sectorNum = 0; sectorNum < sectorTotal; sectorNum++ )
        {
          stateCurr = (int)OperationsTypes.MIFARE_BLOCK_READ;
          OnProgressStatusChanged( stateCurr, Device.OperationsStatus.PROGRESS, (progressCurr * 100) / progressTotal );

          Select(true);
          if ( !MifareLoginSectorWithStatic( sectorCurr, KeyType.A, keyNum_LoginGood ) )
          {
            throw new Exception( "Unable to log in to card sector." );
          }

          tBlockReadBytesCount = 0;
          // Error in reading block 
          for ( ; tBlockReadBytesCount < 3; tBlockReadBytesCount++ )
          {
            // Each block must come back as exactly 16 bytes; anything else, including null from
            // MifareBlockRead, aborts the whole read.
            tByteTab = MifareBlockRead( tBlockReadBytesCount );
            if ( tByteTab == null || tByteTab.Length != 16 )
            {
              throw new Exception( "Error occurred durring data read." );
            }
            else
            {
              memStreamTemp.Write( tByteTab, 0, tByteTab.Length );
              tDataLengthCurr += tByteTab.Length;
            }
          }

          progressCurr++;
          sectorCurr++;
        }

        mByteTabCardData = memStreamTemp.ToArray();
        mBoolOperationSucceed = true;
      }

      catch ( Exception exp )
      {
        // Same ABORTED or FAILED reporting as in WaitForCard, followed by a rethrow.
        if ( exp is OperationCanceledException || exp is ThreadAbortException )
        {
          OnProgressStatusChanged( stateCurr, Device.OperationsStatus.ABORTED, (progressCurr * 100) / progressTotal );
        }
        else
        {
          OnProgressStatusChanged( stateCurr, Device.OperationsStatus.FAILED, (progressCurr * 100) / progressTotal );
        }
        throw;
      }
      finally
      {
        if ( mBoolOperationSucceed )
        {
          OnProgressStatusChanged( 0, Device.OperationsStatus.SUCCEED, 100 );
        }
        else
        {
          OnProgressStatusChanged( 0, Device.OperationsStatus.FAILED, 100 );
        }
      }
    }

    /// <summary>
    /// Swallows exceptions like CardInitAsync; the result is left in CardData and
    /// mBoolOperationSucceed.
    /// </summary>
    protected void CardReadAsync()
    {
      try
      {
        CardRead();
      }
      catch
      {
      }
    }

    /// <summary>
    /// Same start sequence as the other async starts, running CardRead on the new thread.
    /// </summary>
    public void CardReadAsyncStart()
    {
      OperationStop();

      ChangeOpertionState( Device.OperationsStates.PENDING );
      if ( mThread == null || mThread.IsAlive == false )
      {
        ThreadStart threadDelegate = new ThreadStart( CardReadAsync );
        mThread = new Thread( threadDelegate );
        mThread.Start();
      }
    }
  }
}
