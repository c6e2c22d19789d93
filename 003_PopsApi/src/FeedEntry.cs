using System.Collections.Generic;
using System.Text;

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

            // Items are appended with no separator, so two items give "[{a:1}{b:\"x\"}]", not a
            // valid JSON array.
            jsonString.Append("[");
            foreach (FeedItem item in Items)
            {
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
            // Key is not quoted and Value is formatted with the current culture, so 1.5 may render
            // as "1,5".
            return "{" + Key + ":" + Value + "}";
        }
    }

    public class FeedItemTextual : FeedItem
    {
        public string Value;

        public override string ToString()
        {
            // Quotes inside Value are not escaped, so such a value ends the string early.
            return "{" + Key + ":\"" + Value + "\"}";
        }
    }
}
