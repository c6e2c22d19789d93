using System.Collections.Generic;
using System.Text;
using System.Text.Json;

namespace PopsApi
{
    public class FeedEntry
    {
        private List<FeedItem> items = new List<FeedItem>();

        public List<FeedItem> Items { get { return items; } }

        public void AddItem(FeedItem item)
        {
            items.Add(item);
        }

        /**
        * Converts the FeedEntry to a JSON formatted structure.
        */
        public override string ToString()
        {
            StringBuilder jsonString = new StringBuilder();

            // Items are separated by commas, so two items give "[{\"a\":1},{\"b\":\"x\"}]".
            jsonString.Append("[");
            foreach (FeedItem item in Items)
            {
                if (jsonString.Length > 1) jsonString.Append(",");
                jsonString.Append(item.ToString());
            }
            jsonString.Append("]");

            return jsonString.ToString();
        }
    }

    public abstract class FeedItem
    {
        public string Key;
    }

    public class FeedItemNumerical : FeedItem
    {
        public double Value;

        public override string ToString()
        {
            // Key is quoted and escaped and Value is formatted in the invariant culture, so 1.5 renders
            // as 1.5.
            return "{" + JsonSerializer.Serialize(Key) + ":" + JsonSerializer.Serialize(Value) + "}";
        }
    }

    public class FeedItemTextual : FeedItem
    {
        public string Value;

        public override string ToString()
        {
            // Quotes inside Key and Value are escaped, so such a value stays one string.
            return "{" + JsonSerializer.Serialize(Key) + ":" + JsonSerializer.Serialize(Value) + "}";
        }
    }
}
