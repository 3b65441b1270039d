// Stands in for nothing by itself: the linked data classes of the program (001 TunerUpdate1) import
// these .NET Framework namespaces, which .NET 10 does not have, and the program's IxnoRix library;
// they use nothing from them.
namespace System.Web.Services { }
namespace System.Web.Services.Protocols { }
namespace IxnoRix { }
