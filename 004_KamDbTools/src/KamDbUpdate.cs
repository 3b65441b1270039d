using System;
using System.Linq;

namespace KamDbTools
{
    public class KamDbUpdate
    {
        private byte[] mKamDatabaseInLoader = new byte[0];
        public byte[] KamDatabaseInLoader
        {
            get { return mKamDatabaseInLoader; }
            set { mKamDatabaseInLoader = value; }
        }

        private byte[] mKamDatabaseFromServer = new byte[0];
        public byte[] KamDatabaseFromServer
        {
            get { return mKamDatabaseFromServer; }
            set { mKamDatabaseFromServer = value; }
        }

        private byte[] mKamDatabaseFromServerWithUpdatedValues = new byte[0];
        public byte[] KamDatabaseFromServerWithUpdatedValues
        {
            get { return mKamDatabaseFromServerWithUpdatedValues; }
            set { mKamDatabaseFromServerWithUpdatedValues = value; }
        }

        public KamDbUpdate()
        {

        }

        /// <summary>
        /// Stores the two images, but CopyLoaderKamValuesToServerKam uses its own arguments instead
        /// of these fields.
        /// </summary>
        public KamDbUpdate(byte[] kamDatabaseInLoader, byte[] kamDatabaseFromServer)
        {
            mKamDatabaseFromServer = kamDatabaseFromServer;
            mKamDatabaseInLoader = kamDatabaseInLoader;
        }

        public enum KamDbUpdateReturnCodes
        {
            NotSet = 0,
            Error,
            UpdateNotRequired,
            RequiresUpdateSuccess,
            RequiresUpdateError
        }

        public KamDbUpdateReturnCodes CopyLoaderKamValuesToServerKam(byte[] kamDatabaseInLoader, byte[] kamDatabaseFromServer)
        {
            float GasAfrInLoader = 0f;
            float GasAfrInServer = 0f;
            float AltAfrFromLoader = 0f;
            float AltAfrFromServer = 0f;
            float NitrLambdaFromLoader = 0f;
            float NitrLambdaFromServer = 0f;

            KamDbUpdateReturnCodes Result = KamDbUpdateReturnCodes.NotSet;

            KamDbEditor LoaderKamDatabase = new KamDbEditor();
            KamDbEditor ServerKamDatabase = new KamDbEditor();
           

            try
            {
                // parse both databases
                ServerKamDatabase.KamDatabase = kamDatabaseFromServer;
                ServerKamDatabase.ReadCurrentKamValues();
                LoaderKamDatabase.KamDatabase = kamDatabaseInLoader;
                LoaderKamDatabase.ReadCurrentKamValues();
                // Both images must yield at least one strategy, otherwise the result is Error.
                if ((LoaderKamDatabase.Strategies.Length > 0) && (ServerKamDatabase.Strategies.Length > 0))
                {
                    // Get the stored values from loader kam
                    GasAfrInLoader = LoaderKamDatabase.GetCurrentGasAfr();
                    AltAfrFromLoader = LoaderKamDatabase.GetCurrentAltAfr();
                    NitrLambdaFromLoader = LoaderKamDatabase.GetCurrentNitrousLambda();

                    // Get the stored values from server kam
                    GasAfrInServer = ServerKamDatabase.GetCurrentGasAfr();
                    AltAfrFromServer = ServerKamDatabase.GetCurrentAltAfr();
                    NitrLambdaFromServer = ServerKamDatabase.GetCurrentNitrousLambda();

                    // Check the values, if there is a difference then store the values into the Server Kam and create it into an array which should be stored
                    if ((GasAfrInLoader != GasAfrInServer) || (AltAfrFromLoader != AltAfrFromServer) || (NitrLambdaFromLoader != NitrLambdaFromServer))
                    {
                        // if there is a difference then go update the Server Kam with the new details
                        AfrValuesSimple afrValuesSimple = new AfrValuesSimple();
                        try
                        {
                            // The loader's alternate ratio becomes the desired ratio, and the
                            // lambda set here is replaced when the update recomputes it.
                            afrValuesSimple.CalibratedAfr = GasAfrInLoader;
                            afrValuesSimple.DesiredAfr = AltAfrFromLoader;
                            afrValuesSimple.Lamda = NitrLambdaFromLoader;
                            ServerKamDatabase.UpdateDatabaseWithNewAfrSimpleValues(afrValuesSimple);
                            // get the updated database from the server kam
                            mKamDatabaseFromServerWithUpdatedValues = ServerKamDatabase.KamDatabase;
                            // Update version details
                            if (kamDatabaseInLoader[1] == 0xff)
                            {
                                mKamDatabaseFromServerWithUpdatedValues[1] = 0x01;
                            }
                            else
                            {
                                mKamDatabaseFromServerWithUpdatedValues[1] = (byte)(kamDatabaseInLoader[1] + 1);
                            }
                            // Finsihed with success, return the updated flag
                            Result = KamDbUpdateReturnCodes.RequiresUpdateSuccess;
                        }
                        catch (Exception ex)
                        {
                            Result = KamDbUpdateReturnCodes.RequiresUpdateError;
                        }
                    }
                    else
                    {
                        Result = KamDbUpdateReturnCodes.UpdateNotRequired;
                    }
                }
                else
                {
                    Result = KamDbUpdateReturnCodes.Error;
                }
            }
            catch (Exception ex)
            {
                Result = KamDbUpdateReturnCodes.Error;
            }



            // with both values parsed, get the current AFR values and find out if they are different
            // if they are different then update the serverKam with the AFRvalues and store into an array
            // if they are the same then there is no need to update the database and just return and send just that.
            return Result;

        }
    }
}
