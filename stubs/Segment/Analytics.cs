// Stand-in for the Segment analytics client: every call is accepted and nothing is sent.
using System.Collections.Generic;
using Segment.Model;

namespace Segment
{
    public static class Analytics
    {
        /// <summary>
        /// Ready at once here; in Analytics.NET Client stays null until Analytics.Initialize is
        /// called.
        /// </summary>
        public static Client Client { get; } = new Client();
    }

    public class Client
    {
        public void Track(string userId, string eventName, IDictionary<string, object> properties = null, Options options = null)
        {
        }

        public void Screen(string userId, string name, IDictionary<string, object> properties = null, Options options = null)
        {
        }

        public void Identify(string userId, IDictionary<string, object> traits = null, Options options = null)
        {
        }
    }
}

namespace Segment.Model
{
    public class Dict : Dictionary<string, object>
    {
        public new Dict Add(string key, object value)
        {
            this[key] = value;
            return this;
        }
    }

    public class Properties : Dict
    {
        public new Properties Add(string key, object value)
        {
            this[key] = value;
            return this;
        }
    }

    public class Traits : Dict
    {
        public new Traits Add(string key, object value)
        {
            this[key] = value;
            return this;
        }
    }

    public class Context : Dict
    {
        public new Context Add(string key, object value)
        {
            this[key] = value;
            return this;
        }
    }

    public class Options
    {
        public Context Context { get; private set; }

        public Options SetContext(Context context)
        {
            Context = context;
            return this;
        }
    }
}
