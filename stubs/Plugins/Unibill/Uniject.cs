// Stand-in for the Unibill billing plug-in: the key-value storage it keeps its purchase records in.
namespace Uniject
{
	public interface IStorage
	{
		int GetInt(string key, int defaultValue);
		void SetInt(string key, int value);
		string GetString(string key, string defaultValue);
		void SetString(string key, string value);
	}
}
