// Stand-in for the Unibill billing plug-in's JSON decoder: the parsing is done by MiniJSON.Json.
namespace Unibill.Impl
{
	public class MiniJSON
	{
		public static object jsonDecode(string json)
		{
			return global::MiniJSON.Json.Deserialize(json);
		}
	}
}
