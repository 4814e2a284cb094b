// Stand-in for the host's sibling managed assembly …Proxy.DB: plain proxies of the host's database
// values, each referring to the native object it was made from.
using System;

namespace Autodesk.Revit.Proxy.DB
{
    internal class GuidEnumProxy
    {
        internal GuidEnumProxy(string guidString)
            : this(new Guid(guidString))
        {
        }

        internal GuidEnumProxy(Guid guid)
        {
            Guid = guid;
        }

        public Guid Guid { get; }
    }

    internal class ColorProxy
    {
        /// <summary>
        /// packed holds red in its lowest byte, then green, then blue.
        /// </summary>
        internal ColorProxy(uint packed)
        {
            Red = (byte)packed;
            Green = (byte)(packed >> 8);
            Blue = (byte)(packed >> 16);
        }

        public byte Red { get; }
        public byte Green { get; }
        public byte Blue { get; }
    }

    internal class ElementIdProxy
    {
        internal unsafe ElementIdProxy(ElementId id)
        {
            Value = *(long*)&id;
        }

        public long Value { get; }
    }

    internal unsafe class DocumentProxy
    {
        private readonly ADocument* m_pDocument;

        internal DocumentProxy(ADocument* document)
        {
            m_pDocument = document;
        }

        internal ADocument* getNativeObjectAsDocument()
        {
            return m_pDocument;
        }
    }

    internal unsafe class UpdaterIdProxy
    {
        private readonly UpdaterId* m_pUpdaterId;

        internal UpdaterIdProxy(UpdaterId* updaterId)
        {
            m_pUpdaterId = updaterId;
        }

        internal UpdaterId* getNativeObjectAsUpdaterId()
        {
            return m_pUpdaterId;
        }
    }

    internal unsafe class RectangleProxy
    {
        private readonly ScreenRectangle* m_pRectangle;

        internal RectangleProxy(ScreenRectangle* rectangle)
        {
            m_pRectangle = rectangle;
        }

        internal ScreenRectangle* getNativeObjectAsScreenRectangle()
        {
            return m_pRectangle;
        }
    }

    internal unsafe class LinkLoadResultProxy
    {
        private readonly LinkLoadResult* m_pResult;

        internal LinkLoadResultProxy(LinkLoadResult* result)
        {
            m_pResult = result;
        }

        internal LinkLoadResult* getNativeObjectAsLinkLoadResult()
        {
            return m_pResult;
        }
    }
}
