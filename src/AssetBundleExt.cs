using UnityEngine;
using System.Collections;
using System;
public class AssetBundleExt
{
    static AssetBundle _extBundle = null;
    static string _extBundleName = "exres.ab";
    /// <summary>
    /// Shared by all loader coroutines of this class, but not with AssetBundleExt2.
    /// </summary>
    static bool _loading = false;

    static void LoadBundle(System.Action<AssetBundle> cb)
    {

        GameObject go = new GameObject();
        go.name = "_ExtBundleLoader_";
        go.AddComponent<ExtBundleLoader>().doLoad(bundle =>
            {

                UnityEngine.Debug.Log("Load ext bundle finish");
                // Destroy takes effect at the end of the frame, so the coroutine still reaches the
                // line that clears _loading.
                GameObject.Destroy(go);
                // A failed load leaves any earlier bundle in place; the callback still receives
                // null.
                if (bundle != null && _extBundle != bundle)
                {
                    _extBundle = bundle;
                }

                cb?.Invoke(bundle);
            });
    }

    /// <summary>
    /// A missing bundle logs no names. AssetBundleExt2.Init starts only after the last name has
    /// been logged, so an empty or missing bundle never starts it.
    /// </summary>
    public  static void Init()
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
                var num = names.Length;
                int count = 0;
                foreach (var name in names)
                {
                    count++;
                    UnityEngine.Debug.Log("===>" + name);
                    if (count == num)
                    {
                        AssetBundleExt2.Init();
                    }
                }
            });
        }
    }

    public static void LoadAsset<T>(string name, System.Action<T> cb)
    {

        // IndexOf > 0 redirects only when mlogo occurs after the first character. "ui/mlogo2"
        // gives 3 and loads images/mlogos.png from AssetBundleExt2, while "mlogo2" gives 0 and is
        // looked up here.
        if (name.IndexOf("mlogo") > 0) {
            name = "images/mlogos.png";
            AssetBundleExt2.LoadAsset<T>(name, cb);
            return;
        }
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

        // Names are relative to Assets/extres/, so "a.png" loads "Assets/extres/a.png".
        var obj = bundle.LoadAsset("Assets/extres/" + name);
        if (obj == null)
        {
            UnityEngine.Debug.Log("Ext asset not found: name = " + name);
            return;
        }

        // The callback runs only if this conversion to T succeeds.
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
                    path = "file://" + Application.streamingAssetsPath + "/" + _extBundleName;
                }
                else
                {
                    path = Application.streamingAssetsPath + "/" + _extBundleName;
                }

                UnityEngine.Debug.Log("Ext bundle path = " + path);

                using (WWW www = new WWW(path))
                {

                  
                    yield return www;
                    if (www.isDone && www.error == null)
                    {
                        var abundleExt = www.assetBundle;
                        // A null bundle with no error is handed on as null, as a failed load is.
                        if (abundleExt != null)
                        {
                            UnityEngine.Debug.Log("AssetBundleExt　not null　===>" + www.error);
                        }
                        cb?.Invoke(abundleExt);
                    }
                    else {

                        UnityEngine.Debug.Log("AssetBundleExt null　===>" + www.error);
                        cb?.Invoke(null);
                    }
                }
                _loading = false;
            }
            else
            {
                // A concurrent request waits here. It then receives whatever the first load
                // stored, which is null if that load failed.
                while (_loading)
                {
                    yield return null;
                }

                cb?.Invoke(_extBundle);
            }
        }

    }



}
