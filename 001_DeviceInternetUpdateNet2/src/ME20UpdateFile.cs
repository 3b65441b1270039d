namespace DeviceInternetUpdate_Net2
{
    /// <summary>
    /// One file of an ME20/Spectrum update package: its full path on the tuner and its data.
    /// Both are fields because the writer passes FileData by reference. A default instance has
    /// an empty name and no data, which the update code reads as "no such file".
    /// </summary>
    public class ME20UpdateFile
    {
        public string FileName = "";
        public byte[] FileData = null;

        public ME20UpdateFile()
        {
        }

        public ME20UpdateFile(string FileName, byte[] FileData)
        {
            this.FileName = FileName;
            this.FileData = FileData;
        }
    }

    /// <summary>
    /// The outcome of writing one update file to the tuner; Success stays false until the write
    /// of that file is confirmed.
    /// </summary>
    public class ME20UpdateFileResults
    {
        public string FileName { get; set; }
        public bool Success { get; set; }

        public ME20UpdateFileResults()
        {
            FileName = "";
            Success = false;
        }

        public ME20UpdateFileResults(string FileName)
        {
            this.FileName = FileName;
            Success = false;
        }
    }
}
