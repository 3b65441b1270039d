namespace ReactDataManager
{
    /// <summary>
    /// A React tune (RTC) curve data set: the curve data as the module's curve memory holds it.
    /// </summary>
    public class RtcDataSet
    {
        public byte[] CurveData = new byte[0];
    }

    public static class RtcTools
    {
        /// <summary>
        /// The data set of an RTC tune file. The file is the data set itself, so its bytes are
        /// taken as they are.
        /// </summary>
        public static object GetRtcObjectFromFile(ref byte[] FileData)
        {
            RtcDataSet lDataSet = new RtcDataSet();

            lDataSet.CurveData = new byte[FileData.Length];
            FileData.CopyTo(lDataSet.CurveData, 0);

            return lDataSet;
        }
    }

    public static class ReactCommTools
    {
        /// <summary>
        /// The bytes ReactFtdiComm.WriteCurveDataSetToModule sends for a data set.
        /// </summary>
        public static byte[] ConvertRtcDataSetToByteArray(ref RtcDataSet DataSet)
        {
            byte[] lData = new byte[DataSet.CurveData.Length];

            DataSet.CurveData.CopyTo(lData, 0);

            return lData;
        }
    }
}
