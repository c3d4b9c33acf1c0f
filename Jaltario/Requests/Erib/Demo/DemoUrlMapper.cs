/*
 * Picks a sample file name for a request URL and its post data. Entries are kept in a list in
 * registration order. TryGetPath keeps the entries whose method string is a suffix of the URL and
 * sorts them so that entries needing more post fields come first and unconditional ones come last.
 * It then returns the first entry whose conditions are all satisfied.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jaltario.Requests.Erib.Demo
{
    public class DemoUrlMapper
    {
        /// <summary>
        /// Duplicate method strings are allowed; each item is a separate candidate.
        /// </summary>
        private readonly List<DemoUrlMapperItem> _items;

        public DemoUrlMapper()
        {
            _items = new List<DemoUrlMapperItem>();
        }

        public void Add(string method, string path)
        {
            _items.Add(new DemoUrlMapperItem(method, null, path));
        }

        public void Add(string method, Dictionary<string, string> dictionary, string path)
        {
            _items.Add(new DemoUrlMapperItem(method, dictionary, path));
        }

        public bool TryGetPath(string url, Dictionary<string, string> postData, out string path)
        {
            // An empty URL is rejected with ArgumentNullException, the same as null.
            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException("url");
            }

            // OrderByDescending uses DemoUrlMapperItem.CompareTo through IComparable. The sort is
            // stable, so items with equal field counts keep their registration order.
            var res = _items.Where(s => url.EndsWith(s.Method)).OrderByDescending(d => d).ToList();
            if (res.Count <= 0)
            {
                path = string.Empty;
                return false;
            }

            foreach (var item in res)
            {
                // An unconditional item matches at once. Because it sorts last, it only acts as a
                // fallback after every conditional item has failed.
                if (item.Dictionary == null || item.Dictionary.Count == 0)
                {
                    path = item.Path;
                    return true;
                }

                // Conditional items cannot match without post data, so they are skipped rather
                // than treated as a miss.
                if (postData == null || postData.Count == 0)
                {
                    continue;
                }

                bool exists = true;
                foreach (var pair in item.Dictionary)
                {
                    string value;
                    // Every required pair must be present with an exactly equal value (ordinal
                    // string comparison). Extra post fields are ignored.
                    if (!postData.TryGetValue(pair.Key, out value) || pair.Value != value)
                    {
                        exists = false;
                        break;
                    }
                }

                if (exists)
                {
                    path = item.Path;
                    return true;
                }
            }

            path = string.Empty;
            return false;
        }

        private class DemoUrlMapperItem : IComparable
        {
            public string Method { get; }
            public Dictionary<string, string> Dictionary { get; }
            public string Path { get; }

            public DemoUrlMapperItem(string method, Dictionary<string, string> dictionary, string path)
            {
                Method = method;
                Dictionary = dictionary;
                Path = path;
            }

            /// <summary>
            /// Orders items by how many post fields they require: null counts below any dictionary,
            /// and larger dictionaries rank higher. Comparing null with an empty dictionary gives
            /// -1.
            /// </summary>
            public int CompareTo(object obj)
            {
                if (obj == null)
                {
                    return 1;
                }

                var item = obj as DemoUrlMapperItem;

                if (item == null)
                {
                    throw new ArgumentException("Object is not a Temperature");
                }

                if (Dictionary == null && item.Dictionary == null)
                {
                    return 0;
                }

                if (Dictionary == null && item.Dictionary != null)
                {
                    return -1;
                }

                if (Dictionary != null && item.Dictionary == null)
                {
                    return 1;
                }

                if (Dictionary.Count > item.Dictionary.Count)
                {
                    return 1;
                }

                if (Dictionary.Count < item.Dictionary.Count)
                {
                    return -1;
                }

                return 0;
            }
        }
    }
}
