// Stand-in for PoolManager (PathologicalGames): named pools that the host makes, each reusing the despawned
// copies of a prefab.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
	}

	public class SpawnPool : MonoBehaviour
	{
		readonly Dictionary<Transform, Transform> m_prefabOf = new Dictionary<Transform, Transform>();
		readonly List<Transform> m_despawned = new List<Transform>();

		public Transform Spawn(Transform prefab) { return Spawn(prefab, prefab.position, prefab.rotation); }

		/// <summary>Reuses a despawned copy of the prefab or instantiates one, places and activates it, then sends OnSpawned to it and its children.</summary>
		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
		{
			Transform instance = m_despawned.FirstOrDefault(t => t != null && m_prefabOf[t] == prefab);
			if (instance != null)
				m_despawned.Remove(instance);
			else
				m_prefabOf[instance = Instantiate(prefab)] = prefab;
			instance.position = pos;
			instance.rotation = rot;
			instance.gameObject.SetActive(true);
			foreach (GameObject go in instance.gameObject.Tree())
				go.SendMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
			return instance;
		}

		public void Despawn(Transform instance)
		{
			instance.gameObject.SetActive(false);
			m_despawned.Add(instance);
		}
	}
}
