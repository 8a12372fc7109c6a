/*
 * Loads every TileContent prefab under Resources/TileContents once and indexes it by content type;
 * lookups for an unloaded type throw, and two prefabs with the same type make the static
 * constructor throw.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TileContentManager {
    private static Dictionary<TileContent.ContentType, TileContent> contentDic;

    static TileContentManager () {
        contentDic = new Dictionary<TileContent.ContentType, TileContent> ();
        var tileContents = Resources.LoadAll<TileContent>("TileContents");

        foreach (var tileContent in tileContents) {
            contentDic.Add(tileContent.type, tileContent);
        }
    }

    public static Sprite GetSprite (TileContent.ContentType type) {
        return GetPrefab(type).GetComponent<SpriteRenderer> ().sprite;
    }

    public static TileContent GetPrefab (TileContent.ContentType type) {
        return contentDic[type];
    }
}
