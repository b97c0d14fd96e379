/*
 * Builds small GameObject trees with Node and Tree, then drives UnityProxy helpers that resolve a
 * target from an object plus a path, "parent" or null/empty. Calls whose target doesn't resolve
 * change nothing. DumpTree's console output is captured through Host.Log.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UnityProxyTests
{
    static GameObject Node(string name, GameObject parent)
    {
        var go = new GameObject(name);
        // A null parent leaves the object at the top level.
        go.transform.parent = parent?.transform;
        return go;
    }

    // root (Button) > a > b (Button, inactive); root > c (Button)
    static GameObject Tree()
    {
        GameObject root = Node("root", null), a = Node("a", root), b = Node("b", a), c = Node("c", root);
        root.AddComponent<Button>();
        b.AddComponent<Button>();
        c.AddComponent<Button>();
        // b is left inactive so the search and dump tests cover inactive children.
        b.SetActive(false);
        return root;
    }

    [Fact]
    public void TargetIsItselfParentOrPathAndUnresolvedIsIgnored()
    {
        GameObject root = Tree(), a = root.transform.Find("a").gameObject, b = root.transform.Find("a/b").gameObject;
        UnityProxy.SetGameObjectActive(root, "a/b", true);
        Assert.True(b.activeSelf);
        // "parent" resolves to b's parent a, so a is deactivated.
        UnityProxy.SetGameObjectActive(b, "parent", false);
        Assert.False(a.activeSelf);
        UnityProxy.SetGameObjectActive(a, null, true);
        Assert.True(a.activeSelf);
        // "b" isn't a direct child of root and the null object has no target, so both calls leave
        // everything active.
        UnityProxy.SetGameObjectActive(root, "b", false);
        UnityProxy.SetGameObjectActive(null, "a", false);
        Assert.True(b.activeSelf && a.activeSelf && root.activeSelf);
    }

    [Fact]
    public void MoveSetsThenAdds()
    {
        var go = new GameObject("go");
        // An empty path targets go itself: it moves to (1,2,0), then 0.5 is added on x for 1.5.
        UnityProxy.SetGameObjectLocalMoveTo(go, "", 1, 2, 0);
        UnityProxy.SetGameObjectLocalMoveBy(go, "", 0.5f, 0, 0);
        Assert.Equal(new Vector3(1.5f, 2, 0), go.transform.localPosition);
    }

    [Fact]
    public void ScaleAddsThenSets()
    {
        var go = new GameObject("go");
        // The default scale (1,1,1) plus 0.5 on x and y gives (1.5,1.5,1).
        UnityProxy.SetGameObjectLocalScaleBy(go, "", 0.5f, 0.5f, 0);
        Assert.Equal(new Vector3(1.5f, 1.5f, 1), go.transform.localScale);
        UnityProxy.SetGameObjectLocalScaleTo(go, "", 2, 3, 4);
        Assert.Equal(new Vector3(2, 3, 4), go.transform.localScale);
    }

    [Fact]
    public void ButtonInteractableOnlyWhereThereIsAButton()
    {
        GameObject root = Tree();
        UnityProxy.SetButtonInteractable(root, "c", false);
        // a has no Button, so this call changes nothing and doesn't throw.
        UnityProxy.SetButtonInteractable(root, "a", false);
        Assert.False(root.transform.Find("c").GetComponent<Button>().interactable);
    }

    [Fact]
    public void FindComponentsIsDepthFirstWithInactiveChildren()
    {
        GameObject root = Tree();
        // Root comes before its subtree and b before c, and the inactive b is still found.
        Assert.Equal(new[] { "root", "b", "c" }, UnityProxy.FindComponents<Button>(root).ConvertAll(button => button.name));
        Assert.Empty(UnityProxy.FindComponents<Button>(null));
    }

    [Fact]
    public void DumpTreeLogsAndReturnsOneLineANode()
    {
        string text = null;
        string log = Host.Log(() => text = UnityProxy.DumpTree(Tree()));
        Assert.Equal("dumpTree:\nroot\n--a\n----b\n--c", text);
        // The same text, plus a newline, is written to the console once.
        Assert.Equal(text + "\n", log);
    }
}
