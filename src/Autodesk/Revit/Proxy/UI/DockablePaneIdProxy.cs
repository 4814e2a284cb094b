/*
 * Identifies a dockable pane by a Guid, built from either a Guid or its string form through
 * GuidEnumProxy. Two identifiers compare equal when they hold the same Guid, even if they are
 * different instances.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Autodesk.Revit;
using Autodesk.Revit.Proxy;
using Autodesk.Revit.Proxy.DB;

namespace Autodesk.Revit.Proxy.UI
{
    internal class DockablePaneIdProxy : GuidEnumProxy
    {
        internal DockablePaneIdProxy(string guidString)
            : base(guidString)
        {
        }

        internal DockablePaneIdProxy(Guid guid) : base(guid)
        {
        }

        #region Comparison operators
        public static bool operator ==(DockablePaneIdProxy first, DockablePaneIdProxy second)
        {
            // If both are null, or both are same instance, return true.
            if (System.Object.ReferenceEquals(first, second))
            {
                // This covers both the same instance and two nulls, since ReferenceEquals(null,
                // null) is true.
                return true;
            }

            // If one is null, but not both, return false.

            if (null == (object)first || null == (object)second)
            {
                // Exactly one side is null here. The object casts above keep these null tests from
                // calling this operator recursively.
                return false;
            }
            // Distinct instances with equal Guids compare as equal.
            return first.Guid == second.Guid;
        }

        public static bool operator !=(DockablePaneIdProxy first, DockablePaneIdProxy second)
        {
            return !(first == second);
        }

        #endregion
    }
}
