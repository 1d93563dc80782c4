// Stand-in for the FluorineFx AMF library, written from the AMF0/AMF3 format, with only the members this program calls.
using System.Collections.Generic;

namespace FluorineFx
{
    // An AMF object read or written as an anonymous object: its members by name.
    public class ASObject : Dictionary<string, object>
    {
    }
}

namespace FluorineFx.AMF3
{
    // The program only constructs one and drops it; it calls no member of it.
    public class ByteArray
    {
    }
}
