/*
 * Small GameObject helpers that remove children, and that reparent while keeping local transform
 * values.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public static class GameObjectExtensions
    {
        public static void ClearChilds(this GameObject container)
        {
            // Children are hidden at once and destroyed after 0.1 s, so they vanish immediately
            // even though destruction is delayed.
            foreach (Transform child in container.transform)
            {
                child.gameObject.SetActive(false);
                Object.Destroy(child.gameObject, 0.1f);
            }
        }

        public static void ClearChildsAfter(this GameObject container, int index)
        {
            List<GameObject> gameObjectsToDestroy = new List<GameObject>();

            // Children up to index inclusive are kept. With five children and index 2, children 3
            // and 4 are destroyed; index -1 clears them all.
            index = index + 1;
            for (int i = container.transform.childCount, j = index; j < i; j++)
            {
                gameObjectsToDestroy.Add(container.transform.GetChild(j).gameObject);
            }

            foreach (GameObject gameObject in gameObjectsToDestroy)
            {
                Object.Destroy(gameObject);
            }
        }

        public static void SetParent(this GameObject child, GameObject parent)
        {
            child.transform.SetParent(parent.transform, false);
        }
    }
}
