/*
 * Turns a server array into a list or array of T: each item is made with new T() and filled
 * through Setup from its object.
 */
using System.Collections.Generic;
using Sfs2X.Entities.Data;

public static class ISFSObjectExtensions {
    public static List<T> GetList<T>(this ISFSArray array) where T : ISFSTranform, new() {
        var list = new List<T>();
        foreach (ISFSObject o in array) {
            var item = new T();
            item.Setup(o);
            list.Add(item);
        }
        return list;
    }

    public static T[] GetArray<T>(this ISFSArray array) where T : ISFSTranform, new() {
        return GetList<T>(array).ToArray();
    }
}
