// Stand-in for the managed LxWebAccess wrapper (Tallatix.Components.LxWebAccess.Impl): HTTP headers of a request or
// result, in their order; names compare case-insensitively.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Tallatix.Components.LxWebAccess.Impl
{
    public class LxHttpHeaders : ILxHttpHeaders
    {
        private readonly List<KeyValuePair<string, string>> _headers = new List<KeyValuePair<string, string>>();

        public string this[string name]
        {
            get
            {
                int i = IndexOf(name);
                return i < 0 ? null : _headers[i].Value;
            }
            set
            {
                int i = IndexOf(name);
                if (i < 0)
                    _headers.Add(new KeyValuePair<string, string>(name, value));
                else
                    _headers[i] = new KeyValuePair<string, string>(name, value);
            }
        }

        public void Add(string name, string value)
        {
            _headers.Add(new KeyValuePair<string, string>(name, value));
        }

        /// <summary>The enumerator is a list enumerator, so callers may Reset it.</summary>
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return _headers.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private int IndexOf(string name)
        {
            return _headers.FindIndex(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
