/*
 * Works like AssetBundleExt, but reads the bundle exress.ab from the ab folder under
 * StreamingAssets. It has its own cached bundle and _loading flag and does no name redirection.
 * AssetBundleExt calls into it for mlogo names and starts its Init after listing its own bundle's
 * names. Loads run through a temporary GameObject's WWW coroutine, and a request made while
 * another is in flight waits and reuses the stored result.
 */
using UnityEngine;
using System.Collections;
using System;
public class AssetBundleExt2
{
    static  AssetBundle  _extBundle = null;
    static string _extBundleName = "exress.ab";
    /// <summary>
    /// Separate from AssetBundleExt's flag, so both bundles can load at the same time.
    /// </summary>
    static bool _loading = false;

    static void LoadBundle(System.Action<AssetBundle> cb)
    {

        GameObject go = new GameObject();
        go.name = "_ExtBundleLoader";
        go.AddComponent<ExtBundleLoader>().doLoad(bundle =>
        {

            UnityEngine.Debug.Log("Load ext bundle finish");
            GameObject.Destroy(go);
            // Keeps the earlier bundle when a reload returns null.
            if (bundle != null && _extBundle != bundle)
            {
                _extBundle = bundle;
            }

            cb?.Invoke( bundle);
        });
    }

    /// <summary>
    /// A failed load logs no names.
    /// </summary>
    public static void Init()
    {


        if (_extBundle == null)
        {
            LoadBundle(bundle =>
            {
                if (bundle == null)
                {
                    return;
                }

                var names = bundle.GetAllAssetNames();

                foreach (string name in names)
                {

                    UnityEngine.Debug.Log("===>" + name);
                }
            });
        }
    }

    public static void LoadAsset<T>(string name, System.Action<T> cb)
    {

        

        // Until the bundle is cached, each call starts a loader; concurrent loaders share one read
        // through _loading.
        if (_extBundle == null)
        {

            LoadBundle(bundle =>
            {
                LoadAsset<T>(bundle, name, cb);
            });

        }
        else
        {

            LoadAsset<T>(_extBundle, name, cb);

        }

    }

    public static void LoadAsset<T>(AssetBundle bundle, string name, System.Action<T> cb)
    {
        if (bundle == null)
        {
            UnityEngine.Debug.Log("Ext asset not found: bundle = null");
            return;
        }

        // Same rule as AssetBundleExt: images/mlogos.png becomes Assets/extres/images/mlogos.png.
        var obj = bundle.LoadAsset("Assets/extres/" + name);
        if (obj == null)
        {
            UnityEngine.Debug.Log("Ext asset not found: name = " + name);
            return;
        }

        var ori = Convert.ChangeType(obj, typeof(T));

        cb?.Invoke((T)ori);
    }

    class ExtBundleLoader : MonoBehaviour
    {
        public void doLoad(Action<AssetBundle> cb)
        {
            StartCoroutine(load(cb));
        }

        IEnumerator load(Action<AssetBundle> cb)
        {
            if (!_loading)
            {
                _loading = true;
                string path;

                if (Application.platform != RuntimePlatform.Android || Application.isEditor)
                {
                    path = "file://" + Application.streamingAssetsPath + "/ab/" + _extBundleName;
                }
                else
                {
                    path = Application.streamingAssetsPath + "/ab/" + _extBundleName;
                }

                UnityEngine.Debug.Log("Ext bundle path = " + path);

                using (WWW www = new WWW(path))
                {

                    yield return www;

                    // Logged before the branch, so the error, which is null on success, also shows
                    // when the load works.
                    UnityEngine.Debug.Log("Ext bundle  www.error  = " + www.error);
                    if (www.isDone && www.error == null)
                    {
                        var abundleExt = www.assetBundle;
                        UnityEngine.Debug.Log("Ext bundle www.isDone = " + abundleExt);
                        if (abundleExt != null)
                        {
                            UnityEngine.Debug.Log("AssetBundleExt2　not null===>" + www.error);
                        }
                        cb?.Invoke(abundleExt);
                    }
                    else
                    {

                        UnityEngine.Debug.Log("AssetBundleExt2　null ===>" + www.error);
                        cb?.Invoke(null);
                    }
                }
                _loading = false;
            }
            else
            {
                // Waits for the load in flight, then returns the stored bundle, or null if that
                // load failed.
                while (_loading)
                {
                    yield return null;
                }

                 cb?.Invoke(_extBundle);
            }
        }

    }



}
