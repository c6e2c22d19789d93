/*
 * On the first Awake in the process, installs the Android API binding and connects UnityDependency
 * to SceneManager. Tapjoy code then receives scene change, load and unload notices and can query
 * scenes through SceneCompat wrappers. The static flag stops later instances, such as copies in
 * other scenes, from adding the handlers a second time.
 */
using TapjoyUnity.Internal;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TapjoyUnity.Internal
{
    public sealed class TapjoyUnityInit : MonoBehaviour
    {
        static bool initialized = false;

        void Awake()
        {
            if (!initialized)
            {
                initialized = true;
                ApiBindingAndroid.Install();

                SceneManager.activeSceneChanged += (oldScene, newScene) =>
                    UnityDependency.OnActiveSceneChanged(Wrap(oldScene), Wrap(newScene));
                SceneManager.sceneLoaded += (scene, mode) =>
                    UnityDependency.OnSceneLoaded(Wrap(scene), (int) mode);
                SceneManager.sceneUnloaded += (scene) =>
                    UnityDependency.OnSceneUnloaded(Wrap(scene));
                UnityDependency.sceneCount = () => SceneManager.sceneCount;
                UnityDependency.GetActiveScene = () => Wrap(SceneManager.GetActiveScene());
                UnityDependency.GetSceneAt = (index) => Wrap(SceneManager.GetSceneAt(index));
                UnityDependency.ToJson = JsonUtility.ToJson;
            }
        }

        /// <summary>
        /// Copies the scene's validity, build index, name and path at the moment of the call.
        /// </summary>
        private static UnityCompat.SceneCompat Wrap(Scene scene)
        {
            return new UnityCompat.SceneCompat(scene, scene.IsValid(), scene.buildIndex, scene.name, scene.path);
        }
    }
}
