/*
 * A dual COM interface, callable late-bound or through the vtable, for a calculation component.
 * Each operation takes a country string and XML strings by reference and returns a bool with an
 * S_Error string; the "2" variants add BaseDir.
 */
using System.Runtime.InteropServices;

namespace Gear
{
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface _Gear
    {
        void Test();

        bool UserInterface(string S_Country, ref string xmlParameter, ref string xmlLayout, ref string xmlGeometry, ref string S_Error);

        /// <summary>
        /// An explicit DispId fixes the dispatch number that late-bound callers use.
        /// </summary>
        [DispId(3)]
        bool Calculate(string S_Country, ref string xmlParameter, ref string xmlGeometry, ref string S_Error);

        bool UserInterface2(string BaseDir, string S_Country, ref string xmlParameter,ref string xmlLayout, ref string xmlGeometry, ref string S_Error);

        [DispId(5)]
        bool Calculate2(string BaseDir, string S_Country, ref string xmlParameter, ref string xmlGeometry, ref string S_Error);
    }
}
