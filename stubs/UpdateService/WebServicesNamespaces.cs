// Stands in for nothing by itself: the linked data classes of the program (001 TunerUpdate1) import
// these .NET Framework namespaces, which .NET 10 does not have, and namespaces of the program's
// libraries (IxnoRix, and ReactCommonObjects from 003); they use nothing from them.
namespace System.Web.Services { }
namespace System.Web.Services.Protocols { }
namespace IxnoRix { }
namespace ReactCommonObjects { }
