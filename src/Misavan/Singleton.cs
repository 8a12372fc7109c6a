/*
 * Generic MonoBehaviour singleton: Instance returns the registered component or, when none is set,
 * creates a GameObject named after T, adds T and keeps it across scene loads. Awake registers the
 * first copy placed in a scene and destroys the GameObject of any later duplicate.
 */
using UnityEngine;

namespace Misavan {
    public class Singleton<T> : MonoBehaviour where T : Singleton<T> {
        private static T instance;
    
        public static T Instance {
            get {
                if (instance != null)
                    return instance;

                var obj = new GameObject (typeof (T).ToString ());
                instance = obj.AddComponent<T> ();
                DontDestroyOnLoad (obj);

                return instance;
            }
        }

        public static void KillGameObject () {
            // Going through Instance here creates an object when none exists, only to destroy it
            // at once.
            if (Instance != null) {
                Destroy (instance.gameObject);
                instance = null;
            }
        }

        protected virtual void Awake () {
            var self = this as T;

            if (instance == null) {
                instance = self;
                DontDestroyOnLoad (gameObject);
            } else if (instance != self) {
                Destroy (gameObject);
            }
        }
    }
}
