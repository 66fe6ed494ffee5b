/*
 * Marker attributes that tag API members with documentation keys. The constructors discard their
 * arguments, so the keys exist only as attribute metadata.
 */
using System;
namespace NatCorder.Docs {

    public sealed class DocAttribute : Attribute {
        public DocAttribute (string descriptionKey) { }
        public DocAttribute (string summaryKey, string descriptionKey) { }
    }

    public sealed class CodeAttribute : Attribute {
        public CodeAttribute (string key) { }
    }

    public sealed class RefAttribute : Attribute {
        public RefAttribute (params string[] keys) { }
    }
}
