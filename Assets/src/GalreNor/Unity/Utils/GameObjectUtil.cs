/*
 * Calls a handler for each child of a GameObject, either for direct children only or depth-first
 * through the whole subtree, visiting each child before its own children.
 */
using System;
using Object = UnityEngine.Object;
using UnityEngine;

namespace GalreNor.Unity.Utils
{
    public class GameObjectUtil
    {
        public delegate void ChildHandler(GameObject child);

        public static void IterateChildren(GameObject gameObject, ChildHandler childHandler, bool recursive)
        {
            DoIterate(gameObject, childHandler, recursive);
        }

        private static void DoIterate(GameObject gameObject, ChildHandler childHandler, bool recursive)
        {
            // Enumerating a Transform yields only its direct children, so grandchildren are
            // reached through the recursive call; the root object itself is never passed to the
            // handler.
            foreach (Transform theChild in gameObject.transform)
            {
                childHandler(theChild.gameObject);
                if(recursive)
                {
                    DoIterate(theChild.gameObject, childHandler, recursive);
                }
            }
        }
    }
}
