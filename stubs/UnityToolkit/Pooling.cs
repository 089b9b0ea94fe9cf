// Replacement for the toolkit library OHM.UnityToolkit (pooling: plain copies the pool remembers): small, written from its callers.
using System.Collections.Generic;
using UnityEngine;

namespace OHM.UnityToolkit.Pooling
{
	public static class PoolsManager
	{
		private static readonly HashSet<GameObject> pooled = new HashSet<GameObject>();

		public static T InstantiatePrefab<T>(T prefab, Transform parent) where T : Component
		{
			T copy = Object.Instantiate(prefab, parent);
			pooled.Add(copy.gameObject);
			return copy;
		}

		/// <summary>Releases (hides, then destroys) the children of parent that the pool made.</summary>
		public static void ReleaseAllPooledChildren(Transform parent)
		{
			pooled.RemoveWhere(go => go == null);
			foreach (Transform child in parent)
			{
				if (!pooled.Remove(child.gameObject))
					continue;
				child.gameObject.SetActive(false);
				Object.Destroy(child.gameObject);
			}
		}
	}
}
