// Stand-in for the host's namespaces that the module's using lines name; nothing of theirs is called.
namespace Autodesk.Revit.Utility { }
namespace Autodesk.Revit.DB { }
namespace Autodesk.Revit.DB.ExternalService { }
namespace Autodesk.Revit.UI { }
namespace Autodesk.Revit.ManagedTypeMap { }
namespace Autodesk.Revit.Proxy.Base { }
namespace Autodesk.Revit.Proxy.ImportExport { }
namespace Autodesk.Revit.Proxy.DB.Base { }
namespace Autodesk.Revit.Proxy.DB.ExternalService { }
namespace Autodesk.Revit.Proxy.Misc { }
namespace Autodesk.Revit.Proxy.SimpleAPI { }
namespace Autodesk.Revit.Proxy.UI.IDExpose { }
namespace Autodesk.Revit.Proxy.UI.Selection { }
