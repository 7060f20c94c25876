using System;
using UnityEngine.UI;
using UnityEngine;

namespace Assets.Scripts.Components
{
    public class EditGroupComponent : MonoBehaviour
    {
        //Le nom de groupe
        public InputField Name;
        //L'Id du device associé
        public Guid id ;


        /// <summary>
        /// Unity creates MonoBehaviours itself, so this constructor is not used when the component
        /// is added the normal way.
        /// </summary>
        public EditGroupComponent(Guid groupeid)
        {
            id = groupeid;
        }
    }


}
