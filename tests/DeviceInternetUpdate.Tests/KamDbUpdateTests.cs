/*
 * Builds small KAM database images and checks how KamDbUpdate.CopyLoaderKamValuesToServerKam
 * merges a loader image's values into a server image. The merge reads each image's layout byte,
 * follows the structure pointer to rows that give the big-endian value addresses, and copies the
 * values across. When anything changes, it writes a version byte one above the loader's. The tests
 * cover both layouts, the version wrap, equal values, a missing row and a layout byte that does
 * not match the image.
 */
using System;
using KamDbTools;
using Xunit;

namespace DeviceInternetUpdate.Tests
{
    /// <summary>
    /// The loader's KAM values carried into the server's KAM database, as the update does before
    /// it writes the new database (frmDeviceUpdateApplicationMain.FileSendAndDownloadInfo.cs).
    /// </summary>
    public class KamDbUpdateTests
    {
        /// <summary>
        /// Both addresses must fit the 512-byte image. The last value is at 320 + 3 × 8 + 4 = 348.
        /// </summary>
        private const int StructureAddress = 128;
        private const int DataAddress = 320;

        // byte 0 the layout, byte 1 the version, a strategy name at 4, its structure pointer
        // 24 (layout 0x11) or 28 bytes later, rows of 24 bytes holding the indexer and the data
        // addresses of the big-endian gas and alternate values.
        private static byte[] BuildImage(byte Layout, byte Version, float GasAfr, float AltAfr, float NitrousLambda)
        {
            byte[] image = new byte[512];
            image[0] = Layout;
            image[1] = Version;
            byte[] name = System.Text.Encoding.ASCII.GetBytes("STRAT1");
            Array.Copy(name, 0, image, 4, name.Length);
            // Layout 0x11 puts the structure pointer at 28; any other layout puts it at 32. A
            // mismatched layout byte therefore sends the reader to the wrong offset.
            int pointerOffset = 4 + (Layout == 0x11 ? 24 : 28);
            Array.Copy(BitConverter.GetBytes(StructureAddress), 0, image, pointerOffset, 4);
            float[,] values = { { GasAfr, AltAfr }, { 0f, 0f }, { 0f, 0f }, { 0f, NitrousLambda } };
            for (int row = 0; row < 4; row++)
            {
                // Rows sit at 128, 152, 176 and 200 and hold the indexers 4 to 7. Row 1, for
                // example, has its gas value at 328 and its alternate value at 332.
                int rowAddress = StructureAddress + (row * 24);
                uint gasAddress = (uint)(DataAddress + (row * 8));
                Array.Copy(BitConverter.GetBytes((uint)(4 + row)), 0, image, rowAddress, 4);
                Array.Copy(BitConverter.GetBytes(gasAddress), 0, image, rowAddress + 16, 4);
                Array.Copy(BitConverter.GetBytes(gasAddress + 4), 0, image, rowAddress + 20, 4);
                WriteBigEndian(image, gasAddress, values[row, 0]);
                WriteBigEndian(image, gasAddress + 4, values[row, 1]);
            }
            return image;
        }

        private static void WriteBigEndian(byte[] Image, uint Address, float Value)
        {
            byte[] bytes = BitConverter.GetBytes(Value);
            // BitConverter gives the bytes in machine order; reversing them stores the float
            // big-endian, on a little-endian machine.
            Array.Reverse(bytes);
            Array.Copy(bytes, 0, Image, Address, 4);
        }

        private static float ReadBigEndian(byte[] Image, int Address)
        {
            byte[] bytes = new byte[4];
            Array.Copy(Image, Address, bytes, 0, 4);
            Array.Reverse(bytes);
            return BitConverter.ToSingle(bytes, 0);
        }

        [Theory]
        [InlineData(0x11)]
        [InlineData(0x70)]
        public void LoaderValuesAreCopiedIntoTheServerDatabaseInEitherLayout(byte Layout)
        {
            // The loader's version 3 is what the merged version 4 is checked against below.
            byte[] loader = BuildImage(Layout, 3, 14.7f, 12.5f, -0.1f);
            byte[] server = BuildImage(Layout, 7, 14.1f, 11.0f, 0f);
            KamDbUpdate update = new KamDbUpdate();

            KamDbUpdate.KamDbUpdateReturnCodes result = update.CopyLoaderKamValuesToServerKam(loader, server);

            Assert.Equal(KamDbUpdate.KamDbUpdateReturnCodes.RequiresUpdateSuccess, result);
            byte[] merged = update.KamDatabaseFromServerWithUpdatedValues;
            Assert.Equal(14.7f, ReadBigEndian(merged, DataAddress));
            Assert.Equal(12.5f, ReadBigEndian(merged, DataAddress + 4));
            // The expected alternate value is derived from the loader's AFRs: 12.5 / 14.7 − 1 ≈
            // −0.14966, rounded to six places. It must appear in row 1 and in row 3, where it
            // replaces the loader's −0.1.
            float lambda = (float)Math.Round((12.5f / 14.7f) - 1f, 6);
            Assert.Equal(lambda, ReadBigEndian(merged, DataAddress + 12));
            Assert.Equal(lambda, ReadBigEndian(merged, DataAddress + 28));
            // The merged version is the loader's version plus one.
            Assert.Equal(4, merged[1]);
        }

        [Fact]
        public void VersionAfterFFWrapsToOne()
        {
            KamDbUpdate update = new KamDbUpdate();

            // Loader version 0xff is followed by 1, not 0.
            update.CopyLoaderKamValuesToServerKam(BuildImage(0x11, 0xff, 14.7f, 12.5f, 0f), BuildImage(0x11, 7, 14.1f, 11.0f, 0f));

            Assert.Equal(1, update.KamDatabaseFromServerWithUpdatedValues[1]);
        }

        [Fact]
        public void EqualValuesNeedNoUpdate()
        {
            KamDbUpdate update = new KamDbUpdate();

            // Same AFRs with different versions: a version difference alone does not trigger an
            // update, and the merged image stays empty.
            KamDbUpdate.KamDbUpdateReturnCodes result = update.CopyLoaderKamValuesToServerKam(BuildImage(0x11, 3, 14.7f, 12.5f, 0f), BuildImage(0x11, 9, 14.7f, 12.5f, 0f));

            Assert.Equal(KamDbUpdate.KamDbUpdateReturnCodes.UpdateNotRequired, result);
            Assert.Empty(update.KamDatabaseFromServerWithUpdatedValues);
        }

        // A server database without the row of one parameter (AFR_MOD_0): its values have no
        // address and are not written, so the image's layout byte stays.
        [Fact]
        public void ParameterWithoutARowIsNotWrittenOverTheImagesHeader()
        {
            byte[] server = BuildImage(0x11, 7, 14.1f, 11.0f, 0f);
            // Overwrites the first byte of row 1's indexer, so the lookup finds no row for that
            // parameter and its values have no address.
            server[StructureAddress + 24] = 0x99;
            KamDbUpdate update = new KamDbUpdate();

            KamDbUpdate.KamDbUpdateReturnCodes result = update.CopyLoaderKamValuesToServerKam(BuildImage(0x11, 3, 14.7f, 12.5f, -0.1f), server);

            Assert.Equal(KamDbUpdate.KamDbUpdateReturnCodes.RequiresUpdateSuccess, result);
            // Byte 0 still holds 0x11, so the values that had no address were not written at the
            // start of the image.
            Assert.Equal(0x11, update.KamDatabaseFromServerWithUpdatedValues[0]);
        }

        [Fact]
        public void ImageWhoseLayoutByteDoesNotMatchItsLayoutIsAnError()
        {
            byte[] server = BuildImage(0x11, 7, 14.1f, 11.0f, 0f);
            // The pointer was placed for layout 0x11, so claiming layout 0x70 makes the reader
            // look 4 bytes further on, and the merge returns Error.
            server[0] = 0x70;
            KamDbUpdate update = new KamDbUpdate();

            KamDbUpdate.KamDbUpdateReturnCodes result = update.CopyLoaderKamValuesToServerKam(BuildImage(0x11, 3, 14.7f, 12.5f, 0f), server);

            Assert.Equal(KamDbUpdate.KamDbUpdateReturnCodes.Error, result);
        }
    }
}
