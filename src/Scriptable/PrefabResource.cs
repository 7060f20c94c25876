/*
 * Two serializable records: PrefabResource pairs a name with a GameObject, and PrefabLink pairs a
 * menu code with a prefab name.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Scriptable
{
    [Serializable]
    public class PrefabResource
    {
        public string Name;
        public GameObject Prefab;
    }

    [Serializable]
    public class PrefabLink
    {
        public string MenuCode;
        public string Prefab;
    }
}
