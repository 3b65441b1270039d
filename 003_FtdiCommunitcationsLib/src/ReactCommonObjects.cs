// NxcadFtdiComm.cs and the main form name the namespace ReactCommonObjects only in using lines;
// nothing of it is used.
namespace ReactCommonObjects
{
  // A namespace reaches other assemblies only through a type in it.
  internal static class NamespaceMarker
  {
  }
}
