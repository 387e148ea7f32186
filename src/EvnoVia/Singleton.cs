/*
 * Base for components meant to have one instance. The first to wake becomes Instance, later ones
 * destroy their whole GameObject, and Instance is cleared when its owner is destroyed.
 */
using UnityEngine;

namespace EvnoVia {
	public class Singleton<T> : MonoBehaviour where T : Singleton<T> {
		public static T Instance { get; private set; }

		protected virtual void Awake( ) {
			RegisterSingleton();
		}

		protected void OnDestroy() {
			if ( Instance == this ) {
				Instance = null;
			}
		}

		protected bool RegisterSingleton() {
			if (Instance == null) {
				Instance = (T)this;
				return true;
			} else {
				Debug.Log("Destroying duplicate singleton '" + gameObject.name + "'.");
				Destroy (gameObject);
				return false;
			}
		}
	}
}
