/*
 * Declares a COM-visible dual interface for configurations that can be cloned and saved to or
 * loaded from a named file.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroLor.Net.Platform.Common.Event
{
    [Guid("8501C86A-61E7-4F92-B90A-1779CCF6AAF3")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IConfiguration : ICloneable
    {
        void QSave(string fileName);
        void QLoad(string fileName);
    }
}
