/*
 * Static helpers that expose Application paths, change a GameObject or one of its relatives, and
 * walk object trees for debugging. Each setter finds its target the same way: a null or empty
 * childName means go itself, "parent" means its parent, and any other value goes to
 * Transform.Find, which accepts a slash-separated path below go. A null go or a target that is not
 * found makes the call do nothing. SetImage hands the sprite load to AssetBundleExt, so the image
 * may change later or not at all.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UnityProxy
{
    public static string dataPath
    {
        get
        {
            return Application.dataPath;
        }
    }

    public static string streamingAssetsPath
    {
        get
        {
            return Application.streamingAssetsPath;
        }
    }

    public static string persistentDataPath
    {
        get
        {
            return Application.persistentDataPath;
        }
    }

    public static string unityVersion
    {
        get
        {
            return Application.unityVersion;
        }
    }

    public static void SetGameObjectActive(GameObject go, string childName, bool active)
    {
        if (go == null)
        {
            return;
        }

        // The string parent always means the parent, never a child with that name. A root object's
        // parent is null, so the call is skipped.
        Transform transform = string.IsNullOrEmpty(childName) ? go.transform : childName.Equals("parent") ? go.transform.parent : go.transform.Find(childName);
        if (transform != null)
        {
            transform.gameObject.SetActive(active);
        }
    }

    public static void SetGameObjectLocalMoveTo(GameObject go, string childName, float x, float y, float z)
    {
        if (go == null)
        {
            return;
        }

        Transform transform = string.IsNullOrEmpty(childName) ? go.transform : childName.Equals("parent") ? go.transform.parent : go.transform.Find(childName);
        if (transform != null)
        {
            transform.localPosition = new Vector3(x, y, z);
        }
    }

    public static void SetGameObjectLocalMoveBy(GameObject go, string childName, float x, float y, float z)
    {
        if (go == null)
        {
            return;
        }

        Transform transform = string.IsNullOrEmpty(childName) ? go.transform : childName.Equals("parent") ? go.transform.parent : go.transform.Find(childName);
        if (transform != null)
        {
            Vector3 pos = transform.localPosition;
            // Adds to the current local position: (1, 2, 3) moved by (0, 1, 0) becomes (1, 3, 3).
            transform.localPosition = new Vector3(pos.x + x, pos.y + y, pos.z + z);
        }
    }

    public static void SetGameObjectLocalScaleTo(GameObject go, string childName, float x, float y, float z)
    {
        if (go == null)
        {
            return;
        }

        Transform transform = string.IsNullOrEmpty(childName) ? go.transform : childName.Equals("parent") ? go.transform.parent : go.transform.Find(childName);
        if (transform != null)
        {
            transform.localScale = new Vector3(x, y, z);
        }
    }

    public static void SetGameObjectLocalScaleBy(GameObject go, string childName, float x, float y, float z)
    {
        if (go == null)
        {
            return;
        }

        Transform transform = string.IsNullOrEmpty(childName) ? go.transform : childName.Equals("parent") ? go.transform.parent : go.transform.Find(childName);
        if (transform != null)
        {
            Vector3 orgScale = transform.localScale;
            // Adds rather than multiplies: scale (1, 1, 1) changed by (0.5, 0, 0) becomes (1.5, 1,
            // 1).
            transform.localScale = new Vector3(orgScale.x + x, orgScale.y + y, orgScale.z + z);
        }
    }

    public static void SetButtonInteractable(GameObject go, string childName, bool interactable)
    {
        if (go == null)
        {
            return;
        }

        Transform transform = string.IsNullOrEmpty(childName) ? go.transform : childName.Equals("parent") ? go.transform.parent : go.transform.Find(childName);
        if (transform != null)
        {
            UnityEngine.UI.Button btn = transform.GetComponent<UnityEngine.UI.Button>();
            if (btn != null)
            {
                // Objects without a Button component are left alone.
                btn.interactable = interactable;
            }
        }
    }

    public static void SetImage(GameObject go, string childName, string imageName)
    {
        if (go == null)
        {
            return;
        }

        Transform transform = string.IsNullOrEmpty(childName) ? go.transform : childName.Equals("parent") ? go.transform.parent : go.transform.Find(childName);
        if (transform != null)
        {
            UnityEngine.UI.Image img = transform.GetComponent<UnityEngine.UI.Image>();
            if (img != null)
            {
                // The lambda captures img, so the sprite is set whenever the load finishes; a
                // missing asset leaves the old sprite.
                AssetBundleExt.LoadAsset<Sprite>(imageName, sprite => img.sprite = sprite);
            }
        }
    }

    /// <summary>
    /// Returns an empty list for a null go, never null.
    /// </summary>
    public static List<T> FindComponents<T>(GameObject go)
    {
        List<T> list = new List<T>();
        if (go == null)
        {
            return list;
        }

        _findComponents(go.transform, list);
        return list;
    }


    /// <summary>
    /// Adds the components of this transform first, then each child's subtree in child order;
    /// inactive children are visited too.
    /// </summary>
    private static void _findComponents<T>(Transform tf, List<T> list)
    {
        if (tf == null)
        {
            return;
        }

        T[] cs = tf.GetComponents<T>();
        if (cs != null)
        {
            foreach (var c in cs)
            {
                list.Add(c);
            }
        }

        int num = tf.childCount;
        for (int i = 0; i < num; i++)
        {
            _findComponents(tf.GetChild(i), list);
        }
    }

    /// <summary>
    /// Logs and returns the same text; a null go returns a fixed message without logging.
    /// </summary>
    public static string DumpTree(GameObject go)
    {
        if (go == null)
        {
            return "dumpTree: null";
        }

        var builder = new StringBuilder("dumpTree:");
        builder.AppendLine();
        _dumpTree(go.transform, builder);

        string text = builder.ToString();
        Debug.Log(text);
        return text;

    }

    private static void _dumpTree(Transform tf, StringBuilder sb, int level = 0)
    {
        if (tf == null)
        {
            return;
        }

        if (level > 0)
        {
            // Indents two dashes per level: root A, child B and grandchild C print as A, --B and
            // ----C, each on its own line.
            for (int i = 0; i < level * 2; i++)
            {
                sb.Append("-");
            }
        }

        sb.Append(tf.name);
        int num = tf.childCount;
        for (int i = 0; i < num; i++)
        {
            // The line break comes before each child, so the output has no trailing newline.
            sb.AppendLine();
            _dumpTree(tf.GetChild(i), sb, level + 1);
        }
    }

}
