using Autodesk.Revit.Utility;
using Autodesk.Revit;
using Autodesk.Revit.Misc;
using Autodesk.Revit.DB.ExternalService;
using ManagedTypeMap = Autodesk.Revit.ManagedTypeMap;
using Autodesk.Revit.Proxy;
using Autodesk.Revit.Proxy.ImportExport;
using Autodesk.Revit.Proxy.DB;
using Autodesk.Revit.Proxy.DB.Base;
using Autodesk.Revit.Proxy.DB.Events;
using Autodesk.Revit.Proxy.DB.ExternalService;
using Autodesk.Revit.Proxy.Exceptions;
using Autodesk.Revit.Proxy.Misc;
using Autodesk.Revit.Proxy.UI;
using Autodesk.Revit.Proxy.UI.Events;

namespace Autodesk.Revit.Misc
{
}
