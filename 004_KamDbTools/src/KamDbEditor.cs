/*
 * Parses a KAM database byte image into strategies and their AFR-related parameter values, and
 * writes new AFR and lambda floats back into the same array. Callers assign KamDatabase first,
 * which picks the header layout, then call ReadCurrentKamValues to build Strategies. The getters
 * and update methods rely on that list and only use its first strategy. Parameter rows are found
 * by indexer value, and their data offsets are kept so that later writes land where the values
 * were read from.
 */
using System;
using System.Linq;
using System.Text;

namespace KamDbTools
{
    /// <summary>
    /// Each value is also the indexer searched for in a strategy's 24-byte parameter rows, so it
    /// must match the number stored in the database.
    /// </summary>
    public enum ParamaterTypes
    {
        NotSet = 0,
        AFR_INF = 4, // Infinity point. Desire AFR
        AFR_MOD_0 = 5, // Zero point stoic
        AFR_MOD_1 = 6, // 1 point stoic. Very lean ratio
        AFR_AVG = 7 // Kam result settling position
    }

    public class KamDbEditor
    {
        private byte[] mKamDatabase = new byte[0];
        /// <summary>
        /// Assigning keeps a reference to the caller's array, so later writes edit it in place. The
        /// array must be non-empty, because byte 0 is read to choose the distance from a strategy's
        /// name to its structure pointer.
        /// </summary>
        public byte[] KamDatabase
        {
            get { return mKamDatabase; }
            set 
            { 
                mKamDatabase = value;
                if (mKamDatabase[0] == 0x11)
                {
                    // 640
                    StrategyToStructPointerAddressOffset = 24;
                }
                else
                {
                    // 7000
                    StrategyToStructPointerAddressOffset = 28;
                }
            }
        }

        /// <summary>
        /// The order here fixes the order of ParameterDefintion in every parsed strategy, and each
        /// entry is searched for by its numeric value.
        /// </summary>
        private uint[] mParameterList = new uint[] { 
            // AFR
            (uint) ParamaterTypes.AFR_INF,
            (uint) ParamaterTypes.AFR_MOD_0,
            (uint) ParamaterTypes.AFR_MOD_1,
            (uint) ParamaterTypes.AFR_AVG
        };

        private AfrValues mAfrValues = new AfrValues();
        private AfrValuesSimple mAfrValuesSimple = new AfrValuesSimple();


        /// <summary>
        /// Grows by one entry per strategy found. ReadCurrentKamValues appends without clearing, so
        /// each call adds to what is already stored.
        /// </summary>
        private StrategyDetails[] mStrategiess = new StrategyDetails[0];
        public StrategyDetails[] Strategies
        {
            get { return mStrategiess; }
        }

        /// <summary>
        /// Distance from the start of a strategy record (its name) to its 4-byte structure pointer.
        /// It is set by the KamDatabase setter.
        /// </summary>
        private int StrategyToStructPointerAddressOffset = 24;
        public KamDbEditor()
        {

        }

        /// <summary>
        /// Returns the gas value of the AFR_INF row in the first strategy. It returns 0 when no
        /// strategy was read or the row was not found, since rows that are not found keep their
        /// default details.
        /// </summary>
        public float GetCurrentGasAfr()
        {
            float Result = 0;
            if (mStrategiess.Length > 0)
            {
                for (int i = 0; i < mStrategiess[0].ParameterDefintion.Length; i++)
                {
                    if (mStrategiess[0].ParameterDefintion[i].ParameterType == ParamaterTypes.AFR_INF)
                    {
                        Result = mStrategiess[0].ParameterDefintion[i].ParameterDetail.CurrentGasValue;
                        break;
                    }
                }
            }
            return Result;
        }

        public float GetCurrentAltAfr()
        {
            float Result = 0;
            if (mStrategiess.Length > 0)
            {
                for (int i = 0; i < mStrategiess[0].ParameterDefintion.Length; i++)
                {
                    if (mStrategiess[0].ParameterDefintion[i].ParameterType == ParamaterTypes.AFR_INF)
                    {
                        Result = mStrategiess[0].ParameterDefintion[i].ParameterDetail.CurrentAltValue;
                        break;
                    }
                }
            }
            return Result;
        }

        /// <summary>
        /// Reads the gas value of the first strategy's AFR_AVG row, or 0 when no strategy or row
        /// was found.
        /// </summary>
        public float GetCurrentGasLambda()
        {
            float Result = 0;
            if (mStrategiess.Length > 0)
            {
                for (int i = 0; i < mStrategiess[0].ParameterDefintion.Length; i++)
                {
                    if (mStrategiess[0].ParameterDefintion[i].ParameterType == ParamaterTypes.AFR_AVG)
                    {
                        Result = mStrategiess[0].ParameterDefintion[i].ParameterDetail.CurrentGasValue;
                        break;
                    }
                }
            }
            return Result;
        }

        /// <summary>
        /// Returns the alternate-fuel value of the AFR_AVG row, following the same rules as
        /// GetCurrentGasLambda.
        /// </summary>
        public float GetCurrentNitrousLambda()
        {
            float Result = 0;
            if (mStrategiess.Length > 0)
            {
                for (int i = 0; i < mStrategiess[0].ParameterDefintion.Length; i++)
                {
                    if (mStrategiess[0].ParameterDefintion[i].ParameterType == ParamaterTypes.AFR_AVG)
                    {
                        Result = mStrategiess[0].ParameterDefintion[i].ParameterDetail.CurrentAltValue;
                        break;
                    }
                }
            }
            return Result;
        }

        /// <summary>
        /// Walks strategy records starting at byte 4. Each record is a zero-terminated name
        /// followed, StrategyToStructPointerAddressOffset bytes from the start of the name, by a
        /// little-endian 32-bit pointer to its parameter rows. The next record begins right after
        /// that pointer, and a zero pointer ends the walk. Example with offset 24: a name at 4 has
        /// its pointer at bytes 28 to 31, and the next record starts at 32.
        /// </summary>
        public void ReadCurrentKamValues()
        {
            int StringStartPointer = 4;
            int ProceedingByteChunk = 4;
            string StrategyName = "";
            int SructurePointerAddress = 1;

            while (SructurePointerAddress != 0)
            {
                // Get the strategy name
                StrategyName = "";
                SructurePointerAddress = 0;
                StringStartPointer = ProceedingByteChunk;
                while (mKamDatabase[StringStartPointer] != 0)
                {
                    StrategyName += (char)mKamDatabase[StringStartPointer++];
                }

                // Get the structure pointer address
                ProceedingByteChunk += StrategyToStructPointerAddressOffset;
                // The offset is added to the record start rather than to the end of the name, so
                // the position of the pointer does not depend on the length of the name.
                SructurePointerAddress += mKamDatabase[ProceedingByteChunk++];
                SructurePointerAddress += mKamDatabase[ProceedingByteChunk++] << 8;
                SructurePointerAddress += mKamDatabase[ProceedingByteChunk++] << 16;
                SructurePointerAddress += mKamDatabase[ProceedingByteChunk++] << 24;

                // A zero pointer marks the end record, which is not stored.
                if (SructurePointerAddress > 0)
                {
                    StrategyDetails strategyDetails = new StrategyDetails();
                    strategyDetails.StrategyName = StrategyName;
                    strategyDetails.SturcturePointerAddress = SructurePointerAddress;

                    // create parameter definitions
                    strategyDetails.ParameterDefintion = new ParameterDefinition[mParameterList.Length];
                    // Every strategy gets one definition per mParameterList entry, even when the
                    // row for that entry is not found later.
                    for (int i = 0; i < strategyDetails.ParameterDefintion.Length; i++)
                    {
                        strategyDetails.ParameterDefintion[i] = new ParameterDefinition();
                        strategyDetails.ParameterDefintion[i].Indexer = mParameterList[i];
                        strategyDetails.ParameterDefintion[i].ParameterType = (ParamaterTypes)mParameterList[i];
                        strategyDetails.ParameterDefintion[i].ParameterDetail = new ParameterDetails();
                    }

                    // Fills in addresses and current values in place for the rows that are found.
                    GetStrategyParameterDetails(ref strategyDetails);

                    // store the strategy
                    Array.Resize<StrategyDetails>(ref mStrategiess, mStrategiess.Length + 1);
                    mStrategiess[mStrategiess.Length - 1] = strategyDetails;
                }
            }
        }

        /// <summary>
        /// Computes the gas and nitrous lambda from each calibrated/desired pair and writes them,
        /// with the desired AFRs, into the first strategy's data slots. This needs at least one
        /// parsed strategy. Because mAfrValues is the caller's object, the computed lambdas are
        /// also stored on afr, so afr.GasLamda below holds the new value. Example: a calibrated
        /// 14.7 and a desired 10.1 give a GasLamda of -0.312925.
        /// </summary>
        public void UpdateDatabaseWithNewAfrValues(AfrValues afr)
        {
            // store the values
            mAfrValues = new AfrValues();
            mAfrValues = afr;
            // Calculate Lamda
            // 10.1/14.7
            mAfrValues.GasLamda = CalcualteNewStoic(mAfrValues.GasCalibratedAfr, mAfrValues.GasDesiredAfr);
            mAfrValues.NitrousLamda = CalcualteNewStoic(mAfrValues.NitrousCalibratedAfr, mAfrValues.NitrousDesiredAfr);
            // only the first strategy is used
            for (int i = 0; i < mStrategiess[0].ParameterDefintion.Length; i++)
            {
                // AFR_INF takes the desired AFRs. The other three rows take the lambdas, with gas
                // in the gas slot and nitrous in the alternate slot.
                switch (mStrategiess[0].ParameterDefintion[i].ParameterType)
                {
                    case ParamaterTypes.AFR_AVG:
                        // Under normal conditions this will not be used. if there is a problem with AFR's then we can lock the ecu to a ratio
                        WriteValueToDataBase(afr.GasLamda, mStrategiess[0].ParameterDefintion[i].ParameterDetail.GasDataAddress);
                        WriteValueToDataBase(afr.NitrousLamda, mStrategiess[0].ParameterDefintion[i].ParameterDetail.AltFuelDataAddress);
                        break;
                    case ParamaterTypes.AFR_INF:
                        WriteValueToDataBase(afr.GasDesiredAfr, mStrategiess[0].ParameterDefintion[i].ParameterDetail.GasDataAddress);
                        WriteValueToDataBase(afr.NitrousDesiredAfr, mStrategiess[0].ParameterDefintion[i].ParameterDetail.AltFuelDataAddress);
                        break;
                    case ParamaterTypes.AFR_MOD_0:
                        WriteValueToDataBase(afr.GasLamda, mStrategiess[0].ParameterDefintion[i].ParameterDetail.GasDataAddress);
                        WriteValueToDataBase(afr.NitrousLamda, mStrategiess[0].ParameterDefintion[i].ParameterDetail.AltFuelDataAddress);
                        break;
                    case ParamaterTypes.AFR_MOD_1:
                        WriteValueToDataBase(afr.GasLamda, mStrategiess[0].ParameterDefintion[i].ParameterDetail.GasDataAddress);
                        WriteValueToDataBase(afr.NitrousLamda, mStrategiess[0].ParameterDefintion[i].ParameterDetail.AltFuelDataAddress);
                        break;
                }
            }

        }

        /// <summary>
        /// Handles a single AFR pair. The AFR_INF gas slot gets CalibratedAfr and its alternate
        /// slot gets DesiredAfr. The other three rows get 0 in the gas slot and the lambda in the
        /// alternate slot. Lamda is recomputed here and replaces any value the caller set, because
        /// mAfrValuesSimple is the same object as afr. This needs at least one parsed strategy.
        /// </summary>
        public void UpdateDatabaseWithNewAfrSimpleValues(AfrValuesSimple afr)
        {
            // store the values
            mAfrValuesSimple = new AfrValuesSimple();
            mAfrValuesSimple = afr;

            // Calculate Lamda
            // 10.1/14.7
            mAfrValuesSimple.Lamda = CalcualteNewStoic(mAfrValuesSimple.CalibratedAfr, mAfrValuesSimple.DesiredAfr);

            // only the first strategy is used
            for (int i = 0; i < mStrategiess[0].ParameterDefintion.Length; i++)
            {
                switch (mStrategiess[0].ParameterDefintion[i].ParameterType)
                {
                    case ParamaterTypes.AFR_AVG:
                        // Under normal conditions this will not be used. if there is a problem with AFR's then we can lock the ecu to a ratio
                        WriteValueToDataBase(0, mStrategiess[0].ParameterDefintion[i].ParameterDetail.GasDataAddress);
                        WriteValueToDataBase(mAfrValuesSimple.Lamda, mStrategiess[0].ParameterDefintion[i].ParameterDetail.AltFuelDataAddress);
                        break;
                    case ParamaterTypes.AFR_INF:
                        WriteValueToDataBase(mAfrValuesSimple.CalibratedAfr, mStrategiess[0].ParameterDefintion[i].ParameterDetail.GasDataAddress);
                        WriteValueToDataBase(mAfrValuesSimple.DesiredAfr, mStrategiess[0].ParameterDefintion[i].ParameterDetail.AltFuelDataAddress);
                        break;
                    case ParamaterTypes.AFR_MOD_0:
                        WriteValueToDataBase(0, mStrategiess[0].ParameterDefintion[i].ParameterDetail.GasDataAddress);
                        WriteValueToDataBase(mAfrValuesSimple.Lamda, mStrategiess[0].ParameterDefintion[i].ParameterDetail.AltFuelDataAddress);
                        break;
                    case ParamaterTypes.AFR_MOD_1:
                        WriteValueToDataBase(0, mStrategiess[0].ParameterDefintion[i].ParameterDetail.GasDataAddress);
                        WriteValueToDataBase(mAfrValuesSimple.Lamda, mStrategiess[0].ParameterDefintion[i].ParameterDetail.AltFuelDataAddress);
                        break;
                }
            }

        }

        /// <summary>
        /// Increments the version byte at index 1, wrapping 255 to 1 rather than 0, so this method
        /// never produces a version of 0.
        /// </summary>
        public void UpdateVersion()
        {
            byte Version = mKamDatabase[1];
            if (Version == 0xff)
            {
                Version = 1;
            }
            else
            {
                Version++;
            }
            mKamDatabase[1] = Version;
        }

        /// <summary>
        /// Stores Value as a big-endian 32-bit float at Address, in the byte order that
        /// GetDataValue reads.
        /// </summary>
        private void WriteValueToDataBase(float Value, uint Address)
        {
            byte[] ValueAsBytes = BitConverter.GetBytes(Value);
            // An address of 0 means the parameter row was not found, so nothing is written.
            if (Address == 0)
            {
                return;
            }
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(ValueAsBytes, 0, 4);
            }
            // store in database
            for (int i = 0; i < 4; i++)
            {
                mKamDatabase[Address + i] = 0;
            }
            Array.Copy(ValueAsBytes, 0, mKamDatabase, Address, ValueAsBytes.Length);

        }

        //Example
        // 10.1/14.7
        // (10.1/14.7)-1 = X
        private float CalcualteNewStoic(float NominalAFR, float DesiredAFR)
        {
            float Result = 0;
            // Returns the ratio of desired to nominal minus one, rounded to six decimals. For
            // example, 10.1/14.7 - 1 is -0.3129252, which is stored as -0.312925. A nominal of 0
            // gives infinity or NaN from float division rather than an exception.
            Result = (float)Math.Round((double)((DesiredAFR / NominalAFR)-1f), 6);
            return Result;
        }

        /// <summary>
        /// For each definition, finds its indexer row under the strategy's structure pointer,
        /// stores the gas and alternate data offsets taken from that row, and reads the big-endian
        /// floats they point at. Definitions whose row is not found keep zero addresses and values,
        /// and WriteValueToDataBase then skips them.
        /// </summary>
        private void GetStrategyParameterDetails(ref StrategyDetails strategy)
        {
            int ParameterRowAddress = 0;

            uint GasDataAddress = 0;
            uint AltDataAddress = 0;

            // for each parameter, populate details
            for (int i = 0; i < strategy.ParameterDefintion.Length; i++)
            {
                ParameterDefinition parameterDefinition = strategy.ParameterDefintion[i];

                ParameterRowAddress = FindIndexerRow(parameterDefinition.Indexer, strategy.SturcturePointerAddress);
                if (ParameterRowAddress != -1)
                {
                    // go find the pointers to present data
                    GasDataAddress = GetGasDataAddress(ParameterRowAddress);
                    AltDataAddress = GetAltFuelDataAddress(ParameterRowAddress);

                    // parse the data and store in the output
                    parameterDefinition.ParameterDetail.SetCurrentGasValue = GetDataValue(GasDataAddress);
                    parameterDefinition.ParameterDetail.SetCurrentAltValue = GetDataValue(AltDataAddress);
                    parameterDefinition.ParameterDetail.AltFuelDataAddress = AltDataAddress;
                    parameterDefinition.ParameterDetail.GasDataAddress = GasDataAddress;

                    strategy.ParameterDefintion[i] = parameterDefinition;
                }
            }
        }

        /// <summary>
        /// Scans 24-byte rows from the structure pointer and returns the offset of the first row
        /// whose leading 4 bytes, read in machine byte order, equal Indexer. It returns -1 if no
        /// row matches. Example: a pointer of 200 checks 200, 224, 248 and so on to the end of the
        /// array.
        /// </summary>
        private int FindIndexerRow(uint Indexer, int structurePointerAddress)
        {
            int Result = -1;
            for (int i = structurePointerAddress; i < mKamDatabase.Length; i += 24)
            {
                if (BitConverter.ToUInt32(mKamDatabase, i) == Indexer)
                {
                    Result = i;
                    break;
                }
            }
            return Result;
        }

        /// <summary>
        /// In each row, the gas data offset is the 4 bytes at row+16 and the alternate offset is
        /// the 4 bytes at row+20. A non-positive row gives 0.
        /// </summary>
        private uint GetGasDataAddress(int ParameterRowAddress)
        {
            uint Result = 0;
            if (ParameterRowAddress > 0)
            {
                Result = BitConverter.ToUInt32(mKamDatabase, (ParameterRowAddress + 16));
            }
            return Result;
        }

        private uint GetAltFuelDataAddress(int ParameterRowAddress)
        {
            uint Result = 0;
            if (ParameterRowAddress > 0)
            {
                Result = BitConverter.ToUInt32(mKamDatabase, (ParameterRowAddress + 20));
            }
            return Result;
        }

        /// <summary>
        /// Reads 4 bytes at DataAddress as a big-endian float, the reverse of WriteValueToDataBase.
        /// </summary>
        private float GetDataValue(uint DataAddress)
        {
            float Result = 0;
            byte[] DataBytes = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                DataBytes[i] = mKamDatabase[DataAddress + i];
            }
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(DataBytes, 0, 4);
            }
            Result = BitConverter.ToSingle(DataBytes, 0);

            return Result;
        }
    }
}
