// Stand-in for the Tapjoy ad SDK's placements: a placement's content is asked of the ad network, which
// answers on a later frame; shown content is logged, once per answer.
using System.Collections;
using UnityEngine;

namespace TapjoyUnity
{
	public class TJPlacement
	{
		// Runs the network's answers on later frames.
		class Host : MonoBehaviour
		{
		}

		static MonoBehaviour host;
		readonly string name;
		bool contentReady;

		public TJPlacement(string name)
		{
			this.name = name;
		}

		public void RequestContent()
		{
			if (host == null)
				host = new GameObject("Tapjoy").AddComponent<Host>();
			Debug.Log("Tapjoy: content requested for placement " + name);
			host.StartCoroutine(Answer());
		}

		IEnumerator Answer()
		{
			yield return null;
			contentReady = true;
			Debug.Log("Tapjoy: content ready for placement " + name);
		}

		public void ShowContent()
		{
			if (!contentReady)
			{
				Debug.Log("Tapjoy: no content for placement " + name);
				return;
			}
			contentReady = false;
			Debug.Log("Tapjoy: showing content for placement " + name);
		}
	}
}
