/*
 * Builds a tree of GM menu entries: GMNode holds named children and items. Each GMItem remembers
 * its last input in PlayerPrefs under a key made from its menu string, so the value survives
 * restarts.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public enum GMItemType
{
     NORMAL = 0,
     INSTANT_BTN = 1,
}

public class GMItem
{
	/// <summary>
	/// Items with the same menu string share this key and so share one saved input.
	/// </summary>
	public string prefKey { get { return "GMItem_" + menu; } }
    public string menu = "";
    public string name = "";
    public string defaultInput = "";
	public System.Action executeCallback = null;
	public System.Action onGUICallback = null;
	public GMItemType type = GMItemType.NORMAL;
}

public class GMNode
{
    public string name;
    public List<GMItem> items;
    public List<GMNode> children;

    public GMNode()
    {
        name = "GMNode";
        items = new List<GMItem>();
        children = new List<GMNode>();
    }

    /// <summary>
    /// The linear search by name keeps direct child names unique; a missing name is appended.
    /// </summary>
    public GMNode AddChildIfNeed( string name )
    {
        foreach( var child in children )
        {
            if( child.name == name )
                return child;
        }


        GMNode node = new GMNode();
        node.name = name;
        children.Add( node );
        return node;
    }

    public void AddItem( string menu, string name, System.Action executeCallback, string defaultInput, System.Action onGUICallback )
    {
        // A null or empty defaultInput marks a button with no input, and its stored input falls
        // back to the item name.
        bool _instant_btn = string.IsNullOrEmpty(defaultInput);

        GMItem item = new GMItem();
        item.menu = menu;
        item.name = name;
        item.type = _instant_btn ? GMItemType.INSTANT_BTN : GMItemType.NORMAL;
        item.defaultInput = PlayerPrefs.GetString( item.prefKey,  _instant_btn ? name : defaultInput);

        item.executeCallback = executeCallback;
        item.onGUICallback = onGUICallback;
        items.Add( item );
    }

    /// <summary>
    /// The input is saved before the callback runs, so it is kept even if the callback throws.
    /// </summary>
    public void Execute( int index, string input )
    {
        var item = items[index];
        PlayerPrefs.SetString( item.prefKey, input );
        item.defaultInput = input;
		item.executeCallback.Invoke();
    }

}
