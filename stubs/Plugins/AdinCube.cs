// Stand-in for the AdinCube SDK: consent is accepted at once and interstitials only log.
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace AdinCube
{
	public static class UserConsent
	{
		public enum Answer { ACCEPTED, DECLINED }

		// Delivers OnAskCompleted(Answer) to the objects whose scripts listen for it.
		public static void Ask()
		{
			Debug.Log("AdinCube: consent asked");
			GameObject[] listeners = Object.FindObjectsOfType<MonoBehaviour>()
				.Where(b => b.GetType().GetMethod("OnAskCompleted", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null)
				.Select(b => b.gameObject).Distinct().ToArray();
			foreach (GameObject listener in listeners)
				listener.SendMessage("OnAskCompleted", Answer.ACCEPTED);
		}
	}

	public static class Interstitial
	{
		public static void Show()
		{
			Debug.Log("AdinCube: interstitial shown");
		}
	}
}
