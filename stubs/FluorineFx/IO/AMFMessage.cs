// Stand-in for the FluorineFx AMF library, written from the AMF0/AMF3 format, with only the members this program calls.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace FluorineFx.IO
{
    // One AMF message: a version, headers and bodies in the order they were added.
    public class AMFMessage
    {
        readonly List<AMFHeader> headers = new List<AMFHeader>();
        readonly List<AMFBody> bodies = new List<AMFBody>();

        public AMFMessage(ushort version)
        {
            Version = version;
        }

        public ushort Version { get; }
        public ReadOnlyCollection<AMFHeader> Headers => headers.AsReadOnly();
        public ReadOnlyCollection<AMFBody> Bodies => bodies.AsReadOnly();

        public void AddHeader(AMFHeader header) => headers.Add(header);
        public void AddBody(AMFBody body) => bodies.Add(body);
    }

    public class AMFHeader
    {
        public AMFHeader(string name, bool mustUnderstand, object content)
        {
            Name = name;
            MustUnderstand = mustUnderstand;
            Content = content;
        }

        public string Name { get; }
        public bool MustUnderstand { get; }
        public object Content { get; }
    }

    // A call (Target = service method, Response = reply id, Content = arguments) or its reply.
    public class AMFBody
    {
        public string Target { get; set; }
        public string Response { get; set; }
        public object Content { get; set; }
    }
}
