// Stands in for the FTD2XX_NET namespace of FTDI's managed D2XX wrapper. The program names it only
// in using lines; it holds nothing the program uses.
namespace FTD2XX_NET
{
    // A namespace reaches other assemblies only through a type in it.
    internal static class NamespaceMarker
    {
    }
}
