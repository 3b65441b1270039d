/*
 * Holds one parameter's two float values as read from the database, plus the byte offsets they
 * came from. The current values are read-only to the public and set through internal write-only
 * properties.
 */
namespace KamDbTools
{
    public class ParameterDetails
    {
        private float mCurrentGasValue = 0;
        public float CurrentGasValue
        {
            get { return mCurrentGasValue; }
        }
        internal float SetCurrentGasValue
        {
            set { mCurrentGasValue = value; }
        }

        public float NewGasValue = 0;

        private float mCurrentAltValue = 0;
        public float CurrentAltValue
        {
            get { return mCurrentAltValue; }
        }

        internal float SetCurrentAltValue
        {
            set { mCurrentAltValue = value; }
        }

        public float NewAltValue = 0;
        public uint AltFuelDataAddress = 0;
        public uint GasDataAddress = 0;

        public bool ParseSuccess = false;
    }
}
